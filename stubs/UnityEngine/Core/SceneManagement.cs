// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the root objects registered through EngineLoop.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_Name;
		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { m_Name = Engine.s_ActiveScene }; }
		public static void LoadScene(string sceneName) { Engine.QueueLoad(sceneName, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			Engine.QueueLoad(sceneName, op);
			return op;
		}
	}
}
