using UnityEngine;

public class Afterimage : MonoBehaviour
{
    public ParticleSystem ps;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(ps != null)
        {
            ParticleSystem.MainModule main = ps.main;

            if (main.startRotation.mode == ParticleSystemCurveMode.Constant)
            {
                // Converts degrees to radians and negates: a 90° Z turn gives -π/2 ≈ -1.571. Curve
                // modes are left untouched.
                main.startRotation = -transform.eulerAngles.z * Mathf.PI / 180;
            }
        }
    }
}
