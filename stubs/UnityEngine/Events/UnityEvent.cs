// Stand-in for Unity's UnityEngine.Events (UnityAction delegates, UnityEvent<T0>): listeners are kept and really called by Invoke.
using System.Collections.Generic;
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
	}
}
