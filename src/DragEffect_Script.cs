using UnityEngine;


public class DragEffect_Script : MonoBehaviour
{
	Vector3 m_Direction = Vector3.zero;
	private bool m_SpeedControl;
	float m_Velocity;

	public bool SpeedControl
	{
		set { m_SpeedControl = value; }
	}

	public Vector3 Direction
	{
		set { m_Direction = value; }
	}
	
	/// <summary>
	/// 秒速.
	/// </summary>
	public float Velocity
	{
		set { m_Velocity = value; }
	}
		
	// Update is called once per frame
	void Update()
	{
		ParticleSystem effect = this.GetComponentInChildren<ParticleSystem>();
		if (effect == null)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		ParticleSystem.MainModule mainModule = effect.main;

		// 30フレームを下回った場合、フレーム落ちに応じてシミュレーション速度を下げる
		if (m_SpeedControl && effect != null)
		{
			const float	targetDeltaTime = 1.0f / 30.0f;
			float	currentDeltaTime = Time.deltaTime;
			float	levelDeltaTime = 1.0f;

			if (currentDeltaTime > targetDeltaTime)
			{
					// Example: at 20 fps, delta is 0.05 and the speed becomes 0.0333 / 0.05 ≈
					// 0.67.
					levelDeltaTime = targetDeltaTime / currentDeltaTime;
			}

			mainModule.simulationSpeed = levelDeltaTime;
		}

		// With start V and change -V, speed is V at time 0, 0.25V halfway through and zero at the
		// end of the duration.
		float speed = EasingOut(effect.time, m_Velocity, -m_Velocity, mainModule.duration);
		this.transform.position += m_Direction * speed * Time.deltaTime;
		
		// 終了したら削除
		if (effect == null || !effect.IsAlive())
		{
			GameObject.Destroy(this.gameObject);
		}
	}

	// 二次のイーズアウト（t:経過時間 b:開始値 c:変化量 d:期間）
	float EasingOut(float t, float b, float c, float d)
	{
		t = t / d;
		return -c * t * (t - 2) + b;
	}
}
