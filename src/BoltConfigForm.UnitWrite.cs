/*
 * Windows Forms event handlers that read, write and configure networked devices over SNMP and SSH.
 * Two handlers gather OIDs and values from text boxes and hand them as parallel arrays to read and
 * set helpers. A family of button handlers pulls a device name and channel number from labels,
 * checks a lock toggle and the input, writes one value to the device under a wait cursor, and then
 * mirrors the change into the cached record in deviceRegistry and the on-screen labels. The SSH
 * handlers approve unknown host keys by asking the user and echo the remote shell's output into
 * consoleBox unless consoleMuted is set.
 */
namespace BoltConfig
{
    public partial class BoltConfigForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Collects up to two OIDs from nameItemBox and extraItemBox and passes them, with the
        /// community string, to ReadAndShowObjects. No value is written here; only the OID list is
        /// built.
        /// </summary>
        private void BuildAndSendValues(object sender, System.EventArgs e)
        {
            string community = communityBox.Text;
            System.Collections.Generic.List<string> oids = new System.Collections.Generic.List<string>();
            // Empty boxes are skipped, so the array holds zero, one or two OIDs in box order. For
            // example, with only extraItemBox filled, oidArray is one element long and holds that
            // box's text.
            if (nameItemBox.Text != "")
            {
                oids.Add(nameItemBox.Text);
            }
            if (extraItemBox.Text != "")
            {
                oids.Add(extraItemBox.Text);
            }
            string[] oidArray = oids.ToArray();
            ReadAndShowObjects(community, oidArray);
        }

        /// <summary>
        /// Builds three parallel arrays of OIDs, values and SNMP object types from two input rows
        /// and passes them to SetObjectValues in one call. A row takes part only when its OID box
        /// is non-empty.
        /// </summary>
        private void SendSnmpSet(object sender, System.EventArgs e)
        {
            string community = communityBox.Text;
            nsoftware.IPWorksSNMP.SNMPObjectTypes objectType;
            // These lists stay index-aligned: each row adds exactly one entry to all three or to
            // none, so oids[i], values[i] and types[i] always describe the same object.
            System.Collections.Generic.List<string> oids = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<nsoftware.IPWorksSNMP.SNMPObjectTypes> types = new System.Collections.Generic.List<nsoftware.IPWorksSNMP.SNMPObjectTypes>();
            if (oid1Box.Text != "")
            {
                oids.Add(oid1Box.Text);
                // The value for the first OID is read from hostTextBox.
                values.Add(hostTextBox.Text);
                // One radio group sets the type for both rows, so when both rows are filled they
                // are always sent with the same type. If neither the integer nor the opaque radio
                // is checked, the type is octet string.
                if (integerRadio.Checked)
                {
                    objectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger;
                }
                else if (opaqueRadio.Checked)
                {
                    // Opaque values must pass the Base64 check; an empty value skips it. On a
                    // failed check the method returns before SetObjectValues is called and shows
                    // no message of its own, so nothing from either row is sent.
                    if (hostTextBox.Text != "" && !InputValidator.CheckBase64String(hostTextBox.Text))
                    {
                        return;
                    }
                    objectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOpaque;
                }
                else
                {
                    objectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;
                }
                types.Add(objectType);
            }
            // Same steps as the first row, using value2Box. If oid1Box is empty but oid2Box is
            // filled, the arrays are one element long and hold only this row's OID, value and
            // type.
            if (oid2Box.Text != "")
            {
                oids.Add(oid2Box.Text);
                values.Add(value2Box.Text);
                if (integerRadio.Checked)
                {
                    objectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger;
                }
                else if (opaqueRadio.Checked)
                {
                    // A bad second value also stops the send of a first row that was already
                    // collected, because the return comes before any set call.
                    if (value2Box.Text != "" && !InputValidator.CheckBase64String(value2Box.Text))
                    {
                        return;
                    }
                    objectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOpaque;
                }
                else
                {
                    objectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;
                }
                types.Add(objectType);
            }
            string[] oidArray = oids.ToArray();
            string[] valueArray = values.ToArray();
            nsoftware.IPWorksSNMP.SNMPObjectTypes[] typeArray = types.ToArray();
            // All three arrays have the same length; when both OID boxes are empty that length is
            // zero and SetObjectValues still receives the empty arrays.
            SetObjectValues(community, oidArray, valueArray, typeArray);
        }

        /// <summary>
        /// Passes only the current community string to WriteDevice; all other inputs are left to
        /// that method.
        /// </summary>
        private void RefreshSelection(object sender, System.EventArgs e)
        {
            string community = communityBox.Text;
            WriteDevice(community);
        }

        /// <summary>
        /// Passes the community string and the host typed or picked in hostComboBox to WalkDevice.
        /// </summary>
        private void ApplySelection(object sender, System.EventArgs e)
        {
            string community = communityBox.Text;
            string host = hostComboBox.Text;
            WalkDevice(community, host);
        }

        /// <summary>
        /// Shared click handler for several buttons, told apart by the sender's Name. Each branch
        /// checks its input, finds the device in deviceRegistry by name, loads its state, and then
        /// hands it on. Any failure shows a warning box and ends the handler with nothing sent.
        /// </summary>
        private void OnActionButtonClick(object sender, System.EventArgs e)
        {
            // While lockButton is checked, clicks are ignored with no message.
            if (lockButton.Checked)
            {
                return;
            }
            // The local address must be reported available before any device work; if not, the
            // user sees the address in a warning and the handler stops.
            string localAddress = NetworkHelper.GetLocalAddress();
            bool available = NetworkHelper.IsAddressAvailable(localAddress, true);
            if (!available)
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62876) + localAddress, ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            ExtendedDevice device;
            DeviceRecord record;
            string channelId;
            string deviceName;
            bool found;
            string buttonName;
            // Only Button senders carry a usable Name; any other sender is reported with its
            // ToString text and ignored.
            if (sender is System.Windows.Forms.Button)
            {
                buttonName = ((System.Windows.Forms.Button)sender).Name;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62819) + sender.ToString());
                return;
            }
            // Default device name for the branches below; the single-channel branches strip a
            // looked-up substring from it and the whole-device branches reread the label
            // unchanged.
            deviceName = deviceNameLabel.Text;
            string cellValue;
            // Single-channel branch: validate the address text, take the channel id from
            // firstValueLabel, find the device and then the matching entry.
            if (buttonName == ResourceStrings.LookupString(62735))
            {
                if (!InputValidator.IsValidText(TransmitterAddressBox.Text))
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62762) + TransmitterAddressBox.Text, ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                channelId = firstValueLabel.Text;
                // Every occurrence of the looked-up substring is removed so the name matches the
                // registry key.
                deviceName = deviceName.Replace(ResourceStrings.LookupString(62713), "");
                found = deviceRegistry.TryGetDevice(deviceName, out device);
                if (!found)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62716) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                // found is reset because TryGetDevice has just set it to true; without the reset a
                // failed scan would look like a match.
                found = false;
                record = null;
                // Linear scan over the device's entries comparing Id strings exactly; the first
                // match wins and later duplicates are never reached.
                foreach (DeviceRecord candidate in ((Device)device).Entries.Values)
                {
                    if (candidate.Id == channelId)
                    {
                        record = candidate;
                        found = true;
                        break;
                    }
                }
                // The record's state is fetched before RouteDeviceAction acts on it, so the action
                // sees fresh values.
                if (found)
                {
                    FetchDeviceState(deviceName, (PocketTransmitterDevice)record);
                    RouteDeviceAction(deviceName, record);
                    return;
                }
                // No entry had the channel id: the warning names both the channel and the device.
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62621) + channelId + ResourceStrings.LookupString(62633) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // Same steps as the branch above, but the channel id comes from firstLabel, the
            // address from ReceiverAddressBox, and the state is loaded through FetchDeviceStateV2.
            if (buttonName == ResourceStrings.LookupString(62637))
            {
                if (!InputValidator.IsValidText(ReceiverAddressBox.Text))
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62762) + ReceiverAddressBox.Text, ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                channelId = firstLabel.Text;
                deviceName = deviceName.Replace(ResourceStrings.LookupString(62713), "");
                found = deviceRegistry.TryGetDevice(deviceName, out device);
                if (!found)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62716) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                found = false;
                record = null;
                foreach (DeviceRecord candidate in ((Device)device).Entries.Values)
                {
                    if (candidate.Id == channelId)
                    {
                        record = candidate;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    FetchDeviceStateV2(deviceName, (PocketReceiverDevice)record);
                    RouteDeviceAction(deviceName, record);
                    return;
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62621) + channelId + ResourceStrings.LookupString(62633) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // Same steps again, with HandheldAddressBox, the channel id from targetLabel, and
            // FetchDeviceStateV3.
            if (buttonName == ResourceStrings.LookupString(62539))
            {
                if (!InputValidator.IsValidText(HandheldAddressBox.Text))
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62762) + HandheldAddressBox.Text, ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                channelId = targetLabel.Text;
                deviceName = deviceName.Replace(ResourceStrings.LookupString(62713), "");
                found = deviceRegistry.TryGetDevice(deviceName, out device);
                if (!found)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62716) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                found = false;
                record = null;
                foreach (DeviceRecord candidate in ((Device)device).Entries.Values)
                {
                    if (candidate.Id == channelId)
                    {
                        record = candidate;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    FetchDeviceStateV3(deviceName, (HandheldDevice)record);
                    RouteDeviceAction(deviceName, record);
                    return;
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62621) + channelId + ResourceStrings.LookupString(62633) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // Whole-device branch: the label text is used as the registry key without stripping
            // anything, and every grid row is checked before the device is touched.
            if (buttonName == ResourceStrings.LookupString(62561))
            {
                deviceName = deviceNameLabel.Text;
                found = deviceRegistry.TryGetDevice(deviceName, out device);
                if (!found)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62716) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                // Only column 3 is checked. Null cells are skipped, and the first non-null cell
                // that fails the text check aborts the handler, so one bad row stops the whole
                // device from being sent.
                for (int row = 0; row < matrixGrid.Rows.Count; row++)
                {
                    if (matrixGrid.Rows[row].Cells[3].Value != null)
                    {
                        cellValue = matrixGrid.Rows[row].Cells[3].Value.ToString();
                        if (!InputValidator.IsValidText(cellValue))
                        {
                            System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62762) + cellValue, ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                }
                // All channel states are loaded before DispatchDevice uses the device.
                FetchAllChannelStates(deviceName, device);
                DispatchDevice(deviceName, device);
                return;
            }
            // For any button name not matched above, a message is shown first and then the same
            // whole-device load and dispatch run, without the grid check.
            System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62584));
            deviceName = deviceNameLabel.Text;
            found = deviceRegistry.TryGetDevice(deviceName, out device);
            if (!found)
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62716) + deviceName + ResourceStrings.LookupString(62592), ResourceStrings.LookupString(62811), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            FetchAllChannelStates(deviceName, device);
            DispatchDevice(deviceName, device);
        }

        /// <summary>
        /// Writes a new label for one channel from HandheldAddressBox, then updates the cached
        /// record and the screen. Any exception ends in an error box with the cursor restored.
        /// </summary>
        private void OnAddObjectClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                // The looked-up substring is stripped so the name matches the device's registry
                // key.
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(62521), "");
                string channelText = nameLabel2.Text;
                ushort channel;
                // The channel must parse as a ushort, 0 to 65535; "70000", "-1" and "" all fail.
                // The failure is reported only after the label check below.
                bool valid = ushort.TryParse(channelText, out channel);
                string label = HandheldAddressBox.Text;
                // Labels shorter than five characters are padded with spaces, so "ab" becomes "ab
                // "; longer text is kept whole, and the padded text is what gets validated and
                // written.
                label = label.PadRight(5);
                // The label is checked before the channel, so when both are bad only the label
                // warning appears.
                if (!InputValidator.IsValidText(label))
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(62524) + label, ResourceStrings.LookupString(64403), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64447) + channelText, ResourceStrings.LookupString(64403), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                // The wait cursor is shown only around the device write; the catch block resets it
                // if the write throws.
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // valid is reused for the write result; false ends the handler with no success
                // message.
                valid = WriteChannelValue(deviceName, channel, label);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!valid)
                {
                    return;
                }
                DeviceRecord record;
                // The cache is touched only when the registry has a record for this device and
                // channel.
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    // The record's first label is replaced only when its Level equals the channel
                    // number; channelNameBox and the transmitter list are refreshed either way.
                    if (record.Level == channel)
                    {
                        record.Labels[0] = label;
                    }
                    channelNameBox.Text = label;
                    RefreshTransmitterList();
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64411), ResourceStrings.LookupString(64436), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64358) + ex.Message, ResourceStrings.LookupString(64269), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Applies a value read from the UI by GetDectRegion to the channel in nameLabel2 through
        /// ApplyChargerValue, then updates the record's Index and resultLabel.
        /// </summary>
        private void OnQueryPortClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(64279), "");
                string channelText = nameLabel2.Text;
                ushort channel;
                bool valid = ushort.TryParse(channelText, out channel);
                // The value is read before the channel is checked, so GetDectRegion runs even when
                // the handler then stops on a bad channel.
                ushort value = GetDectRegion();
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64319) + channelText, ResourceStrings.LookupString(64230), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The write runs under the wait cursor; false ends the handler with no success
                // message.
                bool applied = ApplyChargerValue(deviceName, channel, value, true);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!applied)
                {
                    return;
                }
                DeviceRecord record;
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    // Index is set only when the record's Level matches the channel number, but
                    // resultLabel is refreshed from DescribeState whenever a record exists.
                    if (record.Level == channel)
                    {
                        record.Index = value;
                    }
                    resultLabel.Text = record.DescribeState();
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64282), ResourceStrings.LookupString(64308), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64238) + ex.Message, ResourceStrings.LookupString(64150), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Sends the GetModeSelection value to the channel in nameLabel2 through
        /// ApplyTransmitterValue, then stores it as the record's Rank.
        /// </summary>
        private void OnQueryRemoteClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(64152), "");
                string channelText = nameLabel2.Text;
                ushort channel;
                bool valid = ushort.TryParse(channelText, out channel);
                ushort value = GetModeSelection();
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64065) + channelText, ResourceStrings.LookupString(64104), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                bool applied = ApplyTransmitterValue(deviceName, channel, value, true);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!applied)
                {
                    return;
                }
                DeviceRecord record;
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    if (record.Level == channel)
                    {
                        record.Rank = value;
                    }
                    // The record is read as a HandheldDevice to build the detail text.
                    detailLabel.Text = ((HandheldDevice)record).DescribeChannel();
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64163), ResourceStrings.LookupString(64190), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64112) + ex.Message, ResourceStrings.LookupString(64024), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Same flow as OnQueryPortClick, but the channel comes from secondLabel and the value from
        /// GetDectRegion2.
        /// </summary>
        private void OnQueryLocalClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(64034), "");
                string channelText = secondLabel.Text;
                ushort channel;
                bool valid = ushort.TryParse(channelText, out channel);
                ushort value = GetDectRegion2();
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63951) + channelText, ResourceStrings.LookupString(63990), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // Written through ApplyChargerValue; on success the record's Index and resultLabel
                // are updated as in the other charger handlers.
                bool applied = ApplyChargerValue(deviceName, channel, value, true);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!applied)
                {
                    return;
                }
                DeviceRecord record;
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    if (record.Level == channel)
                    {
                        record.Index = value;
                    }
                    resultLabel.Text = record.DescribeState();
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(64037), ResourceStrings.LookupString(63940), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63998) + ex.Message, ResourceStrings.LookupString(63910), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Same flow as OnQueryRemoteClick, with the channel from secondLabel and the value from
        /// GetKModeSelection.
        /// </summary>
        private void OnQueryAltClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(63912), "");
                string channelText = secondLabel.Text;
                ushort channel;
                bool valid = ushort.TryParse(channelText, out channel);
                ushort value = GetKModeSelection();
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63830) + channelText, ResourceStrings.LookupString(63869), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                bool applied = ApplyTransmitterValue(deviceName, channel, value, true);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!applied)
                {
                    return;
                }
                DeviceRecord record;
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    if (record.Level == channel)
                    {
                        record.Rank = value;
                    }
                    // Here the record is read as a PocketTransmitterDevice to build the detail
                    // text.
                    detailLabel.Text = ((PocketTransmitterDevice)record).DescribeChannel();
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63923), ResourceStrings.LookupString(63827), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63749) + ex.Message, ResourceStrings.LookupString(63789), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Writes a five-character-padded label from TransmitterAddressBox to the channel in
        /// secondLabel, with the same check order as OnAddObjectClick: label first, channel second.
        /// </summary>
        private void OnAddAltClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(63799), "");
                string channelText = secondLabel.Text;
                ushort channel;
                bool valid = ushort.TryParse(channelText, out channel);
                string label = TransmitterAddressBox.Text;
                label = label.PadRight(5);
                if (!InputValidator.IsValidText(label))
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63802) + label, ResourceStrings.LookupString(63625), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63674) + channelText, ResourceStrings.LookupString(63625), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                valid = WriteChannelValue(deviceName, channel, label);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!valid)
                {
                    return;
                }
                DeviceRecord record;
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    // On success the record's first label changes only when Level equals the
                    // channel number; the name box and transmitter list are refreshed in any case.
                    if (record.Level == channel)
                    {
                        record.Labels[0] = label;
                    }
                    channelNameBox.Text = label;
                    RefreshTransmitterList();
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63633), ResourceStrings.LookupString(63671), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63585) + ex.Message, ResourceStrings.LookupString(63496), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Charger write for the channel in thirdLabel, taking the value from ReadDectRegion; the
        /// flow and cache update match OnQueryPortClick.
        /// </summary>
        private void OnQueryThirdClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(63506), "");
                string channelText = thirdLabel.Text;
                ushort channel;
                bool valid = ushort.TryParse(channelText, out channel);
                ushort value = ReadDectRegion();
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63546) + channelText, ResourceStrings.LookupString(65505), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                bool applied = ApplyChargerValue(deviceName, channel, value, true);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!applied)
                {
                    return;
                }
                DeviceRecord record;
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    if (record.Level == channel)
                    {
                        record.Index = value;
                    }
                    resultLabel.Text = record.DescribeState();
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(63509), ResourceStrings.LookupString(63543), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65513) + ex.Message, ResourceStrings.LookupString(65425), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Label write for the channel in thirdLabel using the padded ReceiverAddressBox text;
        /// checks, wait cursor and error handling match the other label handlers.
        /// </summary>
        private void OnAddThirdClick(object sender, System.EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(65435), "");
                string channelText = thirdLabel.Text;
                ushort channel;
                bool valid = ushort.TryParse(channelText, out channel);
                string label = ReceiverAddressBox.Text;
                label = label.PadRight(5);
                if (!InputValidator.IsValidText(label))
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65438) + label, ResourceStrings.LookupString(65389), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                if (!valid)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65305) + channelText, ResourceStrings.LookupString(65389), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                valid = WriteChannelValue(deviceName, channel, label);
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (!valid)
                {
                    return;
                }
                DeviceRecord record;
                if (deviceRegistry.TryGetChannel(deviceName, channel, out record))
                {
                    // The cached first label changes only when Level equals the channel number,
                    // and channelNameBox shows the written label.
                    if (record.Level == channel)
                    {
                        record.Labels[0] = label;
                    }
                    channelNameBox.Text = label;
                }
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65397), ResourceStrings.LookupString(65302), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Application.UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65216) + ex.Message, ResourceStrings.LookupString(65263), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Host key check for the SSH session. When the library has not accepted the key, the user
        /// is shown its fingerprint and asked whether to trust it.
        /// </summary>
        private void OnServerAuthentication(object sender, nsoftware.IPWorksSSH.SshellSSHServerAuthenticationEventArgs e)
        {
            if (!e.Accept)
            {
                // The default button is No, so pressing Enter at the prompt rejects the key.
                System.Windows.Forms.DialogResult answer = System.Windows.Forms.MessageBox.Show("The server presented a host key that is not known:\r\n" + e.Fingerprint + "\r\n\r\nTrust this key and continue connecting?", "SSH host key", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2);
                // Only an explicit Yes sets Accept to true; any other answer leaves the connection
                // refused.
                e.Accept = answer == System.Windows.Forms.DialogResult.Yes;
            }
        }

        /// <summary>
        /// Appends the shell's stderr text to consoleBox unless consoleMuted is set; a failure
        /// while appending is shown as an error box and not passed on.
        /// </summary>
        private void OnStderrReceived(object sender, nsoftware.IPWorksSSH.SshellStderrEventArgs e)
        {
            try
            {
                if (!consoleMuted)
                {
                    consoleBox.AppendText(e.Text);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65265) + ex.Message, ResourceStrings.LookupString(65187), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Appends the shell's stdout text to consoleBox unless consoleMuted is set. Output is
        /// still received while muted and is dropped, not buffered.
        /// </summary>
        private void OnStdoutReceived(object sender, nsoftware.IPWorksSSH.SshellStdoutEventArgs e)
        {
            try
            {
                string text = e.Text;
                // Every occurrence of a looked-up string is removed from each chunk before
                // display. A match split across two chunks is not removed, because each chunk is
                // handled on its own.
                text = text.Replace(ResourceStrings.LookupString(65189), "");
                if (!consoleMuted)
                {
                    consoleBox.AppendText(text);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65192) + ex.Message, ResourceStrings.LookupString(65099), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows the SSH component's error code and description in one error box; if showing it
        /// throws, a second box reports that exception.
        /// </summary>
        private void OnSshError(object sender, nsoftware.IPWorksSSH.SshellErrorEventArgs e)
        {
            try
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65101) + e.ErrorCode.ToString() + ResourceStrings.LookupString(65113) + e.Description, ResourceStrings.LookupString(65118), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(65120) + ex.Message, ResourceStrings.LookupString(65118), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
    }
}
