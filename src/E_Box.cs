/*
 * Runs a looping laser attack for an enemy with several fire points around a center object. One
 * second after spawn it caches the sibling Enemy and starts CoFireLaser. While a player is set,
 * each cycle puts elaserFixReady beams from mCenterPos to each mFirePos for 1 s, swaps them for
 * elaserFix beams for 3 s, then rests 1 s. Beams are tracked in inst_Laser so each phase and
 * OnDestroy can destroy them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E_Box : MonoBehaviour
{
    [SerializeField] GameObject[] mFirePos = null;
    [SerializeField] GameObject mCenterPos = null;

    Enemy enemy;

    float rotationSpeed = 10f;
    /// <summary>
    /// Beams of the current phase are created without a parent, so OnDestroy must remove any that
    /// remain when this enemy goes.
    /// </summary>
    List<E_LaserFixed> inst_Laser = new List<E_LaserFixed>();

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        enemy = GetComponent<Enemy>();
        StartCoroutine("CoFireLaser");
    }
    
    //------------------------------------------------------------ 
    void Update()
    {
        if (enemy != null && enemy.GetPlayer() != null)
        {            
        }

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
                // Checks again once a second until both the Enemy and its player are set.
                yield return new WaitForSeconds(1f);
                continue;
            }

            for (int i = 0; i < mFirePos.Length; i++)
            {
                var objBeam = GameObject.Instantiate(Resources.Load<E_LaserFixed>("Enemy/Weapon/elaserFixReady"),
                    mFirePos[i].transform.position, Quaternion.identity);
                objBeam.SetData(enemy.GetTBEnemy());
                objBeam.SetTransSrc(mCenterPos.transform);
                objBeam.SetTransDest(mFirePos[i].transform);
                inst_Laser.Add(objBeam);
            }

            yield return new WaitForSeconds(1.0f);
            // First-phase beams are destroyed before the second phase spawns, so the list only
            // ever holds one phase.
            foreach (var obj in inst_Laser)
            {
                Destroy(obj.gameObject);
            }
            inst_Laser.Clear();

            for (int i = 0; i < mFirePos.Length; i++)
            {
                var objBeam = GameObject.Instantiate(Resources.Load<E_LaserFixed>("Enemy/Weapon/elaserFix"),
                    mFirePos[i].transform.position, Quaternion.identity);
                objBeam.SetData(enemy.GetTBEnemy());
                objBeam.SetTransSrc(mCenterPos.transform);
                objBeam.SetTransDest(mFirePos[i].transform);
                inst_Laser.Add(objBeam);
            }

            yield return new WaitForSeconds(3.0f);
            foreach (var obj in inst_Laser)
            {
                Destroy(obj.gameObject);
            }
            inst_Laser.Clear();

            // This idle gap makes one full cycle 5 s: 1 s first phase, 3 s second phase, 1 s rest.
            yield return new WaitForSeconds(1.0f);
        }
    }

}
