// Stand-in for Unity's engine: EventSystem; no pointer here, so nothing is under it unless a test says so.
namespace UnityEngine.EventSystems
{
    public partial class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public bool pointerOverGameObject;
        public bool IsPointerOverGameObject() => pointerOverGameObject;
        void OnEnable() => current = this;
    }
}
