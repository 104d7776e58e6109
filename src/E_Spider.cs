/*
 * Keeps one elaserFix beam running from this enemy to mFirePos: each 5.2 s cycle waits 0.2 s,
 * spawns a beam, holds it 5 s, then destroys it. Unlike the other shooters, it starts right away
 * and never checks for a player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E_Spider : MonoBehaviour
{
    [SerializeField] GameObject mFirePos = null;

    Enemy enemy;

    bool isTrace;

    List<E_LaserFixed> inst_Laser = new List<E_LaserFixed>();

    void Start()
    {
        enemy = GetComponent<Enemy>();
        StartCoroutine("CoFireLaser");
    }

    void OnDestroy()
    {
        // Any exception while destroying remaining beams is caught and ignored, so OnDestroy
        // itself never throws.
        try
        {
            foreach (var obj in inst_Laser)
            {
                Destroy(obj.gameObject);
            }
            inst_Laser.Clear();
        }
        catch (System.Exception)
        {

        }
    }

    //------------------------------------------------------------
    IEnumerator CoFireLaser()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            var objBeam = GameObject.Instantiate(Resources.Load<E_LaserFixed>("Enemy/Weapon/elaserFix"),
                mFirePos.transform.position, Quaternion.identity);
            objBeam.SetData(enemy.GetTBEnemy());
            // With this transform as the source, the beam follows the spider as it moves.
            objBeam.SetTransSrc(transform);
            objBeam.SetTransDest(mFirePos.transform);
            inst_Laser.Add(objBeam);

            yield return new WaitForSeconds(5.0f);
            foreach (var obj in inst_Laser)
            {
                Destroy(obj.gameObject);
            }
            inst_Laser.Clear();
        }
    }

}
