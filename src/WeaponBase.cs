/*
 * Drives one equipped weapon described by a TBWeapon: SetTBWeapon comes first, then StartFire
 * picks a behavior by tbWeapon.type and StopFire undoes it. Most types loop a coroutine that
 * spawns projectiles through FireTarget toward points DataObject computes from an origin and a
 * marker transform. L maintains a beam line and trigger collider, AR keeps a spawned object on
 * this one, C periodically pushes enemies, and MG toggles DataObject's magnet. The L and AR helper
 * objects live in col and ar until StopFire or OnDestroy destroys them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponBase : MonoBehaviour {
    /// <summary>
    /// Marker transforms: each Fire object gives an aim point paired with this object's position,
    /// while the Src/Dest pairs give M3 side shots their own origin and aim.
    /// </summary>
    [SerializeField] private GameObject m_FireFront;
    [SerializeField] private GameObject m_FireLeft;
    [SerializeField] private GameObject m_FireRight;
    [SerializeField] private GameObject m_FireLeft1;
    [SerializeField] private GameObject m_FireRight1;
    [SerializeField] private GameObject m_FixFront;
    [SerializeField] private GameObject m_SrcLeft;
    [SerializeField] private GameObject m_SrcRight;
    [SerializeField] private GameObject m_DestLeft;
    [SerializeField] private GameObject m_DestRight;

	[SerializeField] private SpriteRenderer m_Sprite;

	/// <summary>
	/// Used only by the L type; StopFire collapses it.
	/// </summary>
	[SerializeField] private LineRenderer lineRend;
    /// <summary>
    /// Null until SetTBWeapon; while null, StartFire and StopFire do nothing and GetSprite returns
    /// null.
    /// </summary>
    private TBWeapon tbWeapon;
    /// <summary>
    /// col and ar are created as root objects, not parented here, so OnDestroy and StopFire must
    /// destroy them explicitly.
    /// </summary>
    private GameObject ar;
    private BoxCollider2D col;
    void Start () {
        
	}

    void OnDestroy()
    {
        StopAllCoroutines();
        if (col != null)
        {
            Destroy(col.gameObject);
        }
        if(ar != null)
        {
            Destroy(ar.gameObject);
        }
    }

    public string GetSprite()
    {
        if (tbWeapon == null)
        {
            return null;
        }

        return tbWeapon.GetSprite();
    }

    /// <summary>
    /// The argument must not be null; the sprite is loaded from a Resources folder named Sprite
    /// using the weapon's sprite name.
    /// </summary>
    public void SetTBWeapon(TBWeapon tbWeapon)
    {
        this.tbWeapon = tbWeapon;
        m_Sprite.sprite = Resources.Load<Sprite>("Sprite/" + tbWeapon.GetSprite());
    }

    /// <summary>
    /// Coroutines are started by string name because StopCoroutine with a string only stops
    /// coroutines started that way.
    /// </summary>
    public void StartFire()
    {
        if(tbWeapon == null)
        {
            return;
        }

        if (tbWeapon.type == TBWeapon.TYPE_M1)
        {
            StartCoroutine("CoWeaponM1");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_M3)
        {
            StartCoroutine("CoWeaponM3");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_Y)
        {
            StartCoroutine("CoWeaponY");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_W)
        {
            StartCoroutine("CoWeaponW");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_B)
        {
            StartCoroutine("CoWeaponB");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_U)
        {
            StartCoroutine("CoWeaponU");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_L)
        {
            StartCoroutine("CoWeaponL");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_A)
        {
            StartCoroutine("CoWeaponA");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_C)
        {
            StartCoroutine("CoWeaponC");
        }
        else if(tbWeapon.type == TBWeapon.TYPE_MG)
        {
            // MG runs no coroutine; it just switches the magnet on.
            DataObject.Instance.UseMagnet();
        }
        else if(tbWeapon.type == TBWeapon.TYPE_AR)
        {
            StartCoroutine("CoWeaponAR");
        }
    }

    /// <summary>
    /// Dispatches on the current tbWeapon.type, so call it before SetTBWeapon swaps weapons or the
    /// old coroutine keeps running.
    /// </summary>
    public void StopFire()
    {
        if(tbWeapon == null)
        {
            return;
        }

        if (tbWeapon.type == TBWeapon.TYPE_M1)
        {
            StopCoroutine("CoWeaponM1");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_M3)
        {
            StopCoroutine("CoWeaponM3");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_Y)
        {
            StopCoroutine("CoWeaponY");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_W)
        {
            StopCoroutine("CoWeaponW");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_B)
        {
            StopCoroutine("CoWeaponB");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_U)
        {
            StopCoroutine("CoWeaponU");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_L)
        {
            StopCoroutine("CoWeaponL");
            if (col != null)
            {
                Destroy(col.gameObject);
            }
            // A fresh two-element array holds two zero vectors, collapsing both line ends to the
            // origin.
            lineRend.SetPositions(new Vector3[2]);
        }
        else if (tbWeapon.type == TBWeapon.TYPE_A)
        {
            StopCoroutine("CoWeaponA");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_C)
        {
            StopCoroutine("CoWeaponC");
        }
        else if (tbWeapon.type == TBWeapon.TYPE_MG)
        {
            DataObject.Instance.ClearMagnet();
        }
        else if (tbWeapon.type == TBWeapon.TYPE_AR)
        {
            StopCoroutine("CoWeaponAR");
            if (ar != null)
            {
                Destroy(ar.gameObject);
            }
        }
    }

    /// <summary>
    /// The prefab must carry a WeaponProjectile component; the instance spawns at Start with no
    /// rotation and receives the weapon data and target.
    /// </summary>
    WeaponProjectile FireTarget(GameObject obj, Vector3 Start, Vector3 Target)
    {
        GameObject pInstance = (GameObject)Instantiate(obj,Start,Quaternion.identity);
        WeaponProjectile wp = pInstance.GetComponent<WeaponProjectile>();
        wp.SetWeapon(tbWeapon);
        wp.SetTarget(Target);
        return wp;
    }
    IEnumerator CoWeaponM1()
    {
        while(true)
        {
            // The aim point comes from DataObject given the origin and the front marker.
            Vector3 t = DataObject.Instance.GetDestVector(transform.position, m_FireFront.transform.position);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_m1"),transform.position, t);
            // Real-time wait, so the rate ignores Time.timeScale: one shot every 0.2 s, five per
            // second.
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }

    IEnumerator CoWeaponM3()
    {
        while (true)
        {
            Vector3 t1 = DataObject.Instance.GetDestVector(transform.position, m_FireFront.transform.position);

            // M3 fires three shots per volley: one forward from the center and one from each side
            // source toward its own destination marker.
            Vector3 t2 = DataObject.Instance.GetDestVector(m_SrcLeft.transform.position, m_DestLeft.transform.position);

            Vector3 t3 = DataObject.Instance.GetDestVector(m_SrcRight.transform.position, m_DestRight.transform.position);

            FireTarget(Resources.Load<GameObject>("Weapon/weapon_m1"), transform.position, t1);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_m1"), m_SrcLeft.transform.position, t2);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_m1"), m_SrcRight.transform.position, t3);
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }

    IEnumerator CoWeaponY()
    {
        while (true)
        {
            // Y fires two weapon_w shots per volley from the center, toward the left and right
            // markers.
            Vector3 tl = DataObject.Instance.GetDestVector(transform.position, m_FireLeft.transform.position);

            Vector3 tr = DataObject.Instance.GetDestVector(transform.position, m_FireRight.transform.position);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_w"), transform.position, tl);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_w"), transform.position, tr);
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }
    IEnumerator CoWeaponW()
    {
        while (true)
        {
            // W adds the second pair of side markers for four shots per volley.
            Vector3 tl1 = DataObject.Instance.GetDestVector(transform.position, m_FireLeft.transform.position);
            Vector3 tr1 = DataObject.Instance.GetDestVector(transform.position, m_FireRight.transform.position);
            Vector3 tl2 = DataObject.Instance.GetDestVector(transform.position, m_FireLeft1.transform.position);
            Vector3 tr2 = DataObject.Instance.GetDestVector(transform.position, m_FireRight1.transform.position);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_w"), transform.position, tl1);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_w"), transform.position, tr1);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_w"), transform.position, tl2);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_w"), transform.position, tr2);
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }

    IEnumerator CoWeaponB()
    {
        while (true)
        {
            Vector3 t = DataObject.Instance.GetDestVector(transform.position, m_FireFront.transform.position);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_b"), transform.position, t);
            // B fires a single shot every 0.6 s.
            yield return new WaitForSecondsRealtime(0.6f);
        }
    }

    IEnumerator CoWeaponU()
    {
        while (true)
        {
            Vector3 t = DataObject.Instance.GetDestVector(transform.position, m_FireFront.transform.position);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_u"), transform.position, t);
            // U fires every 0.05 s, twenty shots per second when the frame rate keeps up.
            yield return new WaitForSecondsRealtime(0.05f);
        }
    }

    IEnumerator CoWeaponL()
    {
        // Builds one trigger collider on a new root object; its WeaponProjectile and tag let hits
        // treat the beam like a projectile.
        col = new GameObject("LineCollider").AddComponent<BoxCollider2D>();
        col.isTrigger = true;
        WeaponProjectile wp = col.gameObject.AddComponent<WeaponProjectile>();
        wp.SetWeapon(tbWeapon);
        col.tag = "WeaponProjectile";

        while (true)
        {
            Vector3 t = DataObject.Instance.GetDestVector(transform.position, m_FireFront.transform.position);
            Vector3[] line = new Vector3[2];
            line[0] = transform.position;
            line[1] = t;
            lineRend.SetPositions(line);

            // The box spans the whole beam: its length equals the segment, it is 0.1 thick, and it
            // is centered at the midpoint.
            float lineLength = Vector3.Distance(line[0], line[1]);
            col.size = new Vector3(lineLength, 0.1f, 1f);
            Vector3 midPoint = (line[0] + line[1]) / 2f;
            col.transform.position = midPoint;

            // Slope magnitude |dy|/|dx| is negated when the beam rises leftward or falls
            // rightward, then atan gives degrees in -90..90. From (0,0) to (-1,1): slope 1,
            // negated, angle -45. A vertical beam divides by zero, giving infinity and 90 degrees.
            float angle = Mathf.Abs((line[0].y - line[1].y) / Mathf.Abs(line[0].x - line[1].x));
            if ((line[0].y < line[1].y && line[0].x > line[1].x) || (line[1].y < line[0].y && line[1].x > line[0].x))
            {
                angle *= -1;
            }
            angle = (float)(Mathf.Rad2Deg * Mathf.Atan(angle));
            col.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator CoWeaponA()
    {
        while (true)
        {
            Vector3 t = DataObject.Instance.GetDestVector(transform.position, m_FireFront.transform.position);
            FireTarget(Resources.Load<GameObject>("Weapon/weapon_a"), transform.position, t);
            // Unlike the other guns this wait uses scaled time, so A slows with Time.timeScale.
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator CoWeaponC()
    {
        while (true)
        {
            // The wait shrinks as damage grows: damage 4 gives a pulse every 6 real seconds, and
            // the first pulse only comes after one full wait.
            yield return new WaitForSecondsRealtime(10f - tbWeapon.damage);
            GameObject ef = Instantiate(Resources.Load<GameObject>("Weapon/weapon_c"));
            ef.transform.position = transform.position;
            Destroy(ef, 0.7f);
            MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PUSH_ENEMY, new MyEventData());
        }
    }

    IEnumerator CoWeaponAR()
    {
        // The prefab must hold a WeaponProjectile in itself or a child; the instance then follows
        // this object's position every frame.
        ar = Instantiate(Resources.Load<GameObject>("Weapon/weapon_ar"));
        WeaponProjectile wm = ar.GetComponentInChildren<WeaponProjectile>();
        wm.SetWeapon(tbWeapon);
        while (true)
        {
            yield return new WaitForEndOfFrame();
            ar.transform.position = transform.position;
        }
    }
}
