// Stand-in for the Unity engine's UI components (UnityEngine.UI) and pointer events (UnityEngine.EventSystems).
namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Button, this stub has no onClick event or interactable flag.
    /// </summary>
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : MonoBehaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
