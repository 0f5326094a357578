/*
 * A static badge-number method with an optional count, default 0; its body is empty.
 */
using UnityEngine;

public class Notification
{
	public static void ApplicationIconBadgeNumber(int num=0)
	{
	}
}
