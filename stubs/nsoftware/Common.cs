// Stand-in for /n software IPWorks: shared plumbing of the stand-in itself (no IPWorks API here):
// a UDP socket with a receive thread, and the hand-over of events to the caller's thread.
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace nsoftware.Internal
{
    /// <summary>Runs an event on the owner's thread: through an ISynchronizeInvoke target (a Control),
    /// else through the SynchronizationContext captured when the component started, else directly.</summary>
    internal static class EventPump
    {
        public static void Post(ISynchronizeInvoke target, SynchronizationContext ctx, Action a)
        {
            Action safe = () => { try { a(); } catch { /* a handler's exception must not end a receive loop */ } };
            try
            {
                if (target != null && target.InvokeRequired) target.BeginInvoke(safe, null);
                else if (target == null && ctx != null && SynchronizationContext.Current != ctx) ctx.Post(_ => safe(), null);
                else safe();
            }
            catch (Exception) { safe(); } // target disposed: deliver on this thread
        }
    }

    /// <summary>A bound UDP socket (SO_REUSEADDR only when asked, so "port in use" is reported) and its receive thread.</summary>
    internal sealed class UdpPort : IDisposable
    {
        public readonly Socket Socket;
        volatile bool closed;
        Thread thread;

        UdpPort(Socket s) { Socket = s; }

        public static UdpPort Open(IPAddress local, int port, bool reuse, Action<UdpPort> configure,
            Action<byte[], IPEndPoint> onData, Action<SocketException> onError)
        {
            var s = new Socket(local.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, reuse);
                if (local.AddressFamily == AddressFamily.InterNetwork) s.EnableBroadcast = true;
                s.Bind(new IPEndPoint(local, port));
            }
            catch { s.Close(); throw; }
            var p = new UdpPort(s);
            try { configure?.Invoke(p); } catch { s.Close(); throw; }
            p.thread = new Thread(() => p.Loop(onData, onError)) { IsBackground = true, Name = "nsoftware UDP receive" };
            p.thread.Start();
            return p;
        }

        void Loop(Action<byte[], IPEndPoint> onData, Action<SocketException> onError)
        {
            var buf = new byte[65536];
            while (!closed)
            {
                try
                {
                    if (!Socket.Poll(200000, SelectMode.SelectRead)) continue;
                    EndPoint from = new IPEndPoint(Socket.AddressFamily == AddressFamily.InterNetwork ? IPAddress.Any : IPAddress.IPv6Any, 0);
                    int n = Socket.ReceiveFrom(buf, ref from);
                    var data = new byte[n];
                    Buffer.BlockCopy(buf, 0, data, 0, n);
                    onData(data, (IPEndPoint)from);
                }
                catch (ObjectDisposedException) { return; }
                catch (SocketException e)
                {
                    if (closed) return;
                    if (e.SocketErrorCode != SocketError.ConnectionReset) onError?.Invoke(e);
                }
                catch (Exception) { if (closed) return; }
            }
        }

        public void Send(byte[] data, IPEndPoint to) => Socket.SendTo(data, to);

        /// <summary>Closes the socket and waits for the receive thread, so that the port is free again at once.</summary>
        public void Dispose()
        {
            closed = true;
            Socket.Close();
            if (thread != null && thread != Thread.CurrentThread) thread.Join(2000);
        }
    }

    internal static class Net
    {
        /// <summary>Parses or resolves a host name ("" = any address of the family).</summary>
        public static IPAddress Resolve(string host, AddressFamily any = AddressFamily.InterNetwork)
        {
            if (string.IsNullOrEmpty(host)) return any == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any;
            IPAddress a;
            if (IPAddress.TryParse(host.Trim(), out a)) return a;
            var all = Dns.GetHostAddresses(host.Trim());
            foreach (var x in all) if (x.AddressFamily == AddressFamily.InterNetwork) return x;
            if (all.Length > 0) return all[0];
            throw new SocketException(11001);
        }
    }
}
