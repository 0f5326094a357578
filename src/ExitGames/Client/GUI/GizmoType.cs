/*
 * Four gizmo shapes: sphere and cube, each in wire and solid form.
 */
namespace ExitGames.Client.GUI
{
	public enum GizmoType
	{
		WireSphere,
		Sphere,
		WireCube,
		Cube
	}
}
