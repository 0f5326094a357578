/*
 * Destroys its object when the child particle system is gone or has ended. When speed control is
 * on, it also slows the simulation in proportion whenever a frame takes longer than 1/30 second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Effect_Script : MonoBehaviour
{
	public bool m_SpeedControl = false;

	// Update is called once per frame
	void Update()
	{
		ParticleSystem effect = this.GetComponentInChildren<ParticleSystem>();

		// 30フレームを下回った場合、フレーム落ちに応じてシミュレーション速度を下げる
		if (m_SpeedControl && effect != null)
		{
			const float targetDeltaTime = 1.0f / 30.0f;
			float currentDeltaTime = Time.deltaTime;
			float levelDeltaTime = 1.0f;

			if (currentDeltaTime > targetDeltaTime)
			{
				// Example: a frame of 0.05 seconds gives 0.0333 / 0.05 ≈ 0.67 simulation speed.
				levelDeltaTime = targetDeltaTime / currentDeltaTime;
			}

			ParticleSystem.MainModule mainModule = effect.main;
			mainModule.simulationSpeed = levelDeltaTime;
		}

		// 終了したら削除
		if (effect == null || !effect.IsAlive())
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
