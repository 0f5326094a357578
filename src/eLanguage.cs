/// <summary>
/// Two languages: JP is 0 and EN is 1.
/// </summary>
public enum eLanguage
{
	JP,
	EN
}
