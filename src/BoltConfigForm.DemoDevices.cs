/*
 * Fills the device list view and the per-type count labels with a fixed set of rows when the lock
 * button is checked, and otherwise hands off to ShowCachedDevices. RefreshDeviceList has an
 * event-handler signature, so it reads the type filter, the lock button and currentMode afresh on
 * each call. Each refresh that builds rows resets the status labels, then walks the device types
 * in a set order. It appends rows for each type that passes the filter and shows a count label for
 * each type that received rows. Every shown string except the type names and blanks comes from
 * ResourceStrings.LookupString.
 */
using System;
using System.Windows.Forms;
using BoltConfig.Devices;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		/// <summary>
		/// Target list view. Each row holds the item text followed by eight subitems, and rows from
		/// different types sit together in one list.
		/// </summary>
		private ListView deviceList2;
		/// <summary>
		/// Type filter. Index 0 enables every type block. Any other selection enables only the
		/// block whose DeviceTypeName constant equals the item's ToString text.
		/// </summary>
		private ComboBox deviceTypeFilter;
		private TabControl detailTabs;
		/// <summary>
		/// There is one count label per device type. Each is blanked and hidden at the start of a
		/// refresh and shown again only if its type received at least one row.
		/// </summary>
		private ToolStripStatusLabel multichannelStatus;
		private ToolStripStatusLabel stationaryStatus;
		private ToolStripStatusLabel chargerStatus;
		private ToolStripStatusLabel pocketTransmitterStatus;
		private ToolStripStatusLabel pocketReceiverStatus;
		private ToolStripStatusLabel handheldStatus;
		private ToolStripStatusLabel microphoneCountLabel;
		private ToolStripStatusLabel boundaryStatus;
		/// <summary>
		/// Its checked state chooses between building rows in RefreshDeviceList and calling
		/// ShowCachedDevices.
		/// </summary>
		private ToolStripButton lockButton;
		/// <summary>
		/// Cleared together with the list whenever a filter entry is selected. RefreshDeviceList
		/// itself adds no rows to it.
		/// </summary>
		private DataGridView detailsGrid;
		/// <summary>
		/// Compared by string equality with LookupString(75271). Only on a match are the
		/// stationary, microphone and boundary rows and the middle pocket transmitter added.
		/// </summary>
		private string currentMode;

		private void RefreshDeviceList(object sender, EventArgs e)
		{
			// Per-type counters start at zero on every call and only feed the count labels, so
			// nothing carries over between refreshes.
			int chargerCount = 0;
			int receiverCount = 0;
			int transmitterCount = 0;
			int handheldCount = 0;
			int boundaryCount = 0;
			int microphoneCount = 0;
			int multichannelCount = 0;
			int stationaryCount = 0;
			string selectedType = "";
			try
			{
				// An unchecked lock returns right after ShowCachedDevices, leaving the list, grid,
				// tabs and labels untouched on that path.
				if (!lockButton.Checked)
				{
					ShowCachedDevices();
					return;
				}
				selectedType = "";
				// SelectedItem is null when nothing is selected, and this guard keeps ToString
				// from being called on null.
				if (deviceTypeFilter.SelectedItem != null)
					selectedType = deviceTypeFilter.SelectedItem.ToString();
				// With no selection (index -1), the existing list items and grid rows are kept, so
				// any rows added below are appended to them.
				if (deviceTypeFilter.SelectedIndex >= 0)
				{
					deviceList2.Items.Clear();
					detailsGrid.Rows.Clear();
				}
				// Detail tabs and the eight count labels are reset on every refresh that reaches
				// this point, whatever the filter holds.
				ClearDetailTabs(detailTabs);
				multichannelStatus.Text = "";
				stationaryStatus.Text = "";
				chargerStatus.Text = "";
				pocketTransmitterStatus.Text = "";
				pocketReceiverStatus.Text = "";
				handheldStatus.Text = "";
				microphoneCountLabel.Text = "";
				boundaryStatus.Text = "";
				// Hiding every label first means a type that is filtered out, or that gets no
				// rows, leaves no label from an earlier refresh behind.
				multichannelStatus.Visible = false;
				stationaryStatus.Visible = false;
				chargerStatus.Visible = false;
				pocketTransmitterStatus.Visible = false;
				pocketReceiverStatus.Visible = false;
				handheldStatus.Visible = false;
				microphoneCountLabel.Visible = false;
				boundaryStatus.Visible = false;
				// The blocks run in a fixed order, which is also the row order in the list:
				// chargers, multichannel, stationary, pocket receivers, pocket transmitters,
				// handheld, microphone units, boundary.
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.Charger)
				{
					if (lockButton.Checked)
					{
						// Charger rows take their item text from lookups (73757, 75684, 75553)
						// rather than DeviceTypeName.Charger. Filter matching therefore uses a
						// different source than the row text.
						var charger1 = deviceList2.Items.Add(ResourceStrings.LookupString(73757));
						// All rows of one type share a single image key. Charger rows leave the
						// third, fourth and eighth subitems blank.
						charger1.ImageKey = ResourceStrings.LookupString(73768);
						charger1.SubItems.Add(ResourceStrings.LookupString(73780));
						charger1.SubItems.Add(ResourceStrings.LookupString(75716));
						charger1.SubItems.Add("");
						charger1.SubItems.Add("");
						charger1.SubItems.Add(ResourceStrings.LookupString(75728));
						charger1.SubItems.Add(ResourceStrings.LookupString(75739));
						charger1.SubItems.Add(ResourceStrings.LookupString(75755));
						charger1.SubItems.Add("");
						chargerCount++;
						var charger2 = deviceList2.Items.Add(ResourceStrings.LookupString(73757));
						charger2.ImageKey = ResourceStrings.LookupString(73768);
						charger2.SubItems.Add(ResourceStrings.LookupString(75756));
						charger2.SubItems.Add(ResourceStrings.LookupString(75772));
						charger2.SubItems.Add("");
						charger2.SubItems.Add("");
						charger2.SubItems.Add(ResourceStrings.LookupString(75656));
						charger2.SubItems.Add(ResourceStrings.LookupString(75667));
						charger2.SubItems.Add(ResourceStrings.LookupString(75683));
						charger2.SubItems.Add("");
						chargerCount++;
						var charger3 = deviceList2.Items.Add(ResourceStrings.LookupString(75684));
						charger3.ImageKey = ResourceStrings.LookupString(73768);
						charger3.SubItems.Add(ResourceStrings.LookupString(75700));
						charger3.SubItems.Add(ResourceStrings.LookupString(75588));
						charger3.SubItems.Add("");
						charger3.SubItems.Add("");
						charger3.SubItems.Add(ResourceStrings.LookupString(75600));
						charger3.SubItems.Add(ResourceStrings.LookupString(75611));
						charger3.SubItems.Add(ResourceStrings.LookupString(75627));
						charger3.SubItems.Add("");
						chargerCount++;
						var charger4 = deviceList2.Items.Add(ResourceStrings.LookupString(75684));
						charger4.ImageKey = ResourceStrings.LookupString(73768);
						charger4.SubItems.Add(ResourceStrings.LookupString(75629));
						charger4.SubItems.Add(ResourceStrings.LookupString(75523));
						charger4.SubItems.Add("");
						charger4.SubItems.Add("");
						charger4.SubItems.Add(ResourceStrings.LookupString(75600));
						charger4.SubItems.Add(ResourceStrings.LookupString(75535));
						charger4.SubItems.Add(ResourceStrings.LookupString(75551));
						charger4.SubItems.Add("");
						chargerCount++;
						var charger5 = deviceList2.Items.Add(ResourceStrings.LookupString(75553));
						charger5.ImageKey = ResourceStrings.LookupString(73768);
						charger5.SubItems.Add(ResourceStrings.LookupString(75564));
						charger5.SubItems.Add(ResourceStrings.LookupString(75583));
						charger5.SubItems.Add("");
						charger5.SubItems.Add("");
						charger5.SubItems.Add(ResourceStrings.LookupString(75467));
						charger5.SubItems.Add(ResourceStrings.LookupString(75470));
						charger5.SubItems.Add(ResourceStrings.LookupString(75486));
						charger5.SubItems.Add("");
						chargerCount++;
					}
					// The label is the lookup prefix followed by the count. For example, five
					// charger rows give the prefix plus "5".
					if (chargerCount > 0)
					{
						chargerStatus.Text = ResourceStrings.LookupString(75495) + chargerCount.ToString();
						chargerStatus.Visible = true;
					}
				}
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.Multichannel)
				{
					if (lockButton.Checked)
					{
						// Multichannel rows use DeviceTypeName.Multichannel as item text. All
						// eight subitems are filled except the third and fourth, and the last two
						// values are the same on all three rows.
						var multichannel1 = deviceList2.Items.Add(DeviceTypeName.Multichannel);
						multichannel1.ImageKey = ResourceStrings.LookupString(75501);
						multichannel1.SubItems.Add(ResourceStrings.LookupString(75513));
						multichannel1.SubItems.Add(ResourceStrings.LookupString(75395));
						multichannel1.SubItems.Add("");
						multichannel1.SubItems.Add("");
						multichannel1.SubItems.Add(ResourceStrings.LookupString(75407));
						multichannel1.SubItems.Add(ResourceStrings.LookupString(75410));
						multichannel1.SubItems.Add(ResourceStrings.LookupString(75426));
						multichannel1.SubItems.Add(ResourceStrings.LookupString(75430));
						multichannelCount++;
						var multichannel2 = deviceList2.Items.Add(DeviceTypeName.Multichannel);
						multichannel2.ImageKey = ResourceStrings.LookupString(75501);
						multichannel2.SubItems.Add(ResourceStrings.LookupString(75439));
						multichannel2.SubItems.Add(ResourceStrings.LookupString(75441));
						multichannel2.SubItems.Add("");
						multichannel2.SubItems.Add("");
						multichannel2.SubItems.Add(ResourceStrings.LookupString(75407));
						multichannel2.SubItems.Add(ResourceStrings.LookupString(75453));
						multichannel2.SubItems.Add(ResourceStrings.LookupString(75426));
						multichannel2.SubItems.Add(ResourceStrings.LookupString(75430));
						multichannelCount++;
						var multichannel3 = deviceList2.Items.Add(DeviceTypeName.Multichannel);
						multichannel3.ImageKey = ResourceStrings.LookupString(75501);
						multichannel3.SubItems.Add(ResourceStrings.LookupString(75341));
						multichannel3.SubItems.Add(ResourceStrings.LookupString(75351));
						multichannel3.SubItems.Add("");
						multichannel3.SubItems.Add("");
						multichannel3.SubItems.Add(ResourceStrings.LookupString(75363));
						multichannel3.SubItems.Add(ResourceStrings.LookupString(75366));
						multichannel3.SubItems.Add(ResourceStrings.LookupString(75426));
						multichannel3.SubItems.Add(ResourceStrings.LookupString(75430));
						multichannelCount++;
					}
					// With three rows added, the label reads the 75382 prefix plus "3".
					if (multichannelCount > 0)
					{
						multichannelStatus.Text = ResourceStrings.LookupString(75382) + multichannelCount.ToString();
						multichannelStatus.Visible = true;
					}
				}
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.Stationary)
				{
					// Stationary rows need both the lock and the matching mode. Otherwise
					// stationaryCount stays 0 and its label stays hidden, even when this type is
					// selected in the filter.
					if (lockButton.Checked && currentMode == ResourceStrings.LookupString(75271))
					{
						var stationary1 = deviceList2.Items.Add(DeviceTypeName.Stationary);
						stationary1.ImageKey = ResourceStrings.LookupString(75269);
						stationary1.SubItems.Add(ResourceStrings.LookupString(75294));
						stationary1.SubItems.Add(ResourceStrings.LookupString(75305));
						stationary1.SubItems.Add("");
						stationary1.SubItems.Add("");
						// This fifth subitem reuses key 75656, the same value as the second
						// charger row's fifth subitem.
						stationary1.SubItems.Add(ResourceStrings.LookupString(75656));
						stationary1.SubItems.Add(ResourceStrings.LookupString(75317));
						stationary1.SubItems.Add(ResourceStrings.LookupString(75205));
						stationary1.SubItems.Add("");
						stationaryCount++;
						var stationary2 = deviceList2.Items.Add(DeviceTypeName.Stationary);
						stationary2.ImageKey = ResourceStrings.LookupString(75269);
						stationary2.SubItems.Add(ResourceStrings.LookupString(75209));
						stationary2.SubItems.Add(ResourceStrings.LookupString(75220));
						stationary2.SubItems.Add("");
						stationary2.SubItems.Add("");
						stationary2.SubItems.Add(ResourceStrings.LookupString(75232));
						stationary2.SubItems.Add(ResourceStrings.LookupString(75243));
						stationary2.SubItems.Add(ResourceStrings.LookupString(75205));
						stationary2.SubItems.Add("");
						stationaryCount++;
					}
					// Only reached with rows in the matching mode, so the label shows the prefix
					// plus "2".
					if (stationaryCount > 0)
					{
						stationaryStatus.Text = ResourceStrings.LookupString(75259) + stationaryCount.ToString();
						stationaryStatus.Visible = true;
					}
				}
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.PocketReceiver)
				{
					if (lockButton.Checked)
					{
						// Receiver, transmitter and handheld rows repeat their first subitem at
						// the sixth position, and each of these types leaves the third and eighth
						// subitems blank.
						var receiver1 = deviceList2.Items.Add(DeviceTypeName.PocketReceiver);
						receiver1.ImageKey = ResourceStrings.LookupString(75142);
						receiver1.SubItems.Add(ResourceStrings.LookupString(75153));
						receiver1.SubItems.Add(ResourceStrings.LookupString(75169));
						receiver1.SubItems.Add("");
						// This fourth subitem uses key 75271, the same key the mode checks compare
						// currentMode against.
						receiver1.SubItems.Add(ResourceStrings.LookupString(75271));
						receiver1.SubItems.Add(ResourceStrings.LookupString(75185));
						receiver1.SubItems.Add(ResourceStrings.LookupString(75153));
						receiver1.SubItems.Add(ResourceStrings.LookupString(75188));
						receiver1.SubItems.Add("");
						receiverCount++;
						var receiver2 = deviceList2.Items.Add(DeviceTypeName.PocketReceiver);
						receiver2.ImageKey = ResourceStrings.LookupString(75142);
						receiver2.SubItems.Add(ResourceStrings.LookupString(75193));
						receiver2.SubItems.Add(ResourceStrings.LookupString(75081));
						receiver2.SubItems.Add("");
						receiver2.SubItems.Add(ResourceStrings.LookupString(75097));
						receiver2.SubItems.Add(ResourceStrings.LookupString(75103));
						receiver2.SubItems.Add(ResourceStrings.LookupString(75193));
						receiver2.SubItems.Add(ResourceStrings.LookupString(75106));
						receiver2.SubItems.Add("");
						receiverCount++;
					}
					// Both receiver rows are added whenever this block runs, so the label always
					// shows the prefix plus "2" here.
					if (receiverCount > 0)
					{
						pocketReceiverStatus.Text = ResourceStrings.LookupString(75109) + receiverCount.ToString();
						pocketReceiverStatus.Visible = true;
					}
				}
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.PocketTransmitter)
				{
					if (lockButton.Checked)
					{
						var transmitter1 = deviceList2.Items.Add(DeviceTypeName.PocketTransmitter);
						transmitter1.ImageKey = ResourceStrings.LookupString(75122);
						transmitter1.SubItems.Add(ResourceStrings.LookupString(75010));
						transmitter1.SubItems.Add(ResourceStrings.LookupString(75169));
						transmitter1.SubItems.Add("");
						transmitter1.SubItems.Add(ResourceStrings.LookupString(75026));
						transmitter1.SubItems.Add(ResourceStrings.LookupString(75031));
						transmitter1.SubItems.Add(ResourceStrings.LookupString(75010));
						transmitter1.SubItems.Add(ResourceStrings.LookupString(75034));
						transmitter1.SubItems.Add("");
						transmitterCount++;
						// Only the middle transmitter depends on the mode. transmitterCount ends
						// at 3 in the matching mode and 2 otherwise, and the label shows that
						// number.
						if (currentMode == ResourceStrings.LookupString(75271))
						{
							var transmitter2 = deviceList2.Items.Add(DeviceTypeName.PocketTransmitter);
							transmitter2.ImageKey = ResourceStrings.LookupString(75122);
							transmitter2.SubItems.Add(ResourceStrings.LookupString(75039));
							transmitter2.SubItems.Add(ResourceStrings.LookupString(75081));
							transmitter2.SubItems.Add("");
							transmitter2.SubItems.Add(ResourceStrings.LookupString(75055));
							transmitter2.SubItems.Add(ResourceStrings.LookupString(75031));
							transmitter2.SubItems.Add(ResourceStrings.LookupString(75039));
							transmitter2.SubItems.Add(ResourceStrings.LookupString(75052));
							transmitter2.SubItems.Add("");
							transmitterCount++;
						}
						// Added after the mode-gated row, so in other modes it moves up to second
						// place in the transmitter rows.
						var transmitter3 = deviceList2.Items.Add(DeviceTypeName.PocketTransmitter);
						transmitter3.ImageKey = ResourceStrings.LookupString(75122);
						transmitter3.SubItems.Add(ResourceStrings.LookupString(75063));
						transmitter3.SubItems.Add(ResourceStrings.LookupString(74951));
						transmitter3.SubItems.Add("");
						transmitter3.SubItems.Add(ResourceStrings.LookupString(74967));
						transmitter3.SubItems.Add(ResourceStrings.LookupString(75031));
						transmitter3.SubItems.Add(ResourceStrings.LookupString(75063));
						transmitter3.SubItems.Add(ResourceStrings.LookupString(75034));
						transmitter3.SubItems.Add("");
						transmitterCount++;
					}
					if (transmitterCount > 0)
					{
						pocketTransmitterStatus.Text = ResourceStrings.LookupString(74964) + transmitterCount.ToString();
						pocketTransmitterStatus.Visible = true;
					}
				}
				// Both handheld rows are added without a mode check, sharing image key 74982 and
				// the same seventh subitem, 74886.
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.Handheld)
				{
					if (lockButton.Checked)
					{
						var handheld1 = deviceList2.Items.Add(DeviceTypeName.Handheld);
						handheld1.ImageKey = ResourceStrings.LookupString(74982);
						handheld1.SubItems.Add(ResourceStrings.LookupString(74993));
						handheld1.SubItems.Add(ResourceStrings.LookupString(75169));
						handheld1.SubItems.Add("");
						handheld1.SubItems.Add(ResourceStrings.LookupString(74881));
						handheld1.SubItems.Add(ResourceStrings.LookupString(75031));
						handheld1.SubItems.Add(ResourceStrings.LookupString(74993));
						handheld1.SubItems.Add(ResourceStrings.LookupString(74886));
						handheld1.SubItems.Add("");
						handheldCount++;
						var handheld2 = deviceList2.Items.Add(DeviceTypeName.Handheld);
						handheld2.ImageKey = ResourceStrings.LookupString(74982);
						handheld2.SubItems.Add(ResourceStrings.LookupString(74891));
						handheld2.SubItems.Add(ResourceStrings.LookupString(75169));
						handheld2.SubItems.Add("");
						handheld2.SubItems.Add(ResourceStrings.LookupString(74907));
						handheld2.SubItems.Add(ResourceStrings.LookupString(74904));
						handheld2.SubItems.Add(ResourceStrings.LookupString(74891));
						handheld2.SubItems.Add(ResourceStrings.LookupString(74886));
						handheld2.SubItems.Add("");
						handheldCount++;
					}
					if (handheldCount > 0)
					{
						handheldStatus.Text = ResourceStrings.LookupString(74915) + handheldCount.ToString();
						handheldStatus.Visible = true;
					}
				}
				// Only one microphone row exists. Its count feeds microphoneCountLabel, which can
				// only appear in the matching mode.
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.MicrophoneUnit)
				{
					if (lockButton.Checked && currentMode == ResourceStrings.LookupString(75271))
					{
						var microphone1 = deviceList2.Items.Add(DeviceTypeName.MicrophoneUnit);
						microphone1.ImageKey = ResourceStrings.LookupString(74920);
						microphone1.SubItems.Add(ResourceStrings.LookupString(74937));
						microphone1.SubItems.Add(ResourceStrings.LookupString(75169));
						microphone1.SubItems.Add("");
						microphone1.SubItems.Add(ResourceStrings.LookupString(74831));
						microphone1.SubItems.Add(ResourceStrings.LookupString(74828));
						microphone1.SubItems.Add(ResourceStrings.LookupString(74839));
						microphone1.SubItems.Add(ResourceStrings.LookupString(74855));
						microphone1.SubItems.Add("");
						microphoneCount++;
					}
					// Outside the matching mode, microphoneCount stays 0, so selecting this type
					// in the filter yields no rows and no label.
					if (microphoneCount > 0)
					{
						microphoneCountLabel.Text = ResourceStrings.LookupString(74852) + microphoneCount.ToString();
						microphoneCountLabel.Visible = true;
					}
				}
				// With index 0 selected and the matching mode, the list gets 5+3+2+2+3+2+1+2 = 20
				// rows. In any other mode the stationary, microphone and boundary blocks add
				// nothing and one transmitter drops out, giving 5+3+2+2+2 = 14.
				if (deviceTypeFilter.SelectedIndex == 0 || selectedType == DeviceTypeName.Boundary)
				{
					// Boundary rows share their fifth subitem key, 74828, with the microphone row,
					// and both rows end with a blank subitem.
					if (lockButton.Checked && currentMode == ResourceStrings.LookupString(75271))
					{
						var boundary1 = deviceList2.Items.Add(DeviceTypeName.Boundary);
						boundary1.ImageKey = ResourceStrings.LookupString(74866);
						boundary1.SubItems.Add(ResourceStrings.LookupString(74877));
						boundary1.SubItems.Add(ResourceStrings.LookupString(75169));
						boundary1.SubItems.Add("");
						boundary1.SubItems.Add(ResourceStrings.LookupString(74762));
						boundary1.SubItems.Add(ResourceStrings.LookupString(74828));
						boundary1.SubItems.Add(ResourceStrings.LookupString(74767));
						boundary1.SubItems.Add(ResourceStrings.LookupString(74783));
						boundary1.SubItems.Add("");
						boundaryCount++;
						var boundary2 = deviceList2.Items.Add(DeviceTypeName.Boundary);
						boundary2.ImageKey = ResourceStrings.LookupString(74866);
						boundary2.SubItems.Add(ResourceStrings.LookupString(74780));
						boundary2.SubItems.Add(ResourceStrings.LookupString(75081));
						boundary2.SubItems.Add("");
						boundary2.SubItems.Add(ResourceStrings.LookupString(74793));
						boundary2.SubItems.Add(ResourceStrings.LookupString(74828));
						boundary2.SubItems.Add(ResourceStrings.LookupString(74798));
						boundary2.SubItems.Add(ResourceStrings.LookupString(74783));
						boundary2.SubItems.Add("");
						boundaryCount++;
					}
					// Like the stationary and microphone labels, this one is shown only when the
					// mode matched, here with the prefix plus "2".
					if (boundaryCount > 0)
					{
						boundaryStatus.Text = ResourceStrings.LookupString(74814) + boundaryCount.ToString();
						boundaryStatus.Visible = true;
					}
				}
			}
			catch (Exception err)
			{
				// Any exception ends the refresh and shows the 76747 lookup text plus err.Message
				// in an OK dialog with the Hand icon. Rows and labels set before the failure stay
				// as they are.
				MessageBox.Show(ResourceStrings.LookupString(76747) + err.Message, ResourceStrings.LookupString(76674), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
