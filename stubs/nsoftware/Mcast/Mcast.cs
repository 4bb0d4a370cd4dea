// Stand-in for /n software IPWorks Mcast (nsoftware.IPWorks.Mcast): UDP multicast in own socket code.
// Active binds LocalPort (SO_REUSEADDR from Config("ReuseAddress=TRUE")), MulticastGroup joins a group on
// ReceiveInterface, DataToSendB sends to RemoteHost:RemotePort through SendInterface with TimeToLive.
// DataIn and Error are raised through InvokeThrough, else on the thread that set Active = true.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using nsoftware.Internal;

namespace nsoftware.IPWorks
{
    public class IPWorksException : Exception
    {
        /// <summary>Winsock number of the socket failure (the SocketException is the InnerException).</summary>
        public int Code { get; }
        internal IPWorksException(int code, string message, Exception inner = null) : base(message, inner) { Code = code; }
    }

    public class McastDataInEventArgs : EventArgs
    {
        /// <summary>The datagram as text, one char per byte (ISO-8859-1).</summary>
        public string Datagram { get; internal set; }
        public byte[] DatagramB { get; internal set; }
        public string SourceAddress { get; internal set; }
    }

    public class McastErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; internal set; }
        public string Description { get; internal set; }
    }

    public class Mcast : Component
    {
        readonly Dictionary<string, string> config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            { { "ReuseAddress", "False" }, { "MulticastLoopback", "True" }, { "IPv6MulticastLoopback", "True" } };
        UdpPort port;
        SynchronizationContext ctx;
        string group = "";
        IPAddress joined;

        public string LocalHost { get; set; } = "";
        public int LocalPort { get; set; }
        public string RemoteHost { get; set; } = "";
        public int RemotePort { get; set; }
        public string SendInterface { get; set; } = "";
        public string ReceiveInterface { get; set; } = "";
        public int TimeToLive { get; set; } = 1;
        public ISynchronizeInvoke InvokeThrough { get; set; }

        public event EventHandler<McastDataInEventArgs> DataIn;
        public event EventHandler<McastErrorEventArgs> Error;

        /// <summary>"Name=Value" sets a setting (ReuseAddress, MulticastLoopback, IPv6MulticastLoopback) and returns "";
        /// "Name" returns its value.</summary>
        public string Config(string setting)
        {
            int eq = (setting ?? "").IndexOf('=');
            if (eq < 0) { string v; return config.TryGetValue((setting ?? "").Trim(), out v) ? v : ""; }
            config[setting.Substring(0, eq).Trim()] = setting.Substring(eq + 1).Trim();
            return "";
        }

        bool Flag(string name) { string v = Config(name); return v.Equals("true", StringComparison.OrdinalIgnoreCase) || v == "1"; }

        public bool Active
        {
            get => port != null;
            set { if (value) { if (port == null) Open(); } else Close(); }
        }

        /// <summary>The joined group ("" = none); set while active it leaves the old group and joins the new one.</summary>
        public string MulticastGroup
        {
            get => group;
            set
            {
                if (port != null) Guard(() => { Leave(); if (!string.IsNullOrEmpty(value)) Join(Address(value)); });
                group = value ?? "";
            }
        }

        public byte[] DataToSendB { set => Send(value ?? new byte[0]); }

        static IPAddress Address(string s)
        {
            IPAddress a;
            if (IPAddress.TryParse((s ?? "").Trim(), out a)) return a;
            throw new IPWorksException(10049, "Not an IP address: " + s, new SocketException(10049));
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (SocketException e) { throw new IPWorksException(e.ErrorCode, e.Message, e); }
        }

        void Open()
        {
            var family = (string.IsNullOrEmpty(LocalHost) ? Address(string.IsNullOrEmpty(RemoteHost) ? "0.0.0.0" : RemoteHost) : Address(LocalHost)).AddressFamily;
            Guard(() =>
            {
                if (!string.IsNullOrEmpty(LocalHost))           // the local address must exist (10049 otherwise)
                    using (var probe = new Socket(family, SocketType.Dgram, ProtocolType.Udp)) probe.Bind(new IPEndPoint(Address(LocalHost), 0));
                // bound to "any": on Linux a socket bound to a unicast address does not receive group traffic
                port = UdpPort.Open(family == AddressFamily.InterNetwork ? IPAddress.Any : IPAddress.IPv6Any, LocalPort, Flag("ReuseAddress"), p =>
                {
                    var s = p.Socket;
                    if (family == AddressFamily.InterNetwork)
                    {
                        s.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, TimeToLive);
                        s.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, Flag("MulticastLoopback"));
                        if (!string.IsNullOrEmpty(SendInterface)) s.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, Address(SendInterface).GetAddressBytes());
                    }
                    else
                    {
                        s.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.MulticastTimeToLive, TimeToLive);
                        s.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.MulticastLoopback, Flag("IPv6MulticastLoopback"));
                        if (!string.IsNullOrEmpty(SendInterface)) s.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.MulticastInterface, (int)Address(SendInterface).ScopeId);
                    }
                }, Received, e => EventPump.Post(InvokeThrough, ctx, () => Error?.Invoke(this, new McastErrorEventArgs { ErrorCode = e.ErrorCode, Description = e.Message })));
            });
            ctx = SynchronizationContext.Current;
            if (group != "") MulticastGroup = group;
        }

        void Join(IPAddress g)
        {
            var s = port.Socket;
            string nic = string.IsNullOrEmpty(ReceiveInterface) ? LocalHost : ReceiveInterface;
            if (g.AddressFamily == AddressFamily.InterNetwork)
                s.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership,
                    string.IsNullOrEmpty(nic) ? new MulticastOption(g) : new MulticastOption(g, Address(nic)));
            else
                s.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.AddMembership,
                    new IPv6MulticastOption(g, string.IsNullOrEmpty(nic) ? 0 : Address(nic).ScopeId));
            joined = g;
        }

        void Leave()
        {
            if (joined == null) return;
            var g = joined;
            joined = null;
            try
            {
                if (g.AddressFamily == AddressFamily.InterNetwork) port.Socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(g));
                else port.Socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.DropMembership, new IPv6MulticastOption(g));
            }
            catch (SocketException) { }
        }

        void Send(byte[] data)
        {
            if (port == null) throw new IPWorksException(10057, "Mcast is not active.", new SocketException(10057));
            string to = string.IsNullOrEmpty(RemoteHost) ? group : RemoteHost;
            Guard(() => port.Send(data, new IPEndPoint(Address(to), RemotePort)));
        }

        void Received(byte[] data, IPEndPoint from) =>
            EventPump.Post(InvokeThrough, ctx, () => DataIn?.Invoke(this, new McastDataInEventArgs
            {
                Datagram = System.Text.Encoding.GetEncoding(28591).GetString(data), DatagramB = data,
                SourceAddress = from.Address.ToString()
            }));

        void Close()
        {
            if (port == null) return;
            Leave();
            port.Dispose();
            port = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }
}
