using FBGFX;
using Xunit;

namespace FBGFXDemo.Tests
{
    /// <summary>
    /// The toolkit's click rules, on windows and buttons of its own.
    /// </summary>
    public class WindowControlsTests
    {
        [Fact]
        public void aClickFiresOnlyTheActiveWindowsButtonUnderItOnce()
        {
            int iMain = 0, iOther = 0;
            Window wndMain = new Window(), wndOther = new Window();
            wndMain.addControl(new GameButton(10, 10, 50, 20, "A", btn => iMain++));
            wndOther.addControl(new GameButton(10, 10, 50, 20, "B", btn => iOther++));
            WindowControls.setActiveWindow(wndMain);

            fbgfx.MouseInfo mouse = new fbgfx.MouseInfo { x = 20, y = 15, buttons = fbgfx.MouseButtons.left };
            WindowControls.CheckControls(mouse);
            WindowControls.CheckControls(mouse); // held down: no second click
            Assert.Equal(1, iMain);

            mouse.buttons = 0;
            WindowControls.CheckControls(mouse);
            mouse.buttons = fbgfx.MouseButtons.left;
            mouse.x = 60; // just right of the button
            WindowControls.CheckControls(mouse);
            Assert.Equal(1, iMain);
            Assert.Equal(0, iOther);
        }
    }
}
