// Stand-in for Unity's UnityEngine.EventSystems: the current EventSystem, pointer event data and handler interfaces.
// The stand-in player does the raycasting part (it knows which object it presses).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        private static EventSystem s_Fallback;
        internal static bool s_PointerOverUI;

        /// <summary>The last enabled EventSystem in the scene, else a built-in one; never null.</summary>
        public static EventSystem current
        {
            get => s_Current ? s_Current : s_Fallback ??= new EventSystem();
            set => s_Current = value;
        }

        /// <summary>True while the player is pressing a UI object (false for taps and flicks of the screen).</summary>
        public bool IsPointerOverGameObject() => s_PointerOverUI;

        private void OnEnable() => s_Current = this;
        private void OnDisable() { if (s_Current == (object)this) s_Current = null; }

        internal static void Reset() { s_Current = null; s_PointerOverUI = false; }
    }

    public class PointerEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) { }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
