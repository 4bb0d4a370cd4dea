/*
 * Pushes a multichannel device's settings to it and reads its configuration back over SNMP,
 * through the form's shared snmpManager and its helper methods. Every OID and message text comes
 * from ResourceStrings.LookupString by numeric id. Channel and matrix OIDs are built by appending
 * channel, row or column numbers to a looked-up prefix. Write paths set RemoteHost, call
 * DiscoverDevices, clear snmpManager.Objects, switch to the write community, queue the objects and
 * send one SendSetRequest, which CheckSnmpManagerError then checks. Read paths build an ordered
 * OID list, fetch it with GetValues and unpack the returned strings by position, so the order of
 * the names and the order of parsing must match.
 */
using System;
using System.Collections.Generic;
using BoltConfig.Devices;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;


namespace BoltConfig
{
    public partial class BoltConfigForm
    {

        #region " SNMP Routines "


        /// <summary>
        /// Writes every setting held in dev to the device at ipAddress in one SNMP set request and
        /// returns true on success. Any kind other than Multichannel is refused with a warning that
        /// names the address, id and kind. An exception from any step is caught and shown with the
        /// address and message, and the method returns false.
        /// </summary>
        private bool ConfigureDevice(string ipAddress, MultichannelDevice dev)
        {

            try
            {
                // The default label is written first, but C# matches cases by value, so it only
                // handles kinds that have no case of their own.
                switch (dev.Kind)
                {
                    default:
                        DialogResult res = MessageBox.Show((ResourceStrings.LookupString(191896) + ipAddress + ResourceStrings.LookupString(191820) + dev.Id + ResourceStrings.LookupString(191820) + dev.Kind.ToString()), ResourceStrings.LookupString(191825), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return false;

                    case DeviceType.Multichannel:
                        // The wait cursor stays up through discovery and the set request. The
                        // discovery-failure, success and exception paths put the default cursor
                        // back.
                        Cursor c = System.Windows.Forms.Cursors.WaitCursor;
                        System.Windows.Forms.Cursor.Current = c;
                        // snmpManager is one form-wide object shared with the other routines.
                        // RemoteHost is set before discovery and before SendSetRequest, so the
                        // request goes to ipAddress.
                        snmpManager.RemoteHost = ipAddress;
                        if (DiscoverDevices() == false)
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            return false;
                        }

                        // SendSetRequest sends the whole Objects collection, so objects left
                        // queued by earlier calls are cleared first. The write community replaces
                        // whatever community an earlier read used.
                        snmpManager.Objects.Clear();
                        snmpManager.Community = Globals.SNMPCommunity_Write;

                        // This nested switch on the same kind holds the per-kind object list, and
                        // only the Multichannel case exists.
                        switch (dev.Kind)
                        {
                            case DeviceType.Multichannel:
                                // Scalar settings go first. Text values are sent as OctetString;
                                // numbers are turned into text with ToString and sent as Integer,
                                // each under its own looked-up OID.
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191833), Value = dev.Id, ObjectType = SNMPObjectTypes.otOctetString });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191863), Value = dev.DeviceId.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191757), Value = dev.ErrorCode.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191785), Value = dev.Level.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191685), Value = dev.Gain.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191713), Value = dev.Comment, ObjectType = SNMPObjectTypes.otOctetString });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191741), Value = dev.Mute.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191641), Value = dev.Solo.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191668), Value = dev.Priority.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191575), Value = dev.Description2, ObjectType = SNMPObjectTypes.otOctetString });

                                // i walks dev.InputChannels in step with the ids in
                                // InputChannelIds, so InputChannels needs at least as many entries
                                // as there are ids. Each channel adds three objects whose OID is a
                                // prefix plus the channel id.
                                ushort i = 0;
                                foreach (ushort channel in MultichannelDevice.InputChannelIds)
                                {
                                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191602) + channel.ToString(), Value = dev.InputChannels[i].Description, ObjectType = SNMPObjectTypes.otOctetString });
                                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191500) + channel.ToString(), Value = dev.InputChannels[i].Level.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(191534) + channel.ToString(), Value = dev.InputChannels[i].Flags.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                    i++;
                                }
                                // i is reset so that output position 0 pairs with the first id in
                                // OutputChannelIds. The same three-object pattern follows, with
                                // flags queued before level here.
                                i = 0;
                                foreach (ushort channel in MultichannelDevice.OutputChannelIds)
                                {
                                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136136) + channel.ToString(), Value = dev.OutputChannels[i].Description, ObjectType = SNMPObjectTypes.otOctetString });
                                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136170) + channel.ToString(), Value = dev.OutputChannels[i].Flags.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136068) + channel.ToString(), Value = dev.OutputChannels[i].Level.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                    i++;
                                }
                                // The matrix is written as 8 rows by 4 outputs: 32 cells with two
                                // objects per cell. An OID is prefix + row + separator + column,
                                // using 1-based numbers, while Matrix is indexed from 0; for
                                // example x=3, y=2 reads Matrix[2,1].
                                ushort noOfOutputs = 4;
                                for (ushort x = 1; x <= 8; x++)
                                {
                                    for (ushort y = 1; y <= noOfOutputs; y++)
                                    {
                                        // Group is a hex string, turned into raw bytes with
                                        // HexStringToBytes and sent through ValueB. Label is sent
                                        // as plain text.
                                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136102) + x.ToString() + ResourceStrings.LookupString(136000) + y.ToString(), ValueB = MultichannelDevice.HexStringToBytes(dev.Matrix[x - 1, y - 1].Group), ObjectType = SNMPObjectTypes.otOctetString });
                                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136006) + x.ToString() + ResourceStrings.LookupString(136000) + y.ToString(), Value = dev.Matrix[x - 1, y - 1].Label, ObjectType = SNMPObjectTypes.otOctetString });
                                    }
                                }
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136032), Value = dev.channelCount.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                // The selectedName object is added only when the value is
                                // non-empty and CryptoHelper.IsValidKey accepts it. Otherwise the
                                // set request leaves that OID out.
                                if (dev.selectedName != "" && CryptoHelper.IsValidKey(dev.selectedName))
                                {
                                    // A 64-character value is turned from hex into bytes and sent
                                    // through ValueB. Any other accepted length is sent as its
                                    // text.
                                    if (dev.selectedName.Length == 64)
                                    {
                                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136061), ValueB = CryptoHelper.HexToBytes(dev.selectedName), ObjectType = SNMPObjectTypes.otOctetString });
                                    }
                                    else
                                    {
                                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(136061), Value = dev.selectedName, ObjectType = SNMPObjectTypes.otOctetString });
                                    }
                                }
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(135962), Value = dev.lastChannelIndex.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(135991), Value = dev.matrixOffset.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                                // The value of the last object is itself a looked-up string sent
                                // as an Integer. It is queued after all the settings, in the same
                                // request.
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(135884), Value = ResourceStrings.LookupString(135913), ObjectType = SNMPObjectTypes.otInteger });
                                break;
                        }
                        // One set request carries every queued object. If CheckSnmpManagerError
                        // returns true, the method returns false before the confirmation box.
                        snmpManager.SendSetRequest();
                        if (CheckSnmpManagerError())
                        {
                            return false;
                        }
                        // The confirmation box is shown, then the cursor is reset, and the break
                        // leads to the final return true.
                        MessageBox.Show(ResourceStrings.LookupString(135919), ResourceStrings.LookupString(135814), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(135817) + ipAddress + ResourceStrings.LookupString(135854) + ex.Message, ResourceStrings.LookupString(135859), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes DeviceType, which must be 0 or 1, to the device at ipAddress in a two-object set
        /// request. The parameter DeviceType hides the DeviceType enum, so inside this method the
        /// name means the ushort. The checks run in order: empty address, value out of range,
        /// address not in deviceRegistry. Each shows a warning and returns false before any network
        /// traffic.
        /// </summary>
        private bool SetUnitNumber(string ipAddress, ushort DeviceType)
        {
            try
            {
                if (ipAddress == "")
                {
                    MessageBox.Show(ResourceStrings.LookupString(135861) + ipAddress, ResourceStrings.LookupString(135759), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;

                }
                if ((DeviceType != 0) && (DeviceType != 1))
                {
                    MessageBox.Show(ResourceStrings.LookupString(135767) + DeviceType.ToString(), ResourceStrings.LookupString(135759), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }

                MultichannelDevice currentDevice;
                // This lookup only acts as a gate: the address must have a registered multichannel
                // entry.
                if (deviceRegistry.TryGetMultichannel(ipAddress, out currentDevice) == false)
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    MessageBox.Show(ResourceStrings.LookupString(135797) + ipAddress, ResourceStrings.LookupString(135759), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;

                }

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                // Follows the same sequence as ConfigureDevice: set the target host, run
                // discovery, clear the object list, switch to the write community, then send one
                // set.
                snmpManager.RemoteHost = ipAddress;

                if (DiscoverDevices() == false)
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    return false;
                }

                snmpManager.Objects.Clear();
                snmpManager.Community = Globals.SNMPCommunity_Write;

                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(135685), Value = DeviceType.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                // The Integer value of the second object is a looked-up string, sent in the same
                // request as the unit number.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(135712), Value = ResourceStrings.LookupString(135741), ObjectType = SNMPObjectTypes.otInteger });

                snmpManager.SendSetRequest();

                if (CheckSnmpManagerError())
                {
                    return false;
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;

                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(135619) + ex.Message, ResourceStrings.LookupString(135651), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
        }

        #endregion

        #region " SNMP Get Routines "

        /// <summary>
        /// Reads one OID and maps the reply text to snmpVal. A reply equal to the first looked-up
        /// string gives 0 and one equal to the second gives 1. Any other reply, or a failed get,
        /// shows an error with the address and the received text and returns false with snmpVal
        /// left at 0.
        /// </summary>
        private bool ReadSwitchState(string ipAddress, out ushort snmpVal)
        {
            try
            {
                Cursor c = Cursors.WaitCursor;
                System.Windows.Forms.Cursor.Current = c;

                bool retval = false;
                // Here ex is the reply text filled in by SNMPGetRequest, not an exception. The ex
                // in the catch is a separate variable.
                string ex;

                // snmpVal is set before the call because an out parameter must be assigned on
                // every return path.
                snmpVal = 0;
                retval = SNMPGetRequest(ipAddress, ResourceStrings.LookupString(135653), out ex);

                if (retval == true)
                {
                    if (ex == ResourceStrings.LookupString(135552))
                    {
                        snmpVal = 0;
                        return retval;
                    }
                    else if (ex == ResourceStrings.LookupString(135558))
                    {
                        snmpVal = 1;
                        return retval;
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        retval = false;
                        MessageBox.Show(ResourceStrings.LookupString(135556) + ipAddress + ResourceStrings.LookupString(135594) + ex, ResourceStrings.LookupString(135506), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return retval;
                    }
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }

                // Reached only when SNMPGetRequest returned false. The message then shows whatever
                // text the call put in ex.
                retval = false;
                MessageBox.Show(ResourceStrings.LookupString(135556) + ipAddress + ResourceStrings.LookupString(135594) + ex, ResourceStrings.LookupString(135506), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(135508) + ipAddress + ResourceStrings.LookupString(135425) + ex.Message, ResourceStrings.LookupString(135506), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                snmpVal = 0;
                return false;
            }
        }

        /// <summary>
        /// Fetches four scalar values plus two values for each input channel at positions 4 to 11
        /// of InputChannelIds, all in one GetValues call. It unpacks them by position into the out
        /// parameters. It returns the result of GetValues, or false when fewer than five values
        /// come back or an exception escapes.
        /// </summary>
        private bool ReadDeviceConfig(string ipAddress, out string serialNumber, out ushort ipAddressType, out ushort ntpClientSetting, out ushort rawTCPSetting, out ushort[] serialBaudRateVals, out short[] routingPhases, out ushort[] routingAmplitudes, out short[] routingFlowPhases)
        {
            bool retval;
            List<string> names = new List<string>();
            string[] oid, rvals;

            try
            {
                // The outputs get defaults up front so they are assigned on every return path,
                // with four entries in each array. The catch repeats this because the compiler
                // cannot assume the try got as far as these lines.
                serialNumber = "";
                ipAddressType = 0;
                ntpClientSetting = 0;
                rawTCPSetting = 0;
                serialBaudRateVals = new ushort[4];
                routingPhases = new short[4];
                routingAmplitudes = new ushort[4];
                routingFlowPhases = new short[4];

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                names.Add(ResourceStrings.LookupString(135430));
                names.Add(ResourceStrings.LookupString(135452));
                names.Add(ResourceStrings.LookupString(135480));
                names.Add(ResourceStrings.LookupString(135381));
                int i = 0;
                int iF1 = 0;
                int iF2 = 0;

                // Only positions 4 to 7 and 8 to 11 add OIDs, two each. With at least 12 ids that
                // gives 4 + 16 = 20 names. The two branches add the same prefixes and differ only
                // in which counter they increase.
                foreach (ushort channel in MultichannelDevice.InputChannelIds)
                {
                    if (i > 3 && i < 8)
                    {
                        names.Add(ResourceStrings.LookupString(135408) + channel.ToString());
                        names.Add(ResourceStrings.LookupString(135314) + channel.ToString());
                        iF1++;
                    }
                    else if (i > 7 && i < 12)
                    {
                        names.Add(ResourceStrings.LookupString(135408) + channel.ToString());
                        names.Add(ResourceStrings.LookupString(135314) + channel.ToString());
                        iF2++;
                    }
                    i++;
                }
                oid = names.ToArray();
                retval = GetValues(ipAddress, oid, out rvals);

                if (retval == true)
                {
                    // Only a reply with fewer than five values is rejected here. The loops below
                    // read up to index 19, so a reply of five to nineteen values fails inside the
                    // inner try instead.
                    if (rvals.Length >= 5)
                    {
                        // A conversion failure is shown, but retval keeps the result of GetValues.
                        // The caller then gets the outputs filled up to the value that failed.
                        try
                        {
                            serialNumber = rvals[0];
                            ipAddressType = Convert.ToUInt16(rvals[1]);
                            ntpClientSetting = Convert.ToUInt16(rvals[2]);
                            rawTCPSetting = Convert.ToUInt16(rvals[3]);

                            // c walks the reply from index 4, two values per channel. Indexes 4 to
                            // 11 fill routingPhases and serialBaudRateVals, first and second of
                            // each pair. Indexes 12 to 19 fill routingFlowPhases and
                            // routingAmplitudes; for example, 12 and 13 go to routingFlowPhases[0]
                            // and routingAmplitudes[0].
                            int c = 4;
                            for (int y = 0; y < 4; y++)
                            {
                                // Convert throws on text that is not numeric or is out of range
                                // for the type. That lands in the inner catch, with the earlier
                                // outputs already set.
                                routingPhases[y] = Convert.ToInt16(rvals[c++]);
                                serialBaudRateVals[y] = Convert.ToUInt16(rvals[c++]);
                            }
                            for (int y = 0; y < 4; y++)
                            {
                                routingFlowPhases[y] = Convert.ToInt16(rvals[c++]);
                                routingAmplitudes[y] = Convert.ToUInt16(rvals[c++]);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            MessageBox.Show(ResourceStrings.LookupString(135340) + ipAddress + ResourceStrings.LookupString(135250) + ex.Message, ResourceStrings.LookupString(135255), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        retval = false;
                        MessageBox.Show(ResourceStrings.LookupString(135340) + ipAddress + ResourceStrings.LookupString(135257) + rvals.Length.ToString(), ResourceStrings.LookupString(135255), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
                return retval;

            }
            catch (Exception ex)
            {
                // The outer catch reports the error and resets every output to its default, so the
                // caller never sees values from a half-finished parse.
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(135340) + ipAddress + ResourceStrings.LookupString(135250) + ex.Message, ResourceStrings.LookupString(135255), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                serialNumber = "";
                ipAddressType = 0;
                ntpClientSetting = 0;
                rawTCPSetting = 0;
                serialBaudRateVals = new ushort[4];
                routingPhases = new short[4];
                routingAmplitudes = new ushort[4];
                routingFlowPhases = new short[4];
                return false;
            }
        }


        /// <summary>
        /// Reads five OIDs in one GetValues call and unpacks them in list order: the serial number
        /// as text, then four values converted to ushort. Errors are handled as in
        /// ReadDeviceConfig: a short reply gives false, and a conversion failure is shown while the
        /// GetValues result is still returned.
        /// </summary>
        private bool ReadDeviceInfo(string ipAddress, out string serialNumber, out ushort ipAddressType, out ushort ntpClientSetting, out ushort rawTCPSetting, out ushort autoSave)
        {
            bool retval;
            List<string> names = new List<string>();
            string[] oid, rvals;

            try
            {
                serialNumber = "";
                ipAddressType = 0;
                ntpClientSetting = 0;
                rawTCPSetting = 0;
                autoSave = 0;

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                names.Add(ResourceStrings.LookupString(135177));
                names.Add(ResourceStrings.LookupString(135207));
                names.Add(ResourceStrings.LookupString(137155));
                names.Add(ResourceStrings.LookupString(137176));
                names.Add(ResourceStrings.LookupString(137204));
                oid = names.ToArray();
                retval = GetValues(ipAddress, oid, out rvals);

                if (retval == true)
                {
                    if (rvals.Length >= 5)
                    {
                        try
                        {
                            serialNumber = rvals[0];
                            ipAddressType = Convert.ToUInt16(rvals[1]);
                            ntpClientSetting = Convert.ToUInt16(rvals[2]);
                            rawTCPSetting = Convert.ToUInt16(rvals[3]);
                            // Convert.ToUInt16 throws on negatives and on values above 65535. That
                            // exception is caught by the inner catch.
                            autoSave = Convert.ToUInt16(rvals[4]);
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            MessageBox.Show(ResourceStrings.LookupString(137111) + ipAddress + ResourceStrings.LookupString(137141) + ex.Message, ResourceStrings.LookupString(137146), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        retval = false;
                        MessageBox.Show(ResourceStrings.LookupString(137111) + ipAddress + ResourceStrings.LookupString(137148) + rvals.Length.ToString(), ResourceStrings.LookupString(137146), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
                return retval;

            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(137111) + ipAddress + ResourceStrings.LookupString(137141) + ex.Message, ResourceStrings.LookupString(137146), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                serialNumber = "";
                ipAddressType = 0;
                ntpClientSetting = 0;
                rawTCPSetting = 0;
                autoSave = 0;
                return false;
            }
        }

        /// <summary>
        /// Reads the settings of one channel, chosen by a zero-based index, together with the
        /// paired per-input values that ReadDeviceConfig also reads, all in one GetValues call. An
        /// index of -1 is refused with a warning before any request is sent.
        /// </summary>
        private bool ReadChannelConfig(string ipAddress, int index, out string Naming, out ushort Format1, out ushort Format2, out ushort Directional, out string[] phases, out string[] amplitudes, out ushort[] PhaseFormat1, out short[] AmplitudePhaseIndent1, out ushort[] PhaseFormat2, out short[] AmplitudePhaseIndent2)
        {
            bool retval;
            List<string> names = new List<string>();
            string[] oid, rvals;
            // noOfOutputs sets how many per-channel OIDs are requested, but the parsing loops use
            // a literal 4. Change both together, or values land in the wrong outputs.
            ushort noOfOutputs = 4;
            

            try
            {
                Naming = "";
                Format1 = 0;
                Format2 = 0;
                Directional = 0;


                // Defaults are set first so every return path, including the index check, has all
                // out parameters assigned.
                phases = new string[] { "", "", "", "" };
                amplitudes = new string[] { "", "", "", "" };
                PhaseFormat1 = new ushort[4];
                AmplitudePhaseIndent1 = new short[4];
                PhaseFormat2 = new ushort[4];
                AmplitudePhaseIndent2 = new short[4];

                if (index == -1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(137068), ResourceStrings.LookupString(136967), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    // Assigns false and returns it in one step.
                    return retval = false;
                }
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                names.Add(ResourceStrings.LookupString(136975));
                names.Add(ResourceStrings.LookupString(136997));
                names.Add(ResourceStrings.LookupString(136897));
                names.Add(ResourceStrings.LookupString(136926));

                int i = 0;
                int iF1 = 0;
                int iF2 = 0;
                // Uses the same position filter (4 to 11) as ReadDeviceConfig, with two OIDs per
                // channel.
                foreach (ushort channel in MultichannelDevice.InputChannelIds)
                {
                    if (i > 3 && i < 8)
                    {
                        names.Add(ResourceStrings.LookupString(136953) + channel.ToString());
                        names.Add(ResourceStrings.LookupString(136859) + channel.ToString());
                        iF1++;
                    }
                    else if (i > 7 && i < 12)
                    {
                        names.Add(ResourceStrings.LookupString(136953) + channel.ToString());
                        names.Add(ResourceStrings.LookupString(136859) + channel.ToString());
                        iF2++;
                    }
                    i++;
                }
                // The channel number in the OID is index + 1; for example, index 0 requests prefix
                // + "1" + separator + x for x = 1 to 4. The values from the first loop become
                // phases and those from the second become amplitudes. With 12 or more input ids
                // that makes 4 + 16 + 4 + 4 = 28 names.
                for (ushort x = 1; x <= noOfOutputs; x++)
                {
                    names.Add(ResourceStrings.LookupString(136885) + (index + 1).ToString() + ResourceStrings.LookupString(136791) + x.ToString());
                }
                for (ushort x = 1; x <= noOfOutputs; x++)
                {
                    names.Add(ResourceStrings.LookupString(136789) + (index + 1).ToString() + ResourceStrings.LookupString(136791) + x.ToString());
                }

                oid = names.ToArray();
                retval = GetValues(ipAddress, oid, out rvals);

                if (retval == true)
                {
                    if (rvals.Length >= 5)
                    {
                        try
                        {
                            Naming = rvals[0];
                            Format1 = Convert.ToUInt16(rvals[1]);
                            Format2 = Convert.ToUInt16(rvals[2]);
                            Directional = Convert.ToUInt16(rvals[3]);
                            // The reply is read by position. Indexes 0 to 3 are scalars. Indexes 4
                            // to 11 are four pairs for AmplitudePhaseIndent1 and PhaseFormat1, and
                            // 12 to 19 four pairs for AmplitudePhaseIndent2 and PhaseFormat2.
                            // Indexes 20 to 23 are phases and 24 to 27 amplitudes. In each pair
                            // the first value is the signed one.
                            int c = 4;
                            for (int y = 0; y < 4; y++)
                            {
                                AmplitudePhaseIndent1[y] = Convert.ToInt16(rvals[c++]);
                                PhaseFormat1[y] = Convert.ToUInt16(rvals[c++]);
                            }
                            for (int y = 0; y < 4; y++)
                            {
                                AmplitudePhaseIndent2[y] = Convert.ToInt16(rvals[c++]);
                                PhaseFormat2[y] = Convert.ToUInt16(rvals[c++]);
                            }
                            // phases and amplitudes keep the raw reply text, with no conversion,
                            // so only the earlier values can make the inner catch fire.
                            for (int y = 0; y < 4; y++)
                            {
                                phases[y] = rvals[c++];
                            }
                            for (int y = 0; y < 4; y++)
                            {
                                amplitudes[y] = rvals[c++];
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            MessageBox.Show(ResourceStrings.LookupString(136823) + ipAddress + ResourceStrings.LookupString(136725) + ex.Message, ResourceStrings.LookupString(136730), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        retval = false;
                        MessageBox.Show(ResourceStrings.LookupString(136823) + ipAddress + ResourceStrings.LookupString(136732) + rvals.Length.ToString(), ResourceStrings.LookupString(136730), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
                return retval;

            }
            catch (Exception ex)
            {
                // The outer catch reports the address and message and rebuilds every output, so
                // callers always get four-element arrays even on failure.
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(136823) + ipAddress + ResourceStrings.LookupString(136725) + ex.Message, ResourceStrings.LookupString(136730), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                Naming = "";
                Format1 = 0;
                Format2 = 0;
                Directional = 0;

                phases = new string[] { "", "", "", "" };
                amplitudes = new string[] { "", "", "", "" };
                PhaseFormat1 = new ushort[4];
                AmplitudePhaseIndent1 = new short[4];
                PhaseFormat2 = new ushort[4];
                AmplitudePhaseIndent2 = new short[4];
                return false;
            }
        }

        #endregion

    }
}
