// Stand-in for TextMeshPro (TMPro): text components and the input field hold their text and fire their
// events; nothing is rendered. Not the vendor's code.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Password }

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }

        // As in the engine, setting the text through the property fires onValueChanged when it changes.
        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        // Refreshes the displayed label (masked when contentType is Password); nothing is drawn here.
        public void ForceLabelUpdate() { }
    }
}
