using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Empty component whose lifecycle methods do nothing, so attaching it adds no behaviour.
/// </summary>
public class Guard : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
