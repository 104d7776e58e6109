/*
 * Draws the object's descendants as a path in the Scene view. Each gizmo pass rebuilds path_objs
 * from every descendant in hierarchy order, leaving out the object itself, and then draws a line
 * from each point to the next.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorPathScript : MonoBehaviour
{
    Transform[] theArray;
    public Color rayColor = Color.white;
    public List<Transform> path_objs = new List<Transform>();

    void OnDrawGizmos()
    {
        Gizmos.color = rayColor;
        theArray = GetComponentsInChildren<Transform>();

        path_objs.Clear();

        foreach (Transform path_obj in theArray)
        {
            if (path_obj != this.transform)
            {
                path_objs.Add(path_obj);
            }
        }

        for (int i = 0; i < path_objs.Count; i++)
        {
            Vector3 position = path_objs[i].position;
            // A sphere is drawn only with each incoming line, so the first point gets none.
            if (i > 0)
            {
                Vector3 previous = path_objs[i - 1].position;
                Gizmos.DrawLine(previous, position);
                Gizmos.DrawWireSphere(position, 0.3f);
            }
        }
    }
}
