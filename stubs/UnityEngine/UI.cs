// Stand-in for the game engine's UI: buttons with click events, images and scroll views.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Persistent listeners (set in the scene) run first and survive RemoveAllListeners.</summary>
    public class UnityEvent
    {
        internal readonly List<UnityAction> persistent = new List<UnityAction>();
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var call in persistent.Concat(listeners).ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        readonly ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
