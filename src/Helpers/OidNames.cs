/*
 * Maps dotted OIDs to a module, a name and a type through a table built once at class load. Any
 * OID is resolved by dropping its last arcs until an entry matches, so a table cell gives its
 * column's name plus the dropped index. The public methods are views over that one lookup: display
 * name, module-qualified name, base OID, name with type, and trap kind, several of them plain
 * aliases. Unknown OIDs come back as given, and null comes back as an empty string.
 */
using System.Collections.Generic;

/// <summary>
/// Names of the SNMP objects the program reads and writes (MIB-II and the Unite enterprise tree 1.3.6.1.4.1.4991,
/// numbered as in the device register), for messages and the event log. An OID is matched by its longest known
/// prefix; what follows the prefix is the index.
/// </summary>
internal static class OidNames
{
	/// <summary>
	/// The root is registered too (as "unite"), so any enterprise OID without a finer entry still
	/// resolves, with the whole rest as its index.
	/// </summary>
	private const string Enterprise = "1.3.6.1.4.1.4991";

	/// <summary>
	/// Type is free text shown by Getp_DevDescription. An empty Type marks a branch entry, and
	/// "notification" is the one value Get_Trap_Type accepts.
	/// </summary>
	private class OidInfo
	{
		public string Module;
		public string Name;
		public string Type;
	}

	/// <summary>
	/// Filled by the static initializer before first use; only BuildTable writes to it, so lookups
	/// afterwards only read.
	/// </summary>
	private static readonly Dictionary<string, OidInfo> objects = BuildTable();

	private static Dictionary<string, OidInfo> BuildTable()
	{
		// Entries are stored with the indexer, so if two calls produce the same OID, the later
		// call silently replaces the earlier one.
		Dictionary<string, OidInfo> table = new Dictionary<string, OidInfo>();
		string e = Enterprise;

		// MIB-II system group and the notification objects of SNMPv2
		AddColumns(table, "SNMPv2-MIB", "1.3.6.1.2.1.1", 1, "octet string", "sysDescr");
		// Scalars are stored without their ".0"; FindBase returns that as the index, e.g.
		// 1.3.6.1.2.1.1.5.0 gives "sysName.0".
		AddColumns(table, "SNMPv2-MIB", "1.3.6.1.2.1.1", 2, "object id", "sysObjectID");
		AddColumns(table, "SNMPv2-MIB", "1.3.6.1.2.1.1", 3, "time ticks", "sysUpTime");
		AddColumns(table, "SNMPv2-MIB", "1.3.6.1.2.1.1", 4, "octet string", "sysContact", "sysName", "sysLocation");
		AddColumns(table, "SNMPv2-MIB", "1.3.6.1.6.3.1.1.4", 1, "object id", "snmpTrapOID");
		// The five standard traps become 1.3.6.1.6.3.1.1.5.1 to .5; they are the only entries
		// Get_Trap_Type can name.
		AddColumns(table, "SNMPv2-MIB", "1.3.6.1.6.3.1.1.5", 1, "notification", "coldStart", "warmStart", "linkDown", "linkUp", "authenticationFailure");

		// node-common objects
		AddColumns(table, "UNITE-MIB", e + ".1.1.1", 2, "integer", "nodeFeatureState");
		AddColumns(table, "UNITE-MIB", e + ".1", 10, "integer", "nodeClass");

		// charger node
		AddColumns(table, "UNITE-MIB", e + ".3.10", 1, "integer", "chgNodeType");
		AddColumns(table, "UNITE-MIB", e + ".3.10", 2, "octet string", "chgTitle", "chgId", "chgDescription");
		AddColumns(table, "UNITE-MIB", e + ".3.10", 5, "integer", "chgSlotCount", "chgAmount");
		AddColumns(table, "UNITE-MIB", e + ".3.10", 10, "octet string", "chgNotes2");
		AddColumns(table, "UNITE-MIB", e + ".3.10", 11, "integer", "chgWidth", "chgHeight");
		// Eight names from 1 give columns .1 to .8; the next call starts at .10, so the two runs
		// do not overlap.
		AddColumns(table, "UNITE-MIB", e + ".3.11.1", 1, "octet string", "chgManufacturer", "chgModel", "chgSerialNumber", "chgVersion",
			"chgLocation", "chgOwner", "chgNotes", "chgTag");
		AddColumns(table, "UNITE-MIB", e + ".3.11.1", 10, "octet string", "chgTitle3", "chgSerial", "chgModel2", "chgFirmware", "chgLocation2");
		AddColumns(table, "UNITE-MIB", e + ".3.12.1", 10, "octet string", "chgComment");
		AddColumns(table, "UNITE-MIB", e + ".3.12.1", 11, "integer", "chgIndex", "chgStep");
		AddColumns(table, "UNITE-MIB", e + ".3.12.1", 13, "octet string", "chgTag2", "chgRemark");
		AddColumns(table, "UNITE-MIB", e + ".3.12.1", 15, "integer", "chgFlags", "chgLevel");
		AddColumns(table, "UNITE-MIB", e + ".5.1.1.1", 1, "integer", "chgHeaderValue1", "chgHeaderValue2", "chgHeaderValue3", "chgHeaderValue4",
			"chgHeaderValue5", "chgHeaderValue6", "chgHeaderValue7", "chgHeaderValue8", "chgHeaderValue9");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 1, "integer", "slotDeviceType");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 2, "octet string", "slotDeviceName", "slotDescription");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 4, "integer", "slotRank", "slotPriority", "slotWeight", "slotThreshold", "slotCapacity");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 10, "integer", "slotCode");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 11, "octet string", "slotLabel3", "slotId");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 13, "integer", "slotLimit", "slotOffset", "slotSpan", "slotMode");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 17, "octet string", "slotName", "slotNotes");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 19, "integer", "slotFlags", "slotStep", "slotPhase", "slotIndex", "slotShift", "slotDelay",
			"slotGain");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 26, "octet string", "slotTag", "slotAlias", "slotVersion");
		AddColumns(table, "UNITE-MIB", e + ".3.20.1.1", 29, "integer", "slotUsed", "slotTotal", "slotSpare", "slotReach", "slotSkew", "slotDepth",
			"slotHeight", "slotLead", "slotTrail");
		// Thirty-five names starting at 10 fill columns .10 through .44 of this table.
		AddColumns(table, "UNITE-MIB", e + ".3.20.10.1", 10, "integer", "slotFactor", "slotBias", "slotScale", "slotRatio", "slotSample", "slotStride",
			"slotSignature", "slotExtent", "slotChecksum", "slotBound", "slotMargin", "slotTolerance", "slotWindow", "slotFloor", "slotAnchor",
			"slotPivot", "slotCeiling", "slotGap", "slotRun", "slotPace", "slotHold", "slotRest", "slotLift", "slotDrop", "slotTurn", "slotPitch",
			"slotYaw", "slotRoll", "slotKick", "slotSurge", "slotSway", "slotHeave", "slotDrift", "slotShear", "slotStress");
		AddColumns(table, "UNITE-MIB", e + ".3.20.11.1", 1, "integer", "slotGrid", "slotLabels", "slotSlots", "slotOrdinals", "slotBuckets",
			"slotCaptions", "slotQuotas", "slotReserves");
		AddColumns(table, "UNITE-MIB", e + ".3.20.12.1", 1, "integer", "slotBanks", "slotVaults", "slotCells");
		AddColumns(table, "UNITE-MIB", e + ".3.20.13.1", 1, "integer", "slotPins", "slotRows", "slotColumns", "slotLanes");
		AddColumns(table, "UNITE-MIB", e + ".3.20.14.1", 1, "integer", "slotTiers", "slotLedgers", "slotTables", "slotStacks");

		// multichannel and stationary node
		AddColumns(table, "UNITE-MIB", e + ".4.10", 1, "integer", "baseNodeType");
		AddColumns(table, "UNITE-MIB", e + ".4.10", 2, "octet string", "baseTitle", "baseId", "baseDescription");
		AddColumns(table, "UNITE-MIB", e + ".4.10", 5, "integer", "baseDeviceId");
		AddColumns(table, "UNITE-MIB", e + ".4.10", 6, "octet string", "baseLabel2");
		// The "(bytes)" type text is shown as it stands by Getp_DevDescription.
		AddColumns(table, "UNITE-MIB", e + ".4.10", 10, "octet string (bytes)", "baseOwnerName");
		AddColumns(table, "UNITE-MIB", e + ".4.10", 11, "integer", "baseChannelCount");
		AddColumns(table, "UNITE-MIB", e + ".4.10", 12, "octet string", "baseSelectedName");
		AddColumns(table, "UNITE-MIB", e + ".4.10", 13, "integer", "baseLastChannelIndex");
		AddColumns(table, "UNITE-MIB", e + ".4.11.1", 1, "octet string", "baseManufacturer", "baseModel", "baseSerialNumber", "baseVersion",
			"baseLocation", "baseOwner", "baseNotes", "baseTag");
		AddColumns(table, "UNITE-MIB", e + ".4.11.2", 1, "integer", "baseErrorCode", "baseLevel", "baseGain");
		AddColumns(table, "UNITE-MIB", e + ".4.11.2", 4, "octet string", "baseComment");
		AddColumns(table, "UNITE-MIB", e + ".4.11.2", 5, "integer", "baseMute");
		AddColumns(table, "UNITE-MIB", e + ".4.11.2", 10, "integer", "baseSolo", "basePriority");
		AddColumns(table, "UNITE-MIB", e + ".4.11.2", 12, "octet string", "baseDescription2");
		AddColumns(table, "UNITE-MIB", e + ".4.11.2", 13, "integer", "baseChannelMode", "basePan", "baseBalance", "baseDelay", "basePhase",
			"baseMatrixOffset");
		// These columns are the ones MidNodeAIO writes, e.g. its input on/off column,
		// e.4.20.10.1.5, with channel 3 appended shows as "inputStatus.3", and its level column .4
		// shows as "inputGain".
		AddColumns(table, "UNITE-MIB", e + ".4.20.10.1", 1, "integer", "inputPresent");
		AddColumns(table, "UNITE-MIB", e + ".4.20.10.1", 2, "octet string", "inputName", "inputLabel");
		AddColumns(table, "UNITE-MIB", e + ".4.20.10.1", 4, "integer", "inputGain", "inputStatus");
		AddColumns(table, "UNITE-MIB", e + ".4.20.11.1", 1, "integer", "outputPresent");
		AddColumns(table, "UNITE-MIB", e + ".4.20.11.1", 2, "octet string", "outputName", "outputLabel");
		AddColumns(table, "UNITE-MIB", e + ".4.20.11.1", 4, "integer", "outputGain", "outputStatus");
		AddColumns(table, "UNITE-MIB", e + ".4.20.12.1", 1, "integer", "matrixPresent");
		AddColumns(table, "UNITE-MIB", e + ".4.20.12.1", 2, "octet string (bytes)", "matrixMask");
		AddColumns(table, "UNITE-MIB", e + ".4.20.12.1", 3, "octet string", "matrixName");

		// node configuration and audio settings written by the program (Globals, MidNodeAIO)
		AddColumns(table, "UNITE-MIB", e + ".5.5", 10, "octet string", "cmMacAddress");
		AddColumns(table, "UNITE-MIB", e + ".5.5.1", 10, "integer", "cmData0");
		AddColumns(table, "UNITE-MIB", e + ".5.5.1", 1, "integer", "cmData1", "cmSetReboot");
		AddColumns(table, "UNITE-MIB", e + ".5.5.2.1", 1, "integer", "cmData2");
		AddColumns(table, "UNITE-MIB", e + ".5.5.3.1.1", 1, "integer", "logMsgServer", "logMsgPort");
		AddColumns(table, "UNITE-MIB", e + ".9.3", 1, "octet string", "dtvMacAddress");
		AddColumns(table, "UNITE-MIB", e + ".9.3", 2, "integer", "dtvRfOut", "dtvChannelOut", "dtvFdPllChannel1", "dtvFdPllChannel2");
		// Matches MidNodeAIO's per-channel input volume (.1) and mute (.2) columns, which show as
		// inputVolume and inputMute.
		AddColumns(table, "UNITE-MIB", e + ".9.4.1.1", 1, "integer", "inputVolume", "inputMute", "inputCrossPoint");
		AddColumns(table, "UNITE-MIB", e + ".9.4.2.1", 1, "integer", "outputVolume", "outputMute", "outputCrossPoint");
		// The sync difference scalar e.9.4.3.4.0 shows as "syncDifference.0".
		AddColumns(table, "UNITE-MIB", e + ".9.4.3", 4, "integer", "syncDifference");

		// branches of the enterprise tree
		Add(table, "UNITE-MIB", e + ".1", "uniteNode", "");
		Add(table, "UNITE-MIB", e + ".2", "uniteCharger", "");
		Add(table, "UNITE-MIB", e + ".3", "uniteChargerNode", "");
		Add(table, "UNITE-MIB", e + ".4", "uniteBaseNode", "");
		Add(table, "UNITE-MIB", e + ".5", "uniteSettings", "");
		Add(table, "UNITE-MIB", e + ".6", "uniteNotifications", "");
		Add(table, "UNITE-MIB", e + ".7", "uniteCommands", "");
		Add(table, "UNITE-MIB", e + ".8", "uniteDiagnostics", "");
		Add(table, "UNITE-MIB", e, "unite", "");
		return table;
	}

	private static void Add(Dictionary<string, OidInfo> table, string module, string oid, string name, string type)
	{
		table[oid] = new OidInfo { Module = module, Name = name, Type = type };
	}

	/// <summary>
	/// Objects numbered parent.first, parent.first+1, ... in the order of the names
	/// </summary>
	private static void AddColumns(Dictionary<string, OidInfo> table, string module, string parent, int first, string type, params string[] names)
	{
		// Example: first 4 with three names gives .4, .5 and .6; an empty name list adds nothing.
		for (int i = 0; i < names.Length; i++)
		{
			Add(table, module, parent + "." + (first + i), names[i], type);
		}
	}

	/// <summary>
	/// The longest known prefix of the OID, or null; index gets what follows it (with its leading dot)
	/// </summary>
	private static string FindBase(string oid, out string index)
	{
		index = "";
		// Leading dots and surrounding blanks are ignored; null or blank input leaves the loop
		// unentered and returns null.
		string candidate = (oid ?? "").Trim().TrimStart('.');
		string rest = "";
		// Each pass moves the last arc from candidate to the front of rest. For example,
		// 1.3.6.1.2.1.1.5.0 misses, then 1.3.6.1.2.1.1.5 matches with index ".0".
		while (candidate != "")
		{
			if (objects.ContainsKey(candidate))
			{
				index = rest;
				return candidate;
			}
			int dot = candidate.LastIndexOf('.');
			// A single unmatched arc such as "2" has no dot left, so the search ends without a
			// match.
			if (dot < 0)
			{
				break;
			}
			// Cutting at dots matches whole arcs only: 1.3.6.1.4.1.49910 is not taken as a child
			// of 1.3.6.1.4.1.4991.
			rest = candidate.Substring(dot) + rest;
			candidate = candidate.Substring(0, dot);
		}
		return null;
	}

	/// <summary>
	/// Display name of an object with its index, e.g. slotDeviceName.3 for 1.3.6.1.4.1.4991.3.20.1.1.2.3;
	/// an unknown OID is returned as it is
	/// </summary>
	public static string GetOID_Name(string oid)
	{
		string index;
		string baseOid = FindBase(oid, out index);
		if (baseOid == null)
		{
			return oid ?? "";
		}
		return objects[baseOid].Name + index;
	}

	public static string Get_Oid_Name(string oid)
	{
		return GetOID_Name(oid);
	}

	public static string GetOIDName(string oid)
	{
		return GetOID_Name(oid);
	}

	/// <summary>
	/// Returns the same display name as GetOID_Name; no byte conversion takes place.
	/// </summary>
	public static string ToByteString(string oid)
	{
		return GetOID_Name(oid);
	}

	/// <summary>
	/// The object's name with its MIB module, e.g. SNMPv2-MIB::sysDescr.0
	/// </summary>
	public static string GetOID_IdString(string oid)
	{
		string index;
		string baseOid = FindBase(oid, out index);
		if (baseOid == null)
		{
			return oid ?? "";
		}
		// Example: e.4.10.10.0 gives "UNITE-MIB::baseOwnerName.0".
		return objects[baseOid].Module + "::" + objects[baseOid].Name + index;
	}

	/// <summary>
	/// The object's OID without the index
	/// </summary>
	public static string Get_Oid_BaseOid(string oid)
	{
		string index;
		// The index is discarded, e.g. e.4.20.10.1.5.3 gives e.4.20.10.1.5; an unknown OID is
		// returned as given.
		return FindBase(oid, out index) ?? oid ?? "";
	}

	public static string ToByteOID(string oid)
	{
		// Despite its name, it returns the base OID string unchanged in form.
		return Get_Oid_BaseOid(oid);
	}

	/// <summary>
	/// Name and value type of an object, e.g. "baseOwnerName (octet string (bytes))": values read as bytes say so
	/// </summary>
	public static string Getp_DevDescription(string oid)
	{
		string index;
		string baseOid = FindBase(oid, out index);
		// Branch entries have an empty type, so they show as the plain name without brackets.
		if (baseOid == null || objects[baseOid].Type == "")
		{
			return GetOID_Name(oid);
		}
		return objects[baseOid].Name + index + " (" + objects[baseOid].Type + ")";
	}

	/// <summary>
	/// Kind of a trap, from the trap OID: the name of a known notification, else the trap OID itself
	/// </summary>
	public static string Get_Trap_Type(string oid)
	{
		string index;
		string baseOid = FindBase(oid, out index);
		// The trap OID must equal a notification entry exactly. For example, 1.3.6.1.6.3.1.1.5.4
		// gives "linkUp", while the same OID with ".0" appended, or snmpTrapOID itself, is
		// returned as given.
		if (baseOid == null || index != "" || objects[baseOid].Type != "notification")
		{
			return oid ?? "";
		}
		return objects[baseOid].Name;
	}
}
