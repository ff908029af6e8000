using System.Collections.Generic;

namespace FBGFXDemo
{
    /// <summary>
    /// A set of controls, drawn and clicked while the window is the active one (see
    /// WindowControls).
    /// </summary>
    class Window
    {
        public List<GameControl> controls = new List<GameControl>();

        /// <summary>
        /// adds a control; a control already in the window is not added again
        /// </summary>
        public void addControl(GameControl control)
        {
            if (!controls.Contains(control))
                controls.Add(control);
        }

        public void removeControl(GameControl control)
        {
            controls.Remove(control);
        }
    }
}
