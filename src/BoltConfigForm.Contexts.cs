using System;
using System.Linq;
using System.Windows.Forms;
using BoltConfig.Devices;
using MyEventlogForm;
using nsoftware.IPWorks;
using nsoftware.IPWorksSNMP;
using nsoftware.IPWorksSSH;

namespace BoltConfig
{
	/// <summary>
	/// The data that the event handlers hand over to the UI thread, and what is done with it there.
	/// </summary>
	public partial class BoltConfigForm : Form
	{
		/// <summary>An mDNS datagram holding "OPEN": an answer of a device, whose address is in its A/AAAA record (else the sender's)</summary>
		private sealed class DatagramContext
		{
			public BoltConfigForm Owner;
			public McastDataInEventArgs Args;
			public byte[] Payload;

			public void HandleDatagram()
			{
				// When GetAddress returns null, the sender's address is used instead, so every
				// such datagram yields one host.
				Owner.AddDiscoveredHost(DnsPacket.GetAddress(Payload) ?? Args.SourceAddress, DeviceType.Unknown);
			}
		}

		/// <summary>Shows the tool tip of a control when the mouse rests on it</summary>
		private sealed class ToolTipContext
		{
			public BoltConfigForm Owner;
			public Control Anchor;

			public void ShowToolTip(object sender, EventArgs e)
			{
				// The tip is placed centred below the control: for a 120 by 30 control it shows at
				// offset (60, 30), for AutoPopDelay milliseconds.
				Owner.toolTip.Show(Owner.toolTip.GetToolTip(Anchor), Anchor, Anchor.Width / 2, Anchor.Height, Owner.toolTip.AutoPopDelay);
			}
		}

		/// <summary>A received trap: the full text goes to the output box and, on one line, to the event log</summary>
		private sealed class SnmpEventContext
		{
			public BoltConfigForm Owner;
			public string Address;
			public string Channel;
			public string Detail;
			public string EventText;
			public string Host;
			public string LogText;

			public void WriteEventLog()
			{
				Owner.AppendText(LogText);
				// Splitting on both CR and LF with empty entries removed keeps CRLF pairs from
				// leaving blank items. For example, "A\r\n  B\r\n" ends up as "A  B" in the event
				// log.
				string[] lines = LogText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				Owner.eventLog.Add(EventLogForm.EventlogType.Information, string.Join("  ", lines.Select(line => line.Trim())), EventLogForm.EventlogSource.SNMP, Host, Address);
			}
		}

		/// <summary>SFTP progress: the percentage goes into the progress column of the device's row in the firmware list</summary>
		private sealed class SftpProgressContext
		{
			public BoltConfigForm Owner;
			public object Sender;
			public SftpTransferEventArgs TransferArgs;

			public void UpdateTransferProgress()
			{
				ListViewItem[] rows = FindRows(Owner.SecondaryColumnList, ((Sftp)Sender).SSHHost);
				// Only the first row matching the SFTP host is updated. Rows with fewer than four
				// sub-items have no progress column and are left alone.
				if (rows.Length != 0 && rows[0].SubItems.Count > 3)
				{
					rows[0].SubItems[3].Text = TransferArgs.PercentDone.ToString() + "%";
				}
			}
		}

		/// <summary>An answer to the broadcast GET: the sender is a device</summary>
		private sealed class ResponseContext
		{
			public BoltConfigForm Owner;
			public SnmpmgrResponseEventArgs ResponseArgs;

			public void LogSourceAddress()
			{
				Owner.AddDiscoveredHost(ResponseArgs.SourceAddress, DeviceType.Unknown);
			}
		}

		/// <summary>A v3 request from an unknown engine that the trap listener refused</summary>
		private sealed class CheckEngineContext
		{
			public BoltConfigForm Owner;
			public string Text;

			public void AppendLogText()
			{
				Owner.AppendText(Text);
			}
		}
	}
}
