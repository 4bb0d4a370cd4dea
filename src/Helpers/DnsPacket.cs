using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// DNS messages in wire format (RFC 1035), as sent to the mDNS group
/// </summary>
internal static class DnsPacket
{
	/// <summary>Record types (RR TYPE values)</summary>
	public enum DnsRecordType : ushort
	{
		A = 1,
		PTR = 12,
		TXT = 16,
		AAAA = 28,
		SRV = 33,
		ANY = 255
	}

	private const ushort ClassIN = 1;

	/// <summary>
	/// A standard query with one question (the name, the record type, class IN) and the given message id
	/// </summary>
	public static byte[] BuildQuery(string serviceName, DnsRecordType type, int id)
	{
		List<byte> packet = new List<byte>();
		AddUInt16(packet, (ushort)id);
		AddUInt16(packet, 0);	// flags: standard query
		AddUInt16(packet, 1);	// QDCOUNT
		AddUInt16(packet, 0);	// ANCOUNT
		AddUInt16(packet, 0);	// NSCOUNT
		AddUInt16(packet, 0);	// ARCOUNT
		foreach (string label in serviceName.TrimEnd('.').Split('.'))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(label);
			if (bytes.Length == 0 || bytes.Length > 63)
			{
				throw new ArgumentException("Not a valid DNS name: " + serviceName);
			}
			packet.Add((byte)bytes.Length);
			packet.AddRange(bytes);
		}
		packet.Add(0);
		AddUInt16(packet, (ushort)type);
		AddUInt16(packet, ClassIN);
		return packet.ToArray();
	}

	private static void AddUInt16(List<byte> packet, ushort value)
	{
		packet.Add((byte)(value >> 8));
		packet.Add((byte)value);
	}
}
