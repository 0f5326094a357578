// Stand-in for Unity's renderers, camera, particles and rigid body (Renderer, SpriteRenderer, LineRenderer, Camera, ParticleSystem, Rigidbody): they keep the values set on them; nothing is drawn or simulated.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled = true;
		public Material[] materials = new Material[0];
		/// <summary>
		/// Here material and sharedMaterial are the same object; in Unity, reading material gives
		/// the renderer its own copy, so changes do not reach other renderers.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material sharedMaterial { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
		public int positionCount
		{
			get { return m_Positions.Length; }
			set { System.Array.Resize(ref m_Positions, value); }
		}
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position;
			else Debug.LogError("LineRenderer.SetPosition index out of bounds!");
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;
		public int eventMask = -1;
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }
			public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
			public float duration { get { return m_System.m_Duration; } }
		}
		float m_SimulationSpeed = 1f, m_Duration = 1f;
		public MainModule main { get { return new MainModule(this); } }
		public float time;
		public void Play() { time = 0f; }
		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { }
		// No particles are ever emitted, so a system is never alive (effects end at once).
		public bool IsAlive() { return false; }
	}

	public enum ForceMode { Acceleration }

	public class Rigidbody : Component
	{
		public float maxAngularVelocity = 7f;
		public Vector3 angularVelocity;
		/// <summary>
		/// Torque is ignored, and angularVelocity keeps whatever was set; Unity would apply it to
		/// the spin.
		/// </summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
	}
}
