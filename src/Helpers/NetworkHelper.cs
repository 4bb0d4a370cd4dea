using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using BoltConfig.Properties;

/// <summary>
/// A network adapter of this machine (what the settings form lists), and the checks the program makes on the
/// adapter chosen in the settings before it talks to a device. The parameter unknownIsUp counts an adapter whose
/// state the system does not report (the loopback adapter on Linux) as up.
/// </summary>
internal class NetworkHelper
{
	#region Adapter

	private readonly NetworkInterface adapter;

	/// <summary>
	/// Each instance is a snapshot: addresses are read once, here, and are not updated later.
	/// </summary>
	private NetworkHelper(NetworkInterface adapter)
	{
		this.adapter = adapter;
		this.Description = adapter.Description;
		this.IPv4Address = "";
		this.IPv6Address = "";
		this.IPv6ScopeId = "";
		IPAddress ipv6 = null;
		foreach (UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
		{
			IPAddress address = unicast.Address;
			// The first IPv4 address is kept. For IPv6, the first address is kept and replaced
			// only when it is link-local and a later one is not, so the first global address wins.
			if (address.AddressFamily == AddressFamily.InterNetwork && this.IPv4Address == "")
			{
				this.IPv4Address = address.ToString();
			}
			else if (address.AddressFamily == AddressFamily.InterNetworkV6 && (ipv6 == null || ipv6.IsIPv6LinkLocal && !address.IsIPv6LinkLocal))
			{
				ipv6 = address;
			}
		}
		if (ipv6 != null)
		{
			// Rebuilding the address from its bytes drops the zone: fe80::1%12 gives "fe80::1",
			// and "12" goes to IPv6ScopeId.
			this.IPv6Address = new IPAddress(ipv6.GetAddressBytes()).ToString();
			this.IPv6ScopeId = ipv6.ScopeId.ToString();
		}
		// For example 00-1A-2B-3C-4D-5E; empty when the adapter has no physical address.
		this.MacAddress = string.Join("-", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
	}

	/// <summary>Name of the adapter (on Linux the interface name, e.g. lo or eth0)</summary>
	public string Description { get; private set; }
	public string IPv4Address { get; private set; }
	/// <summary>IPv6 address without the zone; a global address is preferred to a link-local one</summary>
	public string IPv6Address { get; private set; }
	public string MacAddress { get; private set; }

	/// <summary>Zone (scope id) of IPv6Address</summary>
	public string IPv6ScopeId { get; private set; }

	private static bool IsUp(NetworkInterface adapter, bool unknownIsUp)
	{
		OperationalStatus status = adapter.OperationalStatus;
		return status == OperationalStatus.Up || (unknownIsUp && status == OperationalStatus.Unknown);
	}

	/// <summary>
	/// The adapters that carry TCP/IPv4
	/// </summary>
	public static List<NetworkHelper> GetTCPIPv4Adapters()
	{
		// Lists adapters in any state, down ones included.
		return NetworkInterface.GetAllNetworkInterfaces()
			.Where(n => n.Supports(NetworkInterfaceComponent.IPv4))
			.Select(n => new NetworkHelper(n))
			.ToList();
	}

	/// <summary>
	/// The adapter of that name, or null
	/// </summary>
	public static NetworkHelper Find(string adapterName)
	{
		foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
		{
			// Matches on description or name; when several adapters match, the first one wins.
			if (n.Description == adapterName || n.Name == adapterName)
			{
				return new NetworkHelper(n);
			}
		}
		return null;
	}

	public static bool IsAdapterUp(string adapterName, bool unknownIsUp)
	{
		NetworkHelper found = Find(adapterName);
		return found != null && IsUp(found.adapter, unknownIsUp);
	}

	#endregion

	#region The adapter chosen in the settings

	public static string GetSelectedAdapter()
	{
		return Settings.Default.NicAdapterName;
	}

	/// <summary>
	/// True when the devices are reached over IPv6
	/// </summary>
	public static bool IsIPv6ForDevice()
	{
		return Settings.Default.UseIPv6;
	}

	/// <summary>
	/// What keeps the adapter from being used for the devices, or "" when it can be used
	/// </summary>
	private static string GetAdapterProblem(string adapterName, bool unknownIsUp)
	{
		if (string.IsNullOrEmpty(adapterName))
		{
			return "No network adapter is chosen in the settings.";
		}
		NetworkHelper found = Find(adapterName);
		if (found == null)
		{
			return "The network adapter " + adapterName + " does not exist.";
		}
		// The checks run in order, so only the first problem found is reported.
		if (!IsUp(found.adapter, unknownIsUp))
		{
			return "The network adapter " + adapterName + " is down.";
		}
		if (IsIPv6ForDevice() ? found.IPv6Address == "" : found.IPv4Address == "")
		{
			return "The network adapter " + adapterName + " has no " + (IsIPv6ForDevice() ? "IPv6" : "IPv4") + " address.";
		}
		return "";
	}

	/// <summary>
	/// True when the adapter exists, is up and has an address of the IP version the devices are reached with
	/// </summary>
	public static bool LoadAdapter(string adapterName, bool unknownIsUp)
	{
		return GetAdapterProblem(adapterName, unknownIsUp) == "";
	}

	/// <summary>
	/// What keeps SNMP messages from being sent through the chosen adapter, or "" when they can be sent
	/// </summary>
	public static string CheckSNMPVersion()
	{
		// unknownIsUp is true here, so an adapter whose state is not reported counts as up.
		return GetAdapterProblem(GetSelectedAdapter(), true);
	}

	public static bool IsNullOrEmpty(string text, bool ignoreWhiteSpace)
	{
		return ignoreWhiteSpace ? string.IsNullOrWhiteSpace(text) : string.IsNullOrEmpty(text);
	}

	/// <summary>
	/// Address of the chosen adapter (IPv6 or IPv4, as set), or "" when the adapter does not exist
	/// </summary>
	public static string GetActiveAdapterIP()
	{
		// Does not check whether the adapter is up; a down adapter that still holds an address
		// returns it.
		NetworkHelper found = Find(GetSelectedAdapter());
		if (found == null)
		{
			return "";
		}
		return IsIPv6ForDevice() ? found.IPv6Address : found.IPv4Address;
	}

	public static string GetLocalAddress()
	{
		return GetActiveAdapterIP();
	}

	/// <summary>
	/// Address the trap listener and the SNMP manager work on
	/// </summary>
	public static string Check_Ip_Port()
	{
		return GetActiveAdapterIP();
	}

	#endregion

	#region Addresses of this machine

	/// <summary>
	/// Addresses of the adapters that are up
	/// </summary>
	private static IEnumerable<IPAddress> GetAddressesUp(bool unknownIsUp)
	{
		// Includes every address family and the loopback addresses of adapters that are up.
		return NetworkInterface.GetAllNetworkInterfaces()
			.Where(n => IsUp(n, unknownIsUp))
			.SelectMany(n => n.GetIPProperties().UnicastAddresses.Select(unicast => unicast.Address));
	}

	/// <summary>
	/// Addresses of the adapters that are up (the IP pool)
	/// </summary>
	public static string[] GetLocalAddresses()
	{
		return GetAddressesUp(true).Select(a => a.ToString()).ToArray();
	}

	/// <summary>
	/// True when the address is one of this machine's adapters that are up (the IP pool)
	/// </summary>
	public static bool CheckAdapterIP(string ip, bool unknownIsUp)
	{
		IPAddress address;
		if (string.IsNullOrEmpty(ip) || !IPAddress.TryParse(ip, out address))
		{
			return false;
		}
		// Addresses are compared by their bytes, so the zone is ignored: fe80::1%3 matches fe80::1
		// on any adapter.
		return GetAddressesUp(unknownIsUp).Any(a => a.GetAddressBytes().SequenceEqual(address.GetAddressBytes()));
	}

	public static bool IsValidAddress(string ip, bool unknownIsUp)
	{
		return CheckAdapterIP(ip, unknownIsUp);
	}

	public static bool Is_Valid_Ip(string ip, bool unknownIsUp)
	{
		return CheckAdapterIP(ip, unknownIsUp);
	}

	public static bool IsAddressAvailable(string ip, bool unknownIsUp)
	{
		return CheckAdapterIP(ip, unknownIsUp);
	}

	/// <summary>
	/// This machine's host name
	/// </summary>
	public static string GetHostName()
	{
		return Dns.GetHostName();
	}

	/// <summary>
	/// True for a well-formed host name (labels of letters, digits and hyphens) or, when allowAddress is set, an IP address
	/// </summary>
	public static bool ValidateHostname(string hostnameOrIp, bool allowAddress)
	{
		IPAddress address;
		if (string.IsNullOrEmpty(hostnameOrIp))
		{
			return false;
		}
		// Checked before the host-name rule because TryParse accepts digits-only text: "1234"
		// parses as an IPv4 address and fails unless allowAddress is set.
		if (IPAddress.TryParse(hostnameOrIp, out address))
		{
			return allowAddress;
		}
		return Uri.CheckHostName(hostnameOrIp) == UriHostNameType.Dns;
	}

	#endregion

	#region Program files

	/// <summary>
	/// The program's configuration file (it holds the addresses the program uses)
	/// </summary>
	public static string FindProgramPath()
	{
		// Returns the full path of the configuration file itself, not the program's folder.
		return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
	}

	/// <summary>
	/// True when the file can be opened for reading (and, with requireContent, is not empty)
	/// </summary>
	public static bool FileRead(string path, bool requireContent)
	{
		try
		{
			using (FileStream stream = File.OpenRead(path))
			{
				// Any failure to open (missing file, no access, bad path, locked file) gives
				// false; an empty file passes unless requireContent is set.
				return !requireContent || stream.Length > 0;
			}
		}
		catch (Exception)
		{
			return false;
		}
	}

	#endregion
}
