// Stand-in for UnityEngine.UI's graphics and controls (Graphic, Image, Text, Selectable, Button,
// Dropdown) and TextMesh Pro's TMPro.TextMeshPro. State only: nothing is drawn, a text keeps its string.
// Text sizes for layout and best fit are estimated (a character is half the font size wide).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public bool preserveAspect;
        float m_FillAmount = 1;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public TextAnchor alignment;
        [System.NonSerialized] TextGenerator generator;
        public TextGenerator cachedTextGenerator { get { return generator ?? (generator = new TextGenerator(this)); } }

        /// <summary>Estimated size of the text at a font size: widest line and line count.</summary>
        internal Vector2 Measure(int size)
        {
            var lines = m_Text.Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
            return new Vector2(longest * size * 0.5f, lines.Length * size * 1.15f);
        }

        public void CalculateLayoutInputHorizontal() { }
        public void CalculateLayoutInputVertical() { }
        public float minWidth { get { return 0; } }
        public float preferredWidth { get { return Measure(fontSize).x; } }
        public float flexibleWidth { get { return -1; } }
        public float minHeight { get { return 0; } }
        public float preferredHeight { get { return Measure(fontSize).y; } }
        public float flexibleHeight { get { return -1; } }
        public int layoutPriority { get { return 0; } }
    }

    public class TextGenerator
    {
        readonly Text owner;
        public TextGenerator(Text owner) { this.owner = owner; }

        /// <summary>The largest size from resizeTextMaxSize down to resizeTextMinSize at which the text fits its rect.</summary>
        public int fontSizeUsedForBestFit
        {
            get
            {
                if (!owner.resizeTextForBestFit) return owner.fontSize;
                var rt = owner.rectTransform;
                Vector2 box = rt == null ? Vector2.zero : rt.rect.size;
                int size = owner.resizeTextMaxSize;
                while (size > owner.resizeTextMinSize)
                {
                    var need = owner.Measure(size);
                    if (need.x <= box.x && need.y <= box.y) break;
                    size--;
                }
                return size;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    /// <summary>Only a field's type in the game.</summary>
    public class Dropdown : Selectable { }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float fontSize = 36;
    }

    /// <summary>A world-space text; as in TMP, its sorting order is that of its Renderer.</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder
        {
            get { var r = GetComponent<UnityEngine.Renderer>(); return r ? r.sortingOrder : 0; }
            set { var r = GetComponent<UnityEngine.Renderer>(); if (r) r.sortingOrder = value; }
        }
    }
}
