using System;

namespace FBGFXDemo
{
    /// <summary>
    /// A button that calls its callback with itself when it is clicked.
    /// </summary>
    class GameButton : GameControl
    {
        public ButtonStyle style = new ButtonStyle();
        public Action<GameButton> callback;

        public GameButton(float x, float y, float width, float height, string caption, Action<GameButton> callback)
            : base(x, y, width, height, caption)
        {
            this.callback = callback;
        }

        /// <summary>
        /// checks if a point lies on the button
        /// </summary>
        public bool contains(int x, int y)
        {
            return x >= bounds.left && x < bounds.right && y >= bounds.top && y < bounds.bottom;
        }

        public override void draw()
        {
            drawBox(style);
            drawCaption(style.font, true);
        }
    }
}
