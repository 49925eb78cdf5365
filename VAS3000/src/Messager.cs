using System;
using System.Collections.Generic;

namespace VAS3000
{
    /// <summary>
    /// Handlers by key, called by the reply path. A later registration under the same key
    /// replaces the earlier one: windows register when they are created, and the one created
    /// last is the one open.
    /// </summary>
    public class Messager
    {
        private readonly Dictionary<string, Delegate> m_handlers = new Dictionary<string, Delegate>();

        public void Register(string key, Action handler)
        {
            put(key, handler);
        }

        // Frames of this head, device and command code go to handler.
        public void Register(int head, int device, int command, Action<byte[]> handler)
        {
            put(head + "/" + device + "/" + command, handler);
        }

        public void Send(string key)
        {
            (find(key) as Action)?.Invoke();
        }

        public void Send(int head, int device, int command, byte[] data)
        {
            (find(head + "/" + device + "/" + command) as Action<byte[]>)?.Invoke(data);
        }

        private void put(string key, Delegate handler)
        {
            lock (m_handlers)
                m_handlers[key] = handler;
        }

        private Delegate find(string key)
        {
            lock (m_handlers)
                return m_handlers.TryGetValue(key, out Delegate d) ? d : null;
        }
    }

    // The DSP windows' bus: EQ echoes by (head, device, command) and the "DYN*" notices.
    public class ConnectionModel
    {
        public static readonly ConnectionModel Instance = new ConnectionModel();
        public readonly Messager Messager = new Messager();
    }

    // The pages' bus (AudioPage refreshes its Dante grid on RefreshDante).
    public static class ViewModelMessenger
    {
        public static readonly Messager Messenger = new Messager();
        public static string RefreshDante = "RefreshDante";
    }

    // Acknowledgements by name (the device ID window's "...C_Success").
    public static class MessageManager
    {
        private static readonly Messager s_messager = new Messager();

        public static void AddAction(string key, Action action)
        {
            s_messager.Register(key, action);
        }

        public static void Send(string key)
        {
            s_messager.Send(key);
        }
    }
}
