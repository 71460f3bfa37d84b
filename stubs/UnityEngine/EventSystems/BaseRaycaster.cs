// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseRaycaster, what would find the
// objects under a pointer; no pointer touches anything here.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
