/*
 * Event handlers for the device-configuration form. They read text boxes and On/Off radio pairs,
 * check the values, and write them to devices through helper calls. When a write succeeds, they
 * copy the same values into the in-memory records held by deviceRegistry. RefreshDeviceLists fills
 * ChargerList, TransmitterList and ReceiverList from the registry, with each device's Id in the
 * first column and a charger key in the second. The move handlers shift rows between ChargerList
 * and ChargerSelection, and the apply handlers read that second column back as the key for both
 * the device write and TryGetCharger. Each editing handler returns at once while lockButton is
 * checked, and its catch resets the cursor and shows the exception message.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using BoltConfig.Devices;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Writes the shared settings to each receiver row in ReceiverSelection, one write per row.
        /// After each successful write it updates only the registry PocketReceiver entry whose Id
        /// equals that row's text.
        /// </summary>
        private void ApplyReceiverSettings(object e, EventArgs m)
        {
            // x holds the key of the device being written so the catch message can name it. It
            // stays empty if the exception happens before the loop reaches a row.
            string x = "";
            try
            {
                // While lockButton is checked this handler does nothing and shows no message.
                if (lockButton.Checked)
                {
                    return;
                }
                if (ReceiverSelection.Items.Count == 0)
                {
                    MessageBox.Show(ResourceStrings.LookupString(56986), ResourceStrings.LookupString(57004), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                // The Id box text goes through DeviceRecord.DecrementNumeric before parsing. The
                // resulting string, not the parsed addr, is what the write helper receives; addr
                // is used only for the registry update.
                string addrStr = DeviceRecord.DecrementNumeric(IdBox.Text);
                string netStr = AddressBox.Text;
                string nodeStr = NameBox2.Text;
                string baud = ExtraIdBox.Text;
                // The checks run in order: net string, number, key, port, radio pair. The first
                // one that fails returns. The key and port checks return from this method without
                // a message of their own.
                if (!InputValidator.IsValidNetString(netStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(57012) + netStr, ResourceStrings.LookupString(57004), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                int addr;
                // On a parse failure the warning shows the text after DecrementNumeric, not the
                // raw box text.
                if (!int.TryParse(addrStr, out addr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(56843) + addrStr, ResourceStrings.LookupString(57004), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!CryptoHelper.IsValidKey(nodeStr))
                {
                    return;
                }
                int rate;
                if (!CryptoHelper.TryParsePort(baud, out rate))
                {
                    return;
                }
                // Both radios unchecked is rejected. When one is checked, On gives enStatus 1 and
                // Off gives 0.
                if (!ReceiverOffRadio.Checked && !ReceiverOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(56865), ResourceStrings.LookupString(57004), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ushort enStatus;
                if (ReceiverOnRadio.Checked)
                {
                    enStatus = (ushort)1;
                }
                else
                {
                    enStatus = (ushort)0;
                }

                // success starts true and is ANDed with each write result. One failed device
                // therefore makes the final summary false, but the loop still tries the remaining
                // rows.
                bool success = true;
                for (int i = 0; i < ReceiverSelection.Items.Count; i++)
                {
                    string itemId = ReceiverSelection.Items[i].Text;
                    // The second column is the key passed to the write helper and to
                    // TryGetCharger. A row without it gets a warning and is skipped, and success
                    // is left unchanged.
                    if (ReceiverSelection.Items[i].SubItems.Count > 1)
                    {
                        x = ReceiverSelection.Items[i].SubItems[1].Text;
                        bool written = WriteChargerSettingsAtIndex(x, itemId, addrStr, netStr, nodeStr, baud, enStatus);
                        success &= written;
                        Device d;
                        // The registry is changed only after the device write returned true, so a
                        // failed write leaves the in-memory entry as it was.
                        if (written && deviceRegistry.TryGetCharger(x, out d))
                        {
                            foreach (DeviceRecord r in d.Entries.Values)
                            {
                                // Only the receiver whose Id equals this row's text is updated.
                                // ApplyChargerSettings instead updates every PocketReceiver under
                                // the charger.
                                if ((r.Kind == DeviceType.PocketReceiver) && (r.Id == itemId))
                                {
                                    PocketReceiverDevice pr = r as PocketReceiverDevice;
                                    // Convert.ToUInt16 throws OverflowException for an int below 0
                                    // or above 65535. That exception reaches the catch after the
                                    // device write has already returned true.
                                    pr.Ordinals[0] = Convert.ToUInt16(addr);
                                    pr.Labels[0] = netStr;
                                    pr.Tag = nodeStr;
                                    // Convert.ToUInt16 throws FormatException on an empty string,
                                    // so an empty box leaves Version as it was.
                                    if (baud != "")
                                        pr.Version = Convert.ToUInt16(baud);
                                    pr.Checksum = enStatus;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(ResourceStrings.LookupString(56792) + ReceiverSelection.Items[i].Text, ResourceStrings.LookupString(57004), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // The summary appears only when every row that had a key was written successfully.
                if (success && (ReceiverSelection.Items.Count > 0))
                {
                    MessageBox.Show(ResourceStrings.LookupString(56819), ResourceStrings.LookupString(56704), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(56716) + x + ResourceStrings.LookupString(56754) + ex.Message, ResourceStrings.LookupString(56759), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Moves the selected rows of ChargerList into ChargerSelection in two passes. The first
        /// pass copies while the source list is unchanged, and the second pass removes the copied
        /// rows.
        /// </summary>
        private void AddChargersToSelection(object e, EventArgs m)
        {
            try
            {
                for (int i = 0; i < ChargerList.Items.Count; i++)
                {
                    ListViewItem x;
                    if (ChargerList.Items[i].Selected)
                    {
                        ListViewItem y = ChargerSelection.Items.Add(ChargerList.Items[i].Text);
                        x = y;
                        if (ChargerList.Items[i].SubItems.Count > 1)
                        {
                            // The second column carries the charger key that the apply handlers
                            // read back. A row without one is copied with its text only, and
                            // ApplyChargerSettings later warns about it.
                            x.SubItems.Add(ChargerList.Items[i].SubItems[1]);
                        }
                    }
                }
                // Removal runs from the last index down, so deleting row j does not shift the rows
                // still to be checked. A forward loop would skip the row that slides into each
                // deleted slot.
                for (int j = (ChargerList.Items.Count - 1); j >= 0; j--)
                {
                    if (ChargerList.Items[j].Selected)
                    {
                        ChargerList.Items[j].Remove();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(56761) + ex.Message, ResourceStrings.LookupString(56673), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reverse of AddChargersToSelection: selected rows of ChargerSelection go back to
        /// ChargerList, using the same copy-then-remove passes.
        /// </summary>
        private void RemoveChargersFromSelection(object e, EventArgs m)
        {
            try
            {
                for (int i = 0; i < ChargerSelection.Items.Count; i++)
                {
                    ListViewItem x;
                    if (ChargerSelection.Items[i].Selected)
                    {
                        ListViewItem y = ChargerList.Items.Add(ChargerSelection.Items[i].Text);
                        x = y;
                        if (ChargerSelection.Items[i].SubItems.Count > 1)
                        {
                            x.SubItems.Add(ChargerSelection.Items[i].SubItems[1]);
                        }
                    }
                }
                // This pass also goes backwards, for the same index-shift reason as the add
                // handler.
                for (int j = (ChargerSelection.Items.Count - 1); j >= 0; j--)
                {
                    if (ChargerSelection.Items[j].Selected)
                    {
                        ChargerSelection.Items[j].Remove();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(56683) + ex.Message, ResourceStrings.LookupString(56599), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the shared settings to every charger row in ChargerSelection. After each
        /// successful write it updates every PocketReceiver entry under that charger in the
        /// registry.
        /// </summary>
        private void ApplyChargerSettings(object e, EventArgs m)
        {
            string x = "";
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                if (ChargerSelection.Items.Count == 0)
                {
                    MessageBox.Show(ResourceStrings.LookupString(56601), ResourceStrings.LookupString(56620), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;

                // The same IdBox, AddressBox, NameBox2 and ExtraIdBox feed the receiver and
                // station handlers too, so one set of inputs drives all three write paths.
                string addrStr = DeviceRecord.DecrementNumeric(IdBox.Text);
                string netStr = AddressBox.Text;
                string nodeStr = NameBox2.Text;
                string baud = ExtraIdBox.Text;

                if (!InputValidator.IsValidNetString(netStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(56628) + netStr, ResourceStrings.LookupString(56620), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                int addr;
                if (!int.TryParse(addrStr, out addr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(56459) + addrStr, ResourceStrings.LookupString(56620), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // This handler limits the parsed number to 0..255. The message adds one to addr,
                // so addr 256 is reported as 257 and addr -1 as 0.
                if ((addr < 0) || (addr > 255))
                {
                    MessageBox.Show(ResourceStrings.LookupString(56481) + (addr + 1).ToString(), ResourceStrings.LookupString(56620), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!CryptoHelper.IsValidKey(nodeStr))
                {
                    return;
                }

                int rate;
                if (!CryptoHelper.TryParsePort(baud, out rate))
                {
                    return;
                }
                // It uses the same ReceiverOffRadio/ReceiverOnRadio pair as ApplyReceiverSettings,
                // and the same mapping: On gives 1 and Off gives 0.
                if (!ReceiverOffRadio.Checked && !ReceiverOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(56395), ResourceStrings.LookupString(56620), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ushort enStatus;
                if (ReceiverOnRadio.Checked)
                {
                    enStatus = (ushort)1;
                }
                else
                {
                    enStatus = (ushort)0;
                }

                // Results are ANDed as in the receiver handler: one failure clears success, but
                // the remaining chargers are still written.
                bool success = true;
                for (int i = 0; i < ChargerSelection.Items.Count; i++)
                {
                    if (ChargerSelection.Items[i].SubItems.Count > 1)
                    {
                        x = ChargerSelection.Items[i].SubItems[1].Text;
                        // No receiver id is passed here. The registry loop below matches every
                        // PocketReceiver under the charger rather than one Id.
                        bool written = WriteChargerSettingsByValue(x, addrStr, netStr, nodeStr, baud, enStatus);
                        success &= written;

                        Device d;
                        // The registry is changed only when this charger's write returned true and
                        // the key is found.
                        if (written && deviceRegistry.TryGetCharger(x, out d))
                        {
                            foreach (DeviceRecord r in d.Entries.Values)
                            {
                                // There is no Id filter here, so all receivers of the charger get
                                // the same address, label, tag, version and status.
                                if (r.Kind == DeviceType.PocketReceiver)
                                {
                                    PocketReceiverDevice pr = r as PocketReceiverDevice;
                                    pr.Ordinals[0] = Convert.ToUInt16(addr);
                                    pr.Labels[0] = netStr;
                                    pr.Tag = nodeStr;
                                    // Version is skipped when the box is empty, because
                                    // Convert.ToUInt16 would throw FormatException on "".
                                    if (baud != "")
                                        pr.Version = Convert.ToUInt16(baud);
                                    pr.Checksum = enStatus;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(ResourceStrings.LookupString(56322) + ChargerSelection.Items[i].Text, ResourceStrings.LookupString(56620), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                Cursor.Current = Cursors.Default;
                // ChargerSelection was checked as non-empty above, so this summary follows at
                // least one row.
                if (success)
                {
                    MessageBox.Show(ResourceStrings.LookupString(56341), ResourceStrings.LookupString(56362), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(56374) + x + ResourceStrings.LookupString(50139) + ex.Message, ResourceStrings.LookupString(50136), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds the charger, transmitter and receiver lists from deviceRegistry. When
        /// lockButton is checked it calls PopulateChannelLists instead and leaves these lists
        /// untouched.
        /// </summary>
        private void RefreshDeviceLists()
        {
            try
            {
                if (lockButton.Checked)
                {
                    PopulateChannelLists(this, null);
                    return;
                }

                // Both selection lists are cleared as well, so rows the user had moved into
                // ReceiverSelection or ChargerSelection are dropped and must be chosen again.
                ReceiverList.Items.Clear();
                TransmitterList.Items.Clear();
                ReceiverSelection.Items.Clear();
                ChargerList.Items.Clear();
                ChargerSelection.Items.Clear();
                // The foreach casts each registry value to ExtendedDevice. A value of another type
                // throws InvalidCastException, which ends the rebuild in the catch and leaves the
                // lists partly filled.
                foreach (ExtendedDevice d in deviceRegistry.Values)
                {
                    if (d.Kind == DeviceType.Charger)
                    {
                        string model;
                        // The second-column key is SerialNumber when Model equals the looked-up
                        // resource string, and Owner otherwise. The apply handlers pass this text
                        // back to TryGetCharger.
                        if (d.Model == ResourceStrings.LookupString(50146))
                        {
                            model = d.SerialNumber;
                        }
                        else
                        {
                            model = d.Owner;
                        }

                        // The `as` cast yields null when d is not a Device; the next line then
                        // throws NullReferenceException, which the catch reports.
                        Device c = d as Device;
                        ChargerList.Items.Add(c.Id).SubItems.Add(model);
                        // Every entry row gets its charger's key as second column, so a
                        // transmitter or receiver row leads back to the charger it belongs to.
                        foreach (DeviceBase m2 in c.Entries.Values)
                        {
                            if (m2.Kind == DeviceType.PocketTransmitter)
                            {
                                PocketTransmitterDevice pt = m2 as PocketTransmitterDevice;
                                // Transmitters and handhelds are listed only when Rank is 255,
                                // e.g. a handheld with Rank 3 is left out. Receivers are listed
                                // whatever their fields.
                                if (pt.Rank == 255)
                                {
                                    TransmitterList.Items.Add(pt.Id).SubItems.Add(model);
                                }
                            }
                            else if (m2.Kind == DeviceType.Handheld)
                            {
                                HandheldDevice h = m2 as HandheldDevice;
                                if (h.Rank == 255)
                                {
                                    TransmitterList.Items.Add(h.Id).SubItems.Add(model);
                                }
                            }
                            else if (m2.Kind == DeviceType.PocketReceiver)
                            {
                                PocketReceiverDevice pr = m2 as PocketReceiverDevice;
                                // Each receiver row can later be moved into ReceiverSelection,
                                // where ApplyReceiverSettings matches it by this Id.
                                ReceiverList.Items.Add(pr.Id).SubItems.Add(model);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(50144) + ex.Message, ResourceStrings.LookupString(50049), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Fills the lists when the form loads. RefreshDeviceLists has its own catch and message,
        /// so errors inside it are reported there rather than here.
        /// </summary>
        private void HandleFormLoad(object e, EventArgs m)
        {
            try
            {
                RefreshDeviceLists();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(50059) + ex.Message, ResourceStrings.LookupString(50099), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the shared settings to the single device named in StationNameBox. On success it
        /// updates every PocketTransmitter and Handheld entry under that device in the registry.
        /// </summary>
        private void SaveStationName(object e, EventArgs m)
        {
            string x = "";
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                string addrStr = DeviceRecord.DecrementNumeric(IdBox.Text);
                string netStr = AddressBox.Text;
                string nodeStr = NameBox2.Text;
                string baud = ExtraIdBox.Text;
                if (!InputValidator.IsValidNetString(netStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(50101) + netStr, ResourceStrings.LookupString(49924), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                int addr;
                if (!int.TryParse(addrStr, out addr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(49932) + addrStr, ResourceStrings.LookupString(49924), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!CryptoHelper.IsValidKey(nodeStr))
                {
                    return;
                }
                int rate;
                if (!CryptoHelper.TryParsePort(baud, out rate))
                {
                    return;
                }
                if (!ReceiverOffRadio.Checked && !ReceiverOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(49962), ResourceStrings.LookupString(49924), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ushort enStatus;
                if (ReceiverOnRadio.Checked)
                {
                    enStatus = (ushort)1;
                }
                else
                {
                    enStatus = (ushort)0;
                }

                // The name is checked only after the other fields pass, so a blank name is
                // reported last. x also feeds the catch message.
                x = StationNameBox.Text;
                if (x == "")
                {
                    MessageBox.Show(ResourceStrings.LookupString(49889) + x, ResourceStrings.LookupString(49924), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // ApplyTransmitterSettings does the device write. Its result alone decides whether
                // the registry is updated and the success box shown.
                bool success = ApplyTransmitterSettings(x, addrStr, netStr, nodeStr, baud, enStatus);
                Cursor.Current = Cursors.Default;

                if (success)
                {
                    Device d;
                    if (deviceRegistry.TryGetCharger(x, out d))
                    {
                        // There is no Id or Rank filter, so every transmitter and handheld under
                        // the device gets the same five fields.
                        foreach (DeviceRecord mb in d.Entries.Values)
                        {
                            if (mb.Kind == DeviceType.PocketTransmitter)
                            {
                                PocketTransmitterDevice pt = mb as PocketTransmitterDevice;
                                // As in the other handlers, Convert.ToUInt16 throws
                                // OverflowException for addr outside 0..65535. The exception
                                // reaches the catch after the device write.
                                pt.Ordinals[0] = Convert.ToUInt16(addr);
                                pt.Labels[0] = netStr;
                                pt.Tag = nodeStr;
                                if (baud != "")
                                    pt.Version = Convert.ToUInt16(baud);
                                pt.Checksum = enStatus;
                            }
                            else if (mb.Kind == DeviceType.Handheld)
                            {
                                HandheldDevice h = mb as HandheldDevice;
                                h.Ordinals[0] = Convert.ToUInt16(addr);
                                h.Labels[0] = netStr;
                                h.Tag = nodeStr;
                                if (baud != "")
                                    h.Version = Convert.ToUInt16(baud);
                                h.Checksum = enStatus;
                            }
                        }
                    }
                    // This box is shown even when TryGetCharger finds no entry, since the device
                    // write already succeeded.
                    MessageBox.Show(ResourceStrings.LookupString(49913), ResourceStrings.LookupString(49807), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(49819) + x + ResourceStrings.LookupString(49731) + ex.Message, ResourceStrings.LookupString(49728), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the selection tab's own boxes and radio pair to every charger in
        /// ChargerSelection. The values are stored on the charger record itself (Comment, Index,
        /// Tag2, Flags, Level) rather than on its entries.
        /// </summary>
        private void ApplySelectionSettings(object e, EventArgs m)
        {
            string x = "";
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                if (ChargerSelection.Items.Count == 0)
                {
                    MessageBox.Show(ResourceStrings.LookupString(49738), ResourceStrings.LookupString(49757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                // This path uses Device.DecrementNumber rather than DeviceRecord.DecrementNumeric.
                // Its fourth box goes through TryParsePort before it can become Flags.
                string addrStr = Device.DecrementNumber(SelectionIdBox.Text);
                string netStr = SelectionAddressBox.Text;
                string nodeStr = SelectionNameBox.Text;
                string mgmtAddrStr = SelectionExtraBox.Text;

                if (!InputValidator.IsValidNetString(netStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(49765) + netStr, ResourceStrings.LookupString(49757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                int addr;
                if (!int.TryParse(addrStr, out addr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(49716) + addrStr, ResourceStrings.LookupString(49757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!CryptoHelper.IsValidKey(nodeStr))
                {
                    return;
                }
                int rate;
                if (!CryptoHelper.TryParsePort(mgmtAddrStr, out rate))
                {
                    return;
                }
                if (!SelectionOffRadio.Checked && !SelectionOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(49619), ResourceStrings.LookupString(49757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ushort enStatus;
                if (SelectionOnRadio.Checked)
                {
                    enStatus = (ushort)1;
                }
                else
                {
                    enStatus = (ushort)0;
                }

                bool success = true;
                // The loop stops at the first write that returns false, so chargers after it are
                // not written. A row without a second column sets success to false and warns, but
                // the loop continues.
                for (int i = 0; i < ChargerSelection.Items.Count; i++)
                {
                    if (ChargerSelection.Items[i].SubItems.Count > 1)
                    {
                        x = ChargerSelection.Items[i].SubItems[1].Text;
                        // Calls the six-argument ApplyChargerSettings overload, which returns
                        // whether the write succeeded. The registry update below runs only after
                        // it returns true.
                        success = ApplyChargerSettings(x, addrStr, netStr, nodeStr, mgmtAddrStr, enStatus);
                        if (!success) break;

                        Device d;
                        // Here the values go onto the charger record, not onto its PocketReceiver
                        // entries as in the handler above.
                        if (deviceRegistry.TryGetCharger(x, out d))
                        {
                            d.Comment = netStr;
                            d.Index = Convert.ToUInt16(addr);
                            d.Tag2 = nodeStr;
                            // An empty fourth box leaves Flags unchanged, since Convert.ToUInt16
                            // throws FormatException on "".
                            if (mgmtAddrStr != "")
                                d.Flags = Convert.ToUInt16(mgmtAddrStr);
                            d.Level = enStatus;
                        }
                    }
                    else
                    {
                        success = false;
                        MessageBox.Show(ResourceStrings.LookupString(49546) + ChargerSelection.Items[i].Text, ResourceStrings.LookupString(49757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                if (success)
                {
                    MessageBox.Show(ResourceStrings.LookupString(49565), ResourceStrings.LookupString(49472), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(49483) + x + ResourceStrings.LookupString(49521) + ex.Message, ResourceStrings.LookupString(49526), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the channel tab's boxes to the one device named by deviceNameLabel. On success it
        /// stores the values on that charger record and calls UpdateRFStatus.
        /// </summary>
        private void SaveChannelSettings(object e, EventArgs m)
        {
            string x = "";
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                // An empty Id box is rejected with its own message before DecrementNumber sees it.
                if (ChannelIdBox.Text == "")
                {
                    MessageBox.Show(ResourceStrings.LookupString(49528), ResourceStrings.LookupString(49423), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                string addrStr = Device.DecrementNumber(ChannelIdBox.Text);
                string netStr = ChannelAddressBox.Text;
                string nodeStr = ChannelNameBox.Text;
                string mgmtAddrStr = ChannelExtraBox.Text;

                if (!InputValidator.IsValidNetString(netStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(49431) + netStr, ResourceStrings.LookupString(49423), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                int addr;
                if (!int.TryParse(addrStr, out addr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(49382) + addrStr, ResourceStrings.LookupString(49423), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!ChannelOffRadio.Checked && !ChannelOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(49405), ResourceStrings.LookupString(49423), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ushort enStatus;
                if (ChannelOnRadio.Checked)
                {
                    enStatus = (ushort)1;
                }
                else
                {
                    enStatus = (ushort)0;
                }

                // The key is deviceNameLabel text as it stands. SaveSelectedUnit and
                // ApplyBoundName strip a resource string from the same label first.
                x = deviceNameLabel.Text;

                // Calls the same six-argument overload used by ApplySelectionSettings, for this
                // single device.
                if (ApplyChargerSettings(x, addrStr, netStr, nodeStr, mgmtAddrStr, enStatus))
                {
                    Device d;
                    if (deviceRegistry.TryGetCharger(x, out d))
                    {
                        d.Comment = netStr;
                        d.Index = Convert.ToUInt16(addr);
                        d.Tag2 = nodeStr;
                        if (mgmtAddrStr != "")
                            d.Flags = Convert.ToUInt16(mgmtAddrStr);
                        d.Level = enStatus;
                    }
                    // UpdateRFStatus runs only after a successful write, and after the registry
                    // fields are set.
                    UpdateRFStatus();

                    MessageBox.Show(ResourceStrings.LookupString(49332), ResourceStrings.LookupString(49240), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(49251) + x + ResourceStrings.LookupString(49165) + ex.Message, ResourceStrings.LookupString(49170), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes only the channel address box text, through SetChargerName, to the device named by
        /// deviceNameLabel. On success it stores that text as the record's Comment.
        /// </summary>
        private void RenameChannel(object e, EventArgs m)
        {
            string x = "";
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                string mgmtAddrStr = ChannelAddressBox.Text;
                // This is the only check here. The other channel boxes are neither read nor
                // written by this handler.
                if (!InputValidator.IsValidNetString(mgmtAddrStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(49172) + mgmtAddrStr, ResourceStrings.LookupString(51179), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                x = deviceNameLabel.Text;

                if (SetChargerName(x, mgmtAddrStr))
                {
                    Device d;
                    if (deviceRegistry.TryGetCharger(x, out d))
                    {
                        d.Comment = mgmtAddrStr;
                    }
                    // As in SaveChannelSettings, the status refresh runs only after a successful
                    // write.
                    UpdateRFStatus();

                    MessageBox.Show(ResourceStrings.LookupString(51187), ResourceStrings.LookupString(51091), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(51094) + x + ResourceStrings.LookupString(51021) + ex.Message, ResourceStrings.LookupString(51026), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the unit tab's boxes to one transmitter. The transmitter is found by the device
        /// label with a resource string removed and by the numeric id in UnitIdLabel. On success it
        /// updates that entry and copies address and id text into any attached receiver,
        /// transmitter or handheld tab.
        /// </summary>
        private void SaveSelectedUnit(object e, EventArgs m)
        {
            string x = "";
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                string addrStr = DeviceRecord.DecrementNumeric(groupIdBox.Text);
                string netStr = channelNameBox.Text;
                string nodeStr = UnitNameBox.Text;
                string mgmtAddrStr = UnitExtraBox.Text;

                if (!InputValidator.IsValidNetString(netStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(51028) + netStr, ResourceStrings.LookupString(50987), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                int addr;
                if (!int.TryParse(addrStr, out addr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(50995) + addrStr, ResourceStrings.LookupString(50987), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!UnitOffRadio.Checked && !UnitOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(50890), ResourceStrings.LookupString(50987), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ushort enStatus;
                if (UnitOnRadio.Checked)
                {
                    enStatus = (ushort)1;
                }
                else
                {
                    enStatus = (ushort)0;
                }

                // Replace removes every occurrence of the looked-up string from the label text
                // before the text is used as the key.
                x = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(50817), "");

                string selectedTransmitter = UnitIdLabel.Text;
                ushort transmitterID;
                // UnitIdLabel must parse as a ushort in 0..65535. Otherwise nothing is written and
                // the warning shows the text, e.g. "12a" or "70000".
                if (ushort.TryParse(selectedTransmitter, out transmitterID))
                {
                    // The transmitter id goes to the write as a number. Address, name and extra
                    // values go as the strings read above.
                    if (ApplyChannelSettings(x, transmitterID, addrStr, netStr, nodeStr, mgmtAddrStr, enStatus))
                    {
                        DeviceRecord d;
                        // TryGetChannel finds the entry by key and id. The Level check below must
                        // still equal transmitterID before any field changes.
                        if (deviceRegistry.TryGetChannel(x, transmitterID, out d))
                        {
                            if (d.Kind == DeviceType.PocketTransmitter)
                            {
                                PocketTransmitterDevice pt = d as PocketTransmitterDevice;
                                if (pt.Level == transmitterID)
                                {
                                    // Convert.ToUInt16 on the string throws OverflowException
                                    // outside 0..65535, e.g. for "-1". The exception reaches the
                                    // catch after the device write.
                                    pt.Ordinals[0] = Convert.ToUInt16(addrStr);
                                    pt.Labels[0] = netStr;
                                    pt.Tag = nodeStr;
                                    // An empty extra box leaves Version unchanged, because
                                    // Convert.ToUInt16 would throw FormatException on "".
                                    if (mgmtAddrStr != "")
                                        pt.Version = Convert.ToUInt16(mgmtAddrStr);
                                    pt.Checksum = enStatus;
                                }
                            }
                            else if (d.Kind == DeviceType.Handheld)
                            {
                                HandheldDevice h = d as HandheldDevice;
                                if (h.Level == transmitterID)
                                {
                                    h.Ordinals[0] = Convert.ToUInt16(addrStr);
                                    h.Labels[0] = netStr;
                                    h.Tag = nodeStr;
                                    if (mgmtAddrStr != "")
                                        h.Version = Convert.ToUInt16(mgmtAddrStr);
                                    h.Checksum = enStatus;
                                }
                            }

                            // TabPage.Parent is null when the page is not in a TabControl. Only
                            // attached tabs get the new address and the id text from groupIdBox,
                            // taken before DecrementNumeric.
                            if (ReceiverTab.Parent != null)
                            {
                                ReceiverAddressBox.Text = netStr;
                                ReceiverIdBox.Text = groupIdBox.Text;
                            }
                            if (TransmitterTab.Parent != null)
                            {
                                TransmitterAddressBox.Text = netStr;
                                TransmitterIdBox.Text = groupIdBox.Text;
                            }
                            if (HandheldTab.Parent != null)
                            {
                                HandheldAddressBox.Text = netStr;
                                HandheldIdBox.Text = groupIdBox.Text;
                            }
                            // Only transmitter-type entries refresh the transmitter list. A
                            // receiver entry found here updates the tab boxes only.
                            if ((d is PocketTransmitterDevice) || (d is HandheldDevice))
                            {
                                RefreshTransmitterList();
                            }
                        }
                        // Shown whenever the write succeeded, even if the registry lookup found
                        // nothing.
                        MessageBox.Show(ResourceStrings.LookupString(50820), ResourceStrings.LookupString(50841), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(50853) + selectedTransmitter, ResourceStrings.LookupString(50987), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(50764) + x + ResourceStrings.LookupString(50691) + ex.Message, ResourceStrings.LookupString(50688), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes only the channel name box text to one channel entry, found the same way as in
        /// SaveSelectedUnit, and mirrors that text into the address boxes of attached tabs.
        /// </summary>
        private void ApplyBoundName(object e, EventArgs m)
        {
            try
            {
                if (lockButton.Checked)
                {
                    return;
                }
                string x = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(50698), "");
                string id = UnitIdLabel.Text;
                ushort temp;
                // The id is parsed here but only acted on after the text validation. A bad name is
                // therefore reported before a bad id.
                bool isNumeric = ushort.TryParse(id, out temp);

                string ipStr = channelNameBox.Text;
                // PadRight(5) adds trailing spaces up to five characters, e.g. "AB" becomes "AB
                // " while "ABCDEF" stays as is. Both validation and the write see the padded text.
                ipStr = ipStr.PadRight(5);
                if (!InputValidator.IsValidNetString(ipStr))
                {
                    MessageBox.Show(ResourceStrings.LookupString(50701) + ipStr, ResourceStrings.LookupString(50652), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (isNumeric)
                {
                    // Application.UseWaitCursor affects all open forms during the write. It and
                    // Cursor.Current are reset right after the call, and again in the catch if the
                    // write throws.
                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;
                    bool success = WriteChannelValue(x, temp, ipStr);
                    Application.UseWaitCursor = false;
                    Cursor.Current = Cursors.Default;
                    if (success)
                    {
                        DeviceRecord d;
                        if (deviceRegistry.TryGetChannel(x, temp, out d))
                        {
                            // Labels[0] changes only when Level equals the parsed id. The tab
                            // boxes below are updated whenever the entry is found.
                            if (d.Level == temp)
                            {
                                d.Labels[0] = ipStr;
                            }
                            if (ReceiverTab.Parent != null)
                            {
                                ReceiverAddressBox.Text = ipStr;
                            }
                            if (TransmitterTab.Parent != null)
                            {
                                TransmitterAddressBox.Text = ipStr;
                            }
                            if (HandheldTab.Parent != null)
                            {
                                HandheldAddressBox.Text = ipStr;
                            }
                            // As in SaveSelectedUnit, only transmitter-type entries trigger a
                            // transmitter list refresh.
                            if ((d is PocketTransmitterDevice) || (d is HandheldDevice))
                            {
                                RefreshTransmitterList();
                            }
                        }
                        MessageBox.Show(ResourceStrings.LookupString(50660), ResourceStrings.LookupString(50570), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(50573) + id, ResourceStrings.LookupString(50652), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // Clears the application-wide wait cursor here as well, so an exception from the
                // write does not leave every form showing busy.
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(50612) + ex.Message, ResourceStrings.LookupString(50543), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
