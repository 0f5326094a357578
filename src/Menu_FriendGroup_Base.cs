/*
 * Base for the friend window's tab groups. Subclasses override the setup, request, reload, exec
 * and move hooks, and the base TaskReload only raises m_ReloadTask, whatever its argument.
 */
using UnityEngine;

public class Menu_FriendGroup_Base : MonoBehaviour
{
	[SerializeField]
	protected Menu_FriendWindow		m_MenuFriendWindow;
	protected bool					m_ReloadTask;

	public Menu_FriendWindow GetFriendWindow() { return m_MenuFriendWindow; }

	public virtual void Setup(){}
	public virtual void TaskRequest() {}
	public virtual void TaskReload(bool enable) { m_ReloadTask = true; }

	public virtual void Exec() {}

	public virtual void MoveFriendData(FRIEND_DATA friendData) {}
}
