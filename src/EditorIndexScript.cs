/*
 * Draws a wire sphere of radius 0.3 in rayColor at the object's position in the Scene view.
 */
using UnityEngine;

public class EditorIndexScript : MonoBehaviour
{
    public Color rayColor = Color.white;


    void OnDrawGizmos()
    {
        Gizmos.color = rayColor;
        Gizmos.DrawWireSphere(transform.position, 0.3f);
    }
}
