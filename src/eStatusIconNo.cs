/// <summary>
/// Names for eStatusIcon values (sprite numbers of the status icon atlas).
/// </summary>
public static class eStatusIconNo
{
	public const eStatusIcon HP = eStatusIcon.HP;
}
