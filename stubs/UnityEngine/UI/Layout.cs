// Stand-in for Unity's UI layout system (UnityEngine.UI LayoutGroup, GridLayoutGroup,
// Horizontal/VerticalLayoutGroup, ContentSizeFitter, LayoutUtility, and the UnityEngine types they use).
// A simple real layout: Canvas.ForceUpdateCanvases (and every Canvas once a frame) computes the inputs
// bottom-up and places the children top-down, per axis, on the RectTransforms. No LayoutElement priorities.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    [System.Flags]
    public enum DrivenTransformProperties { None = 0, AnchoredPosition = 6, SizeDelta = 12288, Anchors = 3840, All = -1 }

    /// <summary>Records nothing: the stand-in has no editor to lock driven values in.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }

    public static class LayoutUtility
    {
        static float Get(RectTransform rect, System.Func<ILayoutElement, float> f, float dflt)
        {
            if (rect == null) return 0;
            float v = dflt;
            foreach (var c in rect.GetComponents<Component>())
            {
                var e = c as ILayoutElement;
                // Counts every enabled ILayoutElement, even on an inactive object, and keeps the
                // largest value whatever its layoutPriority. Unity skips behaviours that are not
                // active and enabled. Among the rest, Unity lets only the highest layoutPriority
                // that gives a value of zero or more decide.
                if (e == null || (c is Behaviour b && !b.enabled)) continue;
                v = Mathf.Max(v, f(e));
            }
            return v;
        }

        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }
        public static float GetMinWidth(RectTransform rect) { return Get(rect, e => e.minWidth, 0); }
        public static float GetMinHeight(RectTransform rect) { return Get(rect, e => e.minHeight, 0); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetMinWidth(rect), Get(rect, e => e.preferredWidth, 0)); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetMinHeight(rect), Get(rect, e => e.preferredHeight, 0)); }
        public static float GetFlexibleWidth(RectTransform rect) { return Get(rect, e => e.flexibleWidth, 0); }
        public static float GetFlexibleHeight(RectTransform rect) { return Get(rect, e => e.flexibleHeight, 0); }

        /// <summary>Runs the layout of every active group and fitter, or only those under root.</summary>
        internal static void Rebuild(Transform root)
        {
            var items = new List<KeyValuePair<int, Behaviour>>();
            var all = new List<Behaviour>(Object.FindObjectsOfType<LayoutGroup>());
            all.AddRange(Object.FindObjectsOfType<ContentSizeFitter>());
            foreach (var b in all)
            {
                if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
                int depth = 0;
                bool under = root == null;
                for (var t = b.transform; t != null; t = t.parent) { depth++; under |= t == root; }
                if (!under) continue;
                items.Add(new KeyValuePair<int, Behaviour>(depth * 2 + (b is LayoutGroup ? 1 : 0), b));
            }
            items.Sort((a, b) => a.Key.CompareTo(b.Key));
            for (int axis = 0; axis < 2; axis++)
            {
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].Value is LayoutGroup g)
                    {
                        if (axis == 0) g.CalculateLayoutInputHorizontal(); else g.CalculateLayoutInputVertical();
                    }
                foreach (var it in items)
                {
                    var c = (ILayoutController)it.Value;
                    if (axis == 0) c.SetLayoutHorizontal(); else c.SetLayoutVertical();
                }
            }
        }
    }

    public abstract class LayoutGroup : EventSystems.UIBehaviour, ILayoutElement, ILayoutController
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        protected DrivenRectTransformTracker m_Tracker;
        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { SetProperty(ref m_ChildAlignment, value); } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        /// <summary>Collects the active children; subclasses add their inputs.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            // Keeps every active RectTransform child. Unity's LayoutGroup also leaves out children
            // whose ILayoutIgnorer has ignoreLayout set, and nothing here has that check.
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var rect = transform.GetChild(i) as RectTransform;
                if (rect != null && rect.gameObject.activeInHierarchy) m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplus = rectTransform.rect.size[axis] - required;
            return (axis == 0 ? padding.left : padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        /// <summary>Anchors the child to the top-left and puts it pos from the left (axis 0) or top (axis 1).</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null) return;
            SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            Vector2 aMin = rect.anchorMin, aMax = rect.anchorMax, sd = rect.sizeDelta, ap = rect.anchoredPosition;
            aMin[axis] = aMax[axis] = axis == 0 ? 0 : 1;
            rect.anchorMin = aMin;
            rect.anchorMax = aMax;
            sd[axis] = size;
            rect.sizeDelta = sd;
            ap[axis] = axis == 0 ? pos + size * rect.pivot.x : -pos - size * (1 - rect.pivot.y);
            rect.anchoredPosition = ap;
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if (Equals(currentValue, newValue)) return;
            currentValue = newValue;
            SetDirty();
        }

        /// <summary>The stand-in lays out every frame (Canvas) or on ForceUpdateCanvases; nothing to mark.</summary>
        protected void SetDirty() { }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        [SerializeField] protected Corner m_StartCorner;
        [SerializeField] protected Axis m_StartAxis;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing;
        [SerializeField] protected Constraint m_Constraint;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Corner startCorner { get { return m_StartCorner; } set { SetProperty(ref m_StartCorner, value); } }
        public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }
        public Vector2 cellSize { get { return m_CellSize; } set { SetProperty(ref m_CellSize, value); } }
        public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
        public Constraint constraint { get { return m_Constraint; } set { SetProperty(ref m_Constraint, value); } }
        public int constraintCount { get { return m_ConstraintCount; } set { SetProperty(ref m_ConstraintCount, Mathf.Max(1, value)); } }

        int Cells(int axis, float size)
        {
            float step = cellSize[axis] + spacing[axis];
            if (step <= 0) return int.MaxValue;
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            return Mathf.Max(1, Mathf.FloorToInt((size - pad + spacing[axis] + 0.001f) / step));
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int n = rectChildren.Count, min = 1, pref;
            if (m_Constraint == Constraint.FixedColumnCount) min = pref = m_ConstraintCount;
            else if (m_Constraint == Constraint.FixedRowCount) min = pref = Mathf.CeilToInt(n / (float)m_ConstraintCount - 0.001f);
            else pref = Mathf.CeilToInt(Mathf.Sqrt(n));
            SetLayoutInputForAxis(padding.horizontal + (cellSize.x + spacing.x) * min - spacing.x,
                padding.horizontal + (cellSize.x + spacing.x) * pref - spacing.x, -1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            int n = rectChildren.Count, rows;
            if (m_Constraint == Constraint.FixedColumnCount) rows = Mathf.CeilToInt(n / (float)m_ConstraintCount - 0.001f);
            else if (m_Constraint == Constraint.FixedRowCount) rows = m_ConstraintCount;
            else rows = Mathf.CeilToInt(n / (float)Cells(0, rectTransform.rect.size.x));
            float space = padding.vertical + (cellSize.y + spacing.y) * rows - spacing.y;
            SetLayoutInputForAxis(space, space, -1, 1);
        }

        public override void SetLayoutHorizontal()
        {
            foreach (var rect in rectChildren)
            {
                rect.anchorMin = rect.anchorMax = Vector2.up;
                rect.sizeDelta = cellSize;
            }
        }

        public override void SetLayoutVertical()
        {
            int n = rectChildren.Count;
            if (n == 0) return;
            int cx, cy;
            if (m_Constraint == Constraint.FixedColumnCount) { cx = m_ConstraintCount; cy = Mathf.CeilToInt(n / (float)cx - 0.001f); }
            else if (m_Constraint == Constraint.FixedRowCount) { cy = m_ConstraintCount; cx = Mathf.CeilToInt(n / (float)cy - 0.001f); }
            else { cx = Cells(0, rectTransform.rect.size.x); cy = Cells(1, rectTransform.rect.size.y); }

            int perMain = startAxis == Axis.Horizontal ? cx : cy;
            int ax = startAxis == Axis.Horizontal ? Mathf.Clamp(cx, 1, n) : Mathf.Clamp(cx, 1, Mathf.CeilToInt(n / (float)perMain));
            int ay = startAxis == Axis.Horizontal ? Mathf.Clamp(cy, 1, Mathf.CeilToInt(n / (float)perMain)) : Mathf.Clamp(cy, 1, n);
            float ox = GetStartOffset(0, ax * cellSize.x + (ax - 1) * spacing.x);
            float oy = GetStartOffset(1, ay * cellSize.y + (ay - 1) * spacing.y);
            for (int i = 0; i < n; i++)
            {
                int px = startAxis == Axis.Horizontal ? i % perMain : i / perMain;
                int py = startAxis == Axis.Horizontal ? i / perMain : i % perMain;
                if ((int)startCorner % 2 == 1) px = ax - 1 - px;
                if ((int)startCorner / 2 == 1) py = ay - 1 - py;
                SetChildAlongAxis(rectChildren[i], 0, ox + (cellSize.x + spacing.x) * px, cellSize.x);
                SetChildAlongAxis(rectChildren[i], 1, oy + (cellSize.y + spacing.y) * py, cellSize.y);
            }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true, m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty(ref m_ChildForceExpandWidth, value); } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty(ref m_ChildForceExpandHeight, value); } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { SetProperty(ref m_ChildControlWidth, value); } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { SetProperty(ref m_ChildControlHeight, value); } }

        void GetChildSizes(RectTransform child, int axis, out float min, out float pref, out float flex)
        {
            if (axis == 0 ? childControlWidth : childControlHeight)
            {
                min = LayoutUtility.GetMinSize(child, axis);
                pref = LayoutUtility.GetPreferredSize(child, axis);
                flex = LayoutUtility.GetFlexibleSize(child, axis);
            }
            else { min = pref = child.sizeDelta[axis]; flex = 0; }
            if (axis == 0 ? childForceExpandWidth : childForceExpandHeight) flex = Mathf.Max(flex, 1);
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            bool along = isVertical == (axis == 1);
            float tMin = pad, tPref = pad, tFlex = 0;
            foreach (var child in rectChildren)
            {
                float min, pref, flex;
                GetChildSizes(child, axis, out min, out pref, out flex);
                if (along) { tMin += min + spacing; tPref += pref + spacing; tFlex += flex; }
                else { tMin = Mathf.Max(min + pad, tMin); tPref = Mathf.Max(pref + pad, tPref); tFlex = Mathf.Max(flex, tFlex); }
            }
            if (along && rectChildren.Count > 0) { tMin -= spacing; tPref -= spacing; }
            SetLayoutInputForAxis(tMin, Mathf.Max(tMin, tPref), tFlex, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool control = axis == 0 ? childControlWidth : childControlHeight;
            float align = GetAlignmentOnAxis(axis);
            if (isVertical != (axis == 1))
            {
                float inner = size - (axis == 0 ? padding.horizontal : padding.vertical);
                foreach (var child in rectChildren)
                {
                    float min, pref, flex;
                    GetChildSizes(child, axis, out min, out pref, out flex);
                    float req = Mathf.Clamp(inner, min, flex > 0 ? size : pref);
                    float start = GetStartOffset(axis, req);
                    if (control) SetChildAlongAxis(child, axis, start, req);
                    else SetChildAlongAxis(child, axis, start + (req - child.sizeDelta[axis]) * align);
                }
                return;
            }
            float pos = axis == 0 ? padding.left : padding.top, mult = 0;
            float surplus = size - GetTotalPreferredSize(axis);
            if (surplus > 0)
            {
                if (GetTotalFlexibleSize(axis) == 0) pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                else mult = surplus / GetTotalFlexibleSize(axis);
            }
            float lerp = GetTotalMinSize(axis) != GetTotalPreferredSize(axis)
                ? Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis))) : 0;
            foreach (var child in rectChildren)
            {
                float min, pref, flex;
                GetChildSizes(child, axis, out min, out pref, out flex);
                float s = Mathf.Lerp(min, pref, lerp) + flex * mult;
                if (control) SetChildAlongAxis(child, axis, pos, s);
                else SetChildAlongAxis(child, axis, pos + (s - child.sizeDelta[axis]) * align);
                pos += s + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public class ContentSizeFitter : EventSystems.UIBehaviour, ILayoutController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit = FitMode.Unconstrained;
        public FitMode verticalFit = FitMode.Unconstrained;

        void Fit(int axis)
        {
            var mode = axis == 0 ? horizontalFit : verticalFit;
            var rect = transform as RectTransform;
            if (mode == FitMode.Unconstrained || rect == null) return;
            rect.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rect, axis) : LayoutUtility.GetPreferredSize(rect, axis));
        }

        public void SetLayoutHorizontal() { Fit(0); }
        public void SetLayoutVertical() { Fit(1); }
    }
}
