using FBGFX;

namespace FBGFXDemo
{
    /// <summary>
    /// A line of text. Without a style only the caption is drawn, in the label's font; with one,
    /// a box in the style's colour and the caption in the style's font.
    /// </summary>
    class Label : GameControl
    {
        public fbgfx.Font font;
        public ButtonStyle style;

        public Label(float x, float y, float width, float height, string caption, fbgfx.Font font)
            : base(x, y, width, height, caption)
        {
            this.font = font;
        }

        public override void draw()
        {
            if (style == null)
                drawCaption(font, false);
            else
            {
                drawBox(style);
                drawCaption(style.font, false);
            }
        }
    }
}
