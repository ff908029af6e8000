using System.Windows.Forms;
using FBGFX;

namespace FBGFXDemo
{
    /// <summary>
    /// Hands clicks and keys to the active window's controls and draws them.
    /// </summary>
    static class WindowControls
    {
        /// <summary>
        /// null while no window takes input
        /// </summary>
        static Window activeWindow;

        /// <summary>
        /// the left button's state at the last check, so that a held button clicks once
        /// </summary>
        static bool bLeftWasDown;

        public static void setActiveWindow(Window window)
        {
            activeWindow = window;
        }

        /// <summary>
        /// calls the callback of the active window's button under a new left click
        /// </summary>
        /// <param name="mouse">the mouse's state now</param>
        public static void CheckControls(fbgfx.MouseInfo mouse)
        {
            bool bLeftDown = (mouse.buttons & fbgfx.MouseButtons.left) != 0;
            bool bClicked = bLeftDown && !bLeftWasDown;
            bLeftWasDown = bLeftDown;
            if (!bClicked || activeWindow == null)
                return;

            // One click fires one button: a callback may switch the window or change its
            // controls, so the search ends there.
            foreach (GameControl control in activeWindow.controls)
            {
                GameButton btn = control as GameButton;
                if (btn != null && btn.contains(mouse.x, mouse.y))
                {
                    btn.callback(btn);
                    return;
                }
            }
        }

        /// <summary>
        /// draws the active window's controls on the screen
        /// </summary>
        public static void DrawControls()
        {
            if (activeWindow != null)
                foreach (GameControl control in activeWindow.controls)
                    control.draw();
        }

        /// <summary>
        /// hands a key to the active window's controls
        /// </summary>
        public static void recieveKey(Keys key)
        {
            if (activeWindow != null)
                foreach (GameControl control in activeWindow.controls)
                    control.recieveKey(key);
        }
    }
}
