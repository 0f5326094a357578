/// <summary>
/// Forwards a message click to the battle scene's chat window, and does nothing when no battle
/// scene instance exists.
/// </summary>
public class Battle_PlayerDeck : UnityEngine.MonoBehaviour
{
	public void ClickMessage()
	{
		if (SingletonSceneBase<Scene_Battle>.IsInstance())
		{
			SingletonSceneBase<Scene_Battle>.Instance.OpenChatWindow();
		}
	}
}
