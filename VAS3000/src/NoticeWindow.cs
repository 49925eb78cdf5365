using System;
using System.Runtime.InteropServices;
using CommLibrary;
using VAS3000.Adapter;

namespace VAS3000
{
    /// <summary>
    /// The native window CMDSender.sendMsgWithoutData finds by the class CDefine.VASGUIClass (a
    /// WPF window's class cannot be named) and sends message 1281 with a COPYDATASTRUCT {preWph,
    /// preWpl}. It is a hidden top-level window, since FindWindow does not see message-only ones.
    /// MainWindow creates it on its UI thread; the callbacks run there and must return at once,
    /// as the senders wait in SendMessage.
    /// </summary>
    public class NoticeWindow
    {
        public const int WM_NOTICE = 1281;

        // preWph 0x52: a command went out.
        public Action CommandSent;
        // WinCMD.EVENT_FAULT_INDICATOR / EVENT_CON_STATUS_INDICAROR: preWpl 1 lights the lamp.
        public Action<bool> FaultIndicator;
        public Action<bool> ConnectionIndicator;

        private delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WNDCLASS
        {
            public uint style;
            public WndProc lpfnWndProc;
            public int cbClsExtra, cbWndExtra;
            public IntPtr hInstance, hIcon, hCursor, hbrBackground;
            public string lpszMenuName, lpszClassName;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern ushort RegisterClass(ref WNDCLASS wc);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateWindowEx(int exStyle, string cls, string name, int style, int x, int y, int w, int h,
            IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll")]
        private static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        // Kept in a field: the window calls it for as long as it lives.
        private readonly WndProc m_proc;

        public NoticeWindow()
        {
            m_proc = wndProc;
            IntPtr instance = Marshal.GetHINSTANCE(typeof(NoticeWindow).Module);
            WNDCLASS wc = new WNDCLASS { lpfnWndProc = m_proc, hInstance = instance, lpszClassName = CDefine.VASGUIClass };
            RegisterClass(ref wc);
            CreateWindowEx(0, CDefine.VASGUIClass, CDefine.Name_APP, 0, 0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, instance, IntPtr.Zero);
        }

        private IntPtr wndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != WM_NOTICE)
                return DefWindowProc(hWnd, msg, wParam, lParam);
            COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
            if (cds.preWph == 0x52)
                CommandSent?.Invoke();
            else if (cds.preWph == (int)WinCMD.EVENT_FAULT_INDICATOR)
                FaultIndicator?.Invoke(cds.preWpl == 1);
            else if (cds.preWph == (int)WinCMD.EVENT_CON_STATUS_INDICAROR)
                ConnectionIndicator?.Invoke(cds.preWpl == 1);
            return IntPtr.Zero;
        }
    }
}
