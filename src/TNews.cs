
/// <summary>
/// News flag numbers (bits of T_USER_PROFILE.m_NewsFlag) named in code.
/// </summary>
public class TNews
{
	public static class eTYPE
	{
		public const int REWARD = 7;	// ハイタッチボーナス
	}
}
