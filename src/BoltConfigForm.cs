/*
 * Windows Forms handlers that move device settings between the form's controls, a cached device
 * registry and the devices themselves. LoadSelectedDeviceSettings copies the cached Header values
 * of the row selected in TertiaryColumnList into check boxes and radio groups. ApplySettings and
 * VerifyDeviceSettings send those controls to every checked row, using the address in the row's
 * fourth column. They update the deviceRegistry cache only after a write succeeds, and
 * VerifyDeviceSettings also reads the values back and compares them. Each Refresh method clears
 * one list view and rebuilds it from deviceRegistry. Every handler first tests lockButton: when it
 * is down, the method hands off to a Populate or OnPresetListSelected method or returns without
 * changing anything.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using BoltConfig.Devices;


namespace BoltConfig
{
    /// <summary>
    /// Bolt GUI config tool
    /// </summary> 
    public partial class BoltConfigForm : Form
    {
        #region UserDefinedFunctions
        /// <summary>
        /// Loads the settings of the selected device into the check boxes and radio buttons
        /// </summary>
        /// <param name="e"></param>
        /// <param name="m"></param>
        private void LoadSelectedDeviceSettings(object e, EventArgs m)
        {
            // Stays empty when the selected row has four or fewer columns, and the empty-string
            // check below turns that into a warning.
            string t = "";                               //Network address
            try
            {
                // With the lock button down, loading is handed to OnPresetListSelected and nothing
                // below runs, so the controls are not overwritten from the cache.
                if (lockButton.Checked) { OnPresetListSelected(this, null); return; }

                // With nothing selected the method returns without a message; with several rows
                // selected only the first one is used.
                if (TertiaryColumnList.SelectedItems.Count == 0) { return; }

                ListViewItem item = TertiaryColumnList.SelectedItems[0];
                // SubItems[3] is the fourth column, and its text is the key passed to
                // deviceRegistry below; a shorter row leaves t empty.
                if (item.SubItems.Count > 3) { t = item.SubItems[3].Text; }
                if (t == "")
                {
                    // Warns that no address is present and then puts focus back on the list so
                    // another row can be picked.
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(2046), ResourceStrings.LookupString(1936), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    TertiaryColumnList.Select();
                    return;
                }

                //Get device
                if (!deviceRegistry.TryGetDevice(t, out ExtendedDevice d))
                {
                    // The registry has no entry for this address; the warning places the address
                    // between two resource strings, and the method stops.
                    MessageBox.Show(ResourceStrings.LookupString(1944) + t + ResourceStrings.LookupString(1948), ResourceStrings.LookupString(1936), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    TertiaryColumnList.Select();
                    return;
                }
                // The registry returns ExtendedDevice, and only a Device carries the Header fields
                // read below, so any other type stops here with its own warning.
                if (!(d is Device))
                {
                    MessageBox.Show(ResourceStrings.LookupString(1944) + t + ResourceStrings.LookupString(1977), ResourceStrings.LookupString(1936), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    TertiaryColumnList.Select();
                    return;
                }
                // This cast cannot fail because the type test above has already returned for
                // anything that is not a Device.
                Device cgr = (Device)d;

                //Set the check boxes
                if (cgr.Header.Mode == 2) { authAdminCheckBox.Checked = true; } else { authAdminCheckBox.Checked = false; }
                // Each header field counts as on only when it equals 2, so 0, 1 or any other value
                // clears the box; for example, Id 2 checks authNotifyCheckBox and Id 1 clears it.
                // ApplySettings reads each box back into the same field.
                if (cgr.Header.Id == 2) { authNotifyCheckBox.Checked = true; } else { authNotifyCheckBox.Checked = false; }
                if (cgr.Header.Count == 2) { authWriteCheckBox.Checked = true; } else { authWriteCheckBox.Checked = false; }
                if (cgr.Header.Flags == 2) { authReadCheckBox.Checked = true; } else { authReadCheckBox.Checked = false; }
                if (cgr.Header.Spare == 2) { authTrapCheckBox.Checked = true; } else { authTrapCheckBox.Checked = false; }
                // Checksum is paired with the security box, and ApplySettings writes that box back
                // to Checksum through pbValue.
                if (cgr.Header.Checksum == 2) { authSecurityCheckBox.Checked = true; } else { authSecurityCheckBox.Checked = false; }
                if (cgr.Header.Reserved == 2) { authEngineCheckBox.Checked = true; } else { authEngineCheckBox.Checked = false; }
                if (cgr.Header.Pad == 2) { authPrivacyCheckBox.Checked = true; } else { authPrivacyCheckBox.Checked = false; }
                // Status is paired with the log box and comes back through epValue. Status 3
                // selects a radio button below but leaves this box clear.
                if (cgr.Header.Status == 2) { authLogCheckBox.Checked = true; } else { authLogCheckBox.Checked = false; }

                //Set the radio buttons
                if (cgr.Header.Mode == 2) { readWriteRadioButton.Checked = true; }
                else if (cgr.Header.Mode == 1) { noAccessRadioButton.Checked = true; }
                else if (cgr.Header.Mode == 0) { readOnlyRadioButton.Checked = true; }

                // Like Mode above, each field checks one radio button in its group. A value
                // outside the listed cases changes nothing, so the group keeps the choice left
                // from an earlier device.
                if (cgr.Header.Id == 2) { channelRadio14.Checked = true; }
                else if (cgr.Header.Id == 1) { channelRadio15.Checked = true; }
                else if (cgr.Header.Id == 0) { boolRadioButton.Checked = true; }

                if (cgr.Header.Count == 2) { channelRadio11.Checked = true; }
                else if (cgr.Header.Count == 1) { channelRadio12.Checked = true; }
                else if (cgr.Header.Count == 0) { channelRadio10.Checked = true; }

                if (cgr.Header.Flags == 2) { channelRadio8.Checked = true; }
                else if (cgr.Header.Flags == 1) { channelRadio9.Checked = true; }
                else if (cgr.Header.Flags == 0) { channelRadio7.Checked = true; }

                if (cgr.Header.Spare == 2) { channelRadio5.Checked = true; }
                else if (cgr.Header.Spare == 1) { channelRadio6.Checked = true; }
                else if (cgr.Header.Spare == 0) { channelRadio4.Checked = true; }

                if (cgr.Header.Checksum == 2) { channelRadio2.Checked = true; }
                else if (cgr.Header.Checksum == 1) { channelRadio3.Checked = true; }
                else if (cgr.Header.Checksum == 0) { channelRadio1.Checked = true; }

                // Reserved has four levels, 0 to 3, where the groups above have three.
                // VerifyDeviceSettings maps these same buttons back to sa.
                if (cgr.Header.Reserved == 3) { lockRadioButton.Checked = true; }
                else if (cgr.Header.Reserved == 2) { setting7Level2RadioButton.Checked = true; }
                else if (cgr.Header.Reserved == 1) { errorRadioButton.Checked = true; }
                else if (cgr.Header.Reserved == 0) { infoRadioButton.Checked = true; }

                // Pad also has four levels, with 3 tested last. The values exclude one another, so
                // the order of the tests does not change the result.
                if (cgr.Header.Pad == 2) { setting8Level2RadioButton.Checked = true; }
                else if (cgr.Header.Pad == 1) { debugRadioButton.Checked = true; }
                else if (cgr.Header.Pad == 0) { notifyRadioButton.Checked = true; }
                else if (cgr.Header.Pad == 3) { setting8Level3RadioButton.Checked = true; }

                // Status has four levels. VerifyDeviceSettings reads these buttons back into ep
                // and writes that value to Status.
                if (cgr.Header.Status == 3) { objectIdRadioButton.Checked = true; }
                else if (cgr.Header.Status == 2) { fatalRadioButton.Checked = true; }
                else if (cgr.Header.Status == 1) { setting9Level1RadioButton.Checked = true; }
                else if (cgr.Header.Status == 0) { criticalRadioButton.Checked = true; }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or from a control update is reported with its
                // message and is not rethrown.
                MessageBox.Show(ResourceStrings.LookupString(1869) + ex.Message, ResourceStrings.LookupString(1809), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Applies the checked settings to all checked devices
        /// </summary>
        /// <param name="e"></param>
        /// <param name="m"></param>
        private void ApplySettings(object e, EventArgs m)
        {
            // Declared outside the try so that the catch message can name the device being
            // processed when the failure happened. It is still empty if the failure comes before
            // the first device.
            string t = "";                               //Network address
            try
            {
                // A locked form makes this handler return silently, without the warning that is
                // shown when no devices are checked.
                if (lockButton.Checked) { return; }
                bool net = false;               //Is at least one device checked

                // The scan stops at the first checked item because it only tests whether at least
                // one is checked.
                for (int index = 0; index < TertiaryColumnList.Items.Count; index++)
                {
                    if (TertiaryColumnList.Items[index].Checked) { net = true; break; }
                }
                // net is false whenever the list is empty, so both conditions lead to the same
                // warning and to no write.
                if (TertiaryColumnList.Items.Count == 0 || !net)
                {
                    MessageBox.Show(ResourceStrings.LookupString(1819), ResourceStrings.LookupString(1838), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The wait cursor is reset both after the loop and in the catch block.
                Cursor.Current = Cursors.WaitCursor;

                int cxValue;
                // Each box becomes a 0/1 flag. The cached header later stores flag+1, so a checked
                // box becomes 2, which matches the "== 2" test in LoadSelectedDeviceSettings.
                if (authAdminCheckBox.Checked) { cxValue = 1; } else { cxValue = 0; }
                int mbValue;
                if (authNotifyCheckBox.Checked) { mbValue = 1; } else { mbValue = 0; }
                int dbValue;
                if (authWriteCheckBox.Checked) { dbValue = 1; } else { dbValue = 0; }
                int irValue;
                if (authReadCheckBox.Checked) { irValue = 1; } else { irValue = 0; }
                int uvValue;
                if (authTrapCheckBox.Checked) { uvValue = 1; } else { uvValue = 0; }
                int epValue;
                if (authLogCheckBox.Checked) { epValue = 1; } else { epValue = 0; }
                int pbValue;
                if (authSecurityCheckBox.Checked) { pbValue = 1; } else { pbValue = 0; }
                int saValue;
                if (authEngineCheckBox.Checked) { saValue = 1; } else { saValue = 0; }
                int abValue;
                if (authPrivacyCheckBox.Checked) { abValue = 1; } else { abValue = 0; }

                // Combined by AND across devices, so one failed write turns the final summary into
                // a warning while the loop still goes on to the remaining devices.
                bool snmpSuccess = true;               //Did all updates complete

                //Loop through device list
                for (int index = 0; index < TertiaryColumnList.Items.Count; index++)
                {
                    // Checked rows with four or fewer columns are skipped without any message.
                    if (TertiaryColumnList.Items[index].Checked && TertiaryColumnList.Items[index].SubItems.Count > 3)
                    {
                        t = TertiaryColumnList.Items[index].SubItems[3].Text;
                        // A blocking message box per device appears before its write, so the user
                        // must dismiss one for each checked row.
                        MessageBox.Show(ResourceStrings.LookupString(1846) + t);

                        // The sender's Name chooses the path. applySingleButton writes through
                        // SetIncrementedParameters and updates the Header; any other button
                        // updates every channel entry. A sender that is not a Button makes the
                        // cast null, and the exception lands in the catch.
                        if ((e as Button).Name == applySingleButton.Name)
                        {
                            // The arguments go in the order cx, mb, db, ir, uv, ep, sa, ab, pb,
                            // which differs from the order of the locals above, so the callee's
                            // parameter order must be matched when editing.
                            bool written = SetIncrementedParameters(t, cxValue, mbValue, dbValue, irValue, uvValue, epValue, saValue, abValue, pbValue);
                            // The write has already happened, so the order of the AND only affects
                            // the running result and does not skip any call.
                            snmpSuccess = written && snmpSuccess;
                            //Update cached settings, only if the updates succeeded
                            if (written && deviceRegistry.TryGetCharger(t, out Device d))
                            {
                                // Stores flag+1. For example, a checked admin box gives cxValue 1
                                // and Mode 2, and an unchecked one gives Mode 1. The cache is
                                // touched only when the write succeeded and TryGetCharger found
                                // the device.
                                d.Header.Mode = (short)(cxValue + 1);
                                d.Header.Id = (short)(mbValue + 1);
                                d.Header.Flags = (short)(irValue + 1);
                                d.Header.Checksum = (short)(pbValue + 1);
                                d.Header.Status = (short)(epValue + 1);
                                d.Header.Spare = (short)(uvValue + 1);
                                d.Header.Count = (short)(dbValue + 1);
                                d.Header.Reserved = (short)(saValue + 1);
                                d.Header.Pad = (short)(abValue + 1);
                            }
                        }
                        else
                        {
                            // This path writes the same nine flags with SetAllChannelsParameters,
                            // in the same argument order as the single path.
                            bool written = SetAllChannelsParameters(t, cxValue, mbValue, dbValue, irValue, uvValue, epValue, saValue, abValue, pbValue);
                            snmpSuccess = written && snmpSuccess;
                            //Update cached settings, only if the updates succeeded
                            if (written && deviceRegistry.TryGetCharger(t, out Device d))
                            {
                                // Every record in Entries gets the raw 0/1 flag, not flag+1 as the
                                // Header does. For example, a checked admin box sets Floor to 1.
                                foreach (DeviceRecord nD in d.Entries.Values)
                                {
                                    nD.Floor = (ushort)cxValue;
                                    nD.Bound = (ushort)mbValue;
                                    nD.Tolerance = (ushort)irValue;
                                    nD.Ceiling = (ushort)pbValue;
                                    nD.Pivot = (ushort)epValue;
                                    nD.Window = (ushort)uvValue;
                                    nD.Margin = (ushort)dbValue;
                                    nD.Bias = (ushort)saValue;
                                    nD.Ratio = (ushort)abValue;
                                }
                            }
                        }
                    }
                }

                // The cursor is restored before the summary box so it does not stay busy while the
                // message is open.
                Cursor.Current = Cursors.Default;

                // One summary covers all devices: information if every write succeeded, otherwise
                // a warning.
                if (snmpSuccess) { MessageBox.Show(ResourceStrings.LookupString(1743), ResourceStrings.LookupString(1769), MessageBoxButtons.OK, MessageBoxIcon.Information); }
                else { MessageBox.Show(ResourceStrings.LookupString(1772), ResourceStrings.LookupString(1769), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
            catch (Exception ex)
            {
                // An exception ends the loop at the failing device, so any checked devices after
                // it are not processed.
                Cursor.Current = Cursors.Default;
                // t names the last device reached, or is empty if the failure came before the
                // loop.
                MessageBox.Show(ResourceStrings.LookupString(1698) + t + ResourceStrings.LookupString(1622) + ex.Message, ResourceStrings.LookupString(1627), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Applies the selected levels to all checked devices and verifies them
        /// </summary>
        private void VerifyDeviceSettings(object e, EventArgs m)
        {
            // Holds the current device's address so the catch message can name it.
            string t = "";                               //Network address
            // Every level starts at 0, so a radio group with no button checked sends 0.
            short cx = 0, mb = 0, ir = 0, uv = 0, ab = 0, ep = 0, db = 0, sa = 0, pb = 0;                                    //Lockout values
            try
            {
                // A locked form returns silently here, as in ApplySettings.
                if (lockButton.Checked) { return; }
                bool net = false;             //Is at least one device checked
                // This presence test for a checked row stops at the first hit.
                for (int index = 0; index < TertiaryColumnList.Items.Count; index++)
                {
                    if (TertiaryColumnList.Items[index].Checked) { net = true; break; }
                }
                // An empty list and a list with nothing checked both give the same warning.
                if (TertiaryColumnList.Items.Count == 0 || !net)
                {
                    // Unlike ApplySettings, this warning uses its own resource strings for text
                    // and caption.
                    MessageBox.Show(ResourceStrings.LookupString(1629), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Sets both the application-wide wait cursor and the current cursor; both are
                // reset on the normal and exception exits.
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;

                //Get updated values
                if (readWriteRadioButton.Checked) { cx = 2; }
                else if (noAccessRadioButton.Checked) { cx = 1; }
                else if (readOnlyRadioButton.Checked) { cx = 0; }
                // Each three-button group gives 0, 1 or 2, in the same pairing that
                // LoadSelectedDeviceSettings uses to select the buttons.
                if (channelRadio14.Checked) { mb = 2; }
                else if (channelRadio15.Checked) { mb = 1; }
                else if (boolRadioButton.Checked) { mb = 0; }
                if (channelRadio11.Checked) { db = 2; }
                else if (channelRadio12.Checked) { db = 1; }
                else if (channelRadio10.Checked) { db = 0; }
                if (channelRadio8.Checked) { ir = 2; }
                else if (channelRadio9.Checked) { ir = 1; }
                else if (channelRadio7.Checked) { ir = 0; }
                if (channelRadio5.Checked) { uv = 2; }
                else if (channelRadio6.Checked) { uv = 1; }
                else if (channelRadio4.Checked) { uv = 0; }
                // The four-button group sends 0 to 3 as ep. Later ep is compared against the
                // read-back value and stored in Header.Status.
                if (objectIdRadioButton.Checked) { ep = 3; }
                else if (fatalRadioButton.Checked) { ep = 2; }
                else if (setting9Level1RadioButton.Checked) { ep = 1; }
                else if (criticalRadioButton.Checked) { ep = 0; }
                // pb becomes Header.Checksum in the cache update below.
                if (channelRadio2.Checked) { pb = 2; }
                else if (channelRadio3.Checked) { pb = 1; }
                else if (channelRadio1.Checked) { pb = 0; }
                // sa takes 0 to 3 and later becomes Header.Reserved.
                if (lockRadioButton.Checked) { sa = 3; }
                else if (setting7Level2RadioButton.Checked) { sa = 2; }
                else if (errorRadioButton.Checked) { sa = 1; }
                else if (infoRadioButton.Checked) { sa = 0; }
                // ab takes 0 to 3, with 3 tested last; it later becomes Header.Pad.
                if (setting8Level2RadioButton.Checked) { ab = 2; }
                else if (debugRadioButton.Checked) { ab = 1; }
                else if (notifyRadioButton.Checked) { ab = 0; }
                else if (setting8Level3RadioButton.Checked) { ab = 3; }

                // snmpSuccess is overwritten for each device, while allSuccess only goes from true
                // to false and drives the final summary.
                bool snmpSuccess = true;               //Did the updates complete
                bool allSuccess = true;                //Did all devices complete

                //Loop through device list
                for (int index = 0; index < TertiaryColumnList.Items.Count; index++)
                {
                    // Rows with four or fewer columns are skipped even when checked.
                    if (TertiaryColumnList.Items[index].Checked && TertiaryColumnList.Items[index].SubItems.Count > 3)
                    {
                        t = TertiaryColumnList.Items[index].SubItems[3].Text;
                        // A blocking message per device appears before its write.
                        MessageBox.Show(ResourceStrings.LookupString(1656) + t);
                        // The arguments go in the order cx, mb, db, ir, uv, ep, sa, ab, pb and
                        // must match SetDeviceLimits' parameters.
                        snmpSuccess = SetDeviceLimits(t, cx, mb, db, ir, uv, ep, sa, ab, pb);
                        //Verify values
                        if (snmpSuccess)
                        {
                            // Reads the nine settings back into o-prefixed locals. If this read
                            // fails, no comparison is made and the cache is left unchanged.
                            snmpSuccess = SNMPGetGeneralSettingsCharger(t, out short ocx, out short omb, out short odb, out short oir, out short ouv, out short oep, out short osa, out short oab, out short opb);
                            if (snmpSuccess)
                            {
                                // All nine values are compared, so one device can raise several
                                // warnings. Each one shows the address, the read-back value and
                                // the requested value.
                                if (cx != ocx)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1576) + ocx.ToString() + ResourceStrings.LookupString(1476) + cx.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // mb is compared with the read-back omb in the same way.
                                if (mb != omb)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1494) + omb.ToString() + ResourceStrings.LookupString(1476) + mb.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // db is compared with the read-back odb.
                                if (db != odb)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1516) + odb.ToString() + ResourceStrings.LookupString(1476) + db.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // ir is compared with the read-back oir.
                                if (ir != oir)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1419) + oir.ToString() + ResourceStrings.LookupString(1476) + ir.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // uv is compared with the read-back ouv.
                                if (uv != ouv)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1440) + ouv.ToString() + ResourceStrings.LookupString(1476) + uv.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // ep is compared with the read-back oep.
                                if (ep != oep)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1464) + oep.ToString() + ResourceStrings.LookupString(1476) + ep.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // sa is compared with the read-back osa.
                                if (sa != osa)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1375) + osa.ToString() + ResourceStrings.LookupString(1476) + sa.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // ab is compared with the read-back oab.
                                if (ab != oab)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1405) + oab.ToString() + ResourceStrings.LookupString(1476) + ab.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // pb is compared with the read-back opb.
                                if (pb != opb)
                                {
                                    MessageBox.Show(ResourceStrings.LookupString(1553) + t + ResourceStrings.LookupString(1319) + opb.ToString() + ResourceStrings.LookupString(1476) + pb.ToString(), ResourceStrings.LookupString(1648), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    snmpSuccess = false;
                                }
                                // Runs whenever the read-back succeeded, even after a mismatch
                                // above. The cache therefore ends up holding the requested values,
                                // not the ones read back.
                                foreach (ExtendedDevice d in deviceRegistry.Values)
                                {
                                    bool match = false;
                                    // Only charger entries are matched. Each is compared against
                                    // the address using the same Model rule as the Refresh
                                    // methods, and because the scan covers the whole registry,
                                    // every match is updated.
                                    if (d.Kind == DeviceType.Charger)
                                    {
                                        if (d.Model == ResourceStrings.LookupString(1219))
                                        {
                                            if (d.SerialNumber == t) { match = true; }
                                        }
                                        else
                                        {
                                            if (d.Owner == t) { match = true; }
                                        }
                                        if (match)
                                        {
                                            // The "as" cast gives null for a charger entry that is
                                            // not a Device, and the next line then throws into the
                                            // catch.
                                            Device cgr = d as Device;
                                            // Here the Header receives the raw 0 to 3 levels,
                                            // whereas ApplySettings stores flag+1.
                                            cgr.Header.Mode = cx;
                                            cgr.Header.Id = mb;
                                            cgr.Header.Flags = ir;
                                            cgr.Header.Checksum = pb;
                                            cgr.Header.Status = ep;
                                            cgr.Header.Spare = uv;
                                            cgr.Header.Count = db;
                                            cgr.Header.Reserved = sa;
                                            cgr.Header.Pad = ab;
                                        }
                                    }
                                }
                            }
                        }
                        // Any write, read or compare failure marks the whole run, but the loop
                        // still continues to the next device.
                        if (!snmpSuccess) { allSuccess = false; }
                    }
                }

                // Both cursors are reset before the summary box appears.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;

                // Shows information only when every checked device passed all three stages: write,
                // read-back and compare.
                if (allSuccess) { MessageBox.Show(ResourceStrings.LookupString(1217), ResourceStrings.LookupString(1189), MessageBoxButtons.OK, MessageBoxIcon.Information); }
                else { MessageBox.Show(ResourceStrings.LookupString(1192), ResourceStrings.LookupString(1189), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
            catch (Exception ex)
            {
                // Both cursors are reset on failure; the loop has stopped at device t.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                // The message names the last device reached and includes the exception text.
                MessageBox.Show(ResourceStrings.LookupString(1118) + t + ResourceStrings.LookupString(1048) + ex.Message, ResourceStrings.LookupString(1053), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Updates the pocket transmitter/handheld listview
        /// </summary>
        private void RefreshTransmitterList()
        {
            // Errors are reported in a message box and are not rethrown.
            try
            {
                // When locked, the list is left as it is and PopulateMicrophoneItems is called
                // instead; otherwise the list is cleared and rebuilt in full.
                if (lockButton.Checked) { PopulateMicrophoneItems(this, null); return; }
                else { SelectedDeviceList.Items.Clear(); }

                foreach (ExtendedDevice d in deviceRegistry.Values)
                {
                    // Only charger entries are visited; transmitters and handhelds are reached
                    // through each charger's Entries.
                    if (d.Kind != DeviceType.Charger) { continue; }
                    string ip;
                    // The address shown is SerialNumber when Model equals this resource string and
                    // Owner otherwise, and it goes into the fourth column (index 3).
                    if (d.Model == ResourceStrings.LookupString(2927)) { ip = d.SerialNumber; } else { ip = d.Owner; }
                    Device cgr = (Device)d;
                    // Entries of any kind other than the two handled below are ignored.
                    foreach (DeviceBase entry in cgr.Entries.Values)
                    {
                        if (entry.Kind == DeviceType.PocketTransmitter)
                        {
                            PocketTransmitterDevice pt = (PocketTransmitterDevice)entry;
                            // Only entries whose Rank is exactly 255 are listed.
                            if (pt.Rank == 255)
                            {
                                // Columns in order: entry Label, entry Id, charger Id, address,
                                // charger Title, entry Level.
                                ListViewItem li = SelectedDeviceList.Items.Add(pt.Label);
                                li.SubItems.Add(pt.Id);
                                li.SubItems.Add(cgr.Id);
                                li.SubItems.Add(ip);
                                li.SubItems.Add(cgr.Title);
                                li.SubItems.Add(pt.Level.ToString());
                            }
                        }
                        else if (entry.Kind == DeviceType.Handheld)
                        {
                            // Handhelds get the same six-column layout, with the same Rank 255
                            // filter.
                            HandheldDevice hh = (HandheldDevice)entry;
                            if (hh.Rank == 255)
                            {
                                ListViewItem li = SelectedDeviceList.Items.Add(hh.Label);
                                li.SubItems.Add(hh.Id);
                                li.SubItems.Add(cgr.Id);
                                li.SubItems.Add(ip);
                                li.SubItems.Add(cgr.Title);
                                li.SubItems.Add(hh.Level.ToString());
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // The error message includes the exception text, and the list may be left partly
                // filled.
                MessageBox.Show(ResourceStrings.LookupString(2925) + ex.Message, ResourceStrings.LookupString(2826), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Updates the charger listview
        /// </summary>
        private void RefreshChargerList()
        {
            try
            {
                // When locked, PopulateMultichannelItems is called instead and ItemList is left
                // untouched.
                if (lockButton.Checked) { PopulateMultichannelItems(this, null); return; }
                else { ItemList.Items.Clear(); }
                foreach (ExtendedDevice d in deviceRegistry.Values)
                {
                    DeviceType devType = d.Kind;
                    if (devType == DeviceType.Charger)
                    {
                        string ip;
                        // The same SerialNumber-or-Owner rule applies. Here the address lands in
                        // the third column (index 2), not the fourth.
                        if (d.Model == ResourceStrings.LookupString(1063)) { ip = d.SerialNumber; } else { ip = d.Owner; }
                        Device cgr = (Device)d;
                        ListViewItem li = ItemList.Items.Add(cgr.Label);
                        li.SubItems.Add(cgr.Id);
                        li.SubItems.Add(ip);
                        li.SubItems.Add(cgr.Title);
                        li.SubItems.Add(cgr.Comment);
                        // Values under 150 get a resource suffix: 42 shows as "42" plus the
                        // suffix, while 150 and above show bare.
                        if (cgr.NextIndex < 150) { li.SubItems.Add(cgr.NextIndex.ToString() + ResourceStrings.LookupString(1061)); } else { li.SubItems.Add(cgr.NextIndex.ToString()); }
                        // Level 0 and 1 each have their own text, and any other value shares a
                        // third string.
                        if (cgr.Level == 0) { li.SubItems.Add(ResourceStrings.LookupString(1074)); }
                        else if (cgr.Level == 1) { li.SubItems.Add(ResourceStrings.LookupString(1082)); }
                        else { li.SubItems.Add(ResourceStrings.LookupString(3011)); }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error message includes the exception text, and the list may be left partly
                // filled.
                MessageBox.Show(ResourceStrings.LookupString(3017) + ex.Message, ResourceStrings.LookupString(3055), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Updates the charger detail listview
        /// </summary>
        private void RefreshChargerDetailList()
        {
            try
            {
                // When locked, PopulateStationaryItems is called instead and ChannelList is kept
                // as it is.
                if (lockButton.Checked) { PopulateStationaryItems(this, null); return; }
                else { ChannelList.Items.Clear(); }
                foreach (ExtendedDevice d in deviceRegistry.Values)
                {
                    DeviceType devType = d.Kind;
                    if (devType == DeviceType.Charger)
                    {
                        string ip;
                        // This uses the same address rule and the same column layout as
                        // RefreshChargerList, with different resource strings.
                        if (d.Model == ResourceStrings.LookupString(3057)) { ip = d.SerialNumber; } else { ip = d.Owner; }
                        Device cgr = (Device)d;
                        ListViewItem li = ChannelList.Items.Add(cgr.Label);
                        li.SubItems.Add(cgr.Id);
                        li.SubItems.Add(ip);
                        li.SubItems.Add(cgr.Title);
                        li.SubItems.Add(cgr.Comment);
                        // Below 150 a suffix is appended, otherwise the bare number is shown.
                        if (cgr.NextIndex < 150) { li.SubItems.Add(cgr.NextIndex.ToString() + ResourceStrings.LookupString(3063)); } else { li.SubItems.Add(cgr.NextIndex.ToString()); }
                        // Level 0 and 1 have their own text, and any other value falls to a third
                        // string.
                        if (cgr.Level == 0) { li.SubItems.Add(ResourceStrings.LookupString(3068)); }
                        else if (cgr.Level == 1) { li.SubItems.Add(ResourceStrings.LookupString(2948)); }
                        else { li.SubItems.Add(ResourceStrings.LookupString(2957)); }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error message includes the exception text, and the list may be left partly
                // filled.
                MessageBox.Show(ResourceStrings.LookupString(2971) + ex.Message, ResourceStrings.LookupString(3000), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Updates the stationary listview
        /// </summary>
        private void RefreshStationaryList()
        {
            try
            {
                // When locked, PopulatePocketItems is called instead and SixthColumnList is kept.
                if (lockButton.Checked) { PopulatePocketItems(this, null); return; }
                else { SixthColumnList.Items.Clear(); }

                foreach (ExtendedDevice d in deviceRegistry.Values)
                {
                    // Both Multichannel and Stationary kinds pass and are cast to
                    // MultichannelDevice below, so each registry entry of either kind must be of
                    // that type.
                    if (!(d.Kind == DeviceType.Multichannel || d.Kind == DeviceType.Stationary)) { continue; }
                    string ip;
                    // The same address rule applies, and the address goes in the third column.
                    if (d.Model == ResourceStrings.LookupString(2882)) { ip = d.SerialNumber; } else { ip = d.Owner; }
                    MultichannelDevice snr = (MultichannelDevice)d;
                    ListViewItem li = SixthColumnList.Items.Add(snr.Label);
                    li.SubItems.Add(snr.Id);
                    li.SubItems.Add(ip);
                    li.SubItems.Add(snr.Title);
                    // Solo 1 shows a resource text. Any other value adds an empty cell so the
                    // later columns keep their positions.
                    if (snr.Solo == 1) { li.SubItems.Add(ResourceStrings.LookupString(2880)); } else { li.SubItems.Add(""); }
                    li.SubItems.Add(snr.ChannelCount.ToString());
                    li.SubItems.Add(snr.ownerName);
                }
            }
            catch (Exception ex)
            {
                // The error message includes the exception text, and the list may be left partly
                // filled.
                MessageBox.Show(ResourceStrings.LookupString(2889) + ex.Message, ResourceStrings.LookupString(2917), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Updates the multichannel listview
        /// </summary>
        private void RefreshMultichannelList()
        {
            try
            {
                // When locked, PopulateSettingsItems is called instead. Otherwise both sourceList
                // and GridView are cleared, though only sourceList is refilled below.
                if (lockButton.Checked) { PopulateSettingsItems(this, null); return; }
                else { sourceList.Items.Clear(); GridView.Rows.Clear(); }

                foreach (ExtendedDevice d in deviceRegistry.Values)
                {
                    // Same filter as RefreshStationaryList: both the Multichannel and Stationary
                    // kinds are listed.
                    if (!((d.Kind == DeviceType.Multichannel) || (d.Kind == DeviceType.Stationary)))
                    {
                        continue;
                    }
                    string ip;
                    // SerialNumber is used when Model equals this resource string, otherwise
                    // Owner.
                    if (d.Model == ResourceStrings.LookupString(2828)) 
                    { 
                        ip = d.SerialNumber;
                    } 
                    else { ip = d.Owner; }
                    MultichannelDevice s = (MultichannelDevice)d;
                    ListViewItem li = sourceList.Items.Add(s.Label);
                    li.SubItems.Add(s.Id);
                    li.SubItems.Add(ip);
                    li.SubItems.Add(s.Title);
                    // An empty cell for a Solo value other than 1 keeps the Level text in the
                    // eighth column.
                    if (s.Solo == 1) { li.SubItems.Add(ResourceStrings.LookupString(2834)); } else { li.SubItems.Add(""); }
                    li.SubItems.Add(s.ChannelCount.ToString());
                    li.SubItems.Add(s.ownerName);
                    // Levels 0, 1 and 2 each have a text, and any other value shares a fourth one.
                    if (s.Level == 0) { li.SubItems.Add(ResourceStrings.LookupString(2843)); }
                    else if (s.Level == 1) { li.SubItems.Add(ResourceStrings.LookupString(2849)); }
                    else if (s.Level == 2) { li.SubItems.Add(ResourceStrings.LookupString(2861)); }
                    else { li.SubItems.Add(ResourceStrings.LookupString(2757)); }
                    // Stores the raw Level on the item alongside the text shown for it.
                    li.Tag = s.Level;
                }
            }
            catch (Exception ex)
            {
                // The error message includes the exception text, and the list may be left partly
                // filled.
                MessageBox.Show(ResourceStrings.LookupString(2771) + ex.Message, ResourceStrings.LookupString(2803), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
