// Stands in for the outside grid component's appearance objects and shared enums (namespace Infragistics.Win):
// colours, gradient, border colour and text layout that the grid stand-in (UltraGrid.cs) paints with.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public enum UIElementBorderStyle { Default, None, Solid, Dotted }

    public enum GradientStyle { None, Vertical, Horizontal }

    public enum GradientAlignment { Default, Element }

    public enum TextTrimming { Default, EllipsisCharacter }

    public enum HeaderStyle { Default, XPThemed, WindowsXPCommand }

    /// <summary>Colours and text layout of a grid part; an unset colour is Color.Empty and falls back to the next level.</summary>
    public class Appearance
    {
        private Color backColor, backColor2, borderColor, foreColor;
        private GradientStyle backGradientStyle;
        private string textHAlignAsString;

        /// <summary>Raised when a colour or gradient of any appearance changes, so that the grids showing it repaint.</summary>
        internal static event System.EventHandler Changed;

        private void Set<T>(ref T field, T value)
        {
            field = value;
            System.EventHandler changed = Changed;
            if (changed != null) changed(this, System.EventArgs.Empty);
        }

        public Color BackColor { get { return backColor; } set { Set(ref backColor, value); } }
        public Color BackColor2 { get { return backColor2; } set { Set(ref backColor2, value); } }
        public GradientStyle BackGradientStyle { get { return backGradientStyle; } set { Set(ref backGradientStyle, value); } }
        public GradientAlignment BackGradientAlignment { get; set; }
        public Color BorderColor { get { return borderColor; } set { Set(ref borderColor, value); } }
        public Color ForeColor { get { return foreColor; } set { Set(ref foreColor, value); } }
        public TextTrimming TextTrimming { get; set; }
        /// <summary>"Left", "Center" or "Right".</summary>
        public string TextHAlignAsString { get { return textHAlignAsString; } set { Set(ref textHAlignAsString, value); } }

        internal static Color Pick(Color fallback, params Appearance[] levels)
        {
            return Pick(a => a.BackColor, fallback, levels);
        }

        internal static Color Pick(System.Func<Appearance, Color> part, Color fallback, params Appearance[] levels)
        {
            foreach (Appearance a in levels)
                if (a != null && !part(a).IsEmpty) return part(a);
            return fallback;
        }

        /// <summary>Fills the rectangle with the back colour, or the gradient to BackColor2 when a gradient style is set.</summary>
        internal void FillBack(Graphics g, Rectangle r, Color back)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            if (BackGradientStyle != GradientStyle.None && !BackColor2.IsEmpty)
            {
                LinearGradientMode mode = BackGradientStyle == GradientStyle.Vertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal;
                using (Brush b = new LinearGradientBrush(r, back, BackColor2, mode)) g.FillRectangle(b, r);
            }
            else
            {
                using (Brush b = new SolidBrush(back)) g.FillRectangle(b, r);
            }
        }
    }

    /// <summary>A painted part of a control, found by its type under the control's main element.</summary>
    public class UIElement
    {
        private readonly System.Func<System.Type, UIElement> find;

        internal UIElement(System.Func<System.Type, UIElement> find) { this.find = find; }

        /// <summary>The element of the given type that the control shows now, or null.</summary>
        public UIElement GetDescendant(System.Type type)
        {
            return find == null ? null : find(type);
        }
    }
}
