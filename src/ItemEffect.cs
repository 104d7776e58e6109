/*
 * Effect object that flies at 50 units per second toward a random x between -4 and 4 at height 1.
 * It stays there for one second, then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemEffect : MonoBehaviour
{
    Vector3 pos;
    // Start is called before the first frame update
    void Start()
    {
        pos = new Vector3(Random.Range(-4f, 4f), 1, 0);
        StartCoroutine(move());
    }

    IEnumerator move()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            transform.position = Vector3.MoveTowards(this.transform.position, pos, Time.deltaTime * 50);
            // MoveTowards lands exactly on the target, so exact equality ends the loop.
            if (transform.position.Equals(pos))
            {
                break;
            }
        }
        yield return new WaitForSeconds(1f);

        Destroy(this.gameObject);
        

    }

    void Destroy()
    {
        StopAllCoroutines();
    }
}
