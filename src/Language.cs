
/// <summary>
/// Names for eLanguage values.
/// </summary>
public static class Language
{
	public const eLanguage Japanese = eLanguage.JP;
}
