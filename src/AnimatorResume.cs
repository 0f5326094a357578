/*
 * Snapshots every Animator under this object and can later put each one back into its recorded
 * state. Save builds one ResumeInfo per Animator found by GetComponentsInChildren, holding each
 * layer's state hash and normalized time plus each parameter's value. OnEnable calls Restore,
 * which replays the snapshots and then discards them, so each Save is restored at most once.
 * SaveAll runs Save on every AnimatorResume under a given root.
 */
using UnityEngine;

/// <summary>
/// オブジェクトに接続されている全 Animator を含めて状態を保存し、指定時点の状態に復帰させる.
/// オブジェクト単位で有効なので、オブジェクト・プールからの利用に適している.
/// アクティブになった際に Restore() を呼び出し、非アクティブになる直前に Save() を呼び出すように使用する.
/// オブジェクト・プールから取り出してアクティブにした際には必ず状態復帰しなければならない.
/// Save() は必ずアクティブから非アクティブに移行する直前でなければならない.
/// </summary>
[DisallowMultipleComponent]
public class AnimatorResume : MonoBehaviour
{
	/// <summary>
	/// アニメーション状態の情報.
	/// 例: body.Save(anim1); body.Restore()
	///     複数の Animator を利用している場合は ResumeInfo を複数個作成して管理する.
	/// </summary>
	[System.Serializable]
	private class ResumeInfo
	{
		[System.Serializable]
		private struct LayerInfo
		{
			public int nameHash;
			public float time;
		}
		
		[System.Serializable]
		private struct ParamInfo
		{
			public AnimatorControllerParameter param;
			/// <summary>
			/// Holds the parameter value boxed as float, int or bool. Restore unboxes it with a
			/// cast that matches the type recorded in param.
			/// </summary>
			public object value;
		}
		
		private Animator anim;
		private LayerInfo[] layerInfo;
		private ParamInfo[] paramInfo;

		/// <summary>
		/// アニメーション状態を復帰させる.
		/// </summary>
		public void Restore()
		{
			// Sends each layer back to its saved state via Play, starting at the saved normalized
			// time. Indexing layerInfo by the current layerCount relies on the layer count being
			// unchanged since Save.
			for (int i = 0; i < anim.layerCount; ++i)
			{
				LayerInfo info = layerInfo[i];
				anim.Play(info.nameHash, i, info.time);
			}
			
			if (paramInfo == null)  return;
			
			for (int i = 0; i < paramInfo.Length; ++i)
			{
				switch (paramInfo[i].param.type)
				{
				case AnimatorControllerParameterType.Float:
					anim.SetFloat(paramInfo[i].param.nameHash, (float)paramInfo[i].value);
					break;
				case AnimatorControllerParameterType.Int:
					anim.SetInteger(paramInfo[i].param.nameHash, (int)paramInfo[i].value);
					break;
				case AnimatorControllerParameterType.Bool:
					anim.SetBool(paramInfo[i].param.nameHash, (bool)paramInfo[i].value);
					break;
				// Trigger values were read with GetBool in Save and are written back as a bool in
				// the same way.
				case AnimatorControllerParameterType.Trigger:
					anim.SetBool(paramInfo[i].param.nameHash, (bool)paramInfo[i].value);
					break;
				}
			}
		}
	
		/// <summary>
		/// 対象となる Animator のアニメーション状態を保存する.
		/// </summary>
		/// <param name="animator"></param>
		public void Save(Animator animator)
		{
			// Keeps the Animator reference so that Restore writes back into the same component it
			// read from.
			anim = animator;
			layerInfo = new LayerInfo[anim.layerCount];
			for (int i = 0; i < layerInfo.Length; ++i)	layerInfo[i] = new LayerInfo();
			for (int i = 0; i < anim.layerCount; ++i)
			{
				// fullPathHash identifies the state by its full layer and state path, which Play
				// accepts directly. normalizedTime can exceed 1 for a looping state that has
				// already played through more than once.
				layerInfo[i].nameHash = anim.GetCurrentAnimatorStateInfo(i).fullPathHash;
				layerInfo[i].time = anim.GetCurrentAnimatorStateInfo(i).normalizedTime;
			}
			
			paramInfo = new ParamInfo[anim.parameterCount];
			for (int i = 0; i < paramInfo.Length; ++i)
			{
				paramInfo[i].param = anim.GetParameter(i);
				switch (paramInfo[i].param.type)
				{
				case AnimatorControllerParameterType.Float:
					paramInfo[i].value = anim.GetFloat(paramInfo[i].param.nameHash);
					break;
				case AnimatorControllerParameterType.Int:
					paramInfo[i].value = anim.GetInteger(paramInfo[i].param.nameHash);
					break;
				case AnimatorControllerParameterType.Bool:
					paramInfo[i].value = anim.GetBool(paramInfo[i].param.nameHash);
					break;
				case AnimatorControllerParameterType.Trigger:
					paramInfo[i].value = anim.GetBool(paramInfo[i].param.nameHash);
					break;
				}
			}
		}
	}

	ResumeInfo[] resumeInfo;

	/// <summary>
	/// Restore() が呼ばれる前に、あらかじめシーンから対象オブジェクトと接続 Animator の参照をすべて得るのに適したメソッド.
	/// </summary>
	private void Awake()
	{}
	
	/// <summary>
	/// 非アクティブになる場合は保存しない.
	/// </summary>
	private void OnDisable()
	{
	}

	/// <summary>
	/// アクティブになる場合は復帰する.
	/// </summary>
	private void OnEnable()
	{
		Restore();
	}
	
	/// <summary>
	/// アクティブにした状態であればこのメソッドを明示的にコールして復帰させること.
	/// </summary>
	public void Restore()
	{
		// There is nothing to restore when Save has not run since the last restore, for example on
		// the first enable.
		if (resumeInfo == null)	return;
		
		for (int i = 0; i < resumeInfo.Length; ++i)
		{
			resumeInfo[i].Restore();
		}
		
		// Dropping the snapshots means a later re-enable does not rewind to the same old state
		// unless Save is called again.
		resumeInfo = null;
	}
	
	/// <summary>
	/// Start() が呼ばれた後にダメージを受けたり武器を持っている状態になることが多いので、Start() に拠らず明示的なコールが必要でそのメソッド
	/// </summary>
	public void Save()
	{
		// Collects the Animators on this object and its descendants. With the default arguments,
		// Animators on inactive children are left out, so Save needs to run while the hierarchy is
		// still active.
		Animator[] anim = this.gameObject.GetComponentsInChildren<Animator>(); 
		resumeInfo = new ResumeInfo[anim.Length];
		for (int i = 0; i < resumeInfo.Length; ++i)
		{
			resumeInfo[i] = new ResumeInfo();
			resumeInfo[i].Save(anim[i]);
		}
	}
	
	/// <summary>
	/// 全てを保存したい場合は target に与えた親オブジェクトを頂点にした全子に状態保存するのにふさわしいメソッド
	/// </summary>
	/// <param name="target"></param>
	public static void SaveAll(GameObject target)
	{
		// Finds the AnimatorResume components on the target and its active descendants and saves
		// each one, so nested objects each store their own snapshot.
		AnimatorResume[] ar = target.GetComponentsInChildren<AnimatorResume>();
		foreach (AnimatorResume r in ar)
		{
			r.Save();
		}
	}
}
