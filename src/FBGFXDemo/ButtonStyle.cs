using FBGFX;

namespace FBGFXDemo
{
    /// <summary>
    /// The look of a button, or of a label that has one. The defaults give a light raised button
    /// with a dark font.
    /// </summary>
    class ButtonStyle
    {
        public uint bgColor = 0xFFD4D0C8;
        public bool button3DStyle = true;
        public int borderWidth = 2;
        public fbgfx.Font font = new fbgfx.Font("Arial", 16, 0xFF000000);
    }
}
