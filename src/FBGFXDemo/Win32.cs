using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WinAPI
{
    /// <summary>
    /// The Windows API calls that Program makes.
    /// </summary>
    static class Win32
    {
        #region kernel32
        [DllImport("kernel32.dll")]
        public static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        public static extern bool QueryPerformanceFrequency(out long lpFrequency);

        [DllImport("kernel32.dll")]
        public static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();
        #endregion

        #region user32
        [DllImport("user32.dll")]
        public static extern unsafe int* GetForegroundWindow();

        /// <summary>
        /// Bit 15 is set while the key is down, bit 0 when it was pressed since the last call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(Keys vKey);
        #endregion

        #region winmm
        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
        public static extern uint TimeBeginPeriod(uint uPeriod);
        #endregion
    }
}
