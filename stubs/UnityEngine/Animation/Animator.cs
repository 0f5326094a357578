// Stand-in for Unity's Animator (+AnimatorStateInfo, AnimatorControllerParameter, AnimatorClipInfo, AnimationClip): there is no controller and no state machine.
// It keeps the parameters set on it and the state last played; a state always counts as played through (normalizedTime 1),
// and before any Play (or after Play of hash 0) the current state answers IsName for any name, so code that waits for a state ends.
// The game's controllers raise the Bool "end" when their animation is over (through ParamController), a battle unit's
// "dead_close" when its death animation is; with no controller every animation is over, so these read true until code sets them.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float, Int, Bool, Trigger }

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
		public int nameHash;
	}

	public struct AnimatorStateInfo
	{
		readonly int m_Hash;
		internal AnimatorStateInfo(int hash) { m_Hash = hash; }
		public bool IsName(string name) { return m_Hash == 0 || Animator.StringToHash(name) == m_Hash; }
		public int fullPathHash { get { return m_Hash; } }
		public int shortNameHash { get { return m_Hash; } }
		public float normalizedTime { get { return 1f; } }
		public bool loop { get { return false; } }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		static readonly int s_End = StringToHash("end"), s_DeadClose = StringToHash("dead_close");
		readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
		readonly List<AnimatorControllerParameter> m_Params = new List<AnimatorControllerParameter>();
		int m_State;
		readonly Dictionary<int, int> m_Lowered = new Dictionary<int, int>();
		public float speed = 1f;
		// Set by a layout whose controller raises these Bools when an animation is over: with no animation time they
		// read raised, from the frame after code lowers them.
		public string[] raisedByController = new string[0];

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "") h = (h ^ c) * 16777619;
			s_Names[(int)h] = name;
			return (int)h;
		}

		void Set(int id, AnimatorControllerParameterType type, object value)
		{
			if (!m_Values.ContainsKey(id))
			{
				string n;
				s_Names.TryGetValue(id, out n);
				m_Params.Add(new AnimatorControllerParameter { name = n, type = type, nameHash = id });
			}
			m_Values[id] = value;
		}
		T Get<T>(int id) { object v; return m_Values.TryGetValue(id, out v) && v is T t ? t : default(T); }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { Set(id, AnimatorControllerParameterType.Bool, value); m_Lowered[id] = value ? -1 : Time.frameCount; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return Raised(id) || (m_Values.ContainsKey(id) || (id != s_End && id != s_DeadClose) ? Get<bool>(id) : true); }
		bool Raised(int id)
		{
			int f;
			return System.Array.Exists(raisedByController, n => StringToHash(n) == id) && (!m_Lowered.TryGetValue(id, out f) || f >= 0 && Time.frameCount > f);
		}
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Set(id, AnimatorControllerParameterType.Int, value); }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { Set(id, AnimatorControllerParameterType.Float, value); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetTrigger(string name) { Set(StringToHash(name), AnimatorControllerParameterType.Trigger, true); }

		public AnimatorControllerParameter[] parameters { get { return m_Params.ToArray(); } }
		public int parameterCount { get { return m_Params.Count; } }
		public AnimatorControllerParameter GetParameter(int index) { return m_Params[index]; }
		public int layerCount { get { return 1; } }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { m_State = StringToHash(stateName); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { m_State = stateNameHash; }
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { m_State = StringToHash(stateName); }
		public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = 0f) { m_State = stateNameHash; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		public void Update(float deltaTime) { }
	}
}
