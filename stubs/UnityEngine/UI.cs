// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): blank widgets holding their values.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) Host.Guard(() => a());
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray()) Host.Guard(() => a(arg0));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    /// <summary>
    /// Nothing here reacts to a click or checks interactable; in Unity a Button raises onClick only
    /// when clicked while interactable, while here onClick runs whenever anyone invokes it.
    /// </summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        internal override Object Copy()
        {
            var copy = (Button)base.Copy();
            copy.onClick = new Events.UnityEvent();
            return copy;
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>Stand-in for the UI Extensions TextPic: a Text whose hyperlinks raise onHrefClick.</summary>
    public class TextPic : Text
    {
        public Events.UnityEvent<string> onHrefClick = new Events.UnityEvent<string>();
    }
}
