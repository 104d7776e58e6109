/*
 * Holds an enemy's hit points and reacts to player weapons and stage clears. SetData loads HP from
 * a TBEnemy, and the trigger callbacks subtract WeaponProjectile damage. Bombs spread damage to
 * Enemy-tagged colliders within radius 1, and lasers also deal damage on every fourth stay
 * callback per weapon id. When HP reaches zero, EnemyDie drops one item, adds score and destroys
 * the object; a STAGE_CLEAR event destroys it with only an effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Sprite tinted yellow on each hit and set back to white by ReColor 0.3 s later.
    /// </summary>
    [SerializeField] SpriteRenderer bg;
    PlayerControl player;
    TBEnemy tbEnemy;
    float nHP;
    GameObject objExpire;
    GameObject objBomb;
    GameObject objHit;
    bool boss;
    /// <summary>
    /// Set by EnemyDie so a second lethal hit before the object is gone drops no second item and
    /// adds no more score.
    /// </summary>
    bool dead;

    /// <summary>
    /// Per-weapon-id count of laser stay callbacks. Entries are never removed, so counting
    /// continues across separate contacts with the same id.
    /// </summary>
    Dictionary<int, int> CheckLaserHit = new Dictionary<int, int>();

    //------------------------------------------------------------
    public void SetBoss(bool boss)
    {
        this.boss = boss;
    }

    //------------------------------------------------------------
    public bool IsBoss()
    {
        return boss;
    }

    //------------------------------------------------------------
    void Start()
    {
        // Effect prefabs are loaded once here and instantiated on hits, bombs and deaths.
        objExpire = Resources.Load<GameObject>("Effect/effect_expireEnemy");        
        objHit = Resources.Load<GameObject>("Effect/effect_hitNormal");
        objBomb = Resources.Load<GameObject>("Effect/effect_expire001");
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.STAGE_CLEAR, StateClear);
    }

    //------------------------------------------------------------
    void OnDestroy()
    {
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.STAGE_CLEAR, StateClear);
    }

    //------------------------------------------------------------
    public void StateClear(MyEventData param)
    {
        // A stage clear destroys the enemy without EnemyDie, so no item drops and no score is
        // added.
        GameObject obj = GameObject.Instantiate(objExpire);
        obj.transform.position = this.transform.position;
        Destroy(obj, 1f);
        Destroy(this.gameObject);
    }

    //------------------------------------------------------------
    public void SetData(TBEnemy data)
    {
        tbEnemy = data;
        nHP = data.hp;
    }

    //------------------------------------------------------------
    public void SetPlayer(PlayerControl player)
    {
        this.player = player;
    }

    //------------------------------------------------------------
    public PlayerControl GetPlayer()
    {
        return this.player;
    }

    //------------------------------------------------------------
    public TBEnemy GetTBEnemy()
    {
        return this.tbEnemy;
    }

    //------------------------------------------------------------
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "WeaponProjectile")
        {
            WeaponProjectile WM = collision.GetComponent<WeaponProjectile>();

            // A bomb deals no direct damage here; this enemy is hurt only if the overlap below
            // finds its collider.
            if (WM.GetTBWeapon().type == TBWeapon.TYPE_B)
            {
                // 폭탄
                float radius = 1.0f;

                // Collects every collider within 1 unit of this enemy's center. Each one tagged
                // Enemy, which can include this enemy, takes the bomb's full damage.
                Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, radius);
                foreach (Collider2D col in colliders)
                {
                    if (col.tag == "Enemy")
                    {
                        col.GetComponent<Enemy>().SetBombDamage(WM);
                    }
                }

                GameObject obj2 = GameObject.Instantiate(objBomb);
                obj2.transform.position = collision.transform.position;
                Destroy(obj2, 1f);
            }
            else
            {
                bg.color = new Color(1f, 1f, 0.5f);
                Invoke("ReColor", 0.3f);

                // Every non-bomb weapon, laser included, deals its damage once on entering.
                nHP -= WM.GetDamage();

                GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.hit);

                // 히트
                GameObject objHitObj = GameObject.Instantiate(objHit);
                objHitObj.transform.position = collision.transform.position;
                Destroy(objHitObj, 1f);

                // 다이 체크.
                if (nHP <= 0 && !dead)
                {
                    GameObject objExpireObj = GameObject.Instantiate(objExpire);
                    objExpireObj.transform.position = this.transform.position;
                    Destroy(objExpireObj, 1f);
                    EnemyDie();
                }
            }            

            // remove bullet.
            if (WM.GetTBWeapon().type != TBWeapon.TYPE_L && WM.GetTBWeapon().type != TBWeapon.TYPE_AR)
            {
                // Laser and TYPE_AR projectiles are not destroyed on contact; all other types,
                // bombs included, are.
                Destroy(collision.gameObject);
            }
        }
    }

    //------------------------------------------------------------
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "WeaponProjectile")
        {
            WeaponProjectile WM = collision.GetComponent<WeaponProjectile>();

            if (WM.GetTBWeapon().type == TBWeapon.TYPE_L)
            {
                // 4번에 1번만 타격판정이 된다. ( 레이저 무기 )
                int value = 0;
                // TryGetValue leaves value at 0 for an unseen id, so the first stay callback deals
                // damage.
                CheckLaserHit.TryGetValue(WM.GetTBWeapon().id, out value);

                // Damage lands on counts 0, 4, 8 and so on; eight stay callbacks give two hits.
                if (value % 4 == 0)
                {
                    bg.color = new Color(1f, 1f, 0.5f);
                    Invoke("ReColor", 0.3f);

                    nHP -= WM.GetDamage();

                    GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.hit);

                    // 히트
                    GameObject objHitObj = GameObject.Instantiate(objHit);
                    objHitObj.transform.position = this.transform.position;
                    Destroy(objHitObj, 1f);

                    // 다이 체크.
                    if (nHP <= 0 && !dead)
                    {
                        GameObject objExpireObj = GameObject.Instantiate(objExpire);
                        objExpireObj.transform.position = this.transform.position;
                        Destroy(objExpireObj, 1f);
                        EnemyDie();
                    }
                }

                // 카운트.
                value++;
                // The counter is stored even when no damage lands, so the next hit comes four
                // callbacks later.
                CheckLaserHit[WM.GetTBWeapon().id] = value;
            }
        }        
    }

    //------------------------------------------------------------
    void ReColor()
    {
        bg.color = Color.white;
    }

    //------------------------------------------------------------
    public void SetBombDamage(WeaponProjectile WM)
    {
        // Same handling as a direct hit, except the hit effect spawns on this enemy instead of on
        // the projectile.
        bg.color = new Color(1f, 1f, 0.5f);
        Invoke("ReColor", 0.3f);

        nHP -= WM.GetDamage();

        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.hit);

        // 히트
        GameObject objHitObj = GameObject.Instantiate(objHit);
        objHitObj.transform.position = this.transform.position;
        Destroy(objHitObj, 1f);

        // 다이 체크.
        if (nHP <= 0 && !dead)
        {
            GameObject objExpireObj = GameObject.Instantiate(objExpire);
            objExpireObj.transform.position = this.transform.position;
            Destroy(objExpireObj, 1f);
            EnemyDie();
        }
    }

    //------------------------------------------------------------
    void EnemyDie()
    {
        // The object goes at the end of the frame, so a later hit in the same step must not kill
        // it again.
        dead = true;
        // Drops are checked in order, each with a fresh 30-in-1000 roll: magnet only while
        // isMagnet() is false, then guard only while guard is false, then heal, else coins.
        // Exactly one item always drops.
        if (DataObject.Instance.isMagnet() == false && Random.Range(0, 1000) < 30)
        {
            // 자석 획득
            Item item = GameObject.Instantiate(Resources.Load<Item>("Item"));
            item.transform.position = this.transform.position;
            item.SetData(new TBItem(TBItem.ITEM_TYPE_MAGNET, 0));
        }
        else if (DataObject.Instance.guard == false && Random.Range(0, 1000) < 30)
        {
            // 스킬 획득
            Item item = GameObject.Instantiate(Resources.Load<Item>("Item"));
            item.transform.position = this.transform.position;
            item.SetData(new TBItem(TBItem.ITEM_TYPE_GUARD, 0));
        }
        else if (Random.Range(0, 1000) < 30)
        {
            // 체력 회복
            Item item = GameObject.Instantiate(Resources.Load<Item>("Item"));
            item.transform.position = this.transform.position;
            // The heal amount is an int from 100 to 999, since Random.Range with int arguments
            // excludes the upper bound.
            item.SetData(new TBItem(TBItem.ITEM_TYPE_HEAL, Random.Range(100, 1000)));
        }
        else
        {
            // 코인
            Item item = GameObject.Instantiate(Resources.Load<Item>("Item"));
            item.transform.position = this.transform.position;
            int value = 50 * DataObject.Instance.CurrentState;
            // Coin value centers on 50 per CurrentState. At state 2 the value is 100, and the drop
            // is 90 to 109.
            item.SetData(new TBItem(TBItem.ITEM_TYPE_COIN, Random.Range(value - 10, value + 10)));
        }

        DataObject.Instance.CurrentScore += 3;
        Destroy(this.gameObject);
    }

}
