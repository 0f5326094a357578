/// <summary>
/// King 0, Healer 1, Guard 2, MAX 3; Healer and Guard swap places against eJobTitle.
/// </summary>
public enum eMainUnit
{
	King,
	Healer,
	Guard,
	MAX
}
