/*
 * Draws a piece of text as filled glyph outlines with a border around them. UpdateText rebuilds
 * the glyph geometry, a clip region and the border pen only when an argument changes, then asks
 * for a redraw. OnRender paints the fill and then the clipped border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpinnakerNET.GUI.WPFControls
{
    public partial class InferenceTextControl : UserControl
    {
        private string text;
        private double fontSize;
        private FontFamily fontFamily;
        private Brush fill;
        private Brush borderColor;
        private double borderThickness;
        private Visibility visibility;
        private FormattedText formattedText;
        private Geometry textGeometry;
        private PathGeometry clipGeometry;
        private Pen borderPen;

        public InferenceTextControl(string text, double fontSize, FontFamily fontFamily, Brush fill, Brush borderColor,
            double borderThickness, Visibility visibility)
        {
            InitializeComponent();
            UpdateText(text, fontSize, fontFamily, fill, borderColor, borderThickness, visibility);
        }

        public void UpdateText(string text, double fontSize, FontFamily fontFamily, Brush fill, Brush borderColor,
             double borderThickness, Visibility visibility)
        {
            // Brushes compare by reference, so passing an equal but new brush still forces a
            // rebuild.
            if ((text != this.text) || (fontSize != this.fontSize) || (fontFamily != this.fontFamily) || (fill != this.fill)
                || (borderColor != this.borderColor) || (borderThickness != this.borderThickness) || (visibility != this.visibility))
            {
                this.text = text;
                this.fontSize = fontSize;
                this.fontFamily = fontFamily;
                this.fill = fill;
                this.borderColor = borderColor;
                this.borderThickness = borderThickness;
                this.visibility = visibility;
                // The black brush only satisfies the constructor; what gets drawn is the geometry,
                // using the fill passed in.
                this.formattedText = new FormattedText
                    (
                    text,
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight, 
                    new Typeface(fontFamily, FontStyles.Normal, FontWeights.Medium, FontStretches.Normal), 
                    fontSize, Brushes.Black
                );
                this.textGeometry = formattedText.BuildGeometry(new Point());
                RectangleGeometry rectGeom = new RectangleGeometry(new Rect(0, 0, formattedText.Width, formattedText.Height));
                // The clip is the text's bounding rectangle with the glyphs cut out, so it covers
                // everything outside the letters.
                clipGeometry = Geometry.Combine(rectGeom, textGeometry, GeometryCombineMode.Exclude, null);
                // The pen is centered on the outline and its inner half is clipped away, so the
                // visible border equals the requested thickness: 2 gives a pen 4 wide that shows 2
                // outside each glyph. Border parts beyond the rectangle are clipped as well.
                double penWidth = borderThickness * 2;
                borderPen = new Pen(borderColor, penWidth);
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The stored visibility argument decides whether anything is drawn, apart from the
            // control's own Visibility property.
            if (visibility == Visibility.Visible)
            {
                // The fill is drawn first, so the border drawn after it sits on top without
                // covering the letters.
                drawingContext.DrawGeometry(fill, null, textGeometry);
                drawingContext.PushClip(clipGeometry);
                drawingContext.DrawGeometry(null, borderPen, textGeometry);
                drawingContext.Pop();
            }
        }
    }
}
