// Stand-ins for the controls and layout components of UnityEngine.UI: a Button's onClick calls its
// listeners when invoked (the host or a test invokes it, as a click would); the rest keep the
// values the code sets. Nothing is laid out, scrolled or drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : UIBehaviour
    {
        public float value;
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
        public Vector2 velocity;
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1f;
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
    }

    public class LayoutElement : UIBehaviour
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class Mask : UIBehaviour
    {
    }
}
