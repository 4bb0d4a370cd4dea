/*
 * Pushes audio settings to a networked device over SNMP. It covers per-channel input sensitivity
 * and output level, input and output crosspoint routing, per-channel name, volume and mute tables
 * for inputs and outputs, and global ducking settings. Each setter follows the same sequence:
 * reject an empty address, validate its arguments, show a wait cursor, point the shared
 * snmpManager at the address, confirm the device through DiscoverDevices, clear the manager's
 * object list, look the address up in deviceRegistry and accept only the Multichannel or
 * Stationary kinds, queue SNMPObjects, then send a single set request with the write community.
 * Failures end in a false return, most of them after a message box. RemoteHost, Objects and
 * Community live on the one shared manager, so each call leaves it set up for the last address it
 * touched.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;
using BoltConfig.Devices;
using ConfiguredDevice = ExtendedDevice;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        // SET Microphone Sensitivity, request based on Device Type
        private bool SetInputChannelValue(string AIPAddress, MultichannelDevice.AudioInputChannelIndex AChannel, int ASens)
        {
            // The outer try turns any unexpected exception from validation, discovery, lookup or
            // queuing into a message box and a false return, and restores the default cursor
            // first.
            try
            {
                // Only the empty string is rejected here. Because the address is appended to the
                // message, the text shows nothing after "specified".
                if (AIPAddress == "")
                {
                    DialogResult res = MessageBox.Show(" No value for Node Address specified" + AIPAddress, "Audio Bolt - Set Mic Sensitivity", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                   
                // Only 0 and 1 pass. For example, 2 or -1 is reported and rejected before the
                // cursor changes or any network traffic happens.
                if (ASens > 1 || ASens < 0)
                {
                    MessageBox.Show("Error - Sensitivity Value given: " + ASens.ToString()
                                    , "Audio Bolt - Set Mic Sensitivity", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // From here on, every early exit resets Cursor.Current to Default before
                // returning.
                Cursor.Current = Cursors.WaitCursor;

                // Retargets the shared manager. The set request below goes to this address, and
                // the address is also the key for the registry lookup.
                snmpManager.RemoteHost = AIPAddress;

                // Connection is tested before we set the object.
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                // Clearing after discovery and right before queuing keeps objects left in the list
                // from earlier requests out of this set.
                snmpManager.Objects.Clear();

                ConfiguredDevice aDevInfo;
                // The lookup uses the exact address string passed in. A missing entry and an entry
                // stored as null both stop the call with the same message.
                if (!deviceRegistry.TryGetDevice(AIPAddress, out aDevInfo) || aDevInfo == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Could not validate the Device Type for: " + AIPAddress
                                    , "Audio Bolt - Set Mic Sensitivity", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Set Mic gain, if it's a MultiChannel Device or StgTestDevice.
                if (aDevInfo.Kind == DeviceType.Multichannel || aDevInfo.Kind == DeviceType.Stationary)
                {
                    // The enum's numeric value becomes the OID suffix. For example, a channel
                    // whose underlying value is 2 yields the base OID followed by ".2".
                    int _val = (int)AChannel;

                    // The sensitivity (0 or 1) is sent as an SNMP integer built from its decimal
                    // string.
                    snmpManager.Objects.Add(new SNMPObject() { 
                        Oid = MidNodeAIO.Fenlanix_AudioInput_MultiChannel + "." + _val.ToString(),
                        Value = ASens.ToString(),
                        ObjectType = SNMPObjectTypes.otInteger, } 
                    );
                }
                else
                {
                    // Any device kind other than Multichannel or Stationary is refused, so nothing
                    // queued is ever sent to it.
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Incorrect Device Type, not an Audio-Bolt Device: " + AIPAddress
                                    , "Audio Bolt - Set Mic Sensitivity", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                try
                {
                    // The write community is set right before sending and stays on the shared
                    // manager after the method returns.
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // One set request carries the single queued sensitivity object. Errors raised
                    // here are caught by the inner catch, which gives a more specific message.
                    snmpManager.SendSetRequest();


                    // Check Status
                    if (CheckSnmpManagerError())
                    {
                        // A true result from CheckSnmpManagerError counts as a failed set. No
                        // message box is shown here, so any user feedback comes from that helper.
                        return false;
                    }
                    
                }
                catch (Exception e)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Set Microphone Sensitivity Error, with: " + AIPAddress + " , " + e.Message,
                        "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Set Microphone Sensitivity, with: " + AIPAddress +" , " + e.Message,
                    "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

           
        }

        // SET Multi Mic Input Output
        private bool SetInputChannelOption(string AIPAddress, MultichannelDevice.AudioInputChannelIndex AMicIndex, int AXPoint)
        {
            // Same guard structure as SetInputChannelValue, but the value is checked against the
            // channel's label list instead of a 0..1 range.
            try
            {
                if (AIPAddress == "")
                {
                    DialogResult res = MessageBox.Show(" No value for Node Address specified" + AIPAddress, 
                                        "Audio Bolt - Set Micmixer Crosspoint", 
                                        MessageBoxButtons.OK, 
                                        MessageBoxIcon.Exclamation
                                        );
                    return false;
                }

                // Gets the enum member's name for the chosen input channel. Enum.GetName returns
                // null for a value with no named member.
                string AOidNm = System.Enum.GetName(typeof(MultichannelDevice.AudioInputChannelIndex), AMicIndex);

                // AXPoint is compared as its decimal string against the labels
                // MultichannelDevice.GetChannelLabels gives for that channel name, so 3 must
                // appear as "3". A value not found stops the call before any network work.
                if ( MultichannelDevice.GetChannelLabels(AOidNm).Contains(AXPoint.ToString()) == false ) {

                    MessageBox.Show("Error - Crosspoint Value does not exist, with: " + AIPAddress + " , "
                        + AOidNm + " , " + AXPoint.ToString()
                        , "Audio Bolt - Set Micmixer Crosspoint", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    

                    return false;
                }
                   
                // The wait cursor is only shown once the argument checks have passed, so
                // rejections before this point leave the cursor unchanged.
                Cursor.Current = Cursors.WaitCursor;
                   
                snmpManager.RemoteHost = AIPAddress;
                
                // Same reachability check as the other setters. On failure it returns false with
                // no message here.
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                // Any objects already in the list are dropped so the crosspoint set goes out
                // alone.
                snmpManager.Objects.Clear();

                ConfiguredDevice aDevInfo;
                if (!deviceRegistry.TryGetDevice(AIPAddress, out aDevInfo) || aDevInfo == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Could not validate the Device Type for: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer Crosspoint", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Set Crosspoint, if it's a MultiChannel Device or StgTestDevice.
                if (aDevInfo.Kind == DeviceType.Multichannel || aDevInfo.Kind == DeviceType.Stationary)
                {
                    int _val = (int)AMicIndex;
                    // The crosspoint OID is the mic crosspoint base plus "." plus the channel's
                    // numeric value, and the crosspoint number itself is sent as an integer.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = (MidNodeAIO.Fenlanix_AudioInput_MultiChannel_MicCrossPoints+ "." + _val.ToString())
                        , Value = AXPoint.ToString(), ObjectType = SNMPObjectTypes.otInteger, });
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                 
                    MessageBox.Show("Error - Incorrect Device Type, not an Audio-Bolt Device: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer Crosspoint", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }


                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();

                    // Check Status
                    if (CheckSnmpManagerError())
                    {
                        // Unlike some sibling setters, this path restores the default cursor when
                        // the SNMP status check reports an error.
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                  
                }
                catch (Exception e)
                {
                    Cursor.Current = Cursors.Default;

                    MessageBox.Show("Set Micmixer Crosspoint Error , with: " + AIPAddress + " , " + e.Message,
                        "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return false;

                }
                // Restores the normal cursor before reporting success.
                Cursor.Current = Cursors.Default;
                return true;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Set Micmixer Crosspoint, with: " + AIPAddress + " , " + e.Message, 
                    "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
  
        // SET Multi Channel PreProcessing for MIC
        private bool SetInputTable(
                    string AIPAddress, 
                    string[] MicNames,
                    int[] IsMute,
                    int[] Volume)
        {
            // Writes name, volume and mute for every input channel in one set request. The three
            // arrays are matched to channels by position.
            try
            {
                if (AIPAddress == "")
                {
                    DialogResult res = MessageBox.Show(" No value for Node Address specified" + AIPAddress,
                                        "Audio Bolt - Set Micmixer PreProcessing",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation
                                        );
                    return false;
                }

                // Check Length of sets.
                if (MicNames.Length != IsMute.Length || MicNames.Length != Volume.Length)
                {
                    // This message box has no caption or icon, unlike the other validation
                    // messages.
                    MessageBox.Show("Set PreProcessing Error, Lengths of set are different - Elements must equal.");
                    return false;
                }
                   
                Cursor.Current = Cursors.WaitCursor;
                   
                snmpManager.RemoteHost = AIPAddress;
                
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                snmpManager.Objects.Clear();

                ConfiguredDevice aDevInfo;
                if (!deviceRegistry.TryGetDevice(AIPAddress, out aDevInfo) || aDevInfo == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Could not validate the Device Type for: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer PreProcessing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Set PreProcessing, if it's a MultiChannel Device or StgTestDevice.
                if (aDevInfo.Kind == DeviceType.Multichannel || aDevInfo.Kind == DeviceType.Stationary)
                {
                    // i is the position in the caller's arrays. It advances once per channel id,
                    // independent of the id values.
                    int i = 0;
                    // The channel ids come from MultichannelDevice.InputChannelIds, not from the
                    // arrays. The i-th id takes element i of each array. If the arrays are shorter
                    // than the id list, indexing throws and the outer catch reports it, and
                    // surplus array elements are ignored. For example, ids 1..4 with four-element
                    // arrays pair MicNames[0] with id 1.
                    foreach (UInt16 _val in MultichannelDevice.InputChannelIds)
                    {
                        string _str = MicNames[i];
                        int _intIsMute = IsMute[i];
                        int _intVolume = Volume[i];

                        // The name is sent as an octet string under the name base OID, suffixed
                        // with the channel id.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioInput_MultiChannel_MicName + "." + _val.ToString(),
                            Value = _str,
                            ObjectType = SNMPObjectTypes.otOctetString,
                        });

                        // Volume goes out as an integer string under the preprocessing volume OID
                        // for the same channel id.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioInput_MultiChannel_Volume_Preproccessing + "." + _val.ToString(),
                            Value = _intVolume.ToString(),
                            ObjectType = SNMPObjectTypes.otInteger,
                        });

                        // Mute goes out as an integer under the mute OID. Each channel adds three
                        // objects, so four ids produce twelve objects in the one request.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioInput_MultiChannel_IsMute + "." + _val.ToString(),
                            Value = _intIsMute.ToString(),
                            ObjectType = SNMPObjectTypes.otInteger,
                        });
                     
                        ++i;
                    }
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Incorrect Device Type, not an Audio-Bolt Device: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer PreProcessing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                    
                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // All queued names, volumes and mutes for every channel travel in this single
                    // set request.
                    snmpManager.SendSetRequest();

                    // Check Status
                    if (CheckSnmpManagerError())
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Set Micmixer PreProcessing Error, with: " + AIPAddress
                        + " , " + e.Message,"SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Set Micmixer PreProcessing, with: " + AIPAddress + " , " + e.Message,
                    "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }

        // SET Audio Output Level, request based on Device Type
        private bool SetOutputChannelValue(string AIPAddress, MultichannelDevice.AudioOutputChannelIndex AChannel, int ALevel)
        {
            // Mirrors SetInputChannelValue for the output side, using the output enum and the
            // audio output OID base.
            try
            {
                if (AIPAddress == "")
                {
                    DialogResult res = MessageBox.Show(" No value for Node Address specified" + AIPAddress, "Audio Bolt - Set Audio Output Level", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // The output level accepts only 0 or 1. For example, 5 is reported and rejected
                // before any SNMP work.
                if (ALevel > 1 || ALevel < 0)
                {
                    MessageBox.Show("Error - Audio Output Value given: " + ALevel.ToString()
                                    , "Audio Bolt - Set Audio Output Level", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                Cursor.Current = Cursors.WaitCursor;

                snmpManager.RemoteHost = AIPAddress;

                // Connection is tested before we set the object.
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                snmpManager.Objects.Clear();

                ConfiguredDevice aDevInfo;
                if (!deviceRegistry.TryGetDevice(AIPAddress, out aDevInfo) || aDevInfo == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Could not validate the Device Type for: " + AIPAddress
                                    , "Audio Bolt - Set Audio Output Level", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Set Audio Output level, if it's a MultiChannel Device or StgTestDevice.
                if (aDevInfo.Kind == DeviceType.Multichannel || aDevInfo.Kind == DeviceType.Stationary)
                {
                    // The output channel's numeric value is the OID suffix. A channel with value 1
                    // targets the output base OID followed by ".1".
                    int _val = (int)AChannel;

                    snmpManager.Objects.Add(new SNMPObject() {
                        Oid = MidNodeAIO.Fenlanix_AudioOutput_MultiChannel + "." + _val.ToString(),
                        Value = ALevel.ToString(),
                        ObjectType = SNMPObjectTypes.otInteger, }
                    );
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Incorrect Device Type, not an Audio-Bolt Device: " + AIPAddress
                                    , "Audio Bolt - Set Audio Output Level", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // Sends the single output-level object using the write community set on the
                    // line above.
                    snmpManager.SendSetRequest();

                    // Check Status
                    if (CheckSnmpManagerError())
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Set Audio Output Level Error, with: " + AIPAddress + " , " + e.Message,
                        "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Set Audio Output Level, with: " + AIPAddress + " , " + e.Message,
                    "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        // SET Multi audio output Crosspoint
        private bool SetOutputChannelOption(string AIPAddress, MultichannelDevice.AudioOutputChannelIndex AMicIndex, int AXPoint)
        {
            // Output-side counterpart of SetInputChannelOption. It validates the crosspoint
            // against labels for the output channel's enum name.
            try
            {
                if (AIPAddress == "")
                {
                    DialogResult res = MessageBox.Show(" No value for Node Address specified" + AIPAddress,
                                        "Audio Bolt - Set Micmixer Crosspoint",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation
                                        );
                    return false;
                }

                // Uses the name from the output channel enum, so the label set checked is the one
                // registered under that name.
                string AOidNm = System.Enum.GetName(typeof(MultichannelDevice.AudioOutputChannelIndex), AMicIndex);

                // The crosspoint must appear, as text, among the labels for that output channel
                // name. Otherwise the call stops with a message and no request is sent.
                if (MultichannelDevice.GetChannelLabels(AOidNm).Contains(AXPoint.ToString()) == false)
                {

                    MessageBox.Show("Error - Crosspoint Value does not exist, with: " + AIPAddress + " , "
                        + AOidNm + " , " + AXPoint.ToString()
                        , "Audio Bolt - Set Micmixer Crosspoint", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);


                    return false;
                }

                Cursor.Current = Cursors.WaitCursor;
                   
                
                snmpManager.RemoteHost = AIPAddress;
                // The device is checked for reachability only after the target host has been set
                // on the shared manager.
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                snmpManager.Objects.Clear();

                ConfiguredDevice aDevInfo;
                if (!deviceRegistry.TryGetDevice(AIPAddress, out aDevInfo) || aDevInfo == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Could not validate the Device Type for: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer Crosspoint", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Set Crosspoint, if it's a MultiChannel Device or StgTestDevice.
                if (aDevInfo.Kind == DeviceType.Multichannel || aDevInfo.Kind == DeviceType.Stationary)
                {
                    int _val = (int)AMicIndex;
                    // Builds the output crosspoint OID from its own base constant plus the output
                    // channel's numeric value, and sends the crosspoint as an integer.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = (MidNodeAIO.Fenlanix_AudioOutput_MultiChannel_MicCrossPoints + "." + _val.ToString())
                        , Value = AXPoint.ToString(), ObjectType = SNMPObjectTypes.otInteger,
                    });
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Incorrect Device Type, not an Audio-Bolt Device: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer Crosspoint", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();

                    // Check Status
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Cursor.Current = Cursors.Default;

                    MessageBox.Show("Set Micmixer Crosspoint Error , with: " + AIPAddress + " , " + e.Message,
                        "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return false;

                }

                // Restores the normal cursor before returning true.
                Cursor.Current = Cursors.Default;
                return true;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Set Micmixer Crosspoint, with: " + AIPAddress + " , " + e.Message,
                    "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        // SET Multi Channel PreProcessing for AudioOutput
        private bool SetOutputTable(
                    string AIPAddress, 
                    string[] AudioOutputNames,
                    int[] IsMute,
                    int[] Volume)
        {
            // Output-side table writer: name, volume and mute for each id in
            // MultichannelDevice.OutputChannelIds, all in one set request.
            try
            {
                if (AIPAddress == "")
                {
                    DialogResult res = MessageBox.Show(" No value for Node Address specified" + AIPAddress,
                                        "Audio Bolt - Set Micmixer PreProcessing",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation
                                        );
                    return false;
                }

                // Check Length of sets.
                if (AudioOutputNames.Length != IsMute.Length || AudioOutputNames.Length != Volume.Length)
                {
                    MessageBox.Show("Set PreProcessing Error, Lengths of set are different - Elements must equal.");
                    return false;
                }
                   
                Cursor.Current = Cursors.WaitCursor;
                   
                snmpManager.RemoteHost = AIPAddress;
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                snmpManager.Objects.Clear();

                ConfiguredDevice aDevInfo;
                if (!deviceRegistry.TryGetDevice(AIPAddress, out aDevInfo) || aDevInfo == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Could not validate the Device Type for: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer PreProcessing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                    
                // Set PreProcessing, if it's a MultiChannel Device or StgTestDevice.
                if (aDevInfo.Kind == DeviceType.Multichannel || aDevInfo.Kind == DeviceType.Stationary)
                {
                    int i = 0;
                    // Pairs each output id with the array element at the same position. The id
                    // becomes the OID suffix for all three objects queued for that channel.
                    foreach (UInt16 _val in MultichannelDevice.OutputChannelIds)
                    {
                        string _str = AudioOutputNames[i];
                        int _intIsMute = IsMute[i];
                        int _intVolume = Volume[i];

                        // The output name is sent as an octet string, using the output name base
                        // OID plus the channel id.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioOutput_MultiChannel_MicName + "." + _val.ToString(),
                            Value = _str,
                            ObjectType = SNMPObjectTypes.otOctetString,  
                        });

                        // The output volume is sent as an integer under the output volume OID.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioOutput_MultiChannel_volume + "." + _val.ToString(),
                            Value = _intVolume.ToString(),
                            ObjectType = SNMPObjectTypes.otInteger, 
                        });

                        // The output mute flag is sent as an integer under the output mute OID for
                        // the same id.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioOutput_MultiChannel_IsMute + "." + _val.ToString(),
                            Value = _intIsMute.ToString(),
                            ObjectType = SNMPObjectTypes.otInteger,
                        });
                     
                        ++i;
                    }
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Incorrect Device Type, not an Audio-Bolt Device: " + AIPAddress
                                    , "Audio Bolt - Set Micmixer PreProcessing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                   
                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // Sends all of the output table's queued objects together.
                    snmpManager.SendSetRequest();
                    // Check Status
                    if (CheckSnmpManagerError())
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Set Micmixer PreProcessing Error, with: " + AIPAddress
                        + " , " + e.Message, "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Set Micmixer PreProcessing, with: " + AIPAddress + " , " + e.Message,
                    "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }

        // SET MultiChannel Ducking
        private bool SetDeviceConfig(
                        string AIPAddress, 
                        string AduckingMode, 
                        string ADuckingThreshold, 
                        string AduckingTime)
        {
            // Writes the global ducking settings in one request: mode, and optionally a threshold
            // and a time, plus a fixed sync-difference value.
            try
            {
               
                if (AIPAddress == "")
                {
                    DialogResult res = MessageBox.Show(" No value for Node Address specified" + AIPAddress, 
                        "Set MultiChannel Ducking Mode", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                int _intDuckMode;
                // The mode must parse as an int and fall within 0..255. For example, "abc" fails
                // parsing, and "256" parses but is rejected by the range check.
                if (!int.TryParse(AduckingMode, out _intDuckMode))
                {
                    MessageBox.Show("Selected Value is Invalid: "+AduckingMode, "Set MultiChannel Ducking Mode",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                } 
                else if (_intDuckMode < 0 || _intDuckMode > 255)
                {
                    MessageBox.Show("Ducking Mode (or Value) is not in the supported range, set to "
                        + (_intDuckMode + 1).ToString(), "Set MultiChannel Ducking Mode", 
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // The threshold must pass CryptoHelper.IsValidKey. A false result returns without
                // a message box of its own here.
                if (!CryptoHelper.IsValidKey(ADuckingThreshold))
                    return false;

                int _outValueCheck;
                // The time must pass CryptoHelper.TryParsePort. Only the pass or fail result is
                // used; the parsed number is not what gets sent.
                if (!CryptoHelper.TryParsePort(AduckingTime, out _outValueCheck))
                    return false;

                // The wait cursor appears only after all three string arguments have been
                // accepted.
                Cursor.Current = Cursors.WaitCursor;

                snmpManager.RemoteHost = AIPAddress;

                // Connection is tested before we set the object
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                snmpManager.Objects.Clear();

                ConfiguredDevice aDevInfo;
                if (!deviceRegistry.TryGetDevice(AIPAddress, out aDevInfo) || aDevInfo == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Could not validate the Device Type for: " + AIPAddress
                                    , "Set MultiChannel Ducking Mode", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Same kind rule as the other setters, written as a negated check, so the objects
                // are queued only after it passes.
                if (aDevInfo.Kind != DeviceType.Multichannel && aDevInfo.Kind != DeviceType.Stationary)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error - Incorrect Device Type, not an Audio-Bolt Device: " + AIPAddress
                                    , "Set MultiChannel Ducking Mode", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // The mode object always goes out, built from the caller's original string rather
                // than from _intDuckMode.
                snmpManager.Objects.Add(new SNMPObject() { Oid = MidNodeAIO.Fenlanix_AudioInput_Global_Ducking,
                    Value = AduckingMode ,ObjectType = SNMPObjectTypes.otInteger, });

                // An empty threshold adds no object, so the device keeps its current value for
                // that OID.
                if (ADuckingThreshold != "")
                {
                    // A 64-character threshold is converted with CryptoHelper.HexToBytes and sent
                    // as raw bytes through ValueB. Any other non-empty threshold is sent as text.
                    if (ADuckingThreshold.Length == 64)
                    {
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioInput_Global_DuckTimeConst,
                            ValueB = CryptoHelper.HexToBytes(ADuckingThreshold),
                            ObjectType = SNMPObjectTypes.otOctetString,
                        });
                    }
                    else
                    {
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = MidNodeAIO.Fenlanix_AudioInput_Global_DuckTimeConst,
                            Value = ADuckingThreshold,
                            ObjectType = SNMPObjectTypes.otOctetString,
                        });
                    }
                }
                    

                // An empty time is skipped. Otherwise the caller's string is sent as an integer
                // object.
                if (AduckingTime != "")
                {
                    snmpManager.Objects.Add(new SNMPObject()
                    {
                        Oid = MidNodeAIO.Fenlanix_AudioInput_Global_DuckMaintainTime,
                        Value = AduckingTime,
                        ObjectType = SNMPObjectTypes.otInteger,
                    });
                }
                    

                // Associate Sync difference
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = MidNodeAIO.FenlanixAudioBolt_SyncDifference,
                    Value = Globals.MultiChannel_DefaultSyncDifference.ToString(),
                    ObjectType = SNMPObjectTypes.otInteger,
                });
                      
                // Before this send, a sync-difference object carrying
                // Globals.MultiChannel_DefaultSyncDifference has always been added. Each ducking
                // request therefore holds between two and four objects, depending on whether the
                // threshold and time are empty.
                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // Mode, optional threshold, optional time and sync difference are all written
                    // by this single set request.
                    snmpManager.SendSetRequest();
                   
                    // Check Status
                    if (CheckSnmpManagerError())
                    {
                        // A reported SNMP error returns false without showing a message here.
                        return false;
                    }
                }
                catch (Exception E)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Set Ducking Error, with: " + AIPAddress + " , " + E.Message,
                        "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Set Ducking Error, with: " + AIPAddress + " , " + e.Message,
                    "SNMP Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
