// Stand-in for /n software IPWorks SNMP (nsoftware.IPWorksSNMP): the data types, enums, event arguments and
// the exception that BoltConfig uses with Snmpmgr and Snmptrapmgr.
using System;

namespace nsoftware.IPWorksSNMP
{
    /// <summary>Object types; the numbers are the BER tags.</summary>
    public enum SNMPObjectTypes
    {
        otInteger = 2, otOctetString = 4, otNull = 5, otObjectID = 6, otIPAddress = 64, otCounter32 = 65, otGauge32 = 66,
        otTimeTicks = 67, otOpaque = 68, otCounter64 = 70, otUnsignedInteger32 = 71,
        otNoSuchObject = 128, otNoSuchInstance = 129, otEndOfMibView = 130
    }

    public enum SnmpmgrSNMPVersions { snmpverV1 = 1, snmpverV2c = 2, snmpverV3 = 3 }

    /// <summary>0 = none; the others are the USM HMAC protocols (MD5 and SHA-1 truncated to 96 bits, SHA-2 per RFC 7860).</summary>
    public enum SnmpmgrAuthenticationProtocols { authpNone = 0, authpHMACMD596 = 1, authpHMACSHA96 = 2, authpHMAC192SHA256 = 3, authpHMAC256SHA384 = 4, authpHMAC384SHA512 = 5 }

    /// <summary>0 = none; DES-CBC (RFC 3414) and AES-128-CFB (RFC 3826).</summary>
    public enum SnmpmgrEncryptionAlgorithms { encraNone = 0, encraDES = 1, encraAES = 2 }

    /// <summary>An object's value, readable as text (string) and as its raw bytes (byte[]).</summary>
    public sealed class SNMPValue
    {
        internal readonly string Text;
        internal readonly byte[] Bytes;
        internal SNMPValue(string text, byte[] bytes) { Text = text; Bytes = bytes; }
        public static implicit operator SNMPValue(string s) => s == null ? null : new SNMPValue(s, Ber.Latin1.GetBytes(s));
        public static implicit operator string(SNMPValue v) => v?.Text;
        public static implicit operator byte[](SNMPValue v) => v?.Bytes;
        public override string ToString() => Text;
    }

    public class SNMPObject : ICloneable
    {
        byte[] bytes = new byte[0];

        public SNMPObject() { }
        public SNMPObject(string oid) { Oid = oid; }
        public SNMPObject(string oid, byte[] value, SNMPObjectTypes objectType) { Oid = oid; ValueB = value; ObjectType = objectType; }

        public string Oid { get; set; } = "";
        public SNMPObjectTypes ObjectType { get; set; } = SNMPObjectTypes.otNull;
        internal string Text { get; set; } = "";

        /// <summary>Text form: numbers in decimal, octet strings byte for byte (ISO-8859-1); converts to string and byte[].</summary>
        public SNMPValue Value
        {
            get => new SNMPValue(Text, ValueB);
            set { Text = value?.Text ?? ""; bytes = value?.Bytes ?? new byte[0]; }
        }

        /// <summary>Raw bytes: the octets of string-like types, else the bytes of the text form.</summary>
        public byte[] ValueB
        {
            get => bytes;
            set { bytes = value ?? new byte[0]; Text = Ber.Latin1.GetString(bytes); }
        }

        public string TypeString
        {
            get
            {
                switch (ObjectType)
                {
                    case SNMPObjectTypes.otInteger: return "Integer";
                    case SNMPObjectTypes.otOctetString: return "OctetString";
                    case SNMPObjectTypes.otNull: return "Null";
                    case SNMPObjectTypes.otObjectID: return "ObjectID";
                    case SNMPObjectTypes.otIPAddress: return "IPAddress";
                    case SNMPObjectTypes.otCounter32: return "Counter32";
                    case SNMPObjectTypes.otGauge32: return "Gauge32";
                    case SNMPObjectTypes.otTimeTicks: return "TimeTicks";
                    case SNMPObjectTypes.otOpaque: return "Opaque";
                    case SNMPObjectTypes.otCounter64: return "Counter64";
                    case SNMPObjectTypes.otUnsignedInteger32: return "UnsignedInteger32";
                    case SNMPObjectTypes.otNoSuchObject: return "NoSuchObject";
                    case SNMPObjectTypes.otNoSuchInstance: return "NoSuchInstance";
                    case SNMPObjectTypes.otEndOfMibView: return "EndOfMibView";
                    default: return "Unknown";
                }
            }
        }

        internal bool IsException => (int)ObjectType >= 128;

        public object Clone() { var c = (SNMPObject)MemberwiseClone(); c.bytes = (byte[])bytes.Clone(); return c; }
    }

    public class SNMPObjectList
    {
        readonly System.Collections.Generic.List<SNMPObject> items = new System.Collections.Generic.List<SNMPObject>();
        public int Count => items.Count;
        public SNMPObject this[int index] => items[index];
        public void Add(SNMPObject o) => items.Add(o);
        public void Clear() => items.Clear();
        internal System.Collections.Generic.List<SNMPObject> Items => items;
    }

    public class IPWorksSNMPException : Exception
    {
        /// <summary>201 = timeout, 10048/10049 and other socket codes = Winsock numbers, 3xx = stand-in errors.</summary>
        public int Code { get; }
        internal IPWorksSNMPException(int code, string message, Exception inner = null) : base(message, inner) { Code = code; }
    }

    public class SnmpmgrResponseEventArgs : EventArgs
    {
        public string SourceAddress { get; internal set; }
        public int RequestId { get; internal set; }
    }

    public class SnmpmgrDiscoveryRequestEventArgs : EventArgs
    {
        public string SourceAddress { get; internal set; }
    }

    public class SnmpmgrDiscoveryResponseEventArgs : EventArgs
    {
        /// <summary>The agent's engine ID, one char per byte (ISO-8859-1).</summary>
        public string EngineId { get; internal set; }
        public string User { get; internal set; }
        /// <summary>0 noAuthNoPriv, 1 authNoPriv, 2 authPriv.</summary>
        public int SecurityLevel { get; internal set; }
        public string SourceAddress { get; internal set; }
    }

    public class SnmptrapmgrTrapEventArgs : EventArgs
    {
        public string SourceAddress { get; internal set; }
        public string TrapOID { get; internal set; }
        /// <summary>The community (v1/v2c); the user name for v3.</summary>
        public string Community { get; internal set; }
    }

    public class SnmptrapmgrCheckEngineEventArgs : EventArgs
    {
        /// <summary>True when the engine is new or its boots/time lie in the 150 s window; set false to drop the packet.</summary>
        public bool Accept { get; set; }
        public string User { get; internal set; }
        public string RemoteAddress { get; internal set; }
        public int RemotePort { get; internal set; }
        public int SecurityLevel { get; internal set; }
    }

    public class SnmptrapmgrGetUserSecurityLevelEventArgs : EventArgs
    {
        public string User { get; internal set; }
        /// <summary>Set by the handler: -1 unknown user (drop), 0 noAuthNoPriv, 1 authNoPriv, 2 authPriv (the least the user must use).</summary>
        public int SecurityLevel { get; set; }
    }

    public class SnmptrapmgrGetUserPasswordEventArgs : EventArgs
    {
        /// <summary>1 = authentication password, 2 = privacy password.</summary>
        public int PasswordType { get; internal set; }
        public string User { get; internal set; }
        /// <summary>In: 0 (the packet does not name it). Out: an enum value of SnmpmgrAuthenticationProtocols or
        /// SnmpmgrEncryptionAlgorithms; 0 or less = try each protocol that fits.</summary>
        public int Algorithm { get; set; }
        public string Password { get; set; }
    }

    public class SnmptrapmgrBadPacketEventArgs : EventArgs
    {
        public int ErrorCode { get; internal set; }
        public string ErrorDescription { get; internal set; }
        /// <summary>Accepted for compatibility; the stand-in sends no report back.</summary>
        public bool Report { get; set; }
    }

    public class SnmptrapmgrErrorEventArgs : EventArgs
    {
        public string Description { get; internal set; }
    }
}
