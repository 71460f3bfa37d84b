/*
 * Lists wire and solid sphere and cube gizmo shapes, ordinals 0–3.
 */
#pragma warning disable 162,1587 // disable unreachable code warning + C# doc warnings

namespace ExitGames.Client.GUI
{
	public enum GizmoType
	{
		WireSphere, Sphere, WireCube, Cube
	}
}
