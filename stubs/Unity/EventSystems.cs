// Stand-in for Unity's UI event system (UnityEngine.EventSystems): the EventSystem object and its
// StandaloneInputModule. Input reaches the game through the host's commands, so neither
// dispatches events; they keep what the game sets.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive { get; set; }
    }
}
