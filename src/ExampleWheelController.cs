using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raised above Unity's default cap of 7 rad/s so the wheel can spin fast enough to show
        // motion.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f, 0f, 0f) * acceleration, ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f, 0f, 0f) * acceleration, ForceMode.Acceleration);
        }

        // Fake Motion Vectors using the "motionAmount" property, in real life scenario the
        // user would have to code a more complex logic in order to correctly calculate the
        // motion vectors for the moving parts
        var motionAmount = -m_Rigidbody.angularVelocity.x / 100f;

        // The sign is flipped so Up-arrow spin gives a positive amount. The clamp is reached at 25
        // rad/s (25 / 100 = 0.25). Renderer.material makes a per-renderer copy.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
}
