// Stand-in for the Unite devices that BoltConfig talks to (a charger with a pocket transmitter, pocket receiver,
// handheld, mic unit and boundary mic in its slots, a multichannel and a stationary base station). Not a rebuilt
// device: one table-driven SNMP agent per simulated device on its own address, port 161 (Agent.cs), the mDNS answer
// (Mdns.cs) and SNMPv2c traps on request. The SNMP wire code is the /n software stand-in's (stubs/nsoftware).
//   UniteDevice run                   starts the agents of devices.conf and the mDNS responder, until killed
//   UniteDevice trap KIND [STATE]     sends one trap of profiles/traps.txt from its device to the program's listener
//   options: --conf FILE (default: devices.conf beside the program), --to HOST:PORT (trap receiver)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using nsoftware.IPWorksSNMP;

namespace UniteDevice
{
    /// <summary>devices.conf: the settings the agents share (equal to the program's Globals) and the devices.</summary>
    sealed class Settings
    {
        static readonly string[] AuthNames = { "none", "MD5", "SHA", "SHA-256", "SHA-384", "SHA-512" }, PrivNames = { "none", "DES", "AES" };
        public string ReadCommunity = "public", WriteCommunity = "private", User = "", AuthPassword = "", PrivPassword = "", MdnsService = "", MdnsLink = "", Traps = "";
        public int Auth, Priv, MdnsPort = 5353;
        public IPAddress Broadcast;
        public IPEndPoint TrapsTo = new IPEndPoint(IPAddress.Loopback, 162);
        public readonly List<string[]> Devices = new List<string[]>();   // name, address, profile path

        public static Settings Load(string path)
        {
            var s = new Settings();
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            foreach (var line in File.ReadAllLines(path))
            {
                var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                switch (f[0])
                {
                    case "read-community": s.ReadCommunity = f[1]; break;
                    case "write-community": s.WriteCommunity = f[1]; break;
                    case "v3-user":
                        s.User = f[1]; s.Auth = Array.IndexOf(AuthNames, f[2]); s.AuthPassword = f[3]; s.Priv = Array.IndexOf(PrivNames, f[4]); s.PrivPassword = f[5];
                        if (s.Auth < 1 || s.Priv < 0) throw new FormatException(path + ": unknown v3 protocol in: " + line);
                        break;
                    case "broadcast": s.Broadcast = IPAddress.Parse(f[1]); break;
                    case "mdns": s.MdnsPort = int.Parse(f[1]); s.MdnsService = f[2]; s.MdnsLink = f.Length > 3 ? f[3] : ""; break;
                    case "traps-to": s.TrapsTo = Program.Endpoint(f[1]); break;
                    case "traps": s.Traps = Path.Combine(dir, f[1]); break;
                    case "device": s.Devices.Add(new[] { f[1], f[2], Path.Combine(dir, f[3]) }); break;
                    default: throw new FormatException(path + ": unknown setting: " + line);
                }
            }
            return s;
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                var a = args.ToList();
                string conf = Option(a, "--conf") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.conf"), to = Option(a, "--to");
                var s = Settings.Load(conf);
                if (to != null) s.TrapsTo = Endpoint(to);
                if (a.Count == 1 && a[0] == "run") return Run(s);
                if ((a.Count == 2 || a.Count == 3) && a[0] == "trap") return Trap(s, a[1], a.Count == 3 ? a[2] : "1");
                Console.Error.WriteLine("usage: UniteDevice [--conf FILE] run | UniteDevice [--conf FILE] [--to HOST:PORT] trap KIND [STATE]");
                return 2;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("UniteDevice: " + e.Message);
                return 1;
            }
        }

        static string Option(List<string> args, string name)
        {
            int i = args.IndexOf(name);
            if (i < 0 || i + 1 >= args.Count) return null;
            string v = args[i + 1];
            args.RemoveRange(i, 2);
            return v;
        }

        public static IPEndPoint Endpoint(string text)
        {
            int colon = text.LastIndexOf(':');
            return colon < 0 ? new IPEndPoint(IPAddress.Parse(text), 162) : new IPEndPoint(IPAddress.Parse(text.Substring(0, colon)), int.Parse(text.Substring(colon + 1)));
        }

        static IEnumerable<Agent> Agents(Settings s) => s.Devices.Select(d => new Agent(d[0], IPAddress.Parse(d[1]), d[2], s));

        static int Run(Settings s)
        {
            var agents = Agents(s).ToList();
            foreach (var agent in agents)
            {
                agent.Start();
                Console.WriteLine("{0}: SNMP agent on {1}:161, {2} objects from {3}", agent.Name, agent.Address, agent.Count, Path.GetFileName(agent.Profile));
            }
            if (s.Broadcast != null)
            {
                // Broadcasts reach no socket bound to one device address: this one hands them to every agent.
                nsoftware.Internal.UdpPort.Open(s.Broadcast, 161, false, null, (data, from) => agents.ForEach(g => g.Reply(data, from)), null);
                Console.WriteLine("broadcast: SNMP requests to {0}:161 go to every agent", s.Broadcast);
            }
            if (s.MdnsService != "") MdnsResponder.Start(s, agents);
            Console.WriteLine("ready");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Sends one SNMPv2c trap as HandleSnmpTrap reads it: trap type, host ID, channel and (status traps) state.</summary>
        static int Trap(Settings s, string kind, string state)
        {
            var rows = File.ReadAllLines(s.Traps).Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(l => l.Split('\t')).ToList();
            Func<string, string> setting = key => rows.First(r => r[0] == key)[1];
            var row = rows.FirstOrDefault(r => r[0] == kind && r.Length == 5);
            if (row == null) throw new ArgumentException("unknown trap kind " + kind + "; " + s.Traps + " lists: " + string.Join(", ", rows.Where(r => r.Length == 5).Select(r => r[0])));
            var agent = Agents(s).First(g => g.Name == row[1]);
            var pdu = new Pdu { Type = Pdu.TrapV2, RequestId = Environment.TickCount & 0x7fffffff };
            pdu.Vbs.Add(new SNMPObject("1.3.6.1.2.1.1.3.0") { Value = ((Environment.TickCount & int.MaxValue) / 10).ToString(), ObjectType = SNMPObjectTypes.otTimeTicks });
            pdu.Vbs.Add(new SNMPObject("1.3.6.1.6.3.1.1.4.1.0") { Value = row[2], ObjectType = SNMPObjectTypes.otObjectID });
            pdu.Vbs.Add(new SNMPObject(row[3]) { Value = row[4], ObjectType = SNMPObjectTypes.otOctetString });
            pdu.Vbs.Add(new SNMPObject(setting("host-oid")) { Value = agent.SysName, ObjectType = SNMPObjectTypes.otOctetString });
            pdu.Vbs.Add(new SNMPObject(setting("channel-oid")) { Value = row[4], ObjectType = SNMPObjectTypes.otOctetString });
            if (row[3].StartsWith("1.3.6.1.2.1.117.")) pdu.Vbs.Add(new SNMPObject(setting("state-oid")) { Value = state, ObjectType = SNMPObjectTypes.otOctetString });
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Bind(new IPEndPoint(agent.Address, 0));   // the trap comes from the device's address
                socket.SendTo(new SnmpMessage { Version = 1, Community = s.ReadCommunity, Pdu = pdu }.Encode(null), s.TrapsTo);
            }
            Console.WriteLine("{0}: trap {1} ({2}) sent to {3}", agent.Name, kind, row[3], s.TrapsTo);
            return 0;
        }
    }
}
