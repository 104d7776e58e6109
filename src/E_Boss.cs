/*
 * Runs a boss enemy's two attacks once its sibling Enemy component is in place. One second after
 * spawn, Start caches the Enemy and starts two independent coroutines. One is a laser cycle that
 * puts elaserFixReady beams between TranCenter and each TranLaser point for 1 s, then elaserFix
 * beams for 3 s. The other fires a volley of missiles from every TranMissile point each 0.3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E_Boss : MonoBehaviour
{
    Enemy enemy;

    [SerializeField] Transform TranCenter = null;
    [SerializeField] Transform[] TranLaser = null;
    [SerializeField] Transform[] TranMissile = null;

    /// <summary>
    /// Beams of the current laser phase. They are created without a parent, so they outlive the
    /// boss unless destroyed here or in OnDestroy.
    /// </summary>
    List<E_LaserFixed> inst_Laser = new List<E_LaserFixed>();

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Setup and the first attacks wait one second; both coroutines read enemy, so they start
        // only after it is cached.
        yield return new WaitForSeconds(1f);

        enemy = GetComponent<Enemy>();
        StartCoroutine("CoFireLaser");
        StartCoroutine("CoFireMissile");

    }

    //------------------------------------------------------------ 
    void OnDestroy()
    {
        foreach (var obj in inst_Laser)
        {
            Destroy(obj.gameObject);
        }
        inst_Laser.Clear();
    }

    //------------------------------------------------------------
    IEnumerator CoFireLaser()
    {
        while (true)
        {
            if (enemy == null || enemy.GetPlayer() == null)
            {
                // With no Enemy or no player yet, the laser cycle checks again once a second
                // instead of firing.
                yield return new WaitForSeconds(1f);
                continue;
            }

            for (int i = 0; i < TranLaser.Length; i++)
            {
                var objBeam = GameObject.Instantiate(Resources.Load<E_LaserFixed>("Enemy/Weapon/elaserFixReady"),
                    TranLaser[i].position, Quaternion.identity);
                objBeam.SetData(enemy.GetTBEnemy());
                objBeam.SetTransSrc(TranCenter);
                objBeam.SetTransDest(TranLaser[i]);
                inst_Laser.Add(objBeam);
            }

            yield return new WaitForSeconds(1.0f);
            // The first phase's beams are removed before the second phase spawns, so the list
            // holds one phase at a time.
            foreach (var obj in inst_Laser)
            {
                Destroy(obj.gameObject);
            }
            inst_Laser.Clear();

            for (int i = 0; i < TranLaser.Length; i++)
            {
                var objBeam = GameObject.Instantiate(Resources.Load<E_LaserFixed>("Enemy/Weapon/elaserFix"),
                    TranLaser[i].position, Quaternion.identity);
                objBeam.SetData(enemy.GetTBEnemy());
                objBeam.SetTransSrc(TranCenter);
                objBeam.SetTransDest(TranLaser[i]);
                inst_Laser.Add(objBeam);
            }

            // The next cycle starts right after this wait, so one full laser cycle takes 4 s.
            yield return new WaitForSeconds(3.0f);
            foreach (var obj in inst_Laser)
            {
                Destroy(obj.gameObject);
            }
            inst_Laser.Clear();
        }
    }

    //------------------------------------------------------------
    IEnumerator CoFireMissile()
    {
        // Unlike the laser cycle, this loop never checks for a player and fires from the moment it
        // starts.
        while (true)
        {
            for (int i = 0; i < TranMissile.Length; i++)
            {
                // Each missile flies toward a point that DataObject computes from the boss center
                // and this muzzle position.
                Vector3 vDest = DataObject.Instance.GetDestVector(TranCenter.position, TranMissile[i].position);

                var objBullet = GameObject.Instantiate(Resources.Load<E_Missile>("Enemy/Weapon/emissile"),
                    TranMissile[i].position, Quaternion.identity);
                objBullet.SetData(enemy.GetTBEnemy());
                objBullet.SetTarget(vDest);
            }

            yield return new WaitForSeconds(0.3f);
        }
    }
}
