// Part of the stand-in for the Unity engine: the UI (UnityEngine.UI), EventSystems and Events, as plain data.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Base of the events.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();

        public void RemoveAllListeners() { m_Calls.Clear(); }
    }

    /// <summary>An event with listeners, called in the order they were added.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in m_Calls.ToArray()) ((UnityAction)d)();
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour { }

    /// <summary>The UI's input: IsPointerOverGameObject answers what the host said with its mouse press.</summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>The last enabled EventSystem.</summary>
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        public bool IsPointerOverGameObject() => Engine.mouseHeld && Engine.overUI;
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of what the UI draws.</summary>
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>A sprite on the UI; fillAmount in [0, 1].</summary>
    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>A texture on the UI.</summary>
    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    /// <summary>A label.</summary>
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    /// <summary>Base of the controls.</summary>
    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    /// <summary>A button; the host clicks it by invoking onClick.</summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    /// <summary>Scales the canvas to a reference resolution (kept only).</summary>
    public class CanvasScaler : UIBehaviour
    {
        Vector2 m_ReferenceResolution = new Vector2(800, 600);
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }
}
