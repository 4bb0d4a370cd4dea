// Stand-in for the Unite devices' mDNS answer (see Program.cs): a query for the program's service name (PTR or ANY)
// sent to the mDNS group gets one response per device: PTR <device>.<service>, TXT "state=OPEN" and the device's
// name and address, SRV (the SNMP port) and A. IPv4: group 224.0.0.251 on lo. IPv6: group FF02::FB on the devices'
// link (devices.conf; Linux routes no IPv6 multicast over lo, so stubs/run-standins makes a veth pair whose other end
// the program uses). Answers go to the group; a query from another port than the mDNS port is also answered to its sender.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using nsoftware.Internal;

namespace UniteDevice
{
    static class MdnsResponder
    {
        public static void Start(Settings s, List<Agent> agents)
        {
            var v4 = IPAddress.Parse("224.0.0.251");
            Open(s, agents, IPAddress.Any, v4, p =>
            {
                p.Socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(v4, IPAddress.Loopback));
                p.Socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
            });
            Console.WriteLine("mDNS: answering {0} on {1}, port {2}", s.MdnsService, v4, s.MdnsPort);
            var v6 = IPAddress.Parse("ff02::fb");
            int link = s.MdnsLink == "" ? 0 : (int)if_nametoindex(s.MdnsLink);
            if (link == 0) return;
            Open(s, agents, IPAddress.IPv6Any, new IPAddress(v6.GetAddressBytes(), link), p =>
            {
                p.Socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.AddMembership, new IPv6MulticastOption(v6, link));
                p.Socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.MulticastInterface, link);
                p.Socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.MulticastLoopback, false);   // answers arrive over the link
            });
            Console.WriteLine("mDNS: answering {0} on {1}%{2}, port {3}", s.MdnsService, v6, s.MdnsLink, s.MdnsPort);
        }

        [DllImport("libc")]
        static extern uint if_nametoindex(string name);

        static void Open(Settings s, List<Agent> agents, IPAddress any, IPAddress group, Action<UdpPort> join)
        {
            UdpPort port = null;
            port = UdpPort.Open(any, s.MdnsPort, true, join, (data, from) =>
            {
                if (!Asks(data, s.MdnsService)) return;
                foreach (var a in agents)
                {
                    var answer = Answer(s.MdnsService, a, (ushort)(data[0] << 8 | data[1]));
                    port.Send(answer, new IPEndPoint(group, s.MdnsPort));
                    if (from.Port != s.MdnsPort) port.Send(answer, from);
                }
                Console.WriteLine("mDNS: query from {0} answered for {1} devices", from, agents.Count);
            }, null);
        }

        /// <summary>Whether data is a query with a PTR or ANY question for the service.</summary>
        static bool Asks(byte[] data, string service)
        {
            try
            {
                if (data.Length < 12 || (data[2] & 0x80) != 0) return false;   // a response
                int pos = 12;
                for (int q = data[4] << 8 | data[5]; q > 0; q--)
                {
                    string name = ReadName(data, ref pos);
                    int type = data[pos] << 8 | data[pos + 1];
                    pos += 4;
                    if (name.Equals(service.TrimEnd('.'), StringComparison.OrdinalIgnoreCase) && (type == 12 || type == 255)) return true;
                }
            }
            catch (IndexOutOfRangeException) { }
            return false;
        }

        static string ReadName(byte[] d, ref int pos)
        {
            var labels = new List<string>();
            for (int p = pos, jumps = 0; ;)
            {
                int len = d[p];
                if (len == 0) { if (jumps == 0) pos = p + 1; break; }
                if ((len & 0xC0) == 0xC0)   // compression pointer
                {
                    if (jumps++ == 0) pos = p + 2;
                    if (jumps > 20) throw new IndexOutOfRangeException();
                    p = (len & 0x3F) << 8 | d[p + 1];
                    continue;
                }
                labels.Add(Encoding.UTF8.GetString(d, p + 1, len));
                p += 1 + len;
            }
            return string.Join(".", labels);
        }

        static byte[] Answer(string service, Agent a, ushort id)
        {
            string instance = a.Name + "." + service, host = a.Name + ".local";
            var txt = new[] { "state=OPEN", "name=" + a.SysName, "address=" + a.Address }.SelectMany(t => new[] { (byte)t.Length }.Concat(Encoding.ASCII.GetBytes(t))).ToArray();
            var b = new List<byte>();
            U16(b, id, 0x8400, 0, 4, 0, 0);   // id, flags (authoritative response), no questions, 4 answers
            Record(b, service, 12, 4500, Name(instance));
            Record(b, instance, 16, 4500, txt);
            var srv = new List<byte>();
            U16(srv, 0, 0, 161);
            Record(b, instance, 33, 120, srv.Concat(Name(host)).ToArray());
            Record(b, host, 1, 120, a.Address.GetAddressBytes());
            return b.ToArray();
        }

        static void U16(List<byte> b, params int[] values) { foreach (int v in values) { b.Add((byte)(v >> 8)); b.Add((byte)v); } }

        static byte[] Name(string name) =>
            name.TrimEnd('.').Split('.').SelectMany(l => new[] { (byte)Encoding.UTF8.GetByteCount(l) }.Concat(Encoding.UTF8.GetBytes(l))).Concat(new byte[] { 0 }).ToArray();

        static void Record(List<byte> b, string name, int type, int ttl, byte[] data)
        {
            b.AddRange(Name(name));
            U16(b, type, 1, ttl >> 16, ttl, data.Length);
            b.AddRange(data);
        }
    }
}
