using System;
using System.Runtime.InteropServices;

namespace CommLibrary
{
    /// <summary>
    /// user32 calls that notify the main window (found by its window class) of a command.
    /// </summary>
    public static class MessageHelper
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
    }

    // The message's payload: two command codes and an optional data pointer.
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int preWph;
        public int preWpl;
        public IntPtr hData;
    }
}
