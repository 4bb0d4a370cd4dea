/*
 * Models a multichannel audio device as fixed-size arrays of input and output channels, plus a
 * mix-bus by route-destination matrix of group/label cells, all filled with blank entries by the
 * constructor. Instance methods search that matrix for the rows whose first cell's Group equals
 * ownerName, and map ErrorCode to a message. Static helpers convert between text, code page 1252
 * bytes and space-separated hex strings, and pick a label list for a channel id name. Most methods
 * catch their own exceptions, show a message box and return a fallback (empty string, empty array,
 * null or -1) instead of throwing. BoundaryDevice is a DeviceRecord that only fixes its Kind and
 * keeps its own Label.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

internal class MultichannelDevice : ExtendedDevice
{
	/// <summary>
	/// The fourteen-channel counts equal the number of ids in InputChannelIds and OutputChannelIds,
	/// and the four names returned by FindChannelNames match NUM_ROUTE_DESTINATIONS.
	/// </summary>
	const int NUM_TX_CHANNELS = 14;
	const int NUM_RX_CHANNELS = 14;
	const int NUM_MIX_BUSSES = 8;
	const int NUM_ROUTE_DESTINATIONS = 4;

	#region device data members

	/// <summary>
	/// Kind always reports Multichannel because the backing field is readonly.
	/// </summary>
	private readonly BoltConfig.Devices.DeviceType _devType = BoltConfig.Devices.DeviceType.Multichannel;
	override public BoltConfig.Devices.DeviceType Kind { get { return _devType; } }
	/// <summary>
	/// Label reads and writes this field, which holds the loopback address until something sets it.
	/// </summary>
	private string _myEthAdapterIP = @"127.0.0.1";
	override public string Label { get { return _myEthAdapterIP; } set { _myEthAdapterIP = value; } }

	private string _label2 = "";
	private string _comment = "";
	private string _description2 = "";
	public ushort DeviceId { get; set; }
	public string Label2 { get { return _label2; } set { _label2 = value; } }
	public ushort ErrorCode { get; set; }
	public ushort Level { get; set; }
	public ushort Gain { get; set; }
	public string Comment { get { return _comment; } set { _comment = value; } }
	public ushort Mute { get; set; }
	public ushort Solo { get; set; }
	public ushort Priority { get; set; }
	public string Description2 { get { return _description2; } set { _description2 = value; } }
	public ushort ChannelMode { get; set; }

	/// <summary>
	/// Setters replace whole arrays, but FindChannelNames and FindChannelRow index Matrix by the
	/// constants, so a replacement matrix smaller than NUM_MIX_BUSSES by NUM_ROUTE_DESTINATIONS
	/// sends those calls into their catch blocks.
	/// </summary>
	private InputChannel[] _inputChannels = new InputChannel[NUM_RX_CHANNELS];
	private OutputChannel[] _outputChannels = new OutputChannel[NUM_TX_CHANNELS];
	private MatrixCell[,] _matrix = new MatrixCell[NUM_MIX_BUSSES, NUM_ROUTE_DESTINATIONS];
	public InputChannel[] InputChannels { get { return _inputChannels; } set { _inputChannels = value; } }
	public OutputChannel[] OutputChannels { get { return _outputChannels; } set { _outputChannels = value; } }
	public MatrixCell[,] Matrix { get { return _matrix; } set { _matrix = value; } }

	public ushort Pan { get; set; }
	public ushort Balance { get; set; }
	public ushort Delay { get; set; }
	public ushort Phase { get; set; }
	/// <summary>
	/// Reports one more than channelCount, so a channelCount of 3 gives 4; at 65535 the sum 65536
	/// is cast back to ushort and wraps to 0 in an unchecked context.
	/// </summary>
	public ushort ChannelCount { get { return (ushort)(channelCount + 1); } }

	/// <summary>
	/// ownerName is the key compared with MatrixCell.Group; its default "" equals the Group of
	/// every freshly constructed cell, so with no setup FindChannelRow returns row 0.
	/// </summary>
	public string ownerName = "";
	public ushort channelCount;
	public string selectedName = "";
	public ushort lastChannelIndex;
	public ushort matrixOffset;
	#endregion

	/// <summary>
	/// The mac argument goes into Title and ip into SerialNumber. Each slot is then rebuilt,
	/// because a default struct element has null strings while the constructed ones use "", which
	/// keeps the Group comparisons working; an exception only shows a message box, and the object
	/// is still created.
	/// </summary>
	public MultichannelDevice(string mac, string ip) {
		try
		{
			this.Title = mac;
			SerialNumber = ip;
			for (int i = 0; i < InputChannels.Length; i++) {
				InputChannels[i] = new InputChannel(0);
			}
			for (int i = 0; i < OutputChannels.Length; i++) {
				OutputChannels[i] = new OutputChannel(0);
			}
			for (int j = 0; j < Matrix.GetLength(0); j++) {
				for (int k = 0; k < Matrix.GetLength(1); k++)
				{
					Matrix[j, k] = new MatrixCell(0);
				}
			}
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(238760) + e.Message, ResourceStrings.LookupString(238662), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	#region set/get methods

	/// <summary>
	/// The loop body returns on its first pass, so it runs at most once: "5" gives "4" and "0"
	/// gives "-1". Text that does not parse, including null, shows a warning and yields "".
	/// </summary>
	public static String ParseIndex(string str)
	{
		try //decrements a decimal number and shows a warning if it is not a number.
		{
			int n;
			bool isNumeric = int.TryParse(str, out n);

			while (isNumeric)
			{
				n--;
				return n.ToString();
			}
			MessageBox.Show("Fatal Error in ConvertByteToHex: " + str, "WTF??", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return "";
		}
		catch (Exception e)
		{
			MessageBox.Show("Exception in ConvertByteToHex: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}

	}

	/// <summary>
	/// Each character is encoded on its own and only its first byte is kept, written as lowercase
	/// hex without padding, so "A\n" becomes "41 a". An empty input gives "", and a null input
	/// lands in the catch block and also gives "".
	/// </summary>
	public static String ToHexString(string str) //converts text to space separated hex values
	{
		try
		{
			string tmp = "";
			foreach (char ch in str.ToCharArray())
			{
				if (tmp == "")
				{
					tmp = System.Text.Encoding.GetEncoding(1252).GetBytes("" + ch)[0].ToString("x");
				}
				else
				{
					tmp = tmp + " " + System.Text.Encoding.GetEncoding(1252).GetBytes("" + ch)[0].ToString("x");
				}
			}
			str = tmp;
			return str;
		}
		catch (Exception e)
		{
			MessageBox.Show("Exception in convertString: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}
	}
	/// <summary>
	/// Returns null after showing the error, for example on a null input, so callers must check the
	/// result before sending it.
	/// </summary>
	public static Byte[] GetCp1252Bytes(string str) //converts text to a byte array to be sent out over the network
	{
		try
		{
			return System.Text.Encoding.GetEncoding(1252).GetBytes(str);
		}
		catch (Exception e)
		{

			MessageBox.Show("Exception in ConvertStringToByteArray: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return null;
		}
	}
	/// <summary>
	/// Splits on single spaces and parses each token as one hex byte, so "41 a" decodes back to
	/// "A\n". An empty token from a doubled, leading or trailing space, an empty input, or a value
	/// above ff makes byte.Parse throw, and the method returns "".
	/// </summary>
	public static String HexStringToText(string str) //converts space separated hex values to text
	{
		try
		{
			int length = str.Length;
			string[] subString = str.Split(' ');
			byte[] byteArr = new byte[subString.Length];
			int index = 0;
			foreach (string subStr in subString)
			{
				byteArr[index] = byte.Parse(subStr, System.Globalization.NumberStyles.HexNumber);
				++index;
			}
			return new string(System.Text.Encoding.GetEncoding(1252).GetChars(byteArr));
		}
		catch (Exception e)
		{
			MessageBox.Show("Exception in ConvertStringToHex: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}
	}
	/// <summary>
	/// Uses the same token rules as HexStringToText but returns the raw bytes, or null when any
	/// token fails to parse.
	/// </summary>
	public static Byte[] HexStringToBytes(string str) //converts space separated hex values to a byte array
	{
		try
		{
			int length = str.Length;
			string[] subString = str.Split(' ');
			byte[] byteArr = new byte[subString.Length];
			int index = 0;
			foreach (string subStr in subString)
			{
				byteArr[index] = byte.Parse(subStr, System.Globalization.NumberStyles.HexNumber);
				++index;
			}
			return byteArr;
		}
		catch (Exception e)
		{
			MessageBox.Show("Exception in ConvertStringHexToByteArray: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return null;
		}
	}

	/// <summary>
	/// Writes every byte as two lowercase digits joined by single spaces, with the trailing space
	/// trimmed, so {0x41, 0x0A} gives "41 0a". An empty array gives "", and a null array shows a
	/// warning and also returns "".
	/// </summary>
	public static String BytesToHexString(byte[] byteData)
	{
		try
		{
			string tmp = "";
			if (byteData != null)
			{
				foreach (byte A in byteData)
				{
					tmp = tmp + A.ToString("x2") + " ";
				}
				tmp = tmp.Trim();
			}
			else
			{

				MessageBox.Show("Fatal Error in ConvertByteArrayToString: ",
									"Warning",
									MessageBoxButtons.OK,
									MessageBoxIcon.Exclamation);
			}
			return tmp;
		}
		catch (Exception e)
		{
			MessageBox.Show("Exception in ConvertByteArrayToString: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}
	}

	/// <summary>
	/// Only rows whose column-0 Group equals ownerName are read; in such a row each matching cell
	/// adds its Label, scanning rows and then columns in order. Slots not filled stay "". With the
	/// default all-"" matrix and an empty ownerName, every one of the 32 cells matches, so a fifth
	/// match triggers the warning and the first four labels are returned.
	/// </summary>
	public string[] FindChannelNames()
	{
		string[] names = new string[] { "", "", "", "" };
		try
		{
			int count = 0;
			for (int bus = 0; bus < NUM_MIX_BUSSES; bus++)
			{
				if (Matrix[bus, 0].Group != ownerName)
				{
					continue;
				}
				for (int dest = 0; dest < NUM_ROUTE_DESTINATIONS; dest++)
				{
					if (Matrix[bus, dest].Group == ownerName)
					{
						if (count >= names.Length)
						{
							MessageBox.Show(ResourceStrings.LookupString(240496), ResourceStrings.LookupString(240328), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return names;
						}
						names[count++] = Matrix[bus, dest].Label;
					}
				}
			}
			return names;
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(240336) + e.Message, ResourceStrings.LookupString(240380), MessageBoxButtons.OK, MessageBoxIcon.Error);
			return names;
		}
	}

	/// <summary>
	/// Applies the same column-0 test as FindChannelNames and returns the first matching row, which
	/// is the first row that method reads from, or -1 when none match.
	/// </summary>
	public int FindChannelRow()
	{
		try
		{
			for (int bus = 0; bus < NUM_MIX_BUSSES; bus++)
			{
				if (Matrix[bus, 0].Group == ownerName)
				{
					return bus;
				}
			}
			return -1;
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(240262) + e.Message, ResourceStrings.LookupString(240316), MessageBoxButtons.OK, MessageBoxIcon.Error);
			return -1;
		}
	}

	/// <summary>
	/// Only codes 0, 1 and 11 have their own text. Any other code gets the fallback text and a
	/// warning that shows the number. The test is on the text, so a known code whose lookup yields
	/// an empty string is handled the same way.
	/// </summary>
	public string GetErrorMessage()
	{
		try
		{
			string message = "";
			switch (ErrorCode)
			{
				case 0:
					message = ResourceStrings.LookupString(240198);
					break;
				case 1:
					message = ResourceStrings.LookupString(240203);
					break;
				case 11:
					message = ResourceStrings.LookupString(240200);
					break;
				default:
					message = "";
					break;
			}
			if (message == "")
			{
				message = ResourceStrings.LookupString(240205);
				MessageBox.Show(ResourceStrings.LookupString(240219) + ErrorCode.ToString() + ResourceStrings.LookupString(240255),
								ResourceStrings.LookupString(240137),
								MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
			}
			return message;
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(240145) + e.Message, ResourceStrings.LookupString(240183), MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}
	}

	public static byte[] InputChannelIds = new byte[] {(byte)AudioInputChannelIndex.VOL_CH_ID_DECT0_RX,
		(byte)AudioInputChannelIndex.VOL_CH_ID_DECT1_RX, (byte)AudioInputChannelIndex.VOL_CH_ID_DECT2_RX, (byte)AudioInputChannelIndex.VOL_CH_ID_DECT3_RX,
		(byte)AudioInputChannelIndex.VOL_CH_ID_LINE_0_IN, (byte)AudioInputChannelIndex.VOL_CH_ID_LINE_1_IN, (byte)AudioInputChannelIndex.VOL_CH_ID_LINE_2_IN, 
		(byte)AudioInputChannelIndex.VOL_CH_ID_LINE_3_IN, (byte)AudioInputChannelIndex.VOL_CH_ID_DANTE_0_IN,
		(byte)AudioInputChannelIndex.VOL_CH_ID_DANTE_1_IN, (byte)AudioInputChannelIndex.VOL_CH_ID_DANTE_2_IN, (byte)AudioInputChannelIndex.VOL_CH_ID_DANTE_3_IN,
		(byte)AudioInputChannelIndex.VOL_CH_ID_USB_0_IN, (byte)AudioInputChannelIndex.VOL_CH_ID_USB_1_IN, };
	public static byte[] OutputChannelIds = new byte[] {(byte)AudioOutputChannelIndex.VOL_CH_ID_DECT0_TX,
		(byte)AudioOutputChannelIndex.VOL_CH_ID_DECT1_TX, (byte)AudioOutputChannelIndex.VOL_CH_ID_DECT2_TX, (byte)AudioOutputChannelIndex.VOL_CH_ID_DECT3_TX,
		(byte)AudioOutputChannelIndex.VOL_CH_ID_LINE_0_OUT, (byte)AudioOutputChannelIndex.VOL_CH_ID_LINE_1_OUT, (byte)AudioOutputChannelIndex.VOL_CH_ID_LINE_2_OUT,
		(byte)AudioOutputChannelIndex.VOL_CH_ID_LINE_3_OUT, (byte)AudioOutputChannelIndex.VOL_CH_ID_DANTE_0_OUT,
		(byte)AudioOutputChannelIndex.VOL_CH_ID_DANTE_1_OUT, (byte)AudioOutputChannelIndex.VOL_CH_ID_DANTE_2_OUT, (byte)AudioOutputChannelIndex.VOL_CH_ID_DANTE_3_OUT,
		(byte)AudioOutputChannelIndex.VOL_CH_ID_USB_0_OUT, (byte)AudioOutputChannelIndex.VOL_CH_ID_USB_1_OUT,
		};

	/// <summary>
	/// Enum.IsDefined with a string matches a member name exactly, so "VOL_CH_ID_LINE_0_IN" passes
	/// while "9" does not. The two name tests choose a list of 27, 17 or 15 labels, and every list
	/// starts with the same fifteen entries. A name found in neither enum shows a caution and
	/// yields an empty array; a null input reaches the catch block and does the same.
	/// </summary>
	public static string[] GetChannelLabels(string rxVolType) //returns the labels that belong to a known input or output channel name
	{
		try
		{
			if (Enum.IsDefined(typeof(AudioInputChannelIndex), rxVolType) || Enum.IsDefined(typeof(AudioOutputChannelIndex), rxVolType))
			{
				if (rxVolType.Contains(ResourceStrings.LookupString(240045)) && rxVolType.EndsWith(ResourceStrings.LookupString(240054)))
				{
					return new string[]
					{
						ResourceStrings.LookupString(240058), ResourceStrings.LookupString(240062), ResourceStrings.LookupString(239938),
						ResourceStrings.LookupString(239942), ResourceStrings.LookupString(239946), ResourceStrings.LookupString(239950),
						ResourceStrings.LookupString(239954), ResourceStrings.LookupString(239958), ResourceStrings.LookupString(239962),
						ResourceStrings.LookupString(239966), ResourceStrings.LookupString(239970), ResourceStrings.LookupString(239974),
						ResourceStrings.LookupString(239979), ResourceStrings.LookupString(239976), ResourceStrings.LookupString(239981),
						ResourceStrings.LookupString(239987), ResourceStrings.LookupString(239985), ResourceStrings.LookupString(239991),
						ResourceStrings.LookupString(239989), ResourceStrings.LookupString(239994), ResourceStrings.LookupString(239999),
						ResourceStrings.LookupString(239996), ResourceStrings.LookupString(239873), ResourceStrings.LookupString(239878),
						ResourceStrings.LookupString(239883), ResourceStrings.LookupString(239880), ResourceStrings.LookupString(239885)
					};
				}
				if (rxVolType.Contains(ResourceStrings.LookupString(240045)) && rxVolType.EndsWith(ResourceStrings.LookupString(239890)))
				{
					return new string[]
					{
						ResourceStrings.LookupString(240058), ResourceStrings.LookupString(240062), ResourceStrings.LookupString(239938),
						ResourceStrings.LookupString(239942), ResourceStrings.LookupString(239946), ResourceStrings.LookupString(239950),
						ResourceStrings.LookupString(239954), ResourceStrings.LookupString(239958), ResourceStrings.LookupString(239962),
						ResourceStrings.LookupString(239966), ResourceStrings.LookupString(239970), ResourceStrings.LookupString(239974),
						ResourceStrings.LookupString(239979), ResourceStrings.LookupString(239976), ResourceStrings.LookupString(239981),
						ResourceStrings.LookupString(239987), ResourceStrings.LookupString(239985)
					};
				}
				return new string[]
				{
					ResourceStrings.LookupString(240058), ResourceStrings.LookupString(240062), ResourceStrings.LookupString(239938),
					ResourceStrings.LookupString(239942), ResourceStrings.LookupString(239946), ResourceStrings.LookupString(239950),
					ResourceStrings.LookupString(239954), ResourceStrings.LookupString(239958), ResourceStrings.LookupString(239962),
					ResourceStrings.LookupString(239966), ResourceStrings.LookupString(239970), ResourceStrings.LookupString(239974),
					ResourceStrings.LookupString(239979), ResourceStrings.LookupString(239976), ResourceStrings.LookupString(239981)
				};
			}
			else
			{
				MessageBox.Show("Uknown Rx Voltype: " + rxVolType,
												"Caution",
												MessageBoxButtons.OK,
												MessageBoxIcon.Exclamation);
				return new string[] {};
			}
		}
		catch(Exception e){
			MessageBox.Show("Exception in getRxVolType: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return new string[] {};
		} 
	}

	#endregion 

	/// <summary>
	/// The int argument is ignored; the constructor only makes Name and Description empty rather
	/// than null.
	/// </summary>
	public struct InputChannel
	{
		public string Name;
		public string Description;
		public short Level;
		public ushort Flags;

		public InputChannel(int unused)
		{
			Name = "";
			Description = "";
			Level = 0;
			Flags = 0;
		}
	}

	/// <summary>
	/// Same layout and initialisation as InputChannel, used for the OutputChannels slots.
	/// </summary>
	public struct OutputChannel
	{
		public string Name;
		public string Description;
		public short Level;
		public ushort Flags;

		public OutputChannel(int unused)
		{
			Name = "";
			Description = "";
			Level = 0;
			Flags = 0;
		}
	}

	/// <summary>
	/// Group is the value FindChannelNames and FindChannelRow compare with ownerName, and Label is
	/// what FindChannelNames collects.
	/// </summary>
	public struct MatrixCell
	{
		public string Group;
		public string Label;

		public MatrixCell(int unused)
		{
			Group = "";
			Label = "";
		}
	}

	/// <summary>
	/// GetChannelLabels checks incoming names against these member names; the numeric values
	/// interleave with AudioOutputChannelIndex.
	/// </summary>
	public enum AudioInputChannelIndex : int
	{
		VOL_CH_ID_DECT0_RX = 1,
		VOL_CH_ID_DECT1_RX = 2,
		VOL_CH_ID_DECT2_RX = 3,
		VOL_CH_ID_DECT3_RX = 4,
		VOL_CH_ID_LINE_0_IN = 9,
		VOL_CH_ID_LINE_1_IN = 10,
		VOL_CH_ID_LINE_2_IN = 11,
		VOL_CH_ID_LINE_3_IN = 12,
		VOL_CH_ID_DANTE_0_IN = 17,
		VOL_CH_ID_DANTE_1_IN = 18,
		VOL_CH_ID_DANTE_2_IN = 19,
		VOL_CH_ID_DANTE_3_IN = 20,
		VOL_CH_ID_USB_0_IN = 25,
		VOL_CH_ID_USB_1_IN = 26,
	}

	public enum AudioOutputChannelIndex : int
	{
		VOL_CH_ID_DECT0_TX = 5,
		VOL_CH_ID_DECT1_TX = 6,
		VOL_CH_ID_DECT2_TX = 7,
		VOL_CH_ID_DECT3_TX = 8,
		VOL_CH_ID_LINE_0_OUT = 13,
		VOL_CH_ID_LINE_1_OUT = 14,
		VOL_CH_ID_LINE_2_OUT = 15,
		VOL_CH_ID_LINE_3_OUT = 16,
		VOL_CH_ID_DANTE_0_OUT = 21,
		VOL_CH_ID_DANTE_1_OUT = 22,
		VOL_CH_ID_DANTE_2_OUT = 23,
		VOL_CH_ID_DANTE_3_OUT = 24,
		VOL_CH_ID_USB_0_OUT = 27,
		VOL_CH_ID_USB_1_OUT = 28,
	}
}

/// <summary>
/// Passes all four arguments to DeviceRecord, reports Kind as Boundary, and backs Label with its
/// own field, which starts at the loopback address.
/// </summary>
class BoundaryDevice : DeviceRecord {

	override public BoltConfig.Devices.DeviceType Kind { get { return _devType; } }
	override public string Label { get { return _myEthAdapterIP; } set { _myEthAdapterIP = value; } }
	private readonly BoltConfig.Devices.DeviceType _devType = BoltConfig.Devices.DeviceType.Boundary;
	private string _myEthAdapterIP = @"127.0.0.1";

	public BoundaryDevice(string mac, ushort number, string ip, string adapter) : base(mac, number, ip, adapter)
	{
	}
}
