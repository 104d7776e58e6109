/*
 * Scrolls ten stars loaded from the "Star" resource slowly down the screen. Start places one star
 * in each one-unit band from y -5 to 5, at a random x inside the guard bounds, then runs
 * DeployStar. Each frame, DeployStar moves every star toward y -5 and replaces at most one star
 * that has arrived with a new one between y 5 and 6.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BackGround : MonoBehaviour {
    GameObject m_ObjStar;
    List<Transform> m_ListStar;
    // Use this for initialization
    void Start ()
    {
        m_ListStar = new List<Transform>();
        m_ObjStar = Resources.Load<GameObject>("Star");

        for (int i = 0; i < 10; i++)
        {
            var objStar = Instantiate(m_ObjStar, new Vector3(Random.Range(DataObject.GUARD_LEFT, DataObject.GUARD_RIGHT), Random.Range(-5f + i, -5f + i + 1f), 0), Quaternion.identity);
            m_ListStar.Add(objStar.GetComponent<Transform>());
        }
        StartCoroutine("DeployStar");
    }
	
	IEnumerator DeployStar ()
    {
        float targetY = -5;
        while (true)
        {
            yield return new WaitForEndOfFrame();

            foreach (var obj in m_ListStar)
            {
                obj.position = Vector3.MoveTowards(obj.position, new Vector3(obj.position.x, targetY, 1), Time.deltaTime / 20);
            }

            foreach (var obj in m_ListStar)
            {       
                // Exact equality works because MoveTowards returns the target itself once it is
                // within one step, and y and z arrive together.
                if (obj.position.y == targetY)
                {
                    Destroy(obj.gameObject);
                    m_ListStar.Remove(obj);
                    var newObj = Instantiate(m_ObjStar, new Vector3(Random.Range(DataObject.GUARD_LEFT, DataObject.GUARD_RIGHT), Random.Range(5f, 6f), 0), Quaternion.identity);
                    m_ListStar.Add(newObj.GetComponent<Transform>());
                    // Leaving the loop keeps the foreach from going on over a list that Remove and
                    // Add just changed.
                    break;
                }
            }
        }
    }
}
