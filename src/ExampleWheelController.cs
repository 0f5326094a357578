using UnityEngine;

/// <summary>
/// Very basic wheel physics to demonstrate VelocityEstimation
/// Requires to set MotionAmount material property on a parent component 
/// </summary>
public class ExampleWheelController : MonoBehaviour
{
    private static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once rather than by string every frame.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    // Use this for initialization
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raised so the wheel can spin well past Unity's default angular velocity limit.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0, 0), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0, 0), ForceMode.Acceleration);
        }
        // Dividing by the 100 rad/s cap maps full spin to ±1, and the clamp then saturates at 25
        // rad/s. The sign flip makes UpArrow's negative x spin positive.
        var motionAmount = -m_Rigidbody.angularVelocity.x / 100;
        if (motionVectorRenderer)
        {
            // Renderer.material gives this renderer its own material copy, so other renderers keep
            // their value.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
        }
    }
}
