// Stand-in for one Unite device's SNMP agent (see Program.cs): a table of objects seeded from a profile file,
// answering GET, GETNEXT and GETBULK in OID order and storing every SET, over SNMP v1/v2c (the read and write
// communities) and v3 (engine discovery, USM with the user of devices.conf).
// Profile lines (tab-separated; # starts a comment):
//   OID  TYPE  VALUE    TYPE: i INTEGER, s OCTET STRING (text), x OCTET STRING (hex bytes), o OID, t TimeTicks,
//                       a IpAddress, c Counter32, u Gauge32. VALUE is all after the second tab (trailing blanks count);
//                       $1, $2... in it stand for the items of the OID's {...} lists (one object per combination;
//                       an item is a range 1-5 or a number or dotted piece: {1-4,9,2.1})
//                       and $ip for the device's address.
//   engine-id  HEX  TEXT     the SNMPv3 engine ID: the bytes HEX followed by the ASCII of TEXT
//   same  OID  OID           one object under two OIDs (lists allowed, paired in order): a SET of either sets both
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using nsoftware.Internal;
using nsoftware.IPWorksSNMP;

namespace UniteDevice
{
    sealed class Agent
    {
        sealed class OidOrder : IComparer<string> { public int Compare(string a, string b) => Ber.CompareOid(a, b); }

        const string SysUpTime = "1.3.6.1.2.1.1.3.0", UsmStats = "1.3.6.1.6.3.15.1.1.";
        const int Boots = 1, MaxSize = 60000;
        static readonly Dictionary<string, SNMPObjectTypes> Types = new Dictionary<string, SNMPObjectTypes> {
            { "i", SNMPObjectTypes.otInteger }, { "s", SNMPObjectTypes.otOctetString }, { "x", SNMPObjectTypes.otOctetString },
            { "o", SNMPObjectTypes.otObjectID }, { "t", SNMPObjectTypes.otTimeTicks }, { "a", SNMPObjectTypes.otIPAddress },
            { "c", SNMPObjectTypes.otCounter32 }, { "u", SNMPObjectTypes.otGauge32 } };

        readonly SortedList<string, SNMPObject> store = new SortedList<string, SNMPObject>(new OidOrder());
        readonly Dictionary<string, List<string>> same = new Dictionary<string, List<string>>();   // OID -> all OIDs of its object
        readonly Settings settings;
        readonly DateTime started = DateTime.UtcNow;
        byte[] engineId = new byte[0];
        UsmKeys keys;
        UdpPort port;
        int reports;

        public readonly string Name, Profile;
        public readonly IPAddress Address;
        public int Count => store.Count;
        public string SysName => Get("1.3.6.1.2.1.1.5.0")?.Value ?? Name;
        int Now => (int)(DateTime.UtcNow - started).TotalSeconds;

        public Agent(string name, IPAddress address, string profile, Settings s)
        {
            Name = name; Address = address; Profile = profile; settings = s;
            int n = 0;
            foreach (var line in File.ReadAllLines(profile))
            {
                n++;
                if (line.Trim() == "" || line.StartsWith("#")) continue;
                var f = line.Split(new[] { '\t' }, 3);
                try
                {
                    if (f[0] == "engine-id") engineId = Hex(f[1]).Concat(Encoding.ASCII.GetBytes(f[2])).ToArray();
                    else if (f[0] == "same")
                        foreach (var pair in Expand(f[1], new List<string>()).Zip(Expand(f[2], new List<string>()), (x, y) => new[] { x.Item1, y.Item1 }))
                        {
                            var group = pair.SelectMany(o => same.ContainsKey(o) ? same[o] : new List<string> { o }).Distinct().ToList();
                            group.ForEach(o => same[o] = group);
                        }
                    else foreach (var e in Expand(f[0], new List<string>()))
                        {
                            string v = f.Length > 2 ? f[2].Replace("$ip", address.ToString()) : "";
                            for (int i = e.Item2.Count; i > 0; i--) v = v.Replace("$" + i, e.Item2[i - 1]);
                            var o = new SNMPObject(e.Item1) { ObjectType = Types[f[1]] };
                            if (f[1] == "x") o.ValueB = Hex(v); else o.Value = v;
                            Ber.Value(o);   // throws on a value the type cannot hold
                            store[o.Oid] = o;
                        }
                }
                catch (Exception ex) { throw new FormatException(profile + " line " + n + ": " + ex.Message); }
            }
        }

        static byte[] Hex(string h)
        {
            h = h.Replace(" ", "");
            return Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(2 * i, 2), 16)).ToArray();
        }

        /// <summary>The OIDs a pattern stands for, with the items of each {list} put in.</summary>
        static IEnumerable<Tuple<string, List<string>>> Expand(string pattern, List<string> picked)
        {
            int open = pattern.IndexOf('{');
            if (open < 0) { yield return Tuple.Create(Ber.NormalizeOid(pattern), picked); yield break; }
            int close = pattern.IndexOf('}', open);
            foreach (var part in pattern.Substring(open + 1, close - open - 1).Split(','))
            {
                var r = part.Split('-');
                var items = r.Length == 2 ? Enumerable.Range(int.Parse(r[0]), int.Parse(r[1]) - int.Parse(r[0]) + 1).Select(i => i.ToString()) : new[] { part };
                foreach (var i in items)
                    foreach (var e in Expand(pattern.Substring(0, open) + i + pattern.Substring(close + 1), picked.Concat(new[] { i }).ToList()))
                        yield return e;
            }
        }

        public void Start() => port = UdpPort.Open(Address, 161, false, null, Reply, null);

        /// <summary>Answers one request datagram through this agent's own socket (so the answer comes from its address).</summary>
        public void Reply(byte[] data, IPEndPoint from)
        {
            try
            {
                byte[] answer;
                lock (store) answer = Handle(data);
                if (answer != null) port.Send(answer, from);
            }
            catch (Exception e) { Console.WriteLine("{0}: request from {1} dropped: {2}", Name, from, e.Message); }
        }

        byte[] Handle(byte[] data)
        {
            var m = SnmpMessage.Parse(data);
            if (m.Version == 3) return HandleV3(m, data);
            bool write = m.Community == settings.WriteCommunity;
            if (!write && m.Community != settings.ReadCommunity) return null;
            m.Pdu = Answer(m.Pdu, m.Version, write);
            return m.Pdu == null ? null : m.Encode(null);
        }

        byte[] HandleV3(SnmpMessage m, byte[] data)
        {
            var none = new UsmKeys();
            if (m.EngineId.Length == 0 || !m.EngineId.SequenceEqual(engineId)) return Report(m, "4.0", none);   // discovery: unknownEngineIDs
            if (m.User != settings.User) return Report(m, "3.0", none);                                      // unknownUserNames
            if (m.Level == 0 || m.Level == 2 && settings.Priv == 0) return Report(m, "1.0", none);           // unsupportedSecLevels
            keys = keys ?? Usm.Keys(settings.Auth, settings.AuthPassword, settings.Priv, settings.PrivPassword, engineId);
            var auth = new UsmKeys { Auth = keys.Auth, AuthKey = keys.AuthKey };
            if (!Usm.Verify(keys.Auth, keys.AuthKey, data, m.AuthOff, m.AuthParams.Length)) return Report(m, "5.0", none);  // wrongDigests
            if (m.Boots != Boots || Math.Abs(m.Time - Now) > 150) return Report(m, "2.0", auth);          // notInTimeWindows
            var k = m.Level == 2 ? keys : auth;
            if (!m.Unprotect(data, k)) return Report(m, "6.0", auth);                                       // decryptionErrors
            var r = Answer(m.Pdu, 3, true);
            return r == null ? null : EncodeV3(m, k, r);
        }

        byte[] Report(SnmpMessage m, string stat, UsmKeys k)
        {
            if ((m.Flags & 4) == 0) return null;
            var r = new Pdu { Type = Pdu.Report, RequestId = m.Pdu != null ? m.Pdu.RequestId : m.MsgId };
            r.Vbs.Add(new SNMPObject(UsmStats + stat) { Value = (++reports).ToString(), ObjectType = SNMPObjectTypes.otCounter32 });
            return EncodeV3(m, k, r);
        }

        /// <summary>A v3 message from this engine (not reportable) answering q.</summary>
        byte[] EncodeV3(SnmpMessage q, UsmKeys k, Pdu pdu) =>
            new SnmpMessage { Version = 3, MsgId = q.MsgId, EngineId = engineId, Boots = Boots, Time = Now, User = q.User,
                ContextEngineId = engineId, ContextName = q.ContextName ?? "", Pdu = pdu }.Encode(k);

        static SNMPObject Missing(string oid, SNMPObjectTypes t) => new SNMPObject(oid) { ObjectType = t };

        SNMPObject Get(string oid)
        {
            if (oid == SysUpTime) return new SNMPObject(oid) { Value = ((DateTime.UtcNow - started).Ticks / 100000).ToString(), ObjectType = SNMPObjectTypes.otTimeTicks };
            SNMPObject o;
            return store.TryGetValue(oid, out o) ? (SNMPObject)o.Clone() : null;
        }

        /// <summary>The first object after oid, or null at the end of the table.</summary>
        SNMPObject Next(string oid)
        {
            int lo = 0, hi = store.Count;
            while (lo < hi) { int mid = (lo + hi) / 2; if (Ber.CompareOid(store.Keys[mid], oid) <= 0) lo = mid + 1; else hi = mid; }
            return lo < store.Count ? Get(store.Keys[lo]) : null;
        }

        Pdu Answer(Pdu q, int version, bool mayWrite)
        {
            var r = new Pdu { Type = Pdu.Response, RequestId = q.RequestId };
            switch (q.Type)
            {
                case Pdu.Get: r.Vbs.AddRange(q.Vbs.Select(v => Get(v.Oid) ?? Missing(v.Oid, SNMPObjectTypes.otNoSuchObject))); break;
                case Pdu.GetNext: r.Vbs.AddRange(q.Vbs.Select(v => Next(v.Oid) ?? Missing(v.Oid, SNMPObjectTypes.otEndOfMibView))); break;
                case Pdu.GetBulk:
                    if (version == 0) return null;
                    int fixedCount = Math.Min(Math.Max(q.ErrorStatus, 0), q.Vbs.Count), size = 0;   // non-repeaters, max-repetitions
                    r.Vbs.AddRange(q.Vbs.Take(fixedCount).Select(v => Next(v.Oid) ?? Missing(v.Oid, SNMPObjectTypes.otEndOfMibView)));
                    var cur = q.Vbs.Skip(fixedCount).Select(v => v.Oid).ToList();
                    for (int rep = 0; rep < Math.Min(q.ErrorIndex, 1000) && cur.Count > 0 && size < MaxSize; rep++)
                    {
                        bool more = false;
                        for (int i = 0; i < cur.Count; i++)
                        {
                            var o = Next(cur[i]) ?? Missing(cur[i], SNMPObjectTypes.otEndOfMibView);
                            more |= !o.IsException;
                            size += Ber.Seq(0x30, Ber.Oid(o.Oid), Ber.Value(o)).Length;
                            r.Vbs.Add(o);
                            cur[i] = o.Oid;
                        }
                        if (!more) break;
                    }
                    break;
                case Pdu.Set:
                    r.Vbs.AddRange(q.Vbs);
                    if (!mayWrite) { r.ErrorStatus = version == 0 ? 4 : 6; r.ErrorIndex = 1; break; }   // readOnly / noAccess
                    foreach (var v in q.Vbs)
                    {
                        store[v.Oid] = v;
                        List<string> group;
                        if (same.TryGetValue(v.Oid, out group)) foreach (var o in group.Where(o => o != v.Oid)) { var c = (SNMPObject)v.Clone(); c.Oid = o; store[o] = c; }
                    }
                    Console.WriteLine("{0}: SET {1}", Name, string.Join(", ", q.Vbs.Select(v => v.Oid + " = " + v.Value)));
                    break;
                default: return null;
            }
            int bad = r.Vbs.FindIndex(v => v.IsException);
            if (version == 0 && bad >= 0) { r.ErrorStatus = 2; r.ErrorIndex = bad + 1; r.Vbs = q.Vbs; }   // v1: noSuchName
            return r;
        }
    }
}
