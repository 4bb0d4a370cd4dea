// Stand-in for /n software IPWorks SNMP Snmptrapmgr (nsoftware.IPWorksSNMP.Snmptrapmgr): a trap receiver in own
// code. Listens on LocalHost:LocalPort (162 by default) for v1 traps, v2c traps and informs (answered), and v3 traps
// (USM, credentials asked through GetUserSecurityLevel / GetUserPassword, engine time through CheckEngine).
// Events are raised on the thread that set Active = true (its SynchronizationContext), else on the receive thread.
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
    public class Snmptrapmgr : Component
    {
        const string SysUpTime = "1.3.6.1.2.1.1.3.0", SnmpTrapOid = "1.3.6.1.6.3.1.1.4.1.0";
        sealed class EngineTime { public int Boots, Time; public DateTime At; }

        readonly Dictionary<string, EngineTime> engines = new Dictionary<string, EngineTime>();
        UdpPort port;
        SynchronizationContext ctx;

        public string LocalHost { get; set; } = "";
        public int LocalPort { get; set; } = 162;
        /// <summary>The variable bindings of the trap being reported (without sysUpTime.0 and snmpTrapOID.0).</summary>
        public SNMPObjectList Objects { get; } = new SNMPObjectList();

        public event EventHandler<SnmptrapmgrTrapEventArgs> Trap;
        public event EventHandler<SnmptrapmgrCheckEngineEventArgs> CheckEngine;
        public event EventHandler<SnmptrapmgrGetUserSecurityLevelEventArgs> GetUserSecurityLevel;
        public event EventHandler<SnmptrapmgrGetUserPasswordEventArgs> GetUserPassword;
        public event EventHandler<SnmptrapmgrBadPacketEventArgs> BadPacket;
        public event EventHandler<SnmptrapmgrErrorEventArgs> Error;

        public bool Active
        {
            get => port != null;
            set
            {
                if (!value) { port?.Dispose(); port = null; return; }
                if (port != null) return;
                try { port = UdpPort.Open(Net.Resolve(LocalHost), LocalPort, false, null, Received, OnSocketError); }
                catch (SocketException e) { throw new IPWorksSNMPException(e.ErrorCode, e.Message, e); }
                ctx = SynchronizationContext.Current;
            }
        }

        void OnSocketError(SocketException e) =>
            EventPump.Post(null, ctx, () => Error?.Invoke(this, new SnmptrapmgrErrorEventArgs { Description = e.ErrorCode + ": " + e.Message }));

        void Received(byte[] data, IPEndPoint from)
        {
            try
            {
                var m = SnmpMessage.Parse(data);          // v1/v2c informs are acknowledged at once, before the event
                if (m.Version != 3 && m.Pdu.Type == Pdu.Inform)
                    port?.Send(new SnmpMessage { Version = m.Version, Community = m.Community,
                        Pdu = new Pdu { Type = Pdu.Response, RequestId = m.Pdu.RequestId, Vbs = m.Pdu.Vbs } }.Encode(null), from);
            }
            catch (Exception) { }
            EventPump.Post(null, ctx, () => Handle(data, from));
        }

        void Bad(int code, string text)
        {
            BadPacket?.Invoke(this, new SnmptrapmgrBadPacketEventArgs { ErrorCode = code, ErrorDescription = text });
        }

        /// <summary>Runs on the event thread: checks, decodes and reports one datagram.</summary>
        void Handle(byte[] data, IPEndPoint from)
        {
            SnmpMessage m;
            try { m = SnmpMessage.Parse(data); }
            catch (Exception e) { Bad(304, "Malformed SNMP packet from " + from + ": " + e.Message); return; }
            if (m.Version == 3 && !Secure(m, data, from)) return;
            var p = m.Pdu;
            if (p == null || m.Version == 3 && p.Type == Pdu.Inform) { Bad(306, "Unsupported SNMPv3 message (informs are not answered)."); return; }
            string trapOid;
            var vbs = p.Vbs;
            if (p.Type == Pdu.TrapV1)
                trapOid = p.Generic < 6 ? "1.3.6.1.6.3.1.1.5." + (p.Generic + 1) : p.Enterprise + ".0." + p.Specific;
            else if (p.Type == Pdu.TrapV2 || p.Type == Pdu.Inform)
            {
                var t = vbs.FirstOrDefault(v => v.Oid == SnmpTrapOid);
                trapOid = t == null ? "" : (string)t.Value;
                vbs = vbs.Where(v => v.Oid != SysUpTime && v.Oid != SnmpTrapOid).ToList();
            }
            else { Bad(305, "Unexpected PDU type 0x" + p.Type.ToString("X2") + " from " + from + "."); return; }

            Objects.Clear();
            vbs.ForEach(Objects.Add);
            Trap?.Invoke(this, new SnmptrapmgrTrapEventArgs
            {
                SourceAddress = from.Address.ToString(), TrapOID = trapOid, Community = m.Version == 3 ? m.User : m.Community
            });
        }

        /// <summary>USM for an incoming v3 message: level, digest, time window, privacy. False = dropped.</summary>
        bool Secure(SnmpMessage m, byte[] raw, IPEndPoint from)
        {
            var lv = new SnmptrapmgrGetUserSecurityLevelEventArgs { User = m.User, SecurityLevel = -1 };
            GetUserSecurityLevel?.Invoke(this, lv);
            if (lv.SecurityLevel < 0) { Bad(307, "Unknown SNMPv3 user '" + m.User + "'."); return false; }
            if (m.Level < lv.SecurityLevel) { Bad(308, "Security level " + m.Level + " below the " + lv.SecurityLevel + " required for '" + m.User + "'."); return false; }
            if (m.Level == 0) return true;

            var keys = new UsmKeys();
            var auth = AskPassword(1, m.User);
            int[] protocols = auth.Algorithm > 0 ? new[] { auth.Algorithm } : Enumerable.Range(1, 5).Where(a => Usm.MacLength(a) == m.AuthParams.Length).ToArray();
            foreach (int a in protocols)
            {
                if (string.IsNullOrEmpty(auth.Password)) break;
                var k = Usm.LocalKey(a, auth.Password, m.EngineId);
                if (Usm.Verify(a, k, raw, m.AuthOff, m.AuthParams.Length)) { keys.Auth = a; keys.AuthKey = k; break; }
            }
            if (keys.Auth == 0) { Bad(309, "Wrong digest (authentication failed) for user '" + m.User + "'."); return false; }

            var ce = new SnmptrapmgrCheckEngineEventArgs { Accept = InTimeWindow(m), User = m.User, RemoteAddress = from.Address.ToString(), RemotePort = from.Port, SecurityLevel = m.Level };
            CheckEngine?.Invoke(this, ce);
            if (!ce.Accept) return false;
            engines[Ber.Latin1.GetString(m.EngineId)] = new EngineTime { Boots = m.Boots, Time = m.Time, At = DateTime.UtcNow };
            if (m.Cipher == null) return true;

            var priv = AskPassword(2, m.User);
            if (!string.IsNullOrEmpty(priv.Password))
                foreach (int a in priv.Algorithm > 0 ? new[] { priv.Algorithm } : new[] { 2, 1 })
                {
                    keys.Priv = a; keys.PrivKey = Usm.LocalKey(keys.Auth, priv.Password, m.EngineId);
                    if (m.Unprotect(raw, keys)) return true;
                }
            Bad(310, "Decryption failed for user '" + m.User + "'.");
            return false;
        }

        SnmptrapmgrGetUserPasswordEventArgs AskPassword(int type, string user)
        {
            var e = new SnmptrapmgrGetUserPasswordEventArgs { PasswordType = type, User = user, Algorithm = 0, Password = "" };
            GetUserPassword?.Invoke(this, e);
            return e;
        }

        /// <summary>RFC 3414 3.2.7 b for a non-authoritative receiver: new engines are accepted, known ones must keep time.</summary>
        bool InTimeWindow(SnmpMessage m)
        {
            EngineTime t;
            if (!engines.TryGetValue(Ber.Latin1.GetString(m.EngineId), out t)) return true;
            int now = t.Time + (int)(DateTime.UtcNow - t.At).TotalSeconds;
            return m.Boots != int.MaxValue && (m.Boots > t.Boots || m.Boots == t.Boots && m.Time >= now - 150);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Active = false;
            base.Dispose(disposing);
        }
    }
}
