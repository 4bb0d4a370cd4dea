using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

/// <summary>
/// DNS messages in wire format (RFC 1035), as sent to the mDNS group
/// </summary>
internal static class DnsPacket
{
	/// <summary>Record types (RR TYPE values): the PTR query and the address records of its answers</summary>
	public enum DnsRecordType : ushort
	{
		A = 1,
		PTR = 12,
		AAAA = 28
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

	/// <summary>
	/// The address in the first A or AAAA record of a response (answer, authority or additional section), or null
	/// </summary>
	public static string GetAddress(byte[] packet)
	{
		try
		{
			int pos = 12;
			int records = ReadUInt16(packet, 6) + ReadUInt16(packet, 8) + ReadUInt16(packet, 10);
			for (int question = ReadUInt16(packet, 4); question > 0; question--)
			{
				pos = SkipName(packet, pos) + 4;
			}
			for (; records > 0; records--)
			{
				pos = SkipName(packet, pos);
				int type = ReadUInt16(packet, pos);
				int length = ReadUInt16(packet, pos + 8);
				pos += 10;
				if ((type == (int)DnsRecordType.A && length == 4) || (type == (int)DnsRecordType.AAAA && length == 16))
				{
					byte[] address = new byte[length];
					Array.Copy(packet, pos, address, 0, length);
					return new IPAddress(address).ToString();
				}
				pos += length;
			}
		}
		catch (IndexOutOfRangeException)
		{
		}
		catch (ArgumentException)
		{
		}
		return null;
	}

	/// <summary>Position after a name (labels ending with 0, or with a compression pointer)</summary>
	private static int SkipName(byte[] packet, int pos)
	{
		while (packet[pos] != 0)
		{
			if ((packet[pos] & 0xC0) == 0xC0)
			{
				return pos + 2;
			}
			pos += packet[pos] + 1;
		}
		return pos + 1;
	}

	private static int ReadUInt16(byte[] packet, int pos)
	{
		return packet[pos] << 8 | packet[pos + 1];
	}

	private static void AddUInt16(List<byte> packet, ushort value)
	{
		packet.Add((byte)(value >> 8));
		packet.Add((byte)value);
	}
}
