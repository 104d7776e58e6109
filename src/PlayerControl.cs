/*
 * Drives the player craft in a Unity scene: movement, aiming, weapons, hit points and pickups.
 * Start runs Setting to build weapons for the last-selected body held by DataObject, copies that
 * body's hp into HP, starts the weapons firing and subscribes to the guard-stop, move and rotate
 * events that OnDestroy unsubscribes. While isAuto is true, Update follows mouse drags and
 * CoSearchTarget turns the craft toward the nearest enemy each frame, while the event handlers
 * move and rotate it from two-dimensional input vectors. Trigger callbacks subtract damage from
 * HP, apply item effects and raise PLAYER_DEAD when HP reaches zero or below, and DataObject's
 * guard flag blocks most damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// These are the mount points for up to three weapons. Setting destroys their children and
    /// creates WeaponBase instances under them.
    /// </summary>
    [SerializeField]
    private GameObject m_W1;
    [SerializeField]
    private GameObject m_W2;
    [SerializeField]
    private GameObject m_W3;

    /// <summary>
    /// This visual is shown while a guard pickup is active and is toggled together with the
    /// CircleCollider2D radius.
    /// </summary>
    [SerializeField]
    private GameObject Guard;

    /// <summary>
    /// World-space limits for x and y, applied after every move.
    /// </summary>
    public Boundary boundary;

    private WeaponBase mWeapon1;
    private WeaponBase mWeapon2;
    private WeaponBase mWeapon3;

    /// <summary>
    /// Assigned by Setting. Its hp is both the starting HP and the ceiling for healing.
    /// </summary>
    private TBBody tbBody;
    private int HP;

    private float speed = 20.0f;
    /// <summary>
    /// Converts an event's param_v2 into screen pixels in PlayerMove. For example, (1, 0) shifts
    /// the target 50 pixels to the right.
    /// </summary>
    private float joySpeed = 50.0f;
    /// <summary>
    /// Starts true, which enables mouse-drag movement in Update and the auto-aim coroutine in
    /// Start.
    /// </summary>
    private bool isAuto = true;

    /// <summary>
    /// The craft's screen position and the pointer position captured at mouse press. Later frames
    /// add the pointer's travel since mDownPos to mBasePos.
    /// </summary>
    private Vector3 mBasePos = Vector3.zero;
    private Vector3 mDownPos = Vector3.zero;

    /// <summary>
    /// Counts laser contact steps per source, keyed by the source's enemy table id, so that laser
    /// damage lands only on every fourth step.
    /// </summary>
    private Dictionary<int, int> CheckLaserHit = new Dictionary<int, int>();
    

    #region public method

    public TBBody GetTBBosy()
    {
        return tbBody;
    }

    public WeaponBase GetWeapon1()
    {
        return mWeapon1;
    }
    public WeaponBase GetWeapon2()
    {
        return mWeapon2;
    }
    public WeaponBase GetWeapon3()
    {
        return mWeapon3;
    }

    #endregion

    #region private method

    /// <summary>
    /// The null checks skip mounts that Setting left empty for bodies with fewer weapons.
    /// </summary>
    private void StartFire()
    {
        if( mWeapon1 != null )
        {
            mWeapon1.StartFire();

        }
        if( mWeapon2 != null )
        {
            mWeapon2.StartFire();

        }
        if( mWeapon3 != null )
        {
            mWeapon3.StartFire();

        }
    }

    private void StopFire()
    {
        if ( mWeapon1 != null )
        {
            mWeapon1.StopFire();

        }
        if ( mWeapon2 != null )
        {
            mWeapon2.StopFire();

        }
        if ( mWeapon3 != null )
        {
            mWeapon3.StopFire();

        }
    }

    #endregion

    #region unity method

    void Start()
    {
        // The shared guard flag and the guard visual are both reset before any collision can be
        // handled.
        DataObject.Instance.guard = false;
        Guard.SetActive( false );

        // Must run before HP is read, because Setting is what assigns tbBody.
        Setting( null );


        HP = tbBody.hp;
        StartFire();

        // Each subscription here has a matching StopListening in OnDestroy, so the manager keeps
        // no handlers of a destroyed player.
        MyEventManager.Instance.StartListening( MyEventManager.MyEventType.STOP_GUARD, StopGuard );
        MyEventManager.Instance.StartListening( MyEventManager.MyEventType.PLAYER_MOVE, PlayerMove );
        MyEventManager.Instance.StartListening( MyEventManager.MyEventType.PLAYER_ROTATION, PlayerRotation );

        if( isAuto )
        {
            // The coroutine loops forever and ends only when this GameObject is deactivated or
            // destroyed.
            StartCoroutine( "CoSearchTarget" );
        }
    }

    void Update()
    {
        if( isAuto )
        {
            if( Input.GetMouseButtonDown( 0 ) )
            {
                // Recording both positions at press lets the craft move relative to where the drag
                // began instead of snapping under the pointer.
                mBasePos = Camera.main.WorldToScreenPoint( transform.position );
                mDownPos = Input.mousePosition;
            }
            else if( Input.GetMouseButton( 0 ) )
            {
                // The target is the craft's screen position at press plus the pointer's travel
                // since then. For example, base (300,400), down (320,410) and now (360,410) give
                // (340,400). The z value keeps the craft's camera depth from mBasePos, so
                // ScreenToWorldPoint lands at that depth.
                Vector3 targetScreenPos = mBasePos + Input.mousePosition - mDownPos;
                Vector3 target = Camera.main.ScreenToWorldPoint( targetScreenPos );
                
                // action
                Vector3 moveTarget = Vector3.MoveTowards( transform.position, target, Time.deltaTime * speed );
                
                // MoveTowards limits each frame's step to speed * deltaTime world units, or 20 per
                // second. Then x and y are clamped to the boundary and z is pinned to 1.
                transform.position = new Vector3
                (
                    Mathf.Clamp(moveTarget.x, boundary.xMin, boundary.xMax),
                    Mathf.Clamp(moveTarget.y, boundary.yMin, boundary.yMax),
                    1.0f
                );  
            }
            return;
        }
    }

    private void OnDestroy()
    {
        MyEventManager.Instance.StopListening( MyEventManager.MyEventType.STOP_GUARD, StopGuard );
        MyEventManager.Instance.StopListening( MyEventManager.MyEventType.PLAYER_MOVE, PlayerMove );
        MyEventManager.Instance.StopListening( MyEventManager.MyEventType.PLAYER_ROTATION, PlayerRotation );
    }

    #endregion

    #region private method

    /// <summary>
    /// Each frame, scans the colliders within radius 10, keeps the nearest one tagged Enemy and
    /// eases the rotation toward it. With no enemy in range, the rotation is left unchanged.
    /// </summary>
    private IEnumerator CoSearchTarget()
    {
        while( true )
        {
            // Starts far beyond the search radius, so the first enemy found replaces it.
            float distance = 99999.0f;
            Transform target = null;
            Collider2D[] cols = Physics2D.OverlapCircleAll( transform.position, 10.0f );
            foreach( var col in cols )
            {
                if( col.tag == "Enemy" )
                {
                    float newDis = Vector3.Distance( col.transform.position, transform.position );
                    if( newDis < distance )
                    {
                        distance = newDis;
                        target = col.transform;
                    }
                }
            }

            if( target != null )
            {
                Vector3 dis = target.transform.position - transform.position;
                dis.Normalize();
                // Atan2 gives the direction's angle from the +x axis, and subtracting 90 points
                // the craft's local +y at the target. For example, an enemy due right gives 0 - 90
                // = -90 degrees.
                float rotZ = Mathf.Atan2( dis.y, dis.x ) * Mathf.Rad2Deg;
                Quaternion rot = Quaternion.Euler( 0, 0, rotZ - 90 );
                // Slerp by deltaTime * 15 covers a fraction of the remaining angle each frame, so
                // the turn slows as the craft lines up.
                transform.rotation = Quaternion.Slerp( transform.rotation, rot, Time.deltaTime * 15.0f );
            }
            // Resumes once per frame, after rendering.
            yield return new WaitForEndOfFrame();
        }
    }    

    private void StopGuard( MyEventData param )
    {
        // Sets the collider radius back to 3 from the 4.5 applied when a guard item is picked up.
        GetComponent<CircleCollider2D>().radius = 3.0f;
        Guard.SetActive( false );
    }

    private void PlayerMove( MyEventData param )
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint( transform.position );
        
        // Scales the event vector by joySpeed into a pixel offset from the craft's current screen
        // position. For example, (0.5, -1) gives 25 px right and 50 px down. The z value comes
        // from screenPos, which keeps the craft's depth.
        Vector3 targetScreenPos = new Vector3( param.param_v2.x, param.param_v2.y, 0 ) * joySpeed + screenPos;
        Vector3 target = Camera.main.ScreenToWorldPoint( targetScreenPos );
        
        // action
        Vector3 moveTarget = target;        
        // Unlike the drag path in Update, there is no MoveTowards step here, so the craft jumps to
        // the clamped target on each event.
        transform.position = new Vector3
        (
            Mathf.Clamp(moveTarget.x, boundary.xMin, boundary.xMax),
            Mathf.Clamp(moveTarget.y, boundary.yMin, boundary.yMax),
            1.0f
        );  
    }

    private void PlayerRotation( MyEventData param )
    {
        Vector3 arrow = new Vector3 ( param.param_v2.x, param.param_v2.y, 0.0f );        
        // Uses the same -90 offset as CoSearchTarget. A zero vector gives Atan2(0,0) = 0 and
        // therefore a target of -90 degrees.
        float rotZ = Mathf.Atan2(arrow.y, arrow.x) * Mathf.Rad2Deg; 
        Quaternion rot = Quaternion.Euler (0, 0, rotZ - 90);
        
        transform.rotation = Quaternion.Slerp ( transform.rotation, rot, Time.deltaTime * 20.0f );
    }

    private void OnTriggerEnter2D( Collider2D collision )
    {
        if( collision.tag == "Enemy" )
        {
            Enemy enemy = collision.GetComponent<Enemy>();
            // While guard is on, ordinary enemies are destroyed on contact without dealing damage,
            // but bosses still hurt the player.
            if( DataObject.Instance.guard && !enemy.IsBoss() )
            {
                Destroy( collision.gameObject );
                return;
            }
            // Damage comes from the colliding enemy's table row. HP is not floored, so it can go
            // negative.
            HP -= enemy.GetTBEnemy().damage;

            GameObject hit = Instantiate( Resources.Load<GameObject>("Effect/effect_hit001") );
            hit.transform.position = transform.position;
            Destroy( hit, 1.0f );

            if( HP <= 0 )
            {
                GameObject explosion = Instantiate( Resources.Load<GameObject>("Effect/effect_expire001") );
                explosion.transform.position = transform.position;
                Destroy( explosion, 1.0f );
                
                // The player object is not destroyed here; the response to death is left to
                // PLAYER_DEAD listeners.
                MyEventManager.Instance.TriggerEvent( MyEventManager.MyEventType.PLAYER_DEAD, new MyEventData() );            
            }
        }
        else if( collision.tag == "eMissile" )
        {
            E_Missile missile = collision.GetComponent<E_Missile>();
            // Guard blocks every enemy missile and removes it, with no boss exception.
            if( DataObject.Instance.guard )
            {
                Destroy( collision.gameObject );
                return;
            }
            HP -= missile.GetTBEnemy().damage;

            GameObject hit = Instantiate( Resources.Load<GameObject>("Effect/effect_hit001") );
            hit.transform.position = collision.transform.position;
            Destroy( hit, 1.0f );

            // A damaging missile is consumed by the hit, unlike an enemy body, which survives
            // contact.
            Destroy( collision.gameObject );

            if( HP <= 0 )
            {
                GameObject explosion = Instantiate( Resources.Load<GameObject>("Effect/effect_expire001") );
                explosion.transform.position = transform.position;
                Destroy( explosion, 1.0f );
                
                MyEventManager.Instance.TriggerEvent( MyEventManager.MyEventType.PLAYER_DEAD, new MyEventData() );            
            }
        }
        else if( collision.tag == "Item" )
        {
            Item item = collision.GetComponent<Item>();
            TBItem tbItem = item.GetItem();

            if( tbItem.item_type == TBItem.ITEM_TYPE_COIN )
            {
                // A coin's value is added both to CurrentGetCoin and through AddCoin, and then the
                // coin display is told to refresh.
                DataObject.Instance.CurrentGetCoin += tbItem.value;
                DataObject.Instance.AddCoin( tbItem.value );
                MyEventManager.Instance.TriggerEvent( MyEventManager.MyEventType.DISP_UPDATE_COIN, new MyEventData() );
            }
            else if( tbItem.item_type == TBItem.ITEM_TYPE_MAGNET )
            {
                MyEventManager.Instance.TriggerEvent( MyEventManager.MyEventType.USE_MAGNET, new MyEventData() );
            }
            else if( tbItem.item_type == TBItem.ITEM_TYPE_GUARD )
            {
                MyEventManager.Instance.TriggerEvent( MyEventManager.MyEventType.START_GUARD, new MyEventData() );
                // Guard widens the collider radius from 3 to 4.5 until StopGuard restores it.
                GetComponent<CircleCollider2D>().radius = 4.5f;
                Guard.SetActive( true );
            }
            else if( tbItem.item_type == TBItem.ITEM_TYPE_HEAL )
            {
                // Healing is capped at the body's hp. For example, with hp 100, current HP 80 and
                // value 30, HP ends at 100.
                HP += tbItem.value;
                if( HP > tbBody.hp )
                {
                    HP = tbBody.hp;
                }
            }



            // Every pickup is destroyed after its branch runs, including pickups whose type
            // matches no branch.
            Destroy( collision.gameObject );
        }
    }

    /// <summary>
    /// Runs on every physics step spent overlapping a collider. Only colliders tagged eLaser deal
    /// damage, and only on the 1st, 5th, 9th and later steps in that sequence for each source id.
    /// </summary>
    private void OnTriggerStay2D( Collider2D collision )
    {
        if( collision.tag == "eLaser" )
        {
            E_Laser laser = collision.GetComponent<E_Laser>();
            if( DataObject.Instance.guard )
            {
                // While guarded, the hit counter is not advanced either, so the damage cadence
                // resumes where it paused.
                return;
            }
            TBEnemy enemy;
            int damage = 0;
            // A collider tagged eLaser carries either E_Laser or E_LaserFixed, and both supply a
            // table row and a damage value.
            if( laser != null )
            {
                enemy = laser.GetTBEnemy();
                damage = laser.GetDamage();
            }
            else
            {
                E_LaserFixed laserFix = collision.GetComponent<E_LaserFixed>();
                enemy = laserFix.GetTBEnemy();
                damage = laserFix.GetDamage();
            }

            int countHit = 0;
            // TryGetValue leaves countHit at 0 for a new source, so the first contact step deals
            // damage.
            CheckLaserHit.TryGetValue( enemy.id, out countHit );
            if( countHit % 4 == 0 )
            {
                HP -= damage;

                GameObject hit = Instantiate( Resources.Load<GameObject>("Effect/effect_hit001") );
                hit.transform.position = transform.position;
                Destroy( hit, 1.0f );

                if( HP <= 0 )
                {
                    GameObject explosion = Instantiate( Resources.Load<GameObject>("Effect/effect_expire001") );
                    explosion.transform.position = transform.position;
                    Destroy( explosion, 1.0f );
                    
                    MyEventManager.Instance.TriggerEvent( MyEventManager.MyEventType.PLAYER_DEAD, new MyEventData() );            
                }
            }

            countHit++;
            // The count is keyed by enemy.id, so lasers that share a table id share one cadence.
            CheckLaserHit[enemy.id] = countHit;
        }
    }

    #endregion

    /// <summary>
    /// The HP fraction of the body's maximum; for example, 30 / 120 gives 0.25. Returns 0 before
    /// Setting has assigned tbBody and goes negative once HP drops below zero.
    /// </summary>
    public float GetHPProgress()
    {
        if( tbBody == null )
        {
            return 0.0f;
        }
        return (float)HP / (float)tbBody.hp;
    }

    #region private method

    /// <summary>
    /// Rebuilds the weapons for the body stored in DataObject. It clears the three mounts, creates
    /// one, two or three WeaponBase instances according to the body type, and then gives each its
    /// saved weapon row. The param argument is not read.
    /// </summary>
    private void Setting( MyEventData param )
    {
        if( m_W1 != null )
        {
            foreach( Transform t in m_W1.transform )
            {
                // Destroy takes effect at the end of the frame, so the children remain in the
                // hierarchy while this loop runs.
                Destroy( t.gameObject );
            }
        }
        if( m_W2 != null )
        {
            foreach( Transform t in m_W2.transform )
            {
                Destroy( t.gameObject );
            }
        }
        if( m_W3 != null )
        {
            foreach( Transform t in m_W3.transform )
            {
                Destroy( t.gameObject );
            }
        }
        mWeapon1 = null;
        mWeapon2 = null;
        mWeapon3 = null;

        tbBody = DataObject.Instance.GetTBBody( DataObject.Instance.GetLastBodyId() );
        // Body type W1 fills one mount and W2 fills two. Any other type value falls into the
        // three-mount branch.
        if( tbBody.type == TBBody.BODY_TYPE_W1 )
        {
            mWeapon1 = Instantiate( Resources.Load<WeaponBase>( "WeaponBase" ), m_W1.transform );
        }
        else if( tbBody.type == TBBody.BODY_TYPE_W2 )
        {
            mWeapon1 = Instantiate( Resources.Load<WeaponBase>( "WeaponBase" ), m_W1.transform );
            mWeapon2 = Instantiate( Resources.Load<WeaponBase>( "WeaponBase" ), m_W2.transform );
        }
        else
        {
            mWeapon1 = Instantiate( Resources.Load<WeaponBase>( "WeaponBase" ), m_W1.transform );
            mWeapon2 = Instantiate( Resources.Load<WeaponBase>( "WeaponBase" ), m_W2.transform );
            mWeapon3 = Instantiate( Resources.Load<WeaponBase>( "WeaponBase" ), m_W3.transform );
        }

        // A saved weapon id of 0 or less leaves that instance without a SetTBWeapon call.
        if( mWeapon1 != null && DataObject.Instance.GetLastWeapon1( tbBody.id ) > 0 )
        {
            mWeapon1.SetTBWeapon( DataObject.Instance.GetTBWeapon( DataObject.Instance.GetLastWeapon1( tbBody.id ) ) );
        }
        if( mWeapon2 != null && DataObject.Instance.GetLastWeapon2( tbBody.id ) > 0 )
        {
            mWeapon2.SetTBWeapon( DataObject.Instance.GetTBWeapon( DataObject.Instance.GetLastWeapon2( tbBody.id ) ) );
        }
        if( mWeapon3 != null && DataObject.Instance.GetLastWeapon3( tbBody.id ) > 0 )
        {
            mWeapon3.SetTBWeapon( DataObject.Instance.GetTBWeapon( DataObject.Instance.GetLastWeapon3( tbBody.id ) ) );
        }
    }

    #endregion
}
