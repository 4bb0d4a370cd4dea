/*
 * Polls one device address over SNMP through the shared snmpManager and turns the answers into an
 * entry in deviceRegistry, keyed by the address. It first probes which of two type-identifier
 * objects answers, then takes one of two branches. One branch builds a MultichannelDevice or
 * StationaryDevice, and the other builds a Device with one DeviceRecord per channel; an unknown or
 * missing type becomes a LabeledDevice instead. Optional parts are found by calling
 * snmpManager.Value inside try/catch, where an exception means "no value here", before the Read
 * helpers fetch them. Results go to outputBox unless suppressOutput is set, to eventLog, and to
 * warning dialogs. Any exception not caught inside ends the poll in one final error dialog.
 */
using System;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Reads the device at deviceIp and stores the built object in deviceRegistry under that
        /// address, replacing any earlier entry. Nothing is returned, so callers see the result
        /// only through deviceRegistry, eventLog and outputBox. In the two identified branches the
        /// registry is written only after every read has succeeded, so a failure part way through
        /// keeps the previous entry for the address.
        /// </summary>
        private void PollDevice(string deviceIp, SNMPObjectList list)
        {
            // This outer try catches everything the inner probes let through. That includes
            // Convert.ToUInt16 failures on a non-numeric or out-of-range type value
            // (FormatException or OverflowException) and any exception from a Read helper. Such an
            // error abandons the rest of the poll and shows the error dialog at the end of the
            // method.
            try
            {
                // Called before any SNMP request is made for this address.
                ShowObjects();

                // This probe is not fatal: if the object has no value, only an error event is
                // logged against deviceIp and polling goes on to the identifier probes.
                try
                {
                    snmpManager.Value(ResourceStrings.LookupString(180690));
                }
                catch (Exception)
                {
                    string desc = ResourceStrings.LookupString(180734);
                    eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, "", deviceIp);
                }

                //Try to read the system identifier two different ways. One of them should work.
                bool oidSystemIdentifier = false;
                bool oidSystemIdentifier2 = false;

                try
                {
                    snmpManager.Value(ResourceStrings.LookupString(180646));
                    oidSystemIdentifier = true;
                }
                catch (Exception)
                {
                    try
                    {
                        snmpManager.Value(ResourceStrings.LookupString(180668));
                        oidSystemIdentifier2 = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                //If we can't see an identification we record the address as an unidentified device.
                if (!oidSystemIdentifier && !oidSystemIdentifier2)
                {
                    // Placeholder entry with an empty identifier text, so the address still
                    // appears in the registry as an unidentified device.
                    LabeledDevice cust = new LabeledDevice("", deviceIp, ResourceStrings.LookupString(180570));
                    // A newly seen address gets a warning event, a registry entry and a dialog.
                    if (!deviceRegistry.Contains(deviceIp))
                    {
                        string desc = ResourceStrings.LookupString(180587) + deviceIp;
                        eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, cust.GetDeviceTypeName(), deviceIp);
                        deviceRegistry.Add(deviceIp, cust);
                        MessageBox.Show(desc, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // For an address that is already known, the old entry is removed and the
                        // placeholder is added in its place. A device that was identified on an
                        // earlier poll is therefore downgraded to unidentified when neither
                        // identifier answers now.
                        deviceRegistry.Remove(deviceIp);
                        if (deviceRegistry.Contains(deviceIp))
                        {
                            string desc = ResourceStrings.LookupString(180491) + deviceIp + ResourceStrings.LookupString(180504);
                            eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, cust.GetDeviceTypeName(), deviceIp);
                            MessageBox.Show(desc, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        deviceRegistry.Add(deviceIp, cust);
                    }
                    // Nothing else is read for an unidentified device.
                    return;
                }

                if (oidSystemIdentifier2)
                {
                    // suppressOutput only controls text written to outputBox; registry, event log
                    // and dialogs are unaffected.
                    if (!suppressOutput)
                    {
                        outputBox.AppendText(ResourceStrings.LookupString(180529));
                    }

                    // The identifier text has one substring removed before it is used as the
                    // device name. The same cleanup is applied to Title further down.
                    string systemIdentifierText = ReadStringValue(ResourceStrings.LookupString(180419));
                    systemIdentifierText = systemIdentifierText.Replace(ResourceStrings.LookupString(180441), "");
                    // The type comes from the same object that answered the second probe, so this
                    // read is expected to succeed.
                    string oidType = ReadStringValue(ResourceStrings.LookupString(180668));

                    MultichannelDevice device;

                    // The type text is parsed as a 16-bit unsigned number. "2" gives a
                    // MultichannelDevice and "3" gives a StationaryDevice. Since StationaryDevice
                    // is stored in a MultichannelDevice variable it must derive from it, and both
                    // are filled by the same reads below. Text such as "abc" throws here and falls
                    // through to the outer catch.
                    if (System.Convert.ToUInt16(oidType) == 2)
                    {
                        device = new MultichannelDevice(systemIdentifierText, deviceIp);
                    }
                    else if (System.Convert.ToUInt16(oidType) == 3)
                    {
                        device = new StationaryDevice(systemIdentifierText, deviceIp);
                    }
                    else
                    {
                        // Any other type value, for example "9", is recorded as a LabeledDevice
                        // whose type label ends with that value. The method shows a dialog, logs a
                        // warning and returns without reading further.
                        LabeledDevice cust = new LabeledDevice(systemIdentifierText, deviceIp, ResourceStrings.LookupString(180447) + oidType);
                        if (!deviceRegistry.Contains(deviceIp))
                        {
                            deviceRegistry.Add(deviceIp, cust);
                            MessageBox.Show(ResourceStrings.LookupString(180460) + oidType + ResourceStrings.LookupString(180367) + systemIdentifierText + ResourceStrings.LookupString(180376) + deviceIp, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            string desc = ResourceStrings.LookupString(180460) + oidType + ResourceStrings.LookupString(180394) + systemIdentifierText;
                            eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, ResourceStrings.LookupString(180403), deviceIp);
                        }
                        else
                        {
                            // The entry for an already known address is replaced by the labeled
                            // placeholder, and the same dialog and warning are given as for a new
                            // address.
                            deviceRegistry.Remove(deviceIp);
                            MessageBox.Show(ResourceStrings.LookupString(180460) + oidType + ResourceStrings.LookupString(180367) + systemIdentifierText + ResourceStrings.LookupString(180376) + deviceIp, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            deviceRegistry.Add(deviceIp, cust);
                            string desc = ResourceStrings.LookupString(180460) + oidType + ResourceStrings.LookupString(180394) + systemIdentifierText;
                            eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, ResourceStrings.LookupString(180403), deviceIp);
                        }
                        return;
                    }

                    // From here on, the Read helpers are called without probes, so any one of them
                    // throwing aborts the whole poll through the outer catch.
                    device.Id = ReadStringValue(ResourceStrings.LookupString(180411));
                    device.Title = ReadStringValue(ResourceStrings.LookupString(180419));
                    device.Title = device.Title.Replace(ResourceStrings.LookupString(180441), "");
                    device.Description = ReadStringValue(ResourceStrings.LookupString(180305));
                    device.DeviceId = ReadUShort(ResourceStrings.LookupString(180335));
                    device.Label2 = ReadStringValue(ResourceStrings.LookupString(180229));
                    device.Manufacturer = ReadStringValue(ResourceStrings.LookupString(180259));
                    device.Model = ReadStringValue(ResourceStrings.LookupString(180287));
                    device.SerialNumber = ReadStringValue(ResourceStrings.LookupString(182235));
                    device.Version = ReadStringValue(ResourceStrings.LookupString(182263));
                    device.Location = ReadStringValue(ResourceStrings.LookupString(182163));
                    device.Owner = ReadStringValue(ResourceStrings.LookupString(182191));
                    device.Notes = ReadStringValue(ResourceStrings.LookupString(182091));
                    device.Tag = ReadStringValue(ResourceStrings.LookupString(182119));

                    // The address is not yet in the registry on a first poll, because it is only
                    // added near the end of this branch. So this information event is written once
                    // per newly discovered device, with Label2 appended only when it is non-empty.
                    if (!deviceRegistry.Contains(deviceIp) && eventLog != null)
                    {
                        string desc = ResourceStrings.LookupString(182019) + device.Description;
                        if (device.Label2 != "")
                        {
                            desc = desc + ResourceStrings.LookupString(182036) + device.Label2;
                        }
                        eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Information, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, ResourceStrings.LookupString(182063), deviceIp);
                    }

                    // Status and audio-style scalar fields are read after the discovery event, so
                    // that event is written even if a later read fails.
                    device.ErrorCode = ReadUShort(ResourceStrings.LookupString(182067));
                    device.Level = ReadUShort(ResourceStrings.LookupString(181967));
                    device.Gain = ReadUShort(ResourceStrings.LookupString(181995));
                    device.Comment = ReadStringValue(ResourceStrings.LookupString(181895));
                    device.Mute = ReadUShort(ResourceStrings.LookupString(181923));
                    device.Solo = ReadUShort(ResourceStrings.LookupString(181951));
                    device.Priority = ReadUShort(ResourceStrings.LookupString(181850));
                    device.Description2 = ReadStringValue(ResourceStrings.LookupString(181877));
                    device.ChannelMode = ReadUShort(ResourceStrings.LookupString(181776));
                    device.Pan = ReadUShort(ResourceStrings.LookupString(181811));
                    device.Balance = ReadUShort(ResourceStrings.LookupString(181710));
                    device.Delay = ReadUShort(ResourceStrings.LookupString(181737));
                    device.Phase = ReadUShort(ResourceStrings.LookupString(181636));

                    // channelIndex counts only the ids that answered, so answering channels are
                    // packed into the front of InputChannels. For example, with ids {1, 2, 3}
                    // where id 2 has no value, id 1 fills slot 0 and id 3 fills slot 1.
                    // InputChannels must have at least as many elements as answering ids.
                    int channelIndex = 0;
                    foreach (ushort inputId in MultichannelDevice.InputChannelIds)
                    {
                        try
                        {
                            // This is a probe only: the parsed number is discarded. A missing
                            // value and a non-numeric value both throw, and either one skips this
                            // id.
                            System.Convert.ToUInt16(snmpManager.Value(ResourceStrings.LookupString(181671) + inputId.ToString()));
                        }
                        catch (Exception)
                        {
                            continue; // it must not have had a value, so move on to the next one
                        }
                        device.InputChannels[channelIndex].Name = ReadStringValue(ResourceStrings.LookupString(181569) + inputId.ToString());
                        device.InputChannels[channelIndex].Description = ReadStringValue(ResourceStrings.LookupString(181603) + inputId.ToString());
                        // Level is read as a signed value, unlike Flags on the next line.
                        device.InputChannels[channelIndex].Level = ReadShort(ResourceStrings.LookupString(181629) + inputId.ToString());
                        device.InputChannels[channelIndex].Flags = ReadUShort(ResourceStrings.LookupString(181535) + inputId.ToString());
                        channelIndex++;
                    }

                    // The counter is reset so that output channels are packed into OutputChannels
                    // from slot 0 in the same way as the inputs.
                    channelIndex = 0;
                    foreach (ushort outputId in MultichannelDevice.OutputChannelIds)
                    {
                        try
                        {
                            System.Convert.ToUInt16(snmpManager.Value(ResourceStrings.LookupString(181561) + outputId.ToString()));
                        }
                        catch (Exception)
                        {
                            continue; // it must not have had a value, so move on to the next one
                        }
                        device.OutputChannels[channelIndex].Name = ReadStringValue(ResourceStrings.LookupString(181467) + outputId.ToString());
                        device.OutputChannels[channelIndex].Description = ReadStringValue(ResourceStrings.LookupString(181493) + outputId.ToString());
                        device.OutputChannels[channelIndex].Level = ReadShort(ResourceStrings.LookupString(181399) + outputId.ToString());
                        device.OutputChannels[channelIndex].Flags = ReadUShort(ResourceStrings.LookupString(181425) + outputId.ToString());
                        channelIndex++;
                    }

                    // Walks an 8 by 4 grid of cells. Object names are built as prefix, row,
                    // separator, column with 1-based numbers, and the results are stored 0-based.
                    // For example, row 2, column 3 fills Matrix[1, 2]. Unlike the channel loops, a
                    // cell that does not answer leaves its own slot untouched instead of shifting
                    // later cells forward.
                    for (ushort row = 1; row <= 8; row++)
                    {
                        ushort columnCount = 4;
                        for (ushort column = 1; column <= columnCount; column++)
                        {
                            try
                            {
                                System.Convert.ToUInt16(snmpManager.Value(ResourceStrings.LookupString(181331) + row.ToString() + ResourceStrings.LookupString(181357) + column.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            // The group value is fetched as raw bytes and stored as their hex
                            // text.
                            device.Matrix[row - 1, column - 1].Group = MultichannelDevice.BytesToHexString(ReadBytesValue(ResourceStrings.LookupString(181363) + row.ToString() + ResourceStrings.LookupString(181357) + column.ToString()));
                            device.Matrix[row - 1, column - 1].Label = ReadStringValue(ResourceStrings.LookupString(181261) + row.ToString() + ResourceStrings.LookupString(181357) + column.ToString());
                        }
                    }

                    // A failure reading ownerName is not fatal: it is logged without an address, a
                    // warning dialog names deviceIp, and polling continues.
                    try
                    {
                        device.ownerName = MultichannelDevice.BytesToHexString(ReadBytesValue(ResourceStrings.LookupString(181295)));
                    }
                    catch (Exception)
                    {
                        string desc = ResourceStrings.LookupString(183236);
                        eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, "", "");
                        MessageBox.Show(ResourceStrings.LookupString(183274) + deviceIp + ResourceStrings.LookupString(183280), ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    device.channelCount = ReadUShort(ResourceStrings.LookupString(183175));
                    device.selectedName = ReadStringValue(ResourceStrings.LookupString(183196));
                    device.lastChannelIndex = ReadUShort(ResourceStrings.LookupString(183225));
                    device.matrixOffset = ReadUShort(ResourceStrings.LookupString(183126));

                    // The full text form of the device is written only after every field has been
                    // read.
                    if (!suppressOutput)
                    {
                        outputBox.AppendText(device.ToString());
                    }

                    // The registry is written last, so a failure in any earlier read leaves the
                    // previous entry for this address in place.
                    if (!deviceRegistry.Contains(deviceIp))     //If we don't have it, need to add it.
                    {
                        deviceRegistry.Add(deviceIp, device);
                    }
                    else
                    {
                        // For a known address the old object is removed and the freshly read one
                        // is added under the same key.
                        deviceRegistry.Remove(deviceIp);
                        if (deviceRegistry.Contains(deviceIp))
                        {
                            MessageBox.Show(ResourceStrings.LookupString(183274) + deviceIp + ResourceStrings.LookupString(180504), ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        deviceRegistry.Add(deviceIp, device);
                    }
                }
                else if (oidSystemIdentifier)
                {
                    if (!suppressOutput)
                    {
                        // The banner is written before any reads, so it appears even if a later
                        // read aborts the poll.
                        outputBox.AppendText(ResourceStrings.LookupString(183153));
                    }

                    string systemIdentifierText = ReadStringValue(ResourceStrings.LookupString(183166));
                    systemIdentifierText = systemIdentifierText.Replace(ResourceStrings.LookupString(180441), "");
                    // In this branch only the type value 1 is accepted. Any other number is stored
                    // as a labeled placeholder, and non-numeric text ends up in the outer catch.
                    string oidType = ReadStringValue(ResourceStrings.LookupString(180646));

                    if (System.Convert.ToUInt16(oidType) != 1)
                    {
                        // Same handling as the unknown-type case in the other branch, but with its
                        // own message texts. The placeholder is added or replaced, a dialog is
                        // shown, a warning is logged and the method returns.
                        LabeledDevice cust = new LabeledDevice(systemIdentifierText, deviceIp, ResourceStrings.LookupString(180447) + oidType);
                        if (!deviceRegistry.Contains(deviceIp))
                        {
                            deviceRegistry.Add(deviceIp, cust);
                            MessageBox.Show(ResourceStrings.LookupString(183060) + oidType + ResourceStrings.LookupString(180367) + systemIdentifierText + ResourceStrings.LookupString(183095) + deviceIp, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            string desc = ResourceStrings.LookupString(183060) + oidType + ResourceStrings.LookupString(180394) + systemIdentifierText;
                            eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, ResourceStrings.LookupString(180403), deviceIp);
                        }
                        else
                        {
                            deviceRegistry.Remove(deviceIp);
                            MessageBox.Show(ResourceStrings.LookupString(183060) + oidType + ResourceStrings.LookupString(180367) + systemIdentifierText + ResourceStrings.LookupString(183095) + deviceIp, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            deviceRegistry.Add(deviceIp, cust);
                            string desc = ResourceStrings.LookupString(183060) + oidType + ResourceStrings.LookupString(180394) + systemIdentifierText;
                            eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, ResourceStrings.LookupString(180403), deviceIp);
                        }
                        return;
                    }

                    // The unit is built from the cleaned identifier text and the address. Its
                    // Title is then re-read and cleaned the same way.
                    Device unit = new Device(systemIdentifierText, deviceIp);
                    unit.Id = ReadStringValue(ResourceStrings.LookupString(182977));
                    unit.Title = ReadStringValue(ResourceStrings.LookupString(183166));
                    unit.Title = unit.Title.Replace(ResourceStrings.LookupString(180441), "");
                    unit.Description = ReadStringValue(ResourceStrings.LookupString(183007));
                    // Code is later used as the upper bound of the channel loop, together with
                    // MappedCode.
                    unit.Code = ReadUShort(ResourceStrings.LookupString(183029));
                    unit.Amount = ReadUShort(ResourceStrings.LookupString(182931));
                    unit.Manufacturer = ReadStringValue(ResourceStrings.LookupString(182953));
                    unit.Model = ReadStringValue(ResourceStrings.LookupString(182853));
                    unit.SerialNumber = ReadStringValue(ResourceStrings.LookupString(182881));
                    unit.Version = ReadStringValue(ResourceStrings.LookupString(182909));
                    unit.Location = ReadStringValue(ResourceStrings.LookupString(182809));
                    unit.Owner = ReadStringValue(ResourceStrings.LookupString(182837));
                    unit.Notes = ReadStringValue(ResourceStrings.LookupString(182737));
                    unit.Tag = ReadStringValue(ResourceStrings.LookupString(182765));
                    unit.Notes2 = ReadStringValue(ResourceStrings.LookupString(182665));

                    // Checks the model against two known values. For the first model, SerialNumber
                    // must equal the polled address. For the second model, Owner must equal it.
                    // Each mismatch shows a warning and sets SerialNumber to deviceIp. If the
                    // model is neither known value, a warning is shown and both SerialNumber and
                    // Model are overwritten, the model becoming the first known value. A match
                    // leaves everything as read.
                    if (unit.Model == ResourceStrings.LookupString(182694) && unit.SerialNumber != deviceIp)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(182692) + deviceIp + ResourceStrings.LookupString(182711) + unit.Model + ResourceStrings.LookupString(182717) + unit.SerialNumber + ResourceStrings.LookupString(182620) + deviceIp, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        unit.SerialNumber = deviceIp;
                    }
                    else if (unit.Model == ResourceStrings.LookupString(182654) && unit.Owner != deviceIp)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(182692) + deviceIp + ResourceStrings.LookupString(182711) + unit.Model + ResourceStrings.LookupString(182652) + unit.Owner + ResourceStrings.LookupString(182565) + deviceIp, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        unit.SerialNumber = deviceIp;
                    }
                    else if (unit.Model != ResourceStrings.LookupString(182654) && unit.Model != ResourceStrings.LookupString(182694))
                    {
                        MessageBox.Show(ResourceStrings.LookupString(182692) + deviceIp + ResourceStrings.LookupString(182464) + unit.Model + ResourceStrings.LookupString(182503) + unit.SerialNumber + ResourceStrings.LookupString(182517) + unit.Owner + ResourceStrings.LookupString(182414) + deviceIp + ResourceStrings.LookupString(182459), ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        unit.SerialNumber = deviceIp;
                        unit.Model = ResourceStrings.LookupString(182694);
                    }

                    // As in the other branch, this information event is written only while the
                    // address is still missing from the registry. Notes2 is appended when it is
                    // non-empty.
                    if (!deviceRegistry.Contains(deviceIp) && eventLog != null)
                    {
                        string desc = ResourceStrings.LookupString(182298) + unit.Description;
                        if (unit.Notes2 != "")
                        {
                            desc = desc + ResourceStrings.LookupString(182036) + unit.Notes2;
                        }
                        eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Information, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, ResourceStrings.LookupString(182327), deviceIp);
                    }

                    // The loop bound is the larger of Code and MappedCode. For example, with Code
                    // 4 and MappedCode 6, channels 1 through 6 are polled.
                    ushort channelLimit = unit.Code;
                    if (unit.MappedCode > unit.Code)
                    {
                        channelLimit = unit.MappedCode;
                    }

                    for (ushort channel = 1; channel <= channelLimit; channel++)
                    {
                        if (channel == channelLimit && channel != unit.MappedCode)
                        {
                            channel = unit.MappedCode;
                        }

                        // Each channel first has its type probed. A channel without a type value
                        // is skipped with no record and no message.
                        DeviceRecord record = null;
                        string channelType;
                        try
                        {
                            channelType = snmpManager.Value(ResourceStrings.LookupString(182335) + channel.ToString());
                        }
                        catch (Exception)
                        {
                            continue; // no channel here, so move on to the next one
                        }
                        // The type is fetched again through the read helper after the raw probe
                        // succeeded. The channel name is trimmed of surrounding whitespace before
                        // it is passed to the record constructors.
                        channelType = ReadStringValue(ResourceStrings.LookupString(182335) + channel.ToString());
                        string channelName = ReadStringValue(ResourceStrings.LookupString(184282) + channel.ToString());
                        channelName = channelName.Trim();

                        // The probe above does not parse the number, so a non-numeric type value
                        // throws here and reaches the outer catch, ending the whole poll. Values 4
                        // to 8 map to the five known record kinds.
                        switch (System.Convert.ToUInt16(channelType))
                        {
                            case 5:
                                record = new PocketTransmitterDevice(channelName, channel, unit.Title, unit.Id);
                                break;
                            case 4:
                                record = new PocketReceiverDevice(channelName, channel, unit.Title, unit.Id);
                                break;
                            case 8:
                                record = new BoundaryDevice(channelName, channel, unit.Title, unit.Id);
                                break;
                            case 6:
                                record = new HandheldDevice(channelName, channel, unit.Title, unit.Id);
                                break;
                            case 7:
                                record = new MicrophoneUnitDevice(channelName, channel, unit.Title, unit.Id);
                                break;
                            // Any other type value, for example "12", becomes an AuxiliaryDevice
                            // labeled with that value. A dialog and a warning are shown, and only
                            // a few fields are read before the record is added and the loop moves
                            // on.
                            default:
                                string desc = ResourceStrings.LookupString(184309) + channelType + ResourceStrings.LookupString(184204) + channel.ToString() + ResourceStrings.LookupString(180394) + channelName;
                                MessageBox.Show(ResourceStrings.LookupString(184309) + channelType + ResourceStrings.LookupString(180367) + channelName + ResourceStrings.LookupString(184219) + channel.ToString() + ResourceStrings.LookupString(184229) + deviceIp, ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                record = new AuxiliaryDevice(channelName, channel, unit.Title, unit.Id, ResourceStrings.LookupString(184246) + channelType);
                                eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, desc, MyEventlogForm.EventLogForm.EventlogSource.SNMP, record.GetDeviceTypeName(), deviceIp + ResourceStrings.LookupString(184140));
                                record.Description = ReadStringValue(ResourceStrings.LookupString(184151) + channel.ToString());
                                // PadLeft only adds leading zeros and never truncates. So "7"
                                // becomes "0007", while "12345" stays "12345".
                                record.Description = record.Description.PadLeft(4, '0');
                                record.Code = ReadStringValue(ResourceStrings.LookupString(184178) + channel.ToString());
                                record.Label3 = ReadStringValue(ResourceStrings.LookupString(184076) + channel.ToString());
                                record.Id = ReadStringValue(ResourceStrings.LookupString(184110) + channel.ToString());
                                // An empty Id falls back to the trimmed channel name.
                                if (record.Id == "")
                                {
                                    record.Id = channelName;
                                }
                                unit.Entries.Add(record.Level, record);
                                // This skips the full field read below, which applies only to the
                                // five known kinds.
                                continue;
                        }

                        // Level holds the channel number and becomes the record's key in
                        // unit.Entries at the end of the iteration.
                        record.Level = channel;
                        record.Rank = ReadUShort(ResourceStrings.LookupString(184008) + channel.ToString());
                        record.Description = ReadStringValue(ResourceStrings.LookupString(184151) + channel.ToString());
                        record.Description = record.Description.PadLeft(4, '0');
                        record.Code = ReadStringValue(ResourceStrings.LookupString(184178) + channel.ToString());
                        record.Label3 = ReadStringValue(ResourceStrings.LookupString(184076) + channel.ToString());
                        record.Priority = ReadUShort(ResourceStrings.LookupString(184043) + channel.ToString());
                        record.Weight = ReadUShort(ResourceStrings.LookupString(183942) + channel.ToString());
                        record.Threshold = ReadUShort(ResourceStrings.LookupString(183969) + channel.ToString());
                        record.Capacity = ReadUShort(ResourceStrings.LookupString(183996) + channel.ToString());
                        record.Limit = ReadUShort(ResourceStrings.LookupString(183903) + channel.ToString());
                        record.Offset = ReadUShort(ResourceStrings.LookupString(183929) + channel.ToString());
                        record.Span = ReadUShort(ResourceStrings.LookupString(183835) + channel.ToString());
                        record.Mode = ReadUShort(ResourceStrings.LookupString(183861) + channel.ToString());
                        record.Name = ReadStringValue(ResourceStrings.LookupString(183767) + channel.ToString());
                        record.Notes = ReadStringValue(ResourceStrings.LookupString(183793) + channel.ToString());
                        record.Flags = ReadUShort(ResourceStrings.LookupString(183699) + channel.ToString());
                        record.Step = ReadUShort(ResourceStrings.LookupString(183725) + channel.ToString());

                        // A failed read of Factor here is only logged with the channel number and
                        // does not stop the channel.
                        try
                        {
                            record.Factor = ReadUShort(ResourceStrings.LookupString(183631) + channel.ToString());
                        }
                        catch (Exception)
                        {
                            string descript = ResourceStrings.LookupString(183656) + channel.ToString();
                            eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, descript, MyEventlogForm.EventLogForm.EventlogSource.SNMP, "", "");
                        }

                        record.Phase = ReadUShort(ResourceStrings.LookupString(183587) + channel.ToString());
                        // When the nullable read yields no value, Index is set to 65535
                        // (ushort.MaxValue) instead of 0, so "absent" stays distinct from a real
                        // zero.
                        record.Index = ReadNullableUShort(ResourceStrings.LookupString(183613) + channel.ToString()).GetValueOrDefault(ushort.MaxValue);
                        record.Shift = ReadUShort(ResourceStrings.LookupString(183519) + channel.ToString());
                        record.Delay = ReadUShort(ResourceStrings.LookupString(183545) + channel.ToString());
                        record.Gain = ReadUShort(ResourceStrings.LookupString(183451) + channel.ToString());
                        record.Tag = ReadStringValue(ResourceStrings.LookupString(183477) + channel.ToString());
                        record.Alias = ReadStringValue(ResourceStrings.LookupString(183383) + channel.ToString());
                        record.Version = ReadUShort(ResourceStrings.LookupString(183409) + channel.ToString());
                        record.Id = ReadStringValue(ResourceStrings.LookupString(184110) + channel.ToString());
                        record.Bias = ReadUShort(ResourceStrings.LookupString(183315) + channel.ToString());
                        record.Scale = ReadUShort(ResourceStrings.LookupString(183340) + channel.ToString());
                        record.Ratio = ReadUShort(ResourceStrings.LookupString(193485) + channel.ToString());
                        record.Factor = ReadUShort(ResourceStrings.LookupString(183631) + channel.ToString());
                        record.Sample = ReadUShort(ResourceStrings.LookupString(193518) + channel.ToString());
                        record.Stride = ReadUShort(ResourceStrings.LookupString(193423) + channel.ToString());
                        record.Signature = ReadStringValue(ResourceStrings.LookupString(193448) + channel.ToString());
                        record.Extent = ReadUShort(ResourceStrings.LookupString(193353) + channel.ToString());
                        record.Checksum = ReadUShort(ResourceStrings.LookupString(193386) + channel.ToString());
                        record.Bound = ReadUShort(ResourceStrings.LookupString(193291) + channel.ToString());
                        record.Margin = ReadUShort(ResourceStrings.LookupString(193316) + channel.ToString());
                        record.Tolerance = ReadUShort(ResourceStrings.LookupString(193221) + channel.ToString());
                        record.Window = ReadUShort(ResourceStrings.LookupString(193254) + channel.ToString());
                        record.Floor = ReadUShort(ResourceStrings.LookupString(193159) + channel.ToString());
                        record.Anchor = ReadUShort(ResourceStrings.LookupString(193184) + channel.ToString());
                        record.Pivot = ReadUShort(ResourceStrings.LookupString(193089) + channel.ToString());
                        record.Ceiling = ReadUShort(ResourceStrings.LookupString(193122) + channel.ToString());
                        record.Id = ReadStringValue(ResourceStrings.LookupString(184110) + channel.ToString());
                        // Same fallback as in the auxiliary case: an empty Id is replaced by the
                        // trimmed channel name.
                        if (record.Id == "")
                        {
                            record.Id = channelName;
                        }

                        // Eight slots per channel, requested 1-based and stored 0-based. Grid is
                        // read for every slot before the probe, as a signed value cast to ushort.
                        // In the default unchecked context -1 becomes 65535.
                        ushort gridCount = 8;
                        for (ushort slot = 1; slot <= gridCount; slot++)
                        {
                            record.Grid[slot - 1] = (ushort)ReadShort(ResourceStrings.LookupString(193027) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            try
                            {
                                // The raw probe result is written into Labels first. If the probe
                                // throws, that slot's label and the six arrays below keep their
                                // earlier contents, and the loop goes to the next slot.
                                record.Labels[slot - 1] = snmpManager.Value(ResourceStrings.LookupString(193053) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            record.Labels[slot - 1] = ReadStringValue(ResourceStrings.LookupString(193053) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            record.Slots[slot - 1] = ReadUShort(ResourceStrings.LookupString(193087) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            record.Ordinals[slot - 1] = ReadUShort(ResourceStrings.LookupString(192985) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            record.Buckets[slot - 1] = ReadUShort(ResourceStrings.LookupString(193019) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            record.Captions[slot - 1] = ReadStringValue(ResourceStrings.LookupString(192917) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            record.Quotas[slot - 1] = ReadUShort(ResourceStrings.LookupString(192951) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                            record.Reserves[slot - 1] = ReadUShort(ResourceStrings.LookupString(192849) + channel.ToString() + ResourceStrings.LookupString(181357) + slot.ToString());
                        }

                        // As with Factor, a failed read of Used here is logged with the channel
                        // number rather than aborting the channel.
                        try
                        {
                            record.Used = ReadUShort(ResourceStrings.LookupString(192883) + channel.ToString());
                        }
                        catch (Exception)
                        {
                            string descript = ResourceStrings.LookupString(192781) + channel.ToString();
                            eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, descript, MyEventlogForm.EventLogForm.EventlogSource.SNMP, "", "");
                        }

                        record.Total = ReadUShort(ResourceStrings.LookupString(192830) + channel.ToString());
                        record.Used = ReadUShort(ResourceStrings.LookupString(192883) + channel.ToString());
                        record.Spare = ReadUShort(ResourceStrings.LookupString(192728) + channel.ToString());
                        record.Reach = ReadUShort(ResourceStrings.LookupString(192762) + channel.ToString());
                        // Skew is the one field in this run that is read as a signed value.
                        record.Skew = ReadShort(ResourceStrings.LookupString(192660) + channel.ToString());
                        record.Depth = ReadUShort(ResourceStrings.LookupString(192694) + channel.ToString());
                        record.Height = ReadUShort(ResourceStrings.LookupString(192592) + channel.ToString());
                        record.Lead = ReadUShort(ResourceStrings.LookupString(192626) + channel.ToString());
                        record.Trail = ReadUShort(ResourceStrings.LookupString(192524) + channel.ToString());
                        record.Gap = ReadUShort(ResourceStrings.LookupString(192558) + channel.ToString());
                        record.Run = ReadUShort(ResourceStrings.LookupString(194511) + channel.ToString());
                        record.Pace = ReadUShort(ResourceStrings.LookupString(194536) + channel.ToString());
                        record.Hold = ReadUShort(ResourceStrings.LookupString(194441) + channel.ToString());
                        record.Rest = ReadUShort(ResourceStrings.LookupString(194474) + channel.ToString());
                        record.Lift = ReadUShort(ResourceStrings.LookupString(194379) + channel.ToString());
                        record.Drop = ReadUShort(ResourceStrings.LookupString(194404) + channel.ToString());
                        record.Turn = ReadUShort(ResourceStrings.LookupString(194309) + channel.ToString());
                        record.Pitch = ReadUShort(ResourceStrings.LookupString(194342) + channel.ToString());
                        record.Yaw = ReadUShort(ResourceStrings.LookupString(194247) + channel.ToString());
                        record.Roll = ReadUShort(ResourceStrings.LookupString(194272) + channel.ToString());
                        record.Kick = ReadUShort(ResourceStrings.LookupString(194177) + channel.ToString());
                        record.Surge = ReadUShort(ResourceStrings.LookupString(194210) + channel.ToString());
                        record.Sway = ReadUShort(ResourceStrings.LookupString(194115) + channel.ToString());
                        record.Heave = ReadUShort(ResourceStrings.LookupString(194140) + channel.ToString());
                        record.Drift = ReadUShort(ResourceStrings.LookupString(194173) + channel.ToString());
                        record.Shear = ReadUShort(ResourceStrings.LookupString(194078) + channel.ToString());
                        record.Stress = ReadUShort(ResourceStrings.LookupString(194111) + channel.ToString());

                        // In this loop the probe's parsed value is kept: it is stored in Banks,
                        // and only banks that answer with a number also get Vaults and Cells. A
                        // missing or non-numeric bank leaves all three slots unchanged.
                        ushort bankCount = 8;
                        for (ushort bank = 1; bank <= bankCount; bank++)
                        {
                            try
                            {
                                record.Banks[bank - 1] = System.Convert.ToUInt16(snmpManager.Value(ResourceStrings.LookupString(194008) + channel.ToString() + ResourceStrings.LookupString(181357) + bank.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            record.Vaults[bank - 1] = ReadUShort(ResourceStrings.LookupString(194042) + channel.ToString() + ResourceStrings.LookupString(181357) + bank.ToString());
                            record.Cells[bank - 1] = ReadUShort(ResourceStrings.LookupString(193940) + channel.ToString() + ResourceStrings.LookupString(181357) + bank.ToString());
                        }

                        // Same pattern as the bank loop: the parsed probe value fills Pins, and
                        // Rows, Columns and Lanes are read only when it succeeds.
                        ushort pinCount = 8;
                        for (ushort pin = 1; pin <= pinCount; pin++)
                        {
                            try
                            {
                                record.Pins[pin - 1] = System.Convert.ToUInt16(snmpManager.Value(ResourceStrings.LookupString(193974) + channel.ToString() + ResourceStrings.LookupString(181357) + pin.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            record.Rows[pin - 1] = ReadUShort(ResourceStrings.LookupString(193872) + channel.ToString() + ResourceStrings.LookupString(181357) + pin.ToString());
                            record.Columns[pin - 1] = ReadUShort(ResourceStrings.LookupString(193906) + channel.ToString() + ResourceStrings.LookupString(181357) + pin.ToString());
                            record.Lanes[pin - 1] = ReadUShort(ResourceStrings.LookupString(193804) + channel.ToString() + ResourceStrings.LookupString(181357) + pin.ToString());
                        }

                        // Same pattern again: Tiers holds the probe value, and Ledgers, Tables and
                        // Stacks are read only for tiers that answered.
                        ushort tierCount = 8;
                        for (ushort tier = 1; tier <= tierCount; tier++)
                        {
                            try
                            {
                                record.Tiers[tier - 1] = System.Convert.ToUInt16(snmpManager.Value(ResourceStrings.LookupString(193838) + channel.ToString() + ResourceStrings.LookupString(181357) + tier.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            record.Ledgers[tier - 1] = ReadUShort(ResourceStrings.LookupString(193736) + channel.ToString() + ResourceStrings.LookupString(181357) + tier.ToString());
                            record.Tables[tier - 1] = ReadUShort(ResourceStrings.LookupString(193770) + channel.ToString() + ResourceStrings.LookupString(181357) + tier.ToString());
                            record.Stacks[tier - 1] = ReadUShort(ResourceStrings.LookupString(193668) + channel.ToString() + ResourceStrings.LookupString(181357) + tier.ToString());
                        }

                        // Records are keyed by their channel number stored in Level.
                        unit.Entries.Add(record.Level, record);
                    }

                    // These unit-wide values are read only after every channel has been processed.
                    unit.Title3 = ReadStringValue(ResourceStrings.LookupString(193702));
                    unit.Serial = ReadStringValue(ResourceStrings.LookupString(193601));
                    unit.Model2 = ReadStringValue(ResourceStrings.LookupString(193628));
                    unit.Firmware = ReadStringValue(ResourceStrings.LookupString(193663));
                    unit.Location2 = ReadStringValue(ResourceStrings.LookupString(193562));
                    unit.Width = ReadUShort(ResourceStrings.LookupString(193589));
                    unit.Height = ReadUShort(ResourceStrings.LookupString(195538));

                    // This event is written only for a newly seen address with a non-empty Title3.
                    // It carries SerialNumber as its address field, which the model check above
                    // may have set to deviceIp.
                    if (!deviceRegistry.Contains(deviceIp) && eventLog != null && unit.Title3 != "")
                    {
                        eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Information, ResourceStrings.LookupString(195567) + unit.Title3, MyEventlogForm.EventLogForm.EventlogSource.SNMP, ResourceStrings.LookupString(182327), unit.SerialNumber);
                    }

                    unit.Comment = ReadStringValue(ResourceStrings.LookupString(195483));
                    unit.Index = ReadUShort(ResourceStrings.LookupString(195510));
                    unit.Step = ReadUShort(ResourceStrings.LookupString(195409));
                    unit.Tag2 = ReadStringValue(ResourceStrings.LookupString(195436));
                    unit.Remark = ReadStringValue(ResourceStrings.LookupString(195343));
                    unit.Flags = ReadUShort(ResourceStrings.LookupString(195370));
                    unit.Level = ReadUShort(ResourceStrings.LookupString(195269));
                    // The header fields are read as signed values.
                    unit.Header.Id = ReadShort(ResourceStrings.LookupString(195296));
                    unit.Header.Count = ReadShort(ResourceStrings.LookupString(195203));
                    unit.Header.Flags = ReadShort(ResourceStrings.LookupString(195230));
                    unit.Header.Spare = ReadShort(ResourceStrings.LookupString(195257));
                    unit.Header.Mode = ReadShort(ResourceStrings.LookupString(195156));
                    unit.Header.Status = ReadShort(ResourceStrings.LookupString(195191));
                    unit.Header.Reserved = ReadShort(ResourceStrings.LookupString(195090));
                    unit.Header.Pad = ReadShort(ResourceStrings.LookupString(195117));
                    unit.Header.Checksum = ReadShort(ResourceStrings.LookupString(195016));

                    // As in the other branch, the registry is updated only after every unit and
                    // channel read has succeeded.
                    if (!deviceRegistry.Contains(deviceIp))     //If we don't have it, need to add it.
                    {
                        deviceRegistry.Add(deviceIp, unit);
                    }
                    else
                    {
                        deviceRegistry.Remove(deviceIp);
                        if (deviceRegistry.Contains(deviceIp))
                        {
                            MessageBox.Show(ResourceStrings.LookupString(195051) + deviceIp + ResourceStrings.LookupString(180504), ResourceStrings.LookupString(180483), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        deviceRegistry.Add(deviceIp, unit);
                    }

                    // Text output comes after the registry update here, so a displayed unit is
                    // already stored.
                    if (!suppressOutput)
                    {
                        outputBox.AppendText(unit.ToString() + ResourceStrings.LookupString(195057));
                    }
                }
            }
            catch (Exception ex)
            {
                // The cursor is reset to the default before the error dialog. Anything added to
                // the registry or event log before the exception stays as it is.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(195062) + ex.Message, ResourceStrings.LookupString(194960), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
