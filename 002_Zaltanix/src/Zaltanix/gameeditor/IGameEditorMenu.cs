/*
 * Editor menu page: a name, a menu-bar flag, enable and disable calls, and editor and gizmo
 * drawing hooks.
 */
namespace zaltanix.gameeditor
{
    public interface IGameEditorMenu
    {
        string name { get; }
        bool showInMenuBar { get; }
        void Enable();
        void Disable();
        void DrawEditor();
        void DrawGizmos();
    }
}
