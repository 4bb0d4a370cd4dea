/*
 * Probes a device found by a discovery poll, builds a device object from its answers, and stores
 * it in deviceRegistry under its IP address. ProbeDevice asks snmpManager for two marker keys to
 * choose a branch: the charger branch, the multichannel branch, or a DeviceFault entry when
 * neither marker answers or the node type is not one it handles. Each branch reads many values
 * through the ReadStringValue, ReadUShort and ReadShort helpers, writes to eventLog and outputBox,
 * and then replaces any registry entry for that address. DispatchDevice works the other way,
 * sending a configured device to SendConfiguration or ConfigureDevice according to its Kind.
 */
using System;
using System.Windows.Forms;
using BoltConfig.Devices;
using MyEventlogForm;
using ChannelDevice = Device;
using Channel = DeviceRecord;
using RelayChannel = PocketTransmitterDevice;
using DimmerChannel = PocketReceiverDevice;
using CounterChannel = HandheldDevice;
using TimerChannel = MicrophoneUnitDevice;
using SensorChannel = BoundaryDevice;
using UnknownChannel = AuxiliaryDevice;
using SwitchDevice = StationaryDevice;
using DeviceFault = LabeledDevice;
using ConfiguredDevice = ExtendedDevice;
using StringTable = ResourceStrings;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Retrieves device information from a device found by a discovery poll.
        /// </summary>
        /// <param name="strIPAddress">IP address of device</param>
        /// <param name="objList">List of device node attributes</param>
        private void ProbeDevice(string strIPAddress,
                                 nsoftware.IPWorksSNMP.SNMPObjectList objList)
        {
            // Any exception not caught by an inner handler lands in the catch at the bottom and
            // stops the probe. This includes a failed Convert.ToUInt16 on a node or channel type.
            // Registry changes made before the throw are kept, but the device object being built
            // is never stored.
            try
            {
                string strNodeSerial, strTxtBuffer, strInfo, strEventlogData, strNodeType;
                bool fIsCharger, fIsMultichannel;
                DateTime timeStamp;

                // This first query is only a reachability check. If it fails, an error is logged
                // with an empty device type name, and classification still goes on below.
                try
                {
                    // query the device to determine what node type we have
                    snmpManager.Value(StringTable.LookupString(194970));
                }
                catch (Exception)
                {
                    timeStamp = DateTime.Now;
                    timeStamp.ToString(StringTable.LookupString(194994));
                    strEventlogData = StringTable.LookupString(194886);
                    // The address is passed as the last argument, so the log entry is tied to the
                    // device even though its type is not yet known.
                    eventLog.Add(EventLogForm.EventlogType.Error,
                        strEventlogData, EventLogForm.EventlogSource.SNMP, "", strIPAddress);
                }

                // The flags start false, and at most one of them can become true. A successful
                // charger probe skips the multichannel probe entirely.
                fIsCharger = false;
                fIsMultichannel = false;
                try
                {
                    // Success here is measured only by the call not throwing. The returned value
                    // is thrown away; its numeric node type is read again later.
                    snmpManager.Value(StringTable.LookupString(194926));
                    fIsCharger = true;
                }
                catch (Exception)
                {
                    try
                    {
                        // This is reached only when the charger probe threw. If this probe also
                        // throws, both flags stay false and the device is treated as unknown.
                        snmpManager.Value(StringTable.LookupString(194820));
                        fIsMultichannel = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                // Neither marker key answered, so the device is registered as a DeviceFault with
                // an empty serial instead of being skipped.
                if ((!fIsCharger) && (!fIsMultichannel))
                {
                    DeviceFault devUknown = new DeviceFault("", strIPAddress, StringTable.LookupString(194850));

                    // For an address seen for the first time, the warning is logged, the entry is
                    // registered before the modal dialog opens, and the dialog shows the same text
                    // as the log.
                    if (!deviceRegistry.Contains(strIPAddress))
                    {
                        strTxtBuffer = StringTable.LookupString(194867) + strIPAddress;
                        eventLog.Add(
                            EventLogForm.EventlogType.Warning, strTxtBuffer,
                            EventLogForm.EventlogSource.SNMP, devUknown.GetDeviceTypeName(),
                            strIPAddress);
                        deviceRegistry.Add(strIPAddress, devUknown);
                        MessageBox.Show(strTxtBuffer,
                            StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // For a known address, the old entry is dropped and replaced by the
                        // unknown placeholder. The warning dialog and log entry appear only if the
                        // registry still reports the address after Remove.
                        deviceRegistry.Remove(strIPAddress);
                        if (deviceRegistry.Contains(strIPAddress))
                        {
                            strTxtBuffer = StringTable.LookupString(194771) + strIPAddress + StringTable.LookupString(194784);
                            eventLog.Add(
                                EventLogForm.EventlogType.Warning, strTxtBuffer,
                                EventLogForm.EventlogSource.SNMP, devUknown.GetDeviceTypeName(),
                                strIPAddress);
                            MessageBox.Show(strTxtBuffer,
                                StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        deviceRegistry.Add(strIPAddress, devUknown);
                    }
                }
                else if (fIsMultichannel)
                {
                    // suppressOutput gates every write to outputBox in this method, but it does
                    // not gate the dialogs or the event log.
                    if (!suppressOutput)
                    {
                        outputBox.AppendText(StringTable.LookupString(194809));
                    }

                    // retrieve the device structure, we're going to build it up now
                    strNodeSerial = ReadStringValue(StringTable.LookupString(194699));
                    // Every occurrence of a looked-up substring is stripped from the serial. The
                    // same stripping is applied to Title further down, which is read from the same
                    // key.
                    strNodeSerial = strNodeSerial.Replace(StringTable.LookupString(194721), "");
                    // The node type is read from the same key that served as the multichannel
                    // marker. It is parsed as UInt16, so a value such as "2" selects
                    // MultichannelDevice. Non-numeric text or a value above 65535 throws into the
                    // outer catch.
                    strNodeType = ReadStringValue(StringTable.LookupString(194820));

                    MultichannelDevice devMCInfo;
                    int nIndex;
                    if (Convert.ToUInt16(strNodeType) == 2)
                    {
                        devMCInfo = new MultichannelDevice(strNodeSerial, strIPAddress);
                    }
                    else if (Convert.ToUInt16(strNodeType) == 3)
                    {
                        // Type 3 builds a SwitchDevice into the MultichannelDevice variable. From
                        // here on it gets exactly the same reads, channel loops and registration
                        // as type 2.
                        devMCInfo = new SwitchDevice(strNodeSerial, strIPAddress);
                    }
                    else
                    {
                        // Any other node type produces a DeviceFault whose label carries the raw
                        // type text. For example, type "9" is stored with that 9 appended to the
                        // looked-up prefix.
                        DeviceFault devUnknown = new DeviceFault(strNodeSerial, strIPAddress, StringTable.LookupString(194727) + strNodeType);
                        // Both arms show the same dialog and write the same warning. The only
                        // difference is that a known address has its old entry removed before the
                        // DeviceFault is added.
                        if (!deviceRegistry.Contains(strIPAddress))
                        {
                            deviceRegistry.Add(strIPAddress, devUnknown);
                            MessageBox.Show(StringTable.LookupString(194740) + strNodeType + StringTable.LookupString(194647) + strNodeSerial + StringTable.LookupString(194656) + strIPAddress,
                                StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            timeStamp = DateTime.Now;
                            timeStamp.ToString(StringTable.LookupString(194994));
                            strEventlogData = StringTable.LookupString(194740) + strNodeType + StringTable.LookupString(194674) + strNodeSerial;
                            eventLog.Add(EventLogForm.EventlogType.Warning,
                                strEventlogData, EventLogForm.EventlogSource.SNMP, StringTable.LookupString(194683), strIPAddress);
                        }
                        else
                        {
                            deviceRegistry.Remove(strIPAddress);
                            MessageBox.Show(StringTable.LookupString(194740) + strNodeType + StringTable.LookupString(194647) + strNodeSerial + StringTable.LookupString(194656) + strIPAddress,
                                StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            deviceRegistry.Add(strIPAddress, devUnknown);

                            timeStamp = DateTime.Now;
                            timeStamp.ToString(StringTable.LookupString(194994));
                            strEventlogData = StringTable.LookupString(194740) + strNodeType + StringTable.LookupString(194674) + strNodeSerial;
                            eventLog.Add(EventLogForm.EventlogType.Warning,
                                strEventlogData, EventLogForm.EventlogSource.SNMP, StringTable.LookupString(194683), strIPAddress);
                        }
                        // Returning here skips all the value reads below, so an unsupported node
                        // type leaves only the placeholder in the registry.
                        return;
                    }

                    // The scalar reads below fill the device object field by field. Title is read
                    // from the same key as strNodeSerial and has the same substring removed.
                    devMCInfo.Id = ReadStringValue(StringTable.LookupString(194563));
                    devMCInfo.Title = ReadStringValue(StringTable.LookupString(194699));
                    devMCInfo.Title = devMCInfo.Title.Replace(StringTable.LookupString(194721), "");
                    devMCInfo.Description = ReadStringValue(StringTable.LookupString(194585));
                    devMCInfo.DeviceId = ReadUShort(StringTable.LookupString(194615));
                    devMCInfo.Label2 = ReadStringValue(StringTable.LookupString(196557));

                    // The information entry is written only when the address is new to the
                    // registry. eventLog is null-checked here, unlike the other eventLog.Add calls
                    // in this method.
                    if (!deviceRegistry.Contains(strIPAddress) && eventLog != null)
                    {
                        strInfo = StringTable.LookupString(196587) + devMCInfo.Description;
                        // The second label is appended after a looked-up separator only when it is
                        // non-empty, so a blank label adds no trailing separator.
                        if (devMCInfo.Label2 != "")
                        {
                            strInfo = strInfo + StringTable.LookupString(196604) + devMCInfo.Label2;
                        }
                        eventLog.Add(EventLogForm.EventlogType.Information, strInfo,
                            EventLogForm.EventlogSource.SNMP, StringTable.LookupString(196503), strIPAddress);
                    }

                    devMCInfo.Manufacturer = ReadStringValue(StringTable.LookupString(196507));
                    devMCInfo.Model = ReadStringValue(StringTable.LookupString(196535));
                    devMCInfo.SerialNumber = ReadStringValue(StringTable.LookupString(196435));
                    devMCInfo.Version = ReadStringValue(StringTable.LookupString(196463));
                    devMCInfo.Location = ReadStringValue(StringTable.LookupString(196363));
                    devMCInfo.Owner = ReadStringValue(StringTable.LookupString(196391));
                    devMCInfo.Notes = ReadStringValue(StringTable.LookupString(196291));
                    devMCInfo.Tag = ReadStringValue(StringTable.LookupString(196319));
                    devMCInfo.ErrorCode = ReadUShort(StringTable.LookupString(196347));
                    devMCInfo.Level = ReadUShort(StringTable.LookupString(196247));
                    devMCInfo.Gain = ReadUShort(StringTable.LookupString(196275));
                    devMCInfo.Comment = ReadStringValue(StringTable.LookupString(196175));
                    devMCInfo.Mute = ReadUShort(StringTable.LookupString(196203));
                    devMCInfo.Solo = ReadUShort(StringTable.LookupString(196103));
                    devMCInfo.Priority = ReadUShort(StringTable.LookupString(196130));
                    devMCInfo.Description2 = ReadStringValue(StringTable.LookupString(196157));
                    devMCInfo.ChannelMode = ReadUShort(StringTable.LookupString(196056));
                    devMCInfo.Delay = ReadUShort(StringTable.LookupString(196091));

                    // InputChannels is filled contiguously. nIndex advances only for ids whose
                    // probe succeeds. For example, with ids {1, 2, 3} and id 2 not answering, slot
                    // 0 comes from id 1 and slot 1 from id 3, and later slots keep whatever the
                    // constructor gave them.
                    nIndex = 0;
                    foreach (ushort usInput in MultichannelDevice.InputChannelIds)
                    {
                        try
                        {
                            // The probe value is parsed only to test that the input exists and is
                            // numeric. A missing key or non-numeric text skips this id without
                            // advancing nIndex.
                            Convert.ToUInt16(snmpManager.Value(StringTable.LookupString(195990) + usInput.ToString()));
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        devMCInfo.InputChannels[nIndex].Name = ReadStringValue(StringTable.LookupString(196016) + usInput.ToString());
                        devMCInfo.InputChannels[nIndex].Description = ReadStringValue(StringTable.LookupString(195922) + usInput.ToString());
                        // Level is read as a signed short here, while Flags is unsigned.
                        devMCInfo.InputChannels[nIndex].Level = ReadShort(StringTable.LookupString(195948) + usInput.ToString());
                        devMCInfo.InputChannels[nIndex].Flags = ReadUShort(StringTable.LookupString(195854) + usInput.ToString());
                        nIndex++;
                    }

                    // The output channels use their own counter, reset to 0, with the same
                    // pack-forward rule as the inputs.
                    nIndex = 0;
                    foreach (ushort usOutput in MultichannelDevice.OutputChannelIds)
                    {
                        try
                        {
                            Convert.ToUInt16(snmpManager.Value(StringTable.LookupString(195880) + usOutput.ToString()));
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        devMCInfo.OutputChannels[nIndex].Name = ReadStringValue(StringTable.LookupString(195786) + usOutput.ToString());
                        devMCInfo.OutputChannels[nIndex].Description = ReadStringValue(StringTable.LookupString(195812) + usOutput.ToString());
                        devMCInfo.OutputChannels[nIndex].Level = ReadShort(StringTable.LookupString(195718) + usOutput.ToString());
                        devMCInfo.OutputChannels[nIndex].Flags = ReadUShort(StringTable.LookupString(195744) + usOutput.ToString());
                        nIndex++;
                    }

                    // The matrix is probed over an 8 by 4 grid of 1-based row and column numbers,
                    // which are shifted to 0-based indexes. For example, row 8, column 4 lands in
                    // Matrix[7, 3]. A cell whose probe fails keeps its existing contents.
                    for (ushort usRow = 1; usRow <= 8; usRow++)
                    {
                        for (ushort usColumn = 1; usColumn <= 4; usColumn++)
                        {
                            try
                            {
                                Convert.ToUInt16(snmpManager.Value(StringTable.LookupString(195650) + usRow.ToString() + StringTable.LookupString(195676) + usColumn.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            // The group comes back as raw bytes and is stored as a hex string
                            // through MultichannelDevice.BytesToHexString.
                            devMCInfo.Matrix[usRow - 1, usColumn - 1].Group = MultichannelDevice.BytesToHexString(
                                ReadBytesValue(StringTable.LookupString(195682) + usRow.ToString() + StringTable.LookupString(195676) + usColumn.ToString()));
                            devMCInfo.Matrix[usRow - 1, usColumn - 1].Label =
                                ReadStringValue(StringTable.LookupString(195708) + usRow.ToString() + StringTable.LookupString(195676) + usColumn.ToString());
                        }
                    }

                    // A failed ownerName read is reported by an error log entry and a warning
                    // dialog, but the probe carries on, so the device is still registered without
                    // this value.
                    try
                    {
                        devMCInfo.ownerName = MultichannelDevice.BytesToHexString(ReadBytesValue(StringTable.LookupString(195614)));
                    }
                    catch (Exception)
                    {
                        timeStamp = DateTime.Now;
                        timeStamp.ToString(StringTable.LookupString(194994));
                        strEventlogData = StringTable.LookupString(195643);
                        // Unlike the other log calls, this entry is written with empty type and
                        // address arguments.
                        eventLog.Add(EventLogForm.EventlogType.Error,
                            strEventlogData, EventLogForm.EventlogSource.SNMP, "", "");
                        MessageBox.Show(StringTable.LookupString(189401) + strIPAddress + StringTable.LookupString(189415),
                            StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    // These three counts are read after the matrix and ownerName steps, and they
                    // are not used to bound the channel loops above.
                    devMCInfo.channelCount = ReadUShort(StringTable.LookupString(189430));
                    devMCInfo.lastChannelIndex = ReadUShort(StringTable.LookupString(189331));
                    devMCInfo.matrixOffset = ReadUShort(StringTable.LookupString(189352));

                    if (!suppressOutput)
                    {
                        // The device's ToString text is written to the debugging output before
                        // registration.
                        outputBox.AppendText(devMCInfo.ToString());
                    }

                    // Check if the map has the node
                    if (!deviceRegistry.Contains(strIPAddress))
                    {
                        // The fully built multichannel object goes into the registry keyed by IP
                        // address.
                        deviceRegistry.Add(strIPAddress, devMCInfo);
                    }
                    else
                    {
                        // A re-probed address has its old entry replaced. The warning dialog
                        // appears only if the registry still reports the address after Remove.
                        deviceRegistry.Remove(strIPAddress);
                        if (deviceRegistry.Contains(strIPAddress))
                        {
                            MessageBox.Show(StringTable.LookupString(189401) + strIPAddress +
                                            StringTable.LookupString(194784), StringTable.LookupString(194763),
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        deviceRegistry.Add(strIPAddress, devMCInfo);
                    }
                }
                else if (fIsCharger)
                {
                    // This branch is taken only when the charger marker answered.
                    if (!suppressOutput)
                    {
                        outputBox.AppendText(StringTable.LookupString(189259));
                    }

                    // retrieve the chargers structure, we're going to build it up now
                    strNodeSerial = ReadStringValue(StringTable.LookupString(189264));
                    // The charger serial is read from its own key but stripped of the same
                    // substring as the multichannel serial.
                    strNodeSerial = strNodeSerial.Replace(StringTable.LookupString(194721), "");
                    strNodeType = ReadStringValue(StringTable.LookupString(194926));

                    ChannelDevice devChgInfo;
                    string strChannelType;
                    Channel channel;
                    string strChannelName;
                    ushort usChannelCount;

                    // Only node type 1 is handled. Any other numeric value registers a DeviceFault
                    // and returns, using the same first-time and replacement pattern as the
                    // multichannel branch. Non-numeric text throws into the outer catch.
                    if (Convert.ToUInt16(strNodeType) != 1)
                    {
                        DeviceFault devUnknown = new DeviceFault(strNodeSerial, strIPAddress, StringTable.LookupString(194727) + strNodeType);
                        if (!deviceRegistry.Contains(strIPAddress))
                        {
                            deviceRegistry.Add(strIPAddress, devUnknown);
                            MessageBox.Show(StringTable.LookupString(189294) + strNodeType + StringTable.LookupString(194647) + strNodeSerial + StringTable.LookupString(189193) + strIPAddress,
                                StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            timeStamp = DateTime.Now;
                            timeStamp.ToString(StringTable.LookupString(194994));
                            strEventlogData = StringTable.LookupString(189294) + strNodeType + StringTable.LookupString(194674) + strNodeSerial;
                            eventLog.Add(EventLogForm.EventlogType.Warning,
                                strEventlogData, EventLogForm.EventlogSource.SNMP, StringTable.LookupString(194683), strIPAddress);
                        }
                        else
                        {
                            deviceRegistry.Remove(strIPAddress);
                            MessageBox.Show(StringTable.LookupString(189294) + strNodeType + StringTable.LookupString(194647) + strNodeSerial + StringTable.LookupString(189193) + strIPAddress,
                                StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            deviceRegistry.Add(strIPAddress, devUnknown);

                            timeStamp = DateTime.Now;
                            timeStamp.ToString(StringTable.LookupString(194994));
                            strEventlogData = StringTable.LookupString(189294) + strNodeType + StringTable.LookupString(194674) + strNodeSerial;
                            eventLog.Add(EventLogForm.EventlogType.Warning,
                                strEventlogData, EventLogForm.EventlogSource.SNMP, StringTable.LookupString(194683), strIPAddress);
                        }
                        // Returning skips the channel enumeration, so an unsupported charger type
                        // leaves only the placeholder in the registry.
                        return;
                    }

                    // The device object is created with the stripped serial and the address, and
                    // then filled field by field.
                    devChgInfo = new ChannelDevice(strNodeSerial, strIPAddress);
                    devChgInfo.Id = ReadStringValue(StringTable.LookupString(189211));
                    devChgInfo.Title = ReadStringValue(StringTable.LookupString(189264));
                    devChgInfo.Title = devChgInfo.Title.Replace(StringTable.LookupString(194721), "");
                    devChgInfo.Description = ReadStringValue(StringTable.LookupString(189233));
                    // Code is used further down as the base channel count for enumeration.
                    devChgInfo.Code = ReadUShort(StringTable.LookupString(189135));
                    devChgInfo.Amount = ReadUShort(StringTable.LookupString(189157));
                    devChgInfo.Manufacturer = ReadStringValue(StringTable.LookupString(189059));
                    devChgInfo.Model = ReadStringValue(StringTable.LookupString(189087));
                    devChgInfo.SerialNumber = ReadStringValue(StringTable.LookupString(189115));
                    devChgInfo.Version = ReadStringValue(StringTable.LookupString(189015));
                    devChgInfo.Location = ReadStringValue(StringTable.LookupString(189043));
                    devChgInfo.Owner = ReadStringValue(StringTable.LookupString(188943));
                    devChgInfo.Notes = ReadStringValue(StringTable.LookupString(188971));
                    devChgInfo.Tag = ReadStringValue(StringTable.LookupString(188871));
                    devChgInfo.Notes2 = ReadStringValue(StringTable.LookupString(188899));

                    // These three checks reconcile the reported Model with the value that should
                    // hold the device address. For the first known model, a mismatched
                    // SerialNumber is reported and overwritten with the address. For the second, a
                    // mismatch against Owner is reported, and SerialNumber is also set to the
                    // address.
                    if (devChgInfo.Model == StringTable.LookupString(188920) && devChgInfo.SerialNumber != strIPAddress)
                    {
                        MessageBox.Show(StringTable.LookupString(188926) + strIPAddress + StringTable.LookupString(188809) + devChgInfo.Model +
                                        StringTable.LookupString(188823) + devChgInfo.SerialNumber + StringTable.LookupString(188854) + strIPAddress,
                            StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        devChgInfo.SerialNumber = strIPAddress;
                    }
                    else if (devChgInfo.Model == StringTable.LookupString(188752) && devChgInfo.Owner != strIPAddress)
                    {
                        MessageBox.Show(StringTable.LookupString(188926) + strIPAddress + StringTable.LookupString(188809) + devChgInfo.Model +
                                        StringTable.LookupString(188758) + devChgInfo.Owner + StringTable.LookupString(188799) + strIPAddress,
                            StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        devChgInfo.SerialNumber = strIPAddress;
                    }
                    else if (devChgInfo.Model != StringTable.LookupString(188752) && devChgInfo.Model != StringTable.LookupString(188920))
                    {
                        MessageBox.Show(StringTable.LookupString(188926) + strIPAddress + StringTable.LookupString(188698) + devChgInfo.Model +
                                        StringTable.LookupString(188729) + devChgInfo.SerialNumber + StringTable.LookupString(188623) + devChgInfo.Owner +
                                        StringTable.LookupString(188640) + strIPAddress + StringTable.LookupString(188557),
                            StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        devChgInfo.SerialNumber = strIPAddress;
                        devChgInfo.Model = StringTable.LookupString(188920);
                    }

                    // The first-time information entry appends Notes2 after a separator only when
                    // Notes2 is non-empty, matching the multichannel branch.
                    if (!deviceRegistry.Contains(strIPAddress) && eventLog != null)
                    {
                        strInfo = StringTable.LookupString(188524) + devChgInfo.Description;
                        if (devChgInfo.Notes2 != "")
                        {
                            strInfo = strInfo + StringTable.LookupString(196604) + devChgInfo.Notes2;
                        }
                        eventLog.Add(EventLogForm.EventlogType.Information, strInfo,
                            EventLogForm.EventlogSource.SNMP, StringTable.LookupString(188425), strIPAddress);
                    }

                    // The loop bound is the larger of Code and MappedCode. For example, Code 4
                    // with MappedCode 6 gives a bound of 6, and Code 4 with MappedCode 2 gives 4.
                    usChannelCount = devChgInfo.Code;
                    if (devChgInfo.MappedCode > devChgInfo.Code)
                    {
                        usChannelCount = devChgInfo.MappedCode;
                    }

                    // Channel numbers are 1-based and are used directly as key suffixes.
                    for (ushort usChannel = 1; usChannel <= usChannelCount; usChannel++)
                    {
                        // On the last pass, if MappedCode is above the current number, the counter
                        // jumps to MappedCode. That pass then reads channel MappedCode, and the
                        // loop ends after it.
                        if (usChannel == usChannelCount && usChannel < devChgInfo.MappedCode)
                        {
                            usChannel = devChgInfo.MappedCode;
                        }

                        // channel is reset on every pass so that no object from an earlier channel
                        // can be reused.
                        channel = null;
                        try
                        {
                            // This call tests whether the channel exists. If it throws, the
                            // channel number is skipped and nothing is added to Entries for it.
                            strChannelType = snmpManager.Value(StringTable.LookupString(188433) + usChannel.ToString());
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        // The type is read again through ReadStringValue, and that result, not the
                        // raw probe value, drives the switch.
                        strChannelType = ReadStringValue(StringTable.LookupString(188433) + usChannel.ToString());
                        strChannelName = ReadStringValue(StringTable.LookupString(188460) + usChannel.ToString());
                        // Surrounding whitespace is trimmed from the name, because the name
                        // becomes the fallback Id below.
                        strChannelName = strChannelName.Trim();

                        // The type text is parsed as UInt16. Types 4 through 8 each map to one
                        // channel class. Any other number falls to default, and non-numeric text
                        // throws into the outer catch, which ends the whole probe.
                        switch (Convert.ToUInt16(strChannelType))
                        {
                            case 5:
                                channel = new RelayChannel(strChannelName, usChannel, devChgInfo.Title, devChgInfo.Id);
                                break;
                            case 4:
                                channel = new DimmerChannel(strChannelName, usChannel, devChgInfo.Title, devChgInfo.Id);
                                break;
                            case 8:
                                channel = new SensorChannel(strChannelName, usChannel, devChgInfo.Title, devChgInfo.Id);
                                break;
                            case 6:
                                channel = new CounterChannel(strChannelName, usChannel, devChgInfo.Title, devChgInfo.Id);
                                break;
                            case 7:
                                channel = new TimerChannel(strChannelName, usChannel, devChgInfo.Title, devChgInfo.Id);
                                break;
                            // An unrecognised channel type is reported by both a dialog and a
                            // warning log entry. It is then stored as an UnknownChannel that
                            // carries the raw type text in its label.
                            default:
                                timeStamp = DateTime.Now;
                                timeStamp.ToString(StringTable.LookupString(194994));
                                strEventlogData = StringTable.LookupString(190415) + strChannelType + StringTable.LookupString(190438) +
                                                  usChannel.ToString() + StringTable.LookupString(194674) + strChannelName;
                                MessageBox.Show(StringTable.LookupString(190415) + strChannelType + StringTable.LookupString(194647) + strChannelName +
                                                StringTable.LookupString(190445) + usChannel.ToString() + StringTable.LookupString(190463) + strIPAddress,
                                    StringTable.LookupString(194763), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                channel = new UnknownChannel(strChannelName, usChannel, devChgInfo.Title, devChgInfo.Id,
                                    StringTable.LookupString(190344) + strChannelType);
                                eventLog.Add(EventLogForm.EventlogType.Warning, strEventlogData,
                                    EventLogForm.EventlogSource.SNMP, channel.GetDeviceTypeName(), strIPAddress + StringTable.LookupString(190374));
                                // Only a few fields are read for an unknown channel. Description
                                // is padded to four characters with leading zeros, as in the main
                                // path.
                                channel.Description = ReadStringValue(StringTable.LookupString(190377) + usChannel.ToString());
                                channel.Description = channel.Description.PadLeft(4, '0');
                                channel.Code = ReadStringValue(StringTable.LookupString(190276) + usChannel.ToString());
                                channel.Label3 = ReadStringValue(StringTable.LookupString(190310) + usChannel.ToString());
                                channel.Id = ReadStringValue(StringTable.LookupString(190208) + usChannel.ToString());
                                // An empty Id falls back to the trimmed channel name.
                                if (channel.Id == "")
                                {
                                    channel.Id = strChannelName;
                                }
                                // The unknown channel is added under channel.Level. The continue
                                // then skips the full set of reads and sub-tables below.
                                devChgInfo.Entries.Add(channel.Level, channel);
                                continue;
                        }

                        // Level is set to the channel number, and that number is the key under
                        // which the channel is added to Entries at the end of this pass.
                        channel.Level = usChannel;
                        channel.Rank = ReadUShort(StringTable.LookupString(190242) + usChannel.ToString());
                        channel.Description = ReadStringValue(StringTable.LookupString(190377) + usChannel.ToString());
                        // PadLeft(4, '0') turns "7" into "0007" and leaves text of four or more
                        // characters unchanged.
                        channel.Description = channel.Description.PadLeft(4, '0');
                        channel.Code = ReadStringValue(StringTable.LookupString(190276) + usChannel.ToString());
                        channel.Label3 = ReadStringValue(StringTable.LookupString(190310) + usChannel.ToString());
                        channel.Priority = ReadUShort(StringTable.LookupString(190269) + usChannel.ToString());
                        channel.Threshold = ReadUShort(StringTable.LookupString(190168) + usChannel.ToString());
                        channel.Capacity = ReadUShort(StringTable.LookupString(190203) + usChannel.ToString());
                        channel.Limit = ReadUShort(StringTable.LookupString(190102) + usChannel.ToString());
                        channel.Offset = ReadUShort(StringTable.LookupString(190128) + usChannel.ToString());
                        channel.Span = ReadUShort(StringTable.LookupString(190034) + usChannel.ToString());
                        channel.Mode = ReadUShort(StringTable.LookupString(190060) + usChannel.ToString());
                        channel.Notes = ReadStringValue(StringTable.LookupString(189966) + usChannel.ToString());
                        // The nullable read lets a missing Index become ushort.MaxValue (65535)
                        // instead of 0.
                        channel.Index = ReadNullableUShort(StringTable.LookupString(189992) + usChannel.ToString()).GetValueOrDefault(ushort.MaxValue);
                        channel.Version = ReadUShort(StringTable.LookupString(189898) + usChannel.ToString());
                        channel.Bias = ReadUShort(StringTable.LookupString(189924) + usChannel.ToString());
                        channel.Ratio = ReadUShort(StringTable.LookupString(189829) + usChannel.ToString());
                        channel.Factor = ReadUShort(StringTable.LookupString(189862) + usChannel.ToString());
                        channel.Sample = ReadUShort(StringTable.LookupString(189767) + usChannel.ToString());
                        channel.Stride = ReadUShort(StringTable.LookupString(189792) + usChannel.ToString());
                        channel.Extent = ReadUShort(StringTable.LookupString(189697) + usChannel.ToString());
                        channel.Checksum = ReadUShort(StringTable.LookupString(189730) + usChannel.ToString());
                        channel.Bound = ReadUShort(StringTable.LookupString(189635) + usChannel.ToString());
                        channel.Margin = ReadUShort(StringTable.LookupString(189660) + usChannel.ToString());
                        channel.Tolerance = ReadUShort(StringTable.LookupString(189693) + usChannel.ToString());
                        channel.Window = ReadUShort(StringTable.LookupString(189598) + usChannel.ToString());
                        channel.Floor = ReadUShort(StringTable.LookupString(189631) + usChannel.ToString());
                        channel.Anchor = ReadUShort(StringTable.LookupString(189528) + usChannel.ToString());
                        channel.Pivot = ReadUShort(StringTable.LookupString(189561) + usChannel.ToString());
                        channel.Ceiling = ReadUShort(StringTable.LookupString(189466) + usChannel.ToString());
                        // The fallback applies to both null and empty Id, and the trimmed channel
                        // name is used.
                        if (string.IsNullOrEmpty(channel.Id))
                        {
                            channel.Id = strChannelName;
                        }

                        // The bounds 1 to 1 make this loop run exactly once, filling only slot 0
                        // of Labels and Ordinals.
                        for (ushort usLabel = 1; usLabel <= 1; usLabel++)
                        {
                            try
                            {
                                // The raw value is stored first only so that a throw can skip the
                                // slot. On success it is overwritten by ReadStringValue of the
                                // same key.
                                channel.Labels[usLabel - 1] = snmpManager.Value(StringTable.LookupString(189499) + usChannel.ToString() + StringTable.LookupString(195676) + usLabel.ToString());
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            channel.Labels[usLabel - 1] = ReadStringValue(StringTable.LookupString(189499) + usChannel.ToString() + StringTable.LookupString(195676) + usLabel.ToString());
                            channel.Ordinals[usLabel - 1] = ReadUShort(StringTable.LookupString(191445) + usChannel.ToString() + StringTable.LookupString(195676) + usLabel.ToString());
                        }

                        channel.Used = ReadUShort(StringTable.LookupString(191479) + usChannel.ToString());
                        channel.Reach = ReadUShort(StringTable.LookupString(191377) + usChannel.ToString());
                        // Skew is the only channel field in this block read as a signed short.
                        channel.Skew = ReadShort(StringTable.LookupString(191411) + usChannel.ToString());
                        channel.Depth = ReadUShort(StringTable.LookupString(191309) + usChannel.ToString());
                        channel.Trail = ReadUShort(StringTable.LookupString(191343) + usChannel.ToString());
                        channel.Run = ReadUShort(StringTable.LookupString(191241) + usChannel.ToString());
                        channel.Pace = ReadUShort(StringTable.LookupString(191274) + usChannel.ToString());
                        channel.Spare = ReadUShort(StringTable.LookupString(191179) + usChannel.ToString());
                        channel.Hold = ReadUShort(StringTable.LookupString(191205) + usChannel.ToString());
                        channel.Rest = ReadUShort(StringTable.LookupString(191110) + usChannel.ToString());
                        channel.Lift = ReadUShort(StringTable.LookupString(191143) + usChannel.ToString());
                        channel.Drop = ReadUShort(StringTable.LookupString(191040) + usChannel.ToString());
                        channel.Turn = ReadUShort(StringTable.LookupString(191073) + usChannel.ToString());
                        channel.Yaw = ReadUShort(StringTable.LookupString(190978) + usChannel.ToString());
                        channel.Roll = ReadUShort(StringTable.LookupString(191011) + usChannel.ToString());
                        channel.Kick = ReadUShort(StringTable.LookupString(191036) + usChannel.ToString());
                        channel.Drift = ReadUShort(StringTable.LookupString(190941) + usChannel.ToString());
                        channel.Shear = ReadUShort(StringTable.LookupString(190974) + usChannel.ToString());
                        channel.Stress = ReadUShort(StringTable.LookupString(190879) + usChannel.ToString());

                        // Each of the eight bank slots is probed, and the parsed probe value
                        // itself is stored in Banks. If the key is missing or the value is not
                        // numeric, the slot is left as it was and its Vaults and Cells reads are
                        // skipped.
                        for (ushort usBank = 1; usBank <= 8; usBank++)
                        {
                            try
                            {
                                channel.Banks[usBank - 1] = Convert.ToUInt16(snmpManager.Value(StringTable.LookupString(190904) + usChannel.ToString() + StringTable.LookupString(195676) + usBank.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            // The per-slot keys are built as channel number, a looked-up
                            // separator, then slot number. The same layout is used for the label,
                            // pin and tier tables.
                            channel.Vaults[usBank - 1] = ReadUShort(StringTable.LookupString(190810) + usChannel.ToString() + StringTable.LookupString(195676) + usBank.ToString());
                            channel.Cells[usBank - 1] = ReadUShort(StringTable.LookupString(190836) + usChannel.ToString() + StringTable.LookupString(195676) + usBank.ToString());
                        }

                        // The pin table follows the bank pattern: Pins keeps the parsed probe
                        // value, and Rows, Columns and Lanes are filled only when the probe
                        // succeeds.
                        for (ushort usPin = 1; usPin <= 8; usPin++)
                        {
                            try
                            {
                                channel.Pins[usPin - 1] = Convert.ToUInt16(snmpManager.Value(StringTable.LookupString(190742) + usChannel.ToString() + StringTable.LookupString(195676) + usPin.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            channel.Rows[usPin - 1] = ReadUShort(StringTable.LookupString(190768) + usChannel.ToString() + StringTable.LookupString(195676) + usPin.ToString());
                            channel.Columns[usPin - 1] = ReadUShort(StringTable.LookupString(190674) + usChannel.ToString() + StringTable.LookupString(195676) + usPin.ToString());
                            channel.Lanes[usPin - 1] = ReadUShort(StringTable.LookupString(190700) + usChannel.ToString() + StringTable.LookupString(195676) + usPin.ToString());
                        }

                        // The tier table follows the same pattern: Tiers keeps the probe value,
                        // and Ledgers, Tables and Stacks are read only for slots that answered.
                        for (ushort usTier = 1; usTier <= 8; usTier++)
                        {
                            try
                            {
                                channel.Tiers[usTier - 1] = Convert.ToUInt16(snmpManager.Value(StringTable.LookupString(190606) + usChannel.ToString() + StringTable.LookupString(195676) + usTier.ToString()));
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            channel.Ledgers[usTier - 1] = ReadUShort(StringTable.LookupString(190632) + usChannel.ToString() + StringTable.LookupString(195676) + usTier.ToString());
                            channel.Tables[usTier - 1] = ReadUShort(StringTable.LookupString(190538) + usChannel.ToString() + StringTable.LookupString(195676) + usTier.ToString());
                            channel.Stacks[usTier - 1] = ReadUShort(StringTable.LookupString(190564) + usChannel.ToString() + StringTable.LookupString(195676) + usTier.ToString());
                        }

                        // The fully read channel is added under its channel number, set into Level
                        // above.
                        devChgInfo.Entries.Add(channel.Level, channel);
                    }

                    // These device-wide values are read only after every channel has been
                    // enumerated.
                    devChgInfo.Title3 = ReadStringValue(StringTable.LookupString(190470));
                    devChgInfo.Serial = ReadStringValue(StringTable.LookupString(190497));
                    devChgInfo.Model2 = ReadStringValue(StringTable.LookupString(190524));

                    // This information entry needs a new address, a non-null eventLog and a
                    // non-empty Title3. It passes SerialNumber as the address argument, and by
                    // this point SerialNumber may hold the IP address written by the model checks.
                    if (!deviceRegistry.Contains(strIPAddress) && eventLog != null && devChgInfo.Title3 != "")
                    {
                        eventLog.Add(EventLogForm.EventlogType.Information, StringTable.LookupString(192479) + devChgInfo.Title3,
                            EventLogForm.EventlogSource.SNMP, StringTable.LookupString(188425), devChgInfo.SerialNumber);
                    }

                    devChgInfo.Comment = ReadStringValue(StringTable.LookupString(192395));
                    devChgInfo.Index = ReadUShort(StringTable.LookupString(192422));
                    devChgInfo.Flags = ReadUShort(StringTable.LookupString(192321));
                    devChgInfo.Level = ReadUShort(StringTable.LookupString(192348));
                    // The header fields are all read as signed shorts, unlike most other numeric
                    // fields here.
                    devChgInfo.Header.Id = ReadShort(StringTable.LookupString(192383));
                    devChgInfo.Header.Count = ReadShort(StringTable.LookupString(192282));
                    devChgInfo.Header.Flags = ReadShort(StringTable.LookupString(192309));
                    devChgInfo.Header.Spare = ReadShort(StringTable.LookupString(192208));
                    devChgInfo.Header.Mode = ReadShort(StringTable.LookupString(192243));
                    devChgInfo.Header.Status = ReadShort(StringTable.LookupString(192142));
                    devChgInfo.Header.Reserved = ReadShort(StringTable.LookupString(192169));
                    devChgInfo.Header.Pad = ReadShort(StringTable.LookupString(192068));
                    devChgInfo.Header.Checksum = ReadShort(StringTable.LookupString(192103));

                    // check if the map has the node
                    if (!deviceRegistry.Contains(strIPAddress))
                    {
                        // The charger object is registered only after all channel and header reads
                        // have succeeded.
                        deviceRegistry.Add(strIPAddress, devChgInfo);
                    }
                    else
                    {
                        // A known address is replaced. The warning dialog appears only if the
                        // registry still reports the address after Remove.
                        deviceRegistry.Remove(strIPAddress);
                        if (deviceRegistry.Contains(strIPAddress))
                        {
                            MessageBox.Show(StringTable.LookupString(192002) + strIPAddress +
                                            StringTable.LookupString(194784), StringTable.LookupString(194763),
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        deviceRegistry.Add(strIPAddress, devChgInfo);
                    }

                    // do the info out to the packet debugging window
                    if (!suppressOutput)
                    {
                        // The charger dump is written after registration and is followed by a
                        // looked-up trailing string.
                        outputBox.AppendText(devChgInfo.ToString() + StringTable.LookupString(192008));
                    }
                }
            }
            catch (Exception ex)
            {
                // The cursor is reset first, so an error raised during a long probe does not leave
                // a busy cursor while the dialog is open. The dialog shows only the exception
                // message.
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                MessageBox.Show(StringTable.LookupString(192013) + ex.Message,
                                StringTable.LookupString(191937), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends the configuration to the device according to its type
        /// </summary>
        /// <param name="strIPAddress">IP address of device</param>
        /// <param name="dev">The device object with our data</param>
        private void DispatchDevice(string strIPAddress, ConfiguredDevice dev)
        {
            // A failure in either configuration path, or in the cast below, is caught here and
            // shown as an error dialog naming the address.
            try
            {
                // based on device type do different set requests
                switch (dev.Kind)
                {
                    // Chargers are sent as-is, without a cast.
                    case DeviceType.Charger:
                        SendConfiguration(strIPAddress, dev);
                        break;
                    // The multichannel path casts dev to MultichannelDevice. If the object is not
                    // that type, the cast throws InvalidCastException into the catch below instead
                    // of configuring anything.
                    case DeviceType.Multichannel:
                        // cast the device right
                        MultichannelDevice devMC = (MultichannelDevice)dev;

                        // program the base node
                        ConfigureDevice(strIPAddress, devMC);
                        break;
                    // For any other Kind nothing is sent. A warning dialog lists the address, the
                    // device Id and the Kind, with the same looked-up separator between each.
                    default:
                        MessageBox.Show(StringTable.LookupString(191947) + strIPAddress + StringTable.LookupString(191976) +
                                        dev.Id + StringTable.LookupString(191976) + dev.Kind.ToString(),
                                        StringTable.LookupString(191981), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The cursor is restored before the error dialog, which shows the address and the
                // exception message.
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                MessageBox.Show(StringTable.LookupString(191989) + strIPAddress + StringTable.LookupString(191889) + ex.Message,
                    StringTable.LookupString(191894), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
