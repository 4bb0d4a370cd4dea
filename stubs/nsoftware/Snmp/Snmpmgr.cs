// Stand-in for /n software IPWorks SNMP Snmpmgr (nsoftware.IPWorksSNMP.Snmpmgr): an SNMP manager in own code.
// v1/v2c/v3 GET and SET of Objects, Walk of a subtree (GETNEXT for v1, GETBULK otherwise), v3 engine discovery and
// USM. Timeout > 0: the call waits for the answer (seconds); Timeout = 0: it only sends, and each answer (also from
// broadcasts) is put into Objects and raised as Response / DiscoveryResponse on the thread that sent it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using nsoftware.Internal;

namespace nsoftware.IPWorksSNMP
{
    public class Snmpmgr : Component
    {
        static readonly string[] ErrorNames = { "noError", "tooBig", "noSuchName", "badValue", "readOnly", "genErr", "noAccess", "wrongType",
            "wrongLength", "wrongEncoding", "wrongValue", "noCreation", "inconsistentValue", "resourceUnavailable", "commitFailed",
            "undoFailed", "authorizationError", "notWritable", "inconsistentName" };
        static readonly byte[] LocalEngineId = new byte[] { 0x80, 0, 0x1f, 0x88, 0x80 }.Concat(Guid.NewGuid().ToByteArray().Take(8)).ToArray();

        sealed class Engine { public byte[] Id; public int Boots, Time; public DateTime At; public int Now => Time + (int)(DateTime.UtcNow - At).TotalSeconds; }
        sealed class Waiter { public int Id; public readonly ManualResetEventSlim Done = new ManualResetEventSlim(); public SnmpMessage Msg; }

        readonly object gate = new object();
        readonly Dictionary<string, Engine> engines = new Dictionary<string, Engine>();
        UdpPort port;
        Waiter waiter;
        SynchronizationContext ctx;
        int nextId = 1;

        public string RemoteHost { get; set; } = "";
        public int LocalPort { get; set; }
        public string Community { get; set; } = "public";
        public SnmpmgrSNMPVersions SNMPVersion { get; set; } = SnmpmgrSNMPVersions.snmpverV2c;
        /// <summary>Seconds to wait for an answer; 0 = send only, answers arrive as events.</summary>
        public int Timeout { get; set; } = 10;
        public string User { get; set; } = "";
        public string AuthenticationPassword { get; set; } = "";
        public SnmpmgrAuthenticationProtocols AuthenticationProtocol { get; set; }
        public string EncryptionPassword { get; set; } = "";
        public SnmpmgrEncryptionAlgorithms EncryptionAlgorithm { get; set; }
        public SNMPObjectList Objects { get; } = new SNMPObjectList();
        /// <summary>The request id the next request will carry.</summary>
        public int RequestId => nextId;
        public int ErrorStatus { get; private set; }
        public int ErrorIndex { get; private set; }
        public string ErrorDescription { get; private set; } = "";

        public event EventHandler<SnmpmgrResponseEventArgs> Response;
        public event EventHandler<SnmpmgrDiscoveryRequestEventArgs> DiscoveryRequest;
        public event EventHandler<SnmpmgrDiscoveryResponseEventArgs> DiscoveryResponse;

        /// <summary>Binds LocalPort on any IPv4 address (true) or closes the socket (false). Sending opens it on demand.</summary>
        public bool Active
        {
            get => port != null;
            set { if (value) Open(AddressFamily.InterNetwork); else Close(); }
        }

        /// <summary>Closes the socket and forgets answers, errors and discovered engines; settings are kept.</summary>
        public void Reset()
        {
            Close();
            lock (gate) engines.Clear();
            Objects.Clear();
            SetError(0, 0);
        }

        public void SendGetRequest() => Request(Pdu.Get);
        public void SendSetRequest() => Request(Pdu.Set);

        /// <summary>SNMPv3 engine discovery of RemoteHost (engine ID, boots and time), raising DiscoveryResponse.</summary>
        public void Discover()
        {
            var to = Remote();
            var pdu = new Pdu { Type = Pdu.Get };
            if (Timeout == 0) { SendOnly(pdu, to, true); return; }
            var r = Exchange(pdu, to, true);
            Learn(to, r);
            RaiseDiscovery(r, to);
        }

        /// <summary>Reads the subtree under oid into Objects (the object itself when the subtree is empty).</summary>
        public void Walk(string oid)
        {
            string root = Ber.NormalizeOid(oid), cur = root;
            var to = Remote();
            if (SNMPVersion == SnmpmgrSNMPVersions.snmpverV3) EnsureEngine(to);
            var found = new List<SNMPObject>();
            SetError(0, 0);
            for (bool more = true; more;)
            {
                bool v1 = SNMPVersion == SnmpmgrSNMPVersions.snmpverV1;
                var pdu = new Pdu { Type = v1 ? Pdu.GetNext : Pdu.GetBulk, ErrorIndex = v1 ? 0 : 20 };   // max-repetitions 20
                pdu.Vbs.Add(new SNMPObject(cur));
                var r = Exchange(pdu, to, false).Pdu;
                if (r.ErrorStatus != 0)
                {
                    if (r.ErrorStatus != 2) SetError(r.ErrorStatus, r.ErrorIndex);   // noSuchName = end of a v1 MIB view
                    break;
                }
                more = r.Vbs.Count > 0;
                foreach (var vb in r.Vbs)
                {
                    if (vb.ObjectType == SNMPObjectTypes.otEndOfMibView || !InSubtree(vb.Oid, root) || Ber.CompareOid(vb.Oid, cur) <= 0) { more = false; break; }
                    found.Add(vb);
                    cur = vb.Oid;
                }
            }
            if (found.Count == 0 && ErrorStatus == 0)
            {
                var get = new Pdu { Type = Pdu.Get };
                get.Vbs.Add(new SNMPObject(root));
                var r = Exchange(get, to, false).Pdu;
                if (r.ErrorStatus == 0) found.AddRange(r.Vbs.Where(v => !v.IsException));
            }
            Objects.Clear();
            found.ForEach(Objects.Add);
        }

        /// <summary>The text value of oid in Objects; throws when the object is absent or has no value (noSuch*, endOfMibView).</summary>
        public string Value(string oid)
        {
            string n = Ber.NormalizeOid(oid);
            var o = Objects.Items.FirstOrDefault(x => Ber.NormalizeOid(x.Oid) == n);
            if (o == null || o.IsException) throw new IPWorksSNMPException(301, "Object not found: " + oid + ".");
            return o.Value;
        }

        static bool InSubtree(string oid, string root) => oid == root || oid.StartsWith(root + ".");

        IPEndPoint Remote()
        {
            // Requests always go to agent port 161 in this stub, unlike the IPWorks Snmpmgr, which
            // takes the port from its RemotePort property (161 by default).
            try { return new IPEndPoint(Net.Resolve(RemoteHost), 161); }
            catch (SocketException e) { throw new IPWorksSNMPException(e.ErrorCode, "Cannot resolve " + RemoteHost + ": " + e.Message, e); }
        }

        void SetError(int status, int index)
        {
            ErrorStatus = status;
            ErrorIndex = index;
            ErrorDescription = status >= 0 && status < ErrorNames.Length ? ErrorNames[status] : "error " + status;
        }

        void Apply(Pdu p)
        {
            SetError(p.ErrorStatus, p.ErrorIndex);
            Objects.Clear();
            p.Vbs.ForEach(Objects.Add);
        }

        void Request(int type)
        {
            var to = Remote();
            bool discovery = SNMPVersion == SnmpmgrSNMPVersions.snmpverV3 && string.IsNullOrEmpty(User);
            var pdu = new Pdu { Type = type };
            if (!discovery) pdu.Vbs.AddRange(Objects.Items);
            if (SNMPVersion == SnmpmgrSNMPVersions.snmpverV3 && !discovery) EnsureEngine(to);
            if (Timeout == 0) { SendOnly(pdu, to, discovery); return; }
            var r = Exchange(pdu, to, discovery);
            if (discovery) { Learn(to, r); RaiseDiscovery(r, to); }
            else Apply(r.Pdu);
        }

        UsmKeys Keys(byte[] engineId) =>
            Usm.Keys((int)AuthenticationProtocol, AuthenticationPassword, (int)EncryptionAlgorithm, EncryptionPassword, engineId);

        byte[] Build(Pdu pdu, IPEndPoint to, bool discovery, out int matchId)
        {
            lock (gate) { pdu.RequestId = nextId; nextId = nextId == int.MaxValue ? 1 : nextId + 1; }
            matchId = pdu.RequestId;
            if (SNMPVersion != SnmpmgrSNMPVersions.snmpverV3)
                return new SnmpMessage { Version = SNMPVersion == SnmpmgrSNMPVersions.snmpverV1 ? 0 : 1, Community = Community, Pdu = pdu }.Encode(null);
            var m = new SnmpMessage { Version = 3, MsgId = pdu.RequestId, Flags = 4, Pdu = pdu };
            if (discovery) return m.Encode(null);
            Engine e;
            lock (gate) e = engines[to.ToString()];
            m.EngineId = m.ContextEngineId = e.Id; m.Boots = e.Boots; m.Time = e.Now; m.User = User;
            return m.Encode(Keys(e.Id));
        }

        void EnsureEngine(IPEndPoint to)
        {
            lock (gate) if (engines.ContainsKey(to.ToString())) return;
            Learn(to, Exchange(new Pdu { Type = Pdu.Get }, to, true, Math.Max(Timeout, 5)));
        }

        void Learn(IPEndPoint to, SnmpMessage r)
        {
            if (r.EngineId.Length == 0) throw new IPWorksSNMPException(303, "No engine ID in the answer from " + to + ".");
            lock (gate) engines[to.ToString()] = new Engine { Id = r.EngineId, Boots = r.Boots, Time = r.Time, At = DateTime.UtcNow };
        }

        /// <summary>Sends and waits; answers v3 reports about the engine (unknown ID, time window) by learning and resending.</summary>
        SnmpMessage Exchange(Pdu pdu, IPEndPoint to, bool discovery, int timeout = -1)
        {
            for (int attempt = 0; ; attempt++)
            {
                int id;
                var data = Build(pdu, to, discovery, out id);
                var w = new Waiter { Id = id };
                lock (gate) waiter = w;
                try
                {
                    Send(data, to);
                    if (!w.Done.Wait(TimeSpan.FromSeconds(timeout > 0 ? timeout : Math.Max(Timeout, 1))))
                        throw new IPWorksSNMPException(201, "Timeout: no answer from " + to + ".");
                }
                finally { lock (gate) waiter = null; }
                var r = w.Msg;
                if (r.Version != 3 || r.Pdu.Type != Pdu.Report || discovery) return r;
                string rep = r.Pdu.Vbs.Count > 0 ? r.Pdu.Vbs[0].Oid : "";
                if (attempt < 2 && (rep == Usm.UnknownEngineIds || rep == Usm.NotInTimeWindow)) { Learn(to, r); continue; }
                throw new IPWorksSNMPException(303, "SNMPv3 report from " + to + ": " + Usm.ReportText(rep) + ".");
            }
        }

        void SendOnly(Pdu pdu, IPEndPoint to, bool discovery)
        {
            int id;
            var data = Build(pdu, to, discovery, out id);
            ctx = SynchronizationContext.Current ?? ctx;
            Send(data, to);
        }

        void Send(byte[] data, IPEndPoint to)
        {
            if (port == null || port.Socket.AddressFamily != to.AddressFamily) Open(to.AddressFamily);
            try { port.Send(data, to); }
            catch (SocketException e) { throw new IPWorksSNMPException(e.ErrorCode, e.Message, e); }
        }

        void Open(AddressFamily family)
        {
            Close();
            var local = Net.Resolve("", family);   // any address of the family
            try { port = UdpPort.Open(local, LocalPort, false, null, Received, null); }
            catch (SocketException e) { throw new IPWorksSNMPException(e.ErrorCode, e.Message, e); }
            ctx = SynchronizationContext.Current;
        }

        void Close()
        {
            port?.Dispose();
            port = null;
        }

        /// <summary>Receive thread: answers to the waiting call go to it, the rest become events.</summary>
        void Received(byte[] data, IPEndPoint from)
        {
            SnmpMessage m;
            try
            {
                m = SnmpMessage.Parse(data);
                if (m.Version == 3 && !m.Unprotect(data, m.Level > 0 ? Keys(m.EngineId) : null)) return;
            }
            catch (Exception) { return; }
            int id = m.Version == 3 ? m.MsgId : m.Pdu.RequestId;
            lock (gate)
                if (waiter != null && waiter.Id == id && (m.Pdu.Type == Pdu.Response || m.Pdu.Type == Pdu.Report))
                {
                    waiter.Msg = m;
                    waiter.Done.Set();
                    return;
                }
            EventPump.Post(null, ctx, () => Unsolicited(m, from));
        }

        void Unsolicited(SnmpMessage m, IPEndPoint from)
        {
            if (m.Pdu.Type == Pdu.Response)
            {
                Apply(m.Pdu);
                Response?.Invoke(this, new SnmpmgrResponseEventArgs { SourceAddress = from.Address.ToString(), RequestId = m.Pdu.RequestId });
            }
            else if (m.Version == 3 && m.Pdu.Type == Pdu.Report)
            {
                if (m.EngineId.Length > 0) Learn(from, m);
                RaiseDiscovery(m, from);
            }
            else if (m.Version == 3 && m.EngineId.Length == 0 && (m.Flags & 4) != 0)
            {
                DiscoveryRequest?.Invoke(this, new SnmpmgrDiscoveryRequestEventArgs { SourceAddress = from.Address.ToString() });
                var report = new Pdu { Type = Pdu.Report, RequestId = m.Pdu.RequestId };
                report.Vbs.Add(new SNMPObject(Usm.UnknownEngineIds) { Value = "1", ObjectType = SNMPObjectTypes.otCounter32 });
                var reply = new SnmpMessage { Version = 3, MsgId = m.MsgId, EngineId = LocalEngineId, ContextEngineId = LocalEngineId, Boots = 1,
                    Time = Environment.TickCount / 1000 & int.MaxValue, User = m.User, Pdu = report };
                try { port?.Send(reply.Encode(null), from); } catch (SocketException) { }
            }
        }

        void RaiseDiscovery(SnmpMessage r, IPEndPoint from) =>
            DiscoveryResponse?.Invoke(this, new SnmpmgrDiscoveryResponseEventArgs
            {
                EngineId = Ber.Latin1.GetString(r.EngineId), User = r.User, SecurityLevel = r.Level, SourceAddress = from.Address.ToString()
            });

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }
}
