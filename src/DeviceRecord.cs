/*
 * Holds a device's settings on top of DeviceBase as string and ushort properties over private
 * fields, plus fixed-size arrays of eight or three elements. The constructor sets Title, Level,
 * Description3 and Title2, and callers set everything else afterwards. A few members build values
 * from that state: FullCode joins Description with Code, NextOrdinal reads Ordinals, and
 * DescribeState turns Index into display text. Static helpers reformat numbers held in strings.
 * Most of these catch any exception, show a modal message box with texts from ResourceStrings, and
 * return a fallback value instead of throwing.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Abstract, and its only constructor takes four arguments, so every subclass must chain to that
/// constructor explicitly.
/// </summary>
internal abstract class DeviceRecord : DeviceBase
{

	/// <summary>
	/// Starts as "" so that FullCode's empty test matches a record whose Code was never set; the
	/// setter accepts null without checking.
	/// </summary>
	private string code = "";

	public string Code
	{
		get
		{
			return code;
		}
		set
		{
			code = value;
		}
	}

	private string label3 = "";

	public string Label3
	{
		get
		{
			return label3;
		}
		set
		{
			label3 = value;
		}
	}

	public string FullCode
	{
		get
		{
			try
			{
				// An empty Code yields Description alone, with no separator text.
				if (Code == "")
				{
					return Description;
				}
				// PadLeft only enforces a minimum width: Code "7" becomes "07" and "123" stays
				// "123". If Code was set to null, it fails the empty test and PadLeft throws, so
				// the catch below handles it.
				return Description + ResourceStrings.LookupString(241168) + Code.PadLeft(2, '0');
			}
			catch (Exception ex)
			{
				// Because this dialog is shown from a property getter, merely reading FullCode
				// after a failure blocks on a modal box before "" comes back.
				MessageBox.Show(ResourceStrings.LookupString(241174) + ex.Message, ResourceStrings.LookupString(241091), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return "";
			}
		}
	}

	private string title2 = "";

	public string Title2
	{
		get
		{
			return title2;
		}
		set
		{
			title2 = value;
		}
	}

	private string description3 = "";

	public string Description3
	{
		get
		{
			return description3;
		}
		set
		{
			description3 = value;
		}
	}

	private ushort level;

	public ushort Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	private ushort rank;

	public ushort Rank
	{
		get
		{
			return rank;
		}
		set
		{
			rank = value;
		}
	}

	private ushort priority;

	public ushort Priority
	{
		get
		{
			return priority;
		}
		set
		{
			priority = value;
		}
	}

	private ushort weight;

	public ushort Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	private ushort threshold;

	public ushort Threshold
	{
		get
		{
			return threshold;
		}
		set
		{
			threshold = value;
		}
	}

	private ushort capacity;

	public ushort Capacity
	{
		get
		{
			return capacity;
		}
		set
		{
			capacity = value;
		}
	}

	private ushort limit;

	public ushort Limit
	{
		get
		{
			return limit;
		}
		set
		{
			limit = value;
		}
	}

	private ushort offset;

	public ushort Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	private ushort span;

	public ushort Span
	{
		get
		{
			return span;
		}
		set
		{
			span = value;
		}
	}

	private ushort mode;

	public ushort Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	private string name = "";

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	private string notes = "";

	public string Notes
	{
		get
		{
			return notes;
		}
		set
		{
			notes = value;
		}
	}

	private ushort flags;

	public ushort Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	private ushort step;

	public ushort Step
	{
		get
		{
			return step;
		}
		set
		{
			step = value;
		}
	}

	private ushort phase;

	public ushort Phase
	{
		get
		{
			return phase;
		}
		set
		{
			phase = value;
		}
	}

	private ushort index;

	public ushort Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	private ushort shift;

	public ushort Shift
	{
		get
		{
			return shift;
		}
		set
		{
			shift = value;
		}
	}

	private ushort delay;

	public ushort Delay
	{
		get
		{
			return delay;
		}
		set
		{
			delay = value;
		}
	}

	private ushort gain;

	public ushort Gain
	{
		get
		{
			return gain;
		}
		set
		{
			gain = value;
		}
	}

	private string tag = "";

	public string Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	private string alias = "";

	public string Alias
	{
		get
		{
			return alias;
		}
		set
		{
			alias = value;
		}
	}

	/// <summary>
	/// Version and Checksum are bare public fields, unlike the properties around them, so Windows
	/// Forms data binding, which works only with properties, does not see them.
	/// </summary>
	public ushort Version;

	private ushort bias;

	public ushort Bias
	{
		get
		{
			return bias;
		}
		set
		{
			bias = value;
		}
	}

	private ushort scale;

	public ushort Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	private ushort ratio;

	public ushort Ratio
	{
		get
		{
			return ratio;
		}
		set
		{
			ratio = value;
		}
	}

	private ushort factor;

	public ushort Factor
	{
		get
		{
			return factor;
		}
		set
		{
			factor = value;
		}
	}

	private ushort sample;

	public ushort Sample
	{
		get
		{
			return sample;
		}
		set
		{
			sample = value;
		}
	}

	private ushort stride;

	public ushort Stride
	{
		get
		{
			return stride;
		}
		set
		{
			stride = value;
		}
	}

	private string signature = "";

	public string Signature
	{
		get
		{
			return signature;
		}
		set
		{
			signature = value;
		}
	}

	private ushort extent;

	public ushort Extent
	{
		get
		{
			return extent;
		}
		set
		{
			extent = value;
		}
	}

	public ushort Checksum;

	private ushort bound;

	public ushort Bound
	{
		get
		{
			return bound;
		}
		set
		{
			bound = value;
		}
	}

	private ushort margin;

	public ushort Margin
	{
		get
		{
			return margin;
		}
		set
		{
			margin = value;
		}
	}

	private ushort tolerance;

	public ushort Tolerance
	{
		get
		{
			return tolerance;
		}
		set
		{
			tolerance = value;
		}
	}

	private ushort window;

	public ushort Window
	{
		get
		{
			return window;
		}
		set
		{
			window = value;
		}
	}

	private ushort ceiling;

	public ushort Ceiling
	{
		get
		{
			return ceiling;
		}
		set
		{
			ceiling = value;
		}
	}

	private ushort floor;

	public ushort Floor
	{
		get
		{
			return floor;
		}
		set
		{
			floor = value;
		}
	}

	private ushort pivot;

	public ushort Pivot
	{
		get
		{
			return pivot;
		}
		set
		{
			pivot = value;
		}
	}

	private ushort anchor;

	public ushort Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	/// <summary>
	/// The getter hands out the live array, so writes to its elements change this record. The
	/// setter stores whatever reference it is given without a length check, so later code cannot
	/// assume eight elements once a caller has replaced the array.
	/// </summary>
	private ushort[] grid = new ushort[8];

	public ushort[] Grid
	{
		get
		{
			return grid;
		}
		set
		{
			grid = value;
		}
	}

	/// <summary>
	/// Filled with eight empty strings, so an untouched record yields "" rather than null for each
	/// element.
	/// </summary>
	private string[] labels = new string[]
	{
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		""
	};

	public string[] Labels
	{
		get
		{
			return labels;
		}
		set
		{
			labels = value;
		}
	}

	private ushort[] slots = new ushort[8];

	public ushort[] Slots
	{
		get
		{
			return slots;
		}
		set
		{
			slots = value;
		}
	}

	private ushort[] ordinals = new ushort[8];

	public ushort[] Ordinals
	{
		get
		{
			return ordinals;
		}
		set
		{
			ordinals = value;
		}
	}

	/// <summary>
	/// Returns Ordinals[position] + 1. An index outside the array, such as 8 with the default
	/// eight-element array, throws IndexOutOfRangeException; the catch then shows a message and
	/// returns 0.
	/// </summary>
	public ushort NextOrdinal(int position)
	{
		try
		{
			// For example, Ordinals[2] = 4 gives 5. In the default unchecked context, 65535 + 1
			// narrows to 0, the same value the error path returns, so callers cannot tell the two
			// apart.
			return (ushort)(Ordinals[position] + 1);
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(241093) + ex.Message, ResourceStrings.LookupString(241131), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return 0;
		}
	}

	public static ushort TakeAndDecrement(ushort value)
	{
		ushort result = value;
		value = (ushort)(result - 1);
		return result;
	}

	/// <summary>
	/// Parses an int, subtracts one and returns it as text: "10" gives "9" and "0" gives "-1". The
	/// default integer parsing allows surrounding whitespace, so " 5 " gives "4".
	/// </summary>
	public static string DecrementNumeric(string value)
	{
		try
		{
			int result;
			// TryParse returns false for null, empty, non-numeric or out-of-range input. Those
			// cases show a warning and return "" rather than reaching the catch.
			if (!int.TryParse(value, out result))
			{
				// The rejected input is appended to the message so the user sees which value
				// failed.
				MessageBox.Show(ResourceStrings.LookupString(241133) + value, ResourceStrings.LookupString(241034), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return "";
			}
			result--;
			return result.ToString();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(241042) + ex.Message, ResourceStrings.LookupString(241076), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}

	/// <summary>
	/// The boundary is exclusive. Any value above 100 gets a looked-up prefix in front of the
	/// number, so 101 becomes prefix + "101". Values of 100 and below get a suffix after it, so 100
	/// becomes "100" + suffix.
	/// </summary>
	public static string FormatCount(ushort value)
	{
		string result = "";
		try
		{
			if (value > 100)
			{
				result = ResourceStrings.LookupString(241086) + value.ToString();
			}
			else
			{
				result = value.ToString() + ResourceStrings.LookupString(240961);
			}
			return result;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(240966) + ex.Message, ResourceStrings.LookupString(241003), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}

	/// <summary>
	/// Parses the text as a ushort and passes it to FormatCount, so "250" takes FormatCount's
	/// prefix branch. Negative numbers, values above 65535 such as "70000", and non-numeric text
	/// return "" with no dialog, unlike DecrementNumeric.
	/// </summary>
	public static string ParseAndFormat(string value)
	{
		string result;
		try
		{
			ushort num;
			if (ushort.TryParse(value, out num))
			{
				result = DeviceRecord.FormatCount(num);
			}
			else
			{
				result = "";
			}
			return result;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(241005) + value + ResourceStrings.LookupString(240915) + ex.Message, ResourceStrings.LookupString(240912), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			// On an exception, the caller gets back the original input unchanged rather than "".
			result = value;
		}
		return result;
	}

	private ushort[] buckets = new ushort[8];

	public ushort[] Buckets
	{
		get
		{
			return buckets;
		}
		set
		{
			buckets = value;
		}
	}

	private string[] captions = new string[]
	{
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		""
	};

	public string[] Captions
	{
		get
		{
			return captions;
		}
		set
		{
			captions = value;
		}
	}

	private ushort[] quotas = new ushort[8];

	public ushort[] Quotas
	{
		get
		{
			return quotas;
		}
		set
		{
			quotas = value;
		}
	}

	private ushort[] reserves = new ushort[8];

	public ushort[] Reserves
	{
		get
		{
			return reserves;
		}
		set
		{
			reserves = value;
		}
	}

	private ushort total;

	public ushort Total
	{
		get
		{
			return total;
		}
		set
		{
			total = value;
		}
	}

	private ushort used;

	public ushort Used
	{
		get
		{
			return used;
		}
		set
		{
			used = value;
		}
	}

	private ushort spare;

	public ushort Spare
	{
		get
		{
			return spare;
		}
		set
		{
			spare = value;
		}
	}

	private ushort reach;

	public ushort Reach
	{
		get
		{
			return reach;
		}
		set
		{
			reach = value;
		}
	}

	/// <summary>
	/// Skew is the only signed numeric property here, so it alone can hold negative values, from
	/// -32768 to 32767.
	/// </summary>
	private short skew;

	public short Skew
	{
		get
		{
			return skew;
		}
		set
		{
			skew = value;
		}
	}

	private ushort depth;

	public ushort Depth
	{
		get
		{
			return depth;
		}
		set
		{
			depth = value;
		}
	}

	private ushort height;

	public ushort Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	private ushort lead;

	public ushort Lead
	{
		get
		{
			return lead;
		}
		set
		{
			lead = value;
		}
	}

	private ushort trail;

	public ushort Trail
	{
		get
		{
			return trail;
		}
		set
		{
			trail = value;
		}
	}

	private ushort gap;

	public ushort Gap
	{
		get
		{
			return gap;
		}
		set
		{
			gap = value;
		}
	}

	private ushort run;

	public ushort Run
	{
		get
		{
			return run;
		}
		set
		{
			run = value;
		}
	}

	private ushort pace;

	public ushort Pace
	{
		get
		{
			return pace;
		}
		set
		{
			pace = value;
		}
	}

	private ushort hold;

	public ushort Hold
	{
		get
		{
			return hold;
		}
		set
		{
			hold = value;
		}
	}

	private ushort rest;

	public ushort Rest
	{
		get
		{
			return rest;
		}
		set
		{
			rest = value;
		}
	}

	private ushort lift;

	public ushort Lift
	{
		get
		{
			return lift;
		}
		set
		{
			lift = value;
		}
	}

	private ushort drop;

	public ushort Drop
	{
		get
		{
			return drop;
		}
		set
		{
			drop = value;
		}
	}

	private ushort turn;

	public ushort Turn
	{
		get
		{
			return turn;
		}
		set
		{
			turn = value;
		}
	}

	private ushort pitch;

	public ushort Pitch
	{
		get
		{
			return pitch;
		}
		set
		{
			pitch = value;
		}
	}

	private ushort yaw;

	public ushort Yaw
	{
		get
		{
			return yaw;
		}
		set
		{
			yaw = value;
		}
	}

	private ushort roll;

	public ushort Roll
	{
		get
		{
			return roll;
		}
		set
		{
			roll = value;
		}
	}

	private ushort kick;

	public ushort Kick
	{
		get
		{
			return kick;
		}
		set
		{
			kick = value;
		}
	}

	private ushort surge;

	public ushort Surge
	{
		get
		{
			return surge;
		}
		set
		{
			surge = value;
		}
	}

	private ushort sway;

	public ushort Sway
	{
		get
		{
			return sway;
		}
		set
		{
			sway = value;
		}
	}

	private ushort heave;

	public ushort Heave
	{
		get
		{
			return heave;
		}
		set
		{
			heave = value;
		}
	}

	private ushort drift;

	public ushort Drift
	{
		get
		{
			return drift;
		}
		set
		{
			drift = value;
		}
	}

	private ushort shear;

	public ushort Shear
	{
		get
		{
			return shear;
		}
		set
		{
			shear = value;
		}
	}

	private ushort stress;

	public ushort Stress
	{
		get
		{
			return stress;
		}
		set
		{
			stress = value;
		}
	}

	/// <summary>
	/// The arrays from here to Stacks start with three elements, not eight. Code that loops over
	/// them should use each array's own length.
	/// </summary>
	private ushort[] banks = new ushort[3];

	public ushort[] Banks
	{
		get
		{
			return banks;
		}
		set
		{
			banks = value;
		}
	}

	private ushort[] vaults = new ushort[3];

	public ushort[] Vaults
	{
		get
		{
			return vaults;
		}
		set
		{
			vaults = value;
		}
	}

	private ushort[] cells = new ushort[3];

	public ushort[] Cells
	{
		get
		{
			return cells;
		}
		set
		{
			cells = value;
		}
	}

	private ushort[] pins = new ushort[3];

	public ushort[] Pins
	{
		get
		{
			return pins;
		}
		set
		{
			pins = value;
		}
	}

	private ushort[] rows = new ushort[3];

	public ushort[] Rows
	{
		get
		{
			return rows;
		}
		set
		{
			rows = value;
		}
	}

	private ushort[] columns = new ushort[3];

	public ushort[] Columns
	{
		get
		{
			return columns;
		}
		set
		{
			columns = value;
		}
	}

	private ushort[] lanes = new ushort[3];

	public ushort[] Lanes
	{
		get
		{
			return lanes;
		}
		set
		{
			lanes = value;
		}
	}

	private ushort[] tiers = new ushort[3];

	public ushort[] Tiers
	{
		get
		{
			return tiers;
		}
		set
		{
			tiers = value;
		}
	}

	private ushort[] ledgers = new ushort[3];

	public ushort[] Ledgers
	{
		get
		{
			return ledgers;
		}
		set
		{
			ledgers = value;
		}
	}

	private ushort[] tables = new ushort[3];

	public ushort[] Tables
	{
		get
		{
			return tables;
		}
		set
		{
			tables = value;
		}
	}

	private ushort[] stacks = new ushort[3];

	public ushort[] Stacks
	{
		get
		{
			return stacks;
		}
		set
		{
			stacks = value;
		}
	}

	/// <summary>
	/// Title is inherited from DeviceBase. Every other member keeps its field default: "" for
	/// strings, 0 for numbers, and the preset arrays of zeros or empty strings.
	/// </summary>
	public DeviceRecord(string title, ushort level, string description3, string title2)
	{
		Title = title;
		Level = level;
		Description3 = description3;
		Title2 = title2;
	}

	public string DescribeState()
	{
		try
		{
			string text = "";
			// Index 0 and 1 each map to their own text, and 10 and 11 share one text. Any value
			// not listed, such as 5, falls through with text still empty.
			switch (Index)
			{
			case 0:
				text = ResourceStrings.LookupString(240922);
				break;
			case 1:
				text = ResourceStrings.LookupString(240927);
				break;
			case 10:
			case 11:
				text = ResourceStrings.LookupString(240924);
				break;
			// 65535 is the largest ushort value. It still gets its own text, but a warning is also
			// shown.
			case 65535:
				text = ResourceStrings.LookupString(240929);
				MessageBox.Show(ResourceStrings.LookupString(240949), ResourceStrings.LookupString(240883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				break;
			}
			// This test also catches a listed case whose looked-up string is itself empty. In that
			// case the fallback text replaces it and the warning names the Index value.
			if (text == "")
			{
				text = ResourceStrings.LookupString(240891);
				MessageBox.Show(ResourceStrings.LookupString(240769) + Index.ToString() + ResourceStrings.LookupString(240805), ResourceStrings.LookupString(240883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return text;
		}
		catch (Exception ex)
		{
			// Any exception here produces an error box, and the method returns "" instead of a
			// state description.
			MessageBox.Show(ResourceStrings.LookupString(240823) + ex.Message, ResourceStrings.LookupString(240725), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}
}
