// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseEventData, what every UI event
// carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
