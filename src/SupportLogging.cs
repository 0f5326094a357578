using UnityEngine;

/// <summary>
/// SupportLogger が作るログ収集用コンポーネント。
/// </summary>
public class SupportLogging : MonoBehaviour
{
	public bool LogTrafficStats;
}
