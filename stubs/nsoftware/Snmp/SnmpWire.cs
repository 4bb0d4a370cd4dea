// Stand-in for /n software IPWorks SNMP: the wire format behind Snmpmgr and Snmptrapmgr (own code, no package):
// BER, the SNMP v1/v2c/v3 message and PDU layout, and the USM security of RFC 3414/3826/7860
// (HMAC-MD5-96, HMAC-SHA-96, HMAC-SHA-256/384/512; DES-CBC and AES-128-CFB privacy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace nsoftware.IPWorksSNMP
{
    internal static class Ber
    {
        public static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        public static byte[] Tlv(int tag, byte[] content)
        {
            var len = new List<byte>();
            int n = content.Length;
            if (n < 128) len.Add((byte)n);
            else { while (n > 0) { len.Insert(0, (byte)n); n >>= 8; } len.Insert(0, (byte)(0x80 | len.Count)); }
            var r = new byte[1 + len.Count + content.Length];
            r[0] = (byte)tag;
            len.CopyTo(r, 1);
            Buffer.BlockCopy(content, 0, r, 1 + len.Count, content.Length);
            return r;
        }

        public static byte[] Seq(int tag, params byte[][] parts) => Tlv(tag, parts.SelectMany(p => p).ToArray());
        public static byte[] Oct(byte[] b) => Tlv(4, b ?? new byte[0]);
        public static byte[] Null() => new byte[] { 5, 0 };

        public static byte[] Int(long v)
        {
            var b = new List<byte>();
            do { b.Insert(0, (byte)v); v >>= 8; } while (!((v == 0 && (b[0] & 0x80) == 0) || (v == -1 && (b[0] & 0x80) != 0)));
            return Tlv(2, b.ToArray());
        }

        public static byte[] UInt(int tag, ulong v)
        {
            var b = new List<byte>();
            do { b.Insert(0, (byte)v); v >>= 8; } while (v != 0);
            if ((b[0] & 0x80) != 0) b.Insert(0, 0);
            return Tlv(tag, b.ToArray());
        }

        public static string NormalizeOid(string oid)
        {
            string s = (oid ?? "").Trim();
            foreach (var p in new[] { "SNMPv2-SMI::enterprises.", "enterprises.", "iso." })
                if (s.StartsWith(p, StringComparison.OrdinalIgnoreCase))
                    s = (p == "iso." ? "1." : "1.3.6.1.4.1.") + s.Substring(p.Length);
            return s.TrimStart('.');
        }

        public static ulong[] OidParts(string oid)
        {
            try { return NormalizeOid(oid).Split('.').Select(ulong.Parse).ToArray(); }
            catch (Exception) { throw new IPWorksSNMPException(302, "Invalid OID: " + oid); }
        }

        public static byte[] Oid(string oid)
        {
            var p = OidParts(oid);
            if (p.Length < 2) throw new IPWorksSNMPException(302, "Invalid OID: " + oid);
            var c = new List<byte>();
            for (int i = 1; i < p.Length; i++)
            {
                ulong v = i == 1 ? p[0] * 40 + p[1] : p[i];
                var t = new List<byte> { (byte)(v & 0x7f) };
                while ((v >>= 7) != 0) t.Insert(0, (byte)(0x80 | (v & 0x7f)));
                c.AddRange(t);
            }
            return Tlv(6, c.ToArray());
        }

        public static string OidText(byte[] b, int off, int len)
        {
            var parts = new List<ulong>();
            ulong v = 0;
            for (int i = off; i < off + len; i++)
            {
                v = (v << 7) | (byte)(b[i] & 0x7f);
                if ((b[i] & 0x80) != 0) continue;
                if (parts.Count == 0) { ulong first = Math.Min(v / 40, 2); parts.Add(first); parts.Add(v - first * 40); }
                else parts.Add(v);
                v = 0;
            }
            return string.Join(".", parts);
        }

        public static int CompareOid(string a, string b)
        {
            ulong[] x = OidParts(a), y = OidParts(b);
            for (int i = 0; i < Math.Min(x.Length, y.Length); i++) if (x[i] != y[i]) return x[i] < y[i] ? -1 : 1;
            return x.Length.CompareTo(y.Length);
        }

        /// <summary>Encodes a varbind value by its ObjectType.</summary>
        public static byte[] Value(SNMPObject o)
        {
            string t = o.Text.Trim();
            try
            {
                switch (o.ObjectType)
                {
                    case SNMPObjectTypes.otInteger: return Int(long.Parse(t));
                    case SNMPObjectTypes.otOctetString:
                    case SNMPObjectTypes.otOpaque: return Tlv((int)o.ObjectType, o.ValueB);
                    case SNMPObjectTypes.otObjectID: return Oid(t);
                    case SNMPObjectTypes.otIPAddress:
                        IPAddress ip;
                        return Tlv(0x40, IPAddress.TryParse(t, out ip) ? ip.GetAddressBytes() : o.ValueB);
                    case SNMPObjectTypes.otCounter32:
                    case SNMPObjectTypes.otGauge32:
                    case SNMPObjectTypes.otTimeTicks:
                    case SNMPObjectTypes.otUnsignedInteger32:
                    case SNMPObjectTypes.otCounter64: return UInt((int)o.ObjectType, ulong.Parse(t));
                    default: return o.IsException ? Tlv((int)o.ObjectType, new byte[0]) : Null();   // v2 exceptions: noSuchObject...endOfMibView
                }
            }
            catch (FormatException) { throw new IPWorksSNMPException(302, "Invalid value '" + o.Text + "' for " + o.TypeString + " object " + o.Oid + "."); }
            catch (OverflowException) { throw new IPWorksSNMPException(302, "Value out of range for object " + o.Oid + "."); }
        }

        /// <summary>Decodes a received varbind: integers as decimal text, octets 1:1 (ISO-8859-1).</summary>
        public static SNMPObject Decode(string oid, int tag, byte[] c)
        {
            var o = new SNMPObject(oid) { ObjectType = (SNMPObjectTypes)tag };
            switch (tag)
            {
                case 0x02: { long v = c.Length > 0 && (c[0] & 0x80) != 0 ? -1 : 0; foreach (var x in c) v = (v << 8) | x; o.Value = v.ToString(); break; }
                case 0x04: case 0x44: o.ValueB = c; break;
                case 0x06: o.Value = OidText(c, 0, c.Length); break;
                case 0x40: o.ValueB = c; if (c.Length == 4) o.Text = new IPAddress(c).ToString(); break;
                case 0x41: case 0x42: case 0x43: case 0x46: case 0x47: { ulong v = 0; foreach (var x in c) v = (v << 8) | x; o.Value = v.ToString(); break; }
                default: o.Value = ""; break;
            }
            return o;
        }
    }

    internal sealed class BerReader
    {
        readonly byte[] b;
        int pos;
        readonly int end;
        public int Tag, Off, Len;

        public BerReader(byte[] buf, int off, int len) { b = buf; pos = off; end = off + len; }
        public bool More => pos < end;
        public byte[] Content => b.Skip(Off).Take(Len).ToArray();

        public BerReader Next(int expect = -1)
        {
            if (pos + 2 > end) throw new FormatException("Truncated BER data.");
            Tag = b[pos++];
            int len = b[pos++];
            if (len > 0x80)
            {
                int n = len & 0x7f;
                if (n > 3 || pos + n > end) throw new FormatException("Bad BER length.");
                len = 0;
                for (int i = 0; i < n; i++) len = (len << 8) | b[pos++];
            }
            else if (len == 0x80) throw new FormatException("Indefinite BER length.");
            if (pos + len > end) throw new FormatException("Truncated BER data.");
            if (expect >= 0 && Tag != expect) throw new FormatException("Unexpected BER tag 0x" + Tag.ToString("X2") + ".");
            Off = pos; Len = len; pos += len;
            return this;
        }

        public BerReader Sub(int expect = -1) { Next(expect); return new BerReader(b, Off, Len); }
        public long Int() { Next(2); long v = Len > 0 && (b[Off] & 0x80) != 0 ? -1 : 0; for (int i = 0; i < Len; i++) v = (v << 8) | b[Off + i]; return v; }
        public byte[] Oct() { Next(4); return Content; }
        public string Oid() { Next(6); return Ber.OidText(b, Off, Len); }
    }

    internal sealed class Pdu
    {
        public const int Get = 0xA0, GetNext = 0xA1, Response = 0xA2, Set = 0xA3, TrapV1 = 0xA4, GetBulk = 0xA5, Inform = 0xA6, TrapV2 = 0xA7, Report = 0xA8;
        public int Type, RequestId, ErrorStatus, ErrorIndex; // GetBulk: non-repeaters / max-repetitions
        public List<SNMPObject> Vbs = new List<SNMPObject>();
        public string Enterprise = "", AgentAddr = "";        // v1 trap
        public int Generic, Specific;

        public byte[] Encode()
        {
            bool values = Type == Set || Type == Response || Type == Report || Type == TrapV2 || Type == Inform;
            var vbl = Ber.Seq(0x30, Vbs.Select(v => Ber.Seq(0x30, Ber.Oid(v.Oid), values ? Ber.Value(v) : Ber.Null())).ToArray());
            return Ber.Seq(Type, Ber.Int(RequestId), Ber.Int(ErrorStatus), Ber.Int(ErrorIndex), vbl);
        }

        public static Pdu Decode(BerReader r)
        {
            var s = r.Sub();
            var p = new Pdu { Type = r.Tag };
            if (p.Type == TrapV1)
            {
                p.Enterprise = s.Oid();
                s.Next(0x40);
                p.AgentAddr = s.Len == 4 ? new IPAddress(s.Content).ToString() : "";
                p.Generic = (int)s.Int();
                p.Specific = (int)s.Int();
                s.Next(0x43);
            }
            else { p.RequestId = (int)s.Int(); p.ErrorStatus = (int)s.Int(); p.ErrorIndex = (int)s.Int(); }
            var vbl = s.Sub(0x30);
            while (vbl.More)
            {
                var vb = vbl.Sub(0x30);
                string oid = vb.Oid();
                vb.Next();
                p.Vbs.Add(Ber.Decode(oid, vb.Tag, vb.Content));
            }
            return p;
        }
    }

    /// <summary>USM keys of one user for one engine (protocol numbers are the Snmpmgr enum values).</summary>
    internal sealed class UsmKeys
    {
        public int Auth, Priv;
        public byte[] AuthKey, PrivKey;
        public int Level => Auth == 0 ? 0 : Priv == 0 ? 1 : 2;
    }

    internal sealed class SnmpMessage
    {
        public int Version;                       // 0 = v1, 1 = v2c, 3 = v3
        public string Community = "";
        public int MsgId, MaxSize = 65507;
        public byte Flags;                        // 1 auth, 2 priv, 4 reportable
        public byte[] EngineId = new byte[0], AuthParams = new byte[0], PrivParams = new byte[0];
        public int Boots, Time, AuthOff;
        public string User = "";
        public byte[] Cipher;                     // v3 encrypted scoped PDU, until decrypted
        public byte[] ContextEngineId = new byte[0];
        public string ContextName = "";
        public Pdu Pdu;

        public int Level => (Flags & 1) == 0 ? 0 : (Flags & 2) == 0 ? 1 : 2;

        public static SnmpMessage Parse(byte[] data)
        {
            var top = new BerReader(data, 0, data.Length).Sub(0x30);
            var m = new SnmpMessage { Version = (int)top.Int() };
            if (m.Version == 0 || m.Version == 1)
            {
                m.Community = Ber.Latin1.GetString(top.Oct());
                m.Pdu = Pdu.Decode(top);
                return m;
            }
            if (m.Version != 3) throw new FormatException("Unsupported SNMP version " + m.Version + ".");
            var h = top.Sub(0x30);
            m.MsgId = (int)h.Int(); m.MaxSize = (int)h.Int();
            var f = h.Oct(); m.Flags = f.Length > 0 ? f[0] : (byte)0;
            if (h.Int() != 3) throw new FormatException("Unsupported security model.");
            top.Next(4);
            var u = new BerReader(data, top.Off, top.Len).Sub(0x30);
            m.EngineId = u.Oct(); m.Boots = (int)u.Int(); m.Time = (int)u.Int();
            m.User = Encoding.UTF8.GetString(u.Oct());
            m.AuthParams = u.Oct(); m.AuthOff = u.Off;
            m.PrivParams = u.Oct();
            if ((m.Flags & 2) != 0) m.Cipher = top.Oct();
            else m.DecodeScoped(top);
            return m;
        }

        public void DecodeScoped(BerReader r)
        {
            var s = r.Sub(0x30);
            ContextEngineId = s.Oct();
            ContextName = Encoding.UTF8.GetString(s.Oct());
            Pdu = Pdu.Decode(s);
        }

        /// <summary>Checks the digest and decrypts; false when the message cannot be verified with these keys.</summary>
        public bool Unprotect(byte[] raw, UsmKeys k)
        {
            if ((Flags & 1) != 0 && (k == null || k.Auth == 0 || !Usm.Verify(k.Auth, k.AuthKey, raw, AuthOff, AuthParams.Length))) return false;
            if (Cipher == null) return true;
            if (k.Priv == 0) return false;
            try
            {
                var plain = Usm.Decrypt(k.Priv, k.PrivKey, Boots, Time, PrivParams, Cipher);
                DecodeScoped(new BerReader(plain, 0, plain.Length));
                Cipher = null;
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] Encode(UsmKeys k)
        {
            if (Version != 3) return Ber.Seq(0x30, Ber.Int(Version), Ber.Oct(Ber.Latin1.GetBytes(Community ?? "")), Pdu.Encode());
            if (k != null) Flags = (byte)((Flags & 4) | (k.Auth > 0 ? 1 : 0) | (k.Priv > 0 ? 3 : 0));
            byte[] scoped = Ber.Seq(0x30, Ber.Oct(ContextEngineId), Ber.Oct(Encoding.UTF8.GetBytes(ContextName)), Pdu.Encode());
            byte[] data = scoped;
            if ((Flags & 2) != 0)
            {
                byte[] salt;
                data = Ber.Oct(Usm.Encrypt(k.Priv, k.PrivKey, Boots, Time, scoped, out salt));
                PrivParams = salt;
            }
            AuthParams = (Flags & 1) != 0 ? new byte[Usm.MacLength(k.Auth)] : new byte[0];
            byte[] usm = Ber.Seq(0x30, Ber.Oct(EngineId), Ber.Int(Boots), Ber.Int(Time), Ber.Oct(Encoding.UTF8.GetBytes(User ?? "")), Ber.Oct(AuthParams), Ber.Oct(PrivParams));
            byte[] msg = Ber.Seq(0x30, Ber.Int(3), Ber.Seq(0x30, Ber.Int(MsgId), Ber.Int(MaxSize), Ber.Oct(new[] { Flags }), Ber.Int(3)), Ber.Oct(usm), data);
            if ((Flags & 1) != 0) Usm.Sign(k.Auth, k.AuthKey, msg, Parse(msg).AuthOff);
            return msg;
        }
    }

    internal static class Usm
    {
        public const string UnknownEngineIds = "1.3.6.1.6.3.15.1.1.4.0", NotInTimeWindow = "1.3.6.1.6.3.15.1.1.2.0";
        static readonly string[] ReportNames = { "unsupportedSecurityLevels", "notInTimeWindows", "unknownUserNames", "unknownEngineIDs", "wrongDigests", "decryptionErrors" };
        static readonly Dictionary<string, byte[]> kuCache = new Dictionary<string, byte[]>();
        static long saltCounter = DateTime.UtcNow.Ticks;

        public static string ReportText(string oid)
        {
            if (oid.StartsWith("1.3.6.1.6.3.15.1.1.") && oid.Length > 19)
            {
                int i = oid[19] - '1';
                if (i >= 0 && i < ReportNames.Length) return "usmStats" + char.ToUpper(ReportNames[i][0]) + ReportNames[i].Substring(1);
            }
            return oid;
        }

        static HashAlgorithm Hash(int auth)
        {
            switch (auth)
            {
                case 1: return MD5.Create();
                case 2: return SHA1.Create();
                case 3: return SHA256.Create();
                case 4: return SHA384.Create();
                case 5: return SHA512.Create();
                default: throw new IPWorksSNMPException(303, "Unsupported authentication protocol " + auth + ".");
            }
        }

        static HMAC Hmac(int auth, byte[] key)
        {
            switch (auth)
            {
                case 1: return new HMACMD5(key);
                case 2: return new HMACSHA1(key);
                case 3: return new HMACSHA256(key);
                case 4: return new HMACSHA384(key);
                default: return new HMACSHA512(key);
            }
        }

        public static int MacLength(int auth) => auth <= 2 ? 12 : auth == 3 ? 24 : auth == 4 ? 32 : 48;

        /// <summary>RFC 3414 A.2: password to key (1 MB of the repeated password hashed), localised to the engine.</summary>
        public static byte[] LocalKey(int auth, string password, byte[] engineId)
        {
            byte[] ku;
            string ck = auth + "\0" + password;
            lock (kuCache)
                if (!kuCache.TryGetValue(ck, out ku))
                {
                    var pw = Encoding.UTF8.GetBytes(password);
                    if (pw.Length == 0) throw new IPWorksSNMPException(303, "Empty SNMPv3 password.");
                    var chunk = new byte[64];
                    using (var h = Hash(auth))
                    {
                        for (int done = 0, i = 0; done < 1048576; done += 64)
                        {
                            for (int j = 0; j < 64; j++) chunk[j] = pw[i++ % pw.Length];
                            h.TransformBlock(chunk, 0, 64, null, 0);
                        }
                        h.TransformFinalBlock(chunk, 0, 0);
                        ku = kuCache[ck] = h.Hash;
                    }
                }
            using (var h = Hash(auth)) return h.ComputeHash(ku.Concat(engineId).Concat(ku).ToArray());
        }

        public static UsmKeys Keys(int auth, string authPw, int priv, string privPw, byte[] engineId)
        {
            var k = new UsmKeys();
            if (auth <= 0 || string.IsNullOrEmpty(authPw)) return k;
            k.Auth = auth; k.AuthKey = LocalKey(auth, authPw, engineId);
            if (priv <= 0 || string.IsNullOrEmpty(privPw)) return k;
            // Privacy values above 2 are refused here, so only DES and AES-128 work; the IPWorks
            // Snmpmgr also offers 3DES, AES-192 and AES-256 encryption algorithms.
            if (priv > 2) throw new IPWorksSNMPException(303, "Unsupported encryption algorithm " + priv + ".");
            k.Priv = priv; k.PrivKey = LocalKey(auth, privPw, engineId);
            return k;
        }

        public static void Sign(int auth, byte[] key, byte[] msg, int off)
        {
            using (var h = Hmac(auth, key)) Buffer.BlockCopy(h.ComputeHash(msg), 0, msg, off, MacLength(auth));
        }

        public static bool Verify(int auth, byte[] key, byte[] msg, int off, int len)
        {
            if (len != MacLength(auth)) return false;
            var copy = (byte[])msg.Clone();
            Array.Clear(copy, off, len);
            Sign(auth, key, copy, off);
            for (int i = 0; i < len; i++) if (copy[off + i] != msg[off + i]) return false;
            return true;
        }

        static byte[] BE(long v, int n) { var b = new byte[n]; for (int i = n - 1; i >= 0; i--, v >>= 8) b[i] = (byte)v; return b; }

        public static byte[] Encrypt(int priv, byte[] key, int boots, int time, byte[] plain, out byte[] salt)
        {
            long c = System.Threading.Interlocked.Increment(ref saltCounter);
            if (priv == 1)
            {
                salt = BE(boots, 4).Concat(BE(c, 4)).ToArray();
                var padded = new byte[(plain.Length + 7) / 8 * 8];
                Buffer.BlockCopy(plain, 0, padded, 0, plain.Length);
                return Des(key, salt, padded, true);
            }
            salt = BE(c, 8);
            return AesCfb(key, BE(boots, 4).Concat(BE(time, 4)).Concat(salt).ToArray(), plain, true);
        }

        public static byte[] Decrypt(int priv, byte[] key, int boots, int time, byte[] salt, byte[] cipher)
        {
            if (salt.Length != 8) throw new CryptographicException("Bad privacy parameters.");
            if (priv == 1)
            {
                if (cipher.Length % 8 != 0) throw new CryptographicException("Bad DES data length.");
                return Des(key, salt, cipher, false);
            }
            return AesCfb(key, BE(boots, 4).Concat(BE(time, 4)).Concat(salt).ToArray(), cipher, false);
        }

        static byte[] Des(byte[] key, byte[] salt, byte[] data, bool encrypt)
        {
            var iv = new byte[8];
            for (int i = 0; i < 8; i++) iv[i] = (byte)(key[8 + i] ^ salt[i]);
            using (var d = DES.Create())
            {
                d.Mode = CipherMode.CBC; d.Padding = PaddingMode.None;
                using (var t = encrypt ? d.CreateEncryptor(key.Take(8).ToArray(), iv) : d.CreateDecryptor(key.Take(8).ToArray(), iv))
                    return t.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>AES-128 in 128-bit CFB mode (RFC 3826), built on the ECB block function.</summary>
        static byte[] AesCfb(byte[] key, byte[] iv, byte[] data, bool encrypt)
        {
            var o = new byte[data.Length];
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB; aes.Padding = PaddingMode.None;
                using (var e = aes.CreateEncryptor(key.Take(16).ToArray(), null))
                {
                    var fb = (byte[])iv.Clone();
                    var ks = new byte[16];
                    for (int i = 0; i < data.Length; i += 16)
                    {
                        e.TransformBlock(fb, 0, 16, ks, 0);
                        int n = Math.Min(16, data.Length - i);
                        for (int j = 0; j < n; j++) o[i + j] = (byte)(data[i + j] ^ ks[j]);
                        Buffer.BlockCopy(encrypt ? o : data, i, fb, 0, n);
                    }
                }
            }
            return o;
        }
    }
}
