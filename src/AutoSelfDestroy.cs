/*
 * Destroys its own game object once `time` seconds have passed after Start begins.
 */
using UnityEngine;
using System.Collections;

public class AutoSelfDestroy : MonoBehaviour
{
    public float time;

    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
        
    }
}
