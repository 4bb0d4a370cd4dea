/*
 * Connects the configuration form's controls to numeric or string device settings, and adds file
 * export and debugging helpers. The Get/Set pairs for the five ordinal combo boxes and for the
 * mode box convert between SelectedIndex and a UInt16. They report bad input and caught exceptions
 * in message boxes rather than passing them on. Every other pair hands one or more specific
 * controls to PocketGUIData, which does the conversion. The two export handlers ask for a
 * password, build a timestamped file name, read the connection fields and pass them to
 * CryptoHelper.AppendLogEntry. The debugging helpers time event log and output box writes, dump
 * the 0–255 character range and push raw payloads to a device over SNMP, with output box writes
 * gated by the shared suppressOutput flag.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Resources;
using BoltConfig;
using BoltConfig.Forms;
using MyEventlogForm;

namespace BoltConfig
{
  public partial class BoltConfigForm : Form
  {
    /// <summary>
    /// Reads the primary combo box as a zero-based ordinal; the index is returned unchanged, so the
    /// fourth item yields 3.
    /// </summary>
    private UInt16 GetPrimarySelection()
    {
      // 0 is returned when nothing is selected or an exception is caught, which is the same value
      // as a real selection of the first item.
      UInt16 ret = 0;

      try
      {
        // SelectedIndex is -1 when no item is selected; casting that to UInt16 would give 65535,
        // so this case shows a message instead.
        if (cb_voicechanger_type.SelectedIndex != -1)
        {
          ret = (UInt16)cb_voicechanger_type.SelectedIndex;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(146578));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(146501) + ex.Message, ResourceStrings.LookupString(146532), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      return ret;
    } // GetPrimarySelection

    /// <summary>
    /// Inverse of GetPrimarySelection: the value is used directly as the item index.
    /// </summary>
    private void SetPrimarySelection(UInt16 VoiceChangertype)
    {
      // A UInt16 can't be negative, so only the upper bound against Items.Count decides; with 4
      // items, 0–3 are applied, while 4 is shown in a message with its value and the current
      // selection stays as it was.
      try
      {
        // do not allow values beyond range
        if ((VoiceChangertype >= 0) && (VoiceChangertype < cb_voicechanger_type.Items.Count))
        {
          cb_voicechanger_type.SelectedIndex = (int)VoiceChangertype;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(146542) + VoiceChangertype.ToString());
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(146469) + ex.Message, ResourceStrings.LookupString(140228), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    } // SetPrimarySelection

    /// <summary>
    /// Maps the mode box to a code that does not follow the item order: index 0 gives 255, index 1
    /// gives 0 and index 2 gives 1.
    /// </summary>
    private UInt16 GetModeSelection()
    {
      // With no selection, an unexpected index or a caught exception, the method returns 0, the
      // same code as index 1.
      UInt16 ret = 0;

      try
      {
        if (cb_floatingpoint.SelectedIndex == -1)
        {
          MessageBox.Show(ResourceStrings.LookupString(140238));
        }
        else if (cb_floatingpoint.SelectedIndex == 0)
        {
          ret = 255;
        }
        else if (cb_floatingpoint.SelectedIndex == 1)
        {
          ret = 0;
        }
        else if (cb_floatingpoint.SelectedIndex == 2)
        {
          ret = 1;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(140161)); // should never end here, but let's do something
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(140111) + ex.Message, ResourceStrings.LookupString(140142), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return ret;
    } // GetModeSelection

    /// <summary>
    /// Inverse mapping of GetModeSelection, so a round trip keeps the value: 255 selects index 0, 0
    /// selects 1, 1 selects 2.
    /// </summary>
    private void SetModeSelection(UInt16 FloatingPoint)
    {
      try
      {
        switch(FloatingPoint)
        {
          case 255:
            cb_floatingpoint.SelectedIndex = 0;
          break;

          case 0:
            cb_floatingpoint.SelectedIndex = 1;
          break;

          case 1:
            cb_floatingpoint.SelectedIndex = 2;
          break;

          default:
            // Any other code, for example 2, only shows the message with that value and leaves the
            // current selection untouched.
            MessageBox.Show(ResourceStrings.LookupString(140144) + FloatingPoint.ToString()); // should never end here, but let's do something
          break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(140079) + ex.Message, ResourceStrings.LookupString(139982), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    } // SetModeSelection

    /// <summary>
    /// Same contract as GetPrimarySelection for the secondary box: the index is the value, and 0
    /// comes back with a message when nothing is selected.
    /// </summary>
    private UInt16 GetSecondarySelection()
    {
      UInt16 ret = 0;

      try
      {
        if (cb_transmitchannel.SelectedIndex != -1)
        {
          ret = (UInt16)cb_transmitchannel.SelectedIndex;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(139984));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(139931) + ex.Message, ResourceStrings.LookupString(139842), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      return ret;
    } // GetSecondarySelection

    /// <summary>
    /// Applies the value as the secondary box's index only when it is below Items.Count; otherwise
    /// the value is shown in a message.
    /// </summary>
    private void SetSecondarySelection(UInt16 TransmitChannel)
    {
      try
      {
        // do not allow values beyond range
        if ((TransmitChannel >= 0) && (TransmitChannel < cb_transmitchannel.Items.Count))
        {
          cb_transmitchannel.SelectedIndex = (int)TransmitChannel;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(139844) + TransmitChannel.ToString());
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(139795) + ex.Message, ResourceStrings.LookupString(139834), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    } // SetSecondarySelection

    /// <summary>
    /// Tertiary counterpart of GetPrimarySelection, reading cb_voicerecovery.
    /// </summary>
    private UInt16 GetTertiarySelection()
    {
      UInt16 ret = 0;

      try
      {
        if (cb_voicerecovery.SelectedIndex != -1)
        {
          ret = (UInt16)cb_voicerecovery.SelectedIndex;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(139836));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(139653) + ex.Message, ResourceStrings.LookupString(139699), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return ret;
    } // GetTertiarySelection

    /// <summary>
    /// Tertiary counterpart of SetPrimarySelection, bounded by the current Items.Count of
    /// cb_voicerecovery.
    /// </summary>
    private void SetTertiarySelection(UInt16 Mode)
    {
      try
      {
        // do not allow values beyond range
        if ((Mode >= 0) && (Mode < cb_voicerecovery.Items.Count))
        {
          cb_voicerecovery.SelectedIndex = (int)Mode;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(139701) + Mode.ToString());
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(139522) + ex.Message, ResourceStrings.LookupString(139560), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    } // SetTertiarySelection

    /// <summary>
    /// Quaternary counterpart of GetPrimarySelection, returning 0 and a message when nothing is
    /// selected.
    /// </summary>
    private UInt16 GetQuaternarySelection()
    {
      UInt16 ret = 0;

      try
      {
        if (cb_quaternary.SelectedIndex != -1)
        {
          ret = (UInt16)cb_quaternary.SelectedIndex;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(139570));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(139395) + ex.Message, ResourceStrings.LookupString(139437), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return ret;
    } // GetQuaternarySelection

    /// <summary>
    /// Quaternary counterpart of SetPrimarySelection; out-of-range values leave the selection
    /// unchanged.
    /// </summary>
    private void SetQuaternarySelection(UInt16 Mode)
    {
      try
      {
        // do not allow values beyond range
        if ((Mode >= 0) && (Mode < cb_quaternary.Items.Count))
        {
          cb_quaternary.SelectedIndex = (int)Mode;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(139447) + Mode.ToString());
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(139268) + ex.Message, ResourceStrings.LookupString(139318), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    } // SetQuaternarySelection

    /// <summary>
    /// Quinary counterpart of GetPrimarySelection.
    /// </summary>
    private UInt16 GetQuinarySelection()
    {
      UInt16 ret = 0;

      try
      {
        if (cb_quinary.SelectedIndex != -1)
        {
          ret = (UInt16)cb_quinary.SelectedIndex;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(139320));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(141187) + ex.Message, ResourceStrings.LookupString(141226), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return ret;
    } // GetQuinarySelection

    /// <summary>
    /// Quinary counterpart of SetPrimarySelection.
    /// </summary>
    private void SetQuinarySelection(UInt16 Mode)
    {
      try
      {
        // do not allow values beyond range
        if ((Mode >= 0) && (Mode < cb_quinary.Items.Count))
        {
          cb_quinary.SelectedIndex = (int)Mode;
        }
        else
        {
          MessageBox.Show(ResourceStrings.LookupString(141228) + Mode.ToString());
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(141179) + ex.Message, ResourceStrings.LookupString(141090), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    } // SetQuinarySelection

    // NoiseGate
    private UInt16 GetInputNoiseGate()
    {
      // The conversion between control and value lives in PocketGUIData; this pair, like the pairs
      // below, only fixes which control holds the setting.
      return PocketGUIData.GetGUI_InputNoiseGate(cb_Antenna_NoiseGate);
    }

    private void SetInputNoiseGate(UInt16 Gate)
    {
      PocketGUIData.SetGUI_InputNoiseGate(cb_Antenna_NoiseGate, Gate);
    }

    private UInt16 GetInputAutoEchoCanceller()
    {
      return PocketGUIData.GetGUI_InputAutoEchoCanceller(cb_Antenna_AutoEchoCanceller);
    }

    private void SetInputAutoEchoCanceller(UInt16 AEC)
    {
      PocketGUIData.SetGUI_InputAutoEchoCanceller(cb_Antenna_AutoEchoCanceller, AEC);
    }

    private String GetLockPin()
    {
      // The lock pin is handled as a string, not a UInt16, on both the get and the set side.
      return PocketGUIData.GetGUI_LockPin(cb_lockpin);
    }

    private void SetLockPin(String Pin)
    {
      PocketGUIData.SetGUI_LockPin(cb_lockpin, Pin);
    }

    private UInt16 GetButtonLock()
    {
      return PocketGUIData.GetGUI_ButtonLock(cb_pinprotection_buttons);
    }

    private void SetButtonLock(UInt16 Lock)
    {
      PocketGUIData.SetGUI_ButtonLock(cb_pinprotection_buttons, Lock);
    }

    // PowerButton
    private UInt16 GetPowerLock()
    {
      return PocketGUIData.GetGUI_PowerLock(cb_pinprotection_power);
    }

    private void SetPowerLock(UInt16 Lock)
    {
      PocketGUIData.SetGUI_PowerLock(cb_pinprotection_power, Lock);
    }

    // ChannelButton
    private UInt16 GetChannelLock()
    {
      return PocketGUIData.GetGUI_ChannelLock(cb_pinprotection_channel);
    }

    private void SetChannelLock(UInt16 Lock)
    {
      PocketGUIData.SetGUI_ChannelLock(cb_pinprotection_channel, Lock);
    }

    // MenuButton
    private UInt16 GetMenuLock()
    {
      return PocketGUIData.GetGUI_MenuLock(cb_pinprotection_menu);
    }

    private void SetMenuLock(UInt16 Lock)
    {
      PocketGUIData.SetGUI_MenuLock(cb_pinprotection_menu, Lock);
    }

    private UInt16 GetFunctionLock()
    {
      return PocketGUIData.GetGUI_FunctionLock(cb_funcLockFunction);
    }

    private void SetFunctionLock(UInt16 Lock)
    {
      PocketGUIData.SetGUI_FunctionLock(cb_funcLockFunction, Lock);
    }

    private UInt16 GetAutoPowerOff()
    {
      return PocketGUIData.GetGUI_AutoPowerOff(cb_powerbehavior_autoshutoff);
    }

    private void SetAutoPowerOff(UInt16 Use)
    {
      PocketGUIData.SetGUI_AutoPowerOff(cb_powerbehavior_autoshutoff, Use);
    }

    private UInt16 GetLiftOffPowerState()
    {
      return PocketGUIData.GetGUI_LiftOffPowerState(cb_powerbehavior_liftoff);
    }

    private void SetLiftOffPowerState(UInt16 Use)
    {
      PocketGUIData.SetGUI_LiftOffPowerState(cb_powerbehavior_liftoff, Use);
    }

    private UInt16 GetTalkbackActivation()
    {
      // Talkback activation is read from three controls together, a main box plus user mode and
      // user button boxes, into one UInt16; the setter is given the same three controls.
      return PocketGUIData.GetGUI_TalkbackActivation(cb_TalkbackActivation, cb_TalkbackActivation_UserMode, cb_TalkbackActivation_UserButton);
    }

    private void SetTalkbackActivation(UInt16 Mode)
    {
      PocketGUIData.SetGUI_TalkbackActivation(cb_TalkbackActivation, cb_TalkbackActivation_UserMode, cb_TalkbackActivation_UserButton, Mode);
    }

    private UInt16 GetTalkbackButtonFunction()
    {
      // Same three-control arrangement as talkback activation, applied to the talkback button
      // function boxes.
      return PocketGUIData.GetGUI_TalkbackButtonFunction(cb_TalkbackFunction, cb_TalkbackFunction_UserMode, cb_TalkbackFunction_UserButton);
    }

    private void SetTalkbackButtonFunction(UInt16 Mode)
    {
      PocketGUIData.SetGUI_TalkbackButtonFunction(cb_TalkbackFunction, cb_TalkbackFunction_UserMode, cb_TalkbackFunction_UserButton, Mode);
    }

    private void SetFirmwareVersion(String FirmwareVersion)
    {
      // The firmware version is written into two controls, a status text box and a label, so both
      // places show the same text.
      PocketGUIData.SetGUI_FirmwareVersion(textBox_status_firmware, FirmwareVersion);
      PocketGUIData.SetGUI_FirmwareVersion(firmwareLabel, FirmwareVersion);
    }

    private void SetBatteryLevel(UInt16 Percentage)
    {
      // Battery level also goes to both a text box and a label; health and charge cycles below go
      // to one text box each.
      PocketGUIData.SetGUI_BatteryLevel(txt_VolumesBatteryLevelPercent, Percentage);
      PocketGUIData.SetGUI_BatteryLevel(batteryLabel, Percentage);
    }

    private void SetBatteryHealth(UInt16 Percentage)
    {
      PocketGUIData.SetGUI_BatteryHealth(txt_VolumesBatteryHealthPercent, Percentage);
    }

    private void SetChargingCycles(UInt16 Cycles)
    {
      PocketGUIData.SetGUI_ChargingCycles(txt_VolumesBatteryChargeCycles, Cycles);
    }

    private UInt16 GetMicLevelXlr()
    {
      return PocketGUIData.GetGUI_MicLevelXLR(cb_Antenna_MicLevel);
    }

    private void SetMicLevelXlr(UInt16 Level)
    {
      PocketGUIData.SetGUI_MicLevelXLR(cb_Antenna_MicLevel, Level);
    }

    private UInt16 GetHeadphoneInitialLevel()
    {
      return PocketGUIData.GetGUI_HeadphoneInitialLevel(cb_Kopfhoerer_Lautstaerke);
    }

    private void SetHeadphoneInitialLevel(UInt16 Level)
    {
      PocketGUIData.SetGUI_HeadphoneInitialLevel(cb_Kopfhoerer_Lautstaerke, Level);
    }

    private UInt16 GetMicLevelHeadset()
    {
      return PocketGUIData.GetGUI_MicLevelHeadset(cb_Antenna_MicLevel_Headset);
    }

    private void SetMicLevelHeadset(UInt16 Level)
    {
      PocketGUIData.SetGUI_MicLevelHeadset(cb_Antenna_MicLevel_Headset, Level);
    }

    private UInt16 GetMicLevelInternal()
    {
      return PocketGUIData.GetGUI_MicLevelInternal(cb_Antenna_MicLevel_Internal);
    }

    private void SetMicLevelInternal(UInt16 Level)
    {
      PocketGUIData.SetGUI_MicLevelInternal(cb_Antenna_MicLevel_Internal, Level);
    }

    private UInt16 GetVolumeSideTone()
    {
      return PocketGUIData.GetGUI_VolumeSideTone(cb_Kopfhoerer_SideTone);
    }

    private void SetVolumeSideTone(UInt16 Level)
    {
      PocketGUIData.SetGUI_VolumeSideTone(cb_Kopfhoerer_SideTone, Level);
    }

    private UInt16 GetDisplayBrightness()
    {
      return PocketGUIData.GetGUI_DisplayBrightness(cb_Display_Helligkeit);
    }

    private void SetDisplayBrightness(UInt16 Level)
    {
      PocketGUIData.SetGUI_DisplayBrightness(cb_Display_Helligkeit, Level);
    }

    private UInt16 GetDisplayDimLevel()
    {
      return PocketGUIData.GetGUI_DisplayDimLevel(cb_Display_DimmHelligkeit);
    }

    private void SetDisplayDimLevel(UInt16 Level)
    {
      PocketGUIData.SetGUI_DisplayDimLevel(cb_Display_DimmHelligkeit, Level);
    }

    private UInt16 GetDisplayDimTime()
    {
      return PocketGUIData.GetGUI_DisplayDimTime(cb_Display_DimmTimeout);
    }

    private void SetDisplayDimTime(UInt16 Level)
    {
      PocketGUIData.SetGUI_DisplayDimTime(cb_Display_DimmTimeout, Level);
    }

    private UInt16 GetAutoLevelControl()
    {
      return PocketGUIData.GetGUI_AutoLevelControl(cb_Antenna_LevelControl);
    }

    private void SetAutoLevelControl(UInt16 Level)
    {
      PocketGUIData.SetGUI_AutoLevelControl(cb_Antenna_LevelControl, Level);
    }

    private UInt16 GetInputHpFilter()
    {
      return PocketGUIData.GetGUI_InputHPFilter(cb_Antenna_HP_GrundEinstellung);
    }

    private void SetInputHpFilter(UInt16 Level)
    {
      PocketGUIData.SetGUI_InputHPFilter(cb_Antenna_HP_GrundEinstellung, Level);
    }

    private UInt16 GetInputEqPreset()
    {
      return PocketGUIData.GetGUI_InputEQPreset(cb_Antenna_EQ_GrundEinstellung);
    }

    private void SetInputEqPreset(UInt16 Level)
    {
      PocketGUIData.SetGUI_InputEQPreset(cb_Antenna_EQ_GrundEinstellung, Level);
    }

    private Int16 GetNoiseGateThreshold()
    {
      // The threshold is a signed Int16, unlike the other UInt16 settings, so negative values pass
      // through to and from PocketGUIData.
      return PocketGUIData.GetGUI_NoiseGateThreshold(cb_Antenna_NG_Schwellwert);
    }

    private void SetNoiseGateThreshold(Int16 Threshold)
    {
      PocketGUIData.SetGUI_NoiseGateThreshold(cb_Antenna_NG_Schwellwert, Threshold);
    }

    private UInt16 GetNoiseSuppression()
    {
      return PocketGUIData.GetGUI_NoiseSuppression(cb_Antenna_NoiseSuppression);
    }

    private void SetNoiseSuppression(UInt16 AEC)
    {
      PocketGUIData.SetGUI_NoiseSuppression(cb_Antenna_NoiseSuppression, AEC);
    }

    private UInt16 GetInputCompressor()
    {
      // The input compressor value is bound to the control named cb_Antenna_DeEsser.
      return PocketGUIData.GetGUI_InputCompressor(cb_Antenna_DeEsser);
    }

    private void SetInputCompressor(UInt16 DS)
    {
      PocketGUIData.SetGUI_InputCompressor(cb_Antenna_DeEsser, DS);
    }

    private UInt16 GetDucker()
    {
      return PocketGUIData.GetGUI_Ducker(cb_Antenna_Ducker);
    }

    private void SetDucker(UInt16 Ducker)
    {
      PocketGUIData.SetGUI_Ducker(cb_Antenna_Ducker, Ducker);
    }

    private UInt16 GetOutputHpFilter()
    {
      return PocketGUIData.GetGUI_OutputHpFilter(cb_OutputHpFilterGrundEinstellung);
    }

    private void SetOutputHpFilter(UInt16 hp)
    {
      PocketGUIData.SetGUI_OutputHpFilter(cb_OutputHpFilterGrundEinstellung, hp);
    }

    private UInt16 GetOutputEqPreset()
    {
      return PocketGUIData.GetGUI_OutputEQPreset(cb_OutputEqGrundEinstellung);
    }

    private void SetOutputEqPreset(UInt16 eq)
    {
      PocketGUIData.SetGUI_OutputEQPreset(cb_OutputEqGrundEinstellung, eq);
    }

    private UInt16 GetAudioQuality()
    {
      // Audio quality and mic source are bound to firstChoiceBox and secondChoiceBox.
      return PocketGUIData.GetGUI_AudioQuality(firstChoiceBox);
    }

    private void SetAudioQuality(UInt16 Quality)
    {
      PocketGUIData.SetGUI_AudioQuality(firstChoiceBox, Quality);
    }

    private UInt16 GetMicSource()
    {
      return PocketGUIData.GetGUI_MicSource(secondChoiceBox);
    }

    private void SetMicSource(UInt16 MicSource)
    {
      PocketGUIData.SetGUI_MicSource(secondChoiceBox, MicSource);
    }

    private UInt16 GetBluetooth()
    {
      return PocketGUIData.GetGUI_Bluetooth(cb_Bluetooth);
    }

    private void SetBluetooth(UInt16 Mode)
    {
      PocketGUIData.SetGUI_Bluetooth(cb_Bluetooth, Mode);
    }

    private UInt16 GetDectRegion()
    {
      // The region is bound to cb_Status_DectFrequency.
      return PocketGUIData.GetGUI_DectRegion(cb_Status_DectFrequency);
    }

    private void SetDectRegion(UInt16 Mode)
    {
      PocketGUIData.SetGUI_DectRegion(cb_Status_DectFrequency, Mode);
    }

    #region FileSystem Operations

    // save write selected device list file
    private void SaveEncryptedConfig(object sender, EventArgs e)
    {
      // Steps run in a fixed order: password dialog, suggested name, save dialog, then the fields.
      // Cancelling either dialog ends without writing, and any exception on the way lands in the
      // single message box at the end.
      try
      {
        String filename;
        String password;
        String ip;
        String port;
        String user;
        String group;
        String site;

        // ask for file password
        BoltConfig.Forms.PwdDialogSave fpSave = new BoltConfig.Forms.PwdDialogSave();
        // The dialog is disposed on both branches once its result and, on OK, the password have
        // been taken.
        DialogResult MyPasswordEntered = fpSave.ShowDialog();
        if (MyPasswordEntered == DialogResult.OK)
        {
          password = fpSave.GetPwd();
          fpSave.Dispose();
        }
        else
        {
          // Cancelling the password dialog warns and returns before the file dialog opens.
          DialogResult dr = MessageBox.Show(ResourceStrings.LookupString(140853), ResourceStrings.LookupString(140747), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          fpSave.Dispose();
          return;
        }

        // assign file name
        filename = "";
        // The suggested name is the current time in a resource-defined format, a separator, a
        // device type chosen by modeCombo2 and a suffix; for any other index, for example -1, the
        // type part is empty.
        String devicetype;

        if (modeCombo2.SelectedIndex == 0)
        {
          devicetype = ResourceStrings.LookupString(140754);
        }
        else if (modeCombo2.SelectedIndex == 1)
        {
          devicetype = ResourceStrings.LookupString(140760);
        }
        else if (modeCombo2.SelectedIndex == 2)
        {
          devicetype = ResourceStrings.LookupString(140773);
        }
        else
        {
          devicetype = "";
        }
        filename = DateTime.Now.ToString(ResourceStrings.LookupString(140787)) + ResourceStrings.LookupString(140796) + devicetype + ResourceStrings.LookupString(140678);

        // saveFileDialog is a form field shared with ExportEncryptedConfig, so FileName,
        // InitialDirectory, Filter and DefaultExt are all set again on each call.
        saveFileDialog.FileName = filename;
        saveFileDialog.InitialDirectory = ExportDirectory;
        saveFileDialog.Filter = ResourceStrings.LookupString(140681);
        saveFileDialog.DefaultExt = ResourceStrings.LookupString(140713);
        if (saveFileDialog.ShowDialog() == DialogResult.OK)
        {
          // The path the user picked replaces the suggested name.
          filename = saveFileDialog.FileName;

          // gather all "Page1"-controls
          ip = PathBox.Text;
          // The port is taken as the string form of IdNumeric.Value; site is a fixed resource
          // string rather than a control value.
          port = IdNumeric.Value.ToString();
          user = CodeBox.Text;
          group = secondaryBox.Text;
          site = ResourceStrings.LookupString(140717);

          // A file needs a user or a group; when both are empty the method warns and returns
          // without writing.
          if ((user == "") && (group == ""))
          {
            MessageBox.Show(ResourceStrings.LookupString(140723), ResourceStrings.LookupString(140645), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }

          // The final argument is always true here; a false result from AppendLogEntry is reported
          // as a warning, and success shows nothing.
          if (CryptoHelper.AppendLogEntry(filename, password, ip, port, user, group, site, true))
          {
            // successful
          }
          else
          {
            MessageBox.Show(ResourceStrings.LookupString(140653), ResourceStrings.LookupString(140645), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(140549) + ex.Message, ResourceStrings.LookupString(140604), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    // save read selected device list file
    private void ExportEncryptedConfig(object sender, EventArgs e)
    {
      // Same flow as SaveEncryptedConfig, but the password comes from PwdDialog rather than
      // PwdDialogSave, and every message, name part and filter uses its own set of resource
      // strings.
      try
      {
        String filename;
        String password;
        String ip;
        String port;
        String user;
        String group;
        String site;

        // ask for file password
        BoltConfig.Forms.PwdDialog fp = new BoltConfig.Forms.PwdDialog();
        // Disposed on both branches after the result has been read.
        DialogResult MyPasswordEntered = fp.ShowDialog();
        if (MyPasswordEntered == DialogResult.OK)
        {
          password = fp.GetPwd();
          fp.Dispose();
        }
        else
        {
          DialogResult dr = MessageBox.Show(ResourceStrings.LookupString(141092), ResourceStrings.LookupString(141114), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          fp.Dispose();
          return;
        }

        // assign file name
        filename = "";
        String devicetype;

        if (modeCombo2.SelectedIndex == 0)
        {
          devicetype = ResourceStrings.LookupString(140993);
        }
        else if (modeCombo2.SelectedIndex == 1)
        {
          devicetype = ResourceStrings.LookupString(141007);
        }
        else if (modeCombo2.SelectedIndex == 2)
        {
          devicetype = ResourceStrings.LookupString(141012);
        }
        else
        {
          devicetype = "";
        }
        // Name built as in SaveEncryptedConfig: time format, separator, device type from
        // modeCombo2 (empty for other indexes), suffix.
        filename = DateTime.Now.ToString(ResourceStrings.LookupString(141026)) + ResourceStrings.LookupString(141043) + devicetype + ResourceStrings.LookupString(141045);

        saveFileDialog.FileName = filename;
        saveFileDialog.InitialDirectory = ExportDirectory;
        saveFileDialog.Filter = ResourceStrings.LookupString(141048);
        saveFileDialog.DefaultExt = ResourceStrings.LookupString(140952);
        if (saveFileDialog.ShowDialog() == DialogResult.OK)
        {
          filename = saveFileDialog.FileName;

          // gather all "Page1"-controls
          ip = PathBox.Text;
          port = IdNumeric.Value.ToString();
          user = CodeBox.Text;
          group = secondaryBox.Text;
          site = ResourceStrings.LookupString(140956);

          // Both user and group empty means nothing is written.
          if ((user == "") && (group == ""))
          {
            MessageBox.Show(ResourceStrings.LookupString(140962), ResourceStrings.LookupString(140884), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }

          // Writes through the same CryptoHelper.AppendLogEntry call and arguments as the save
          // handler.
          if (CryptoHelper.AppendLogEntry(filename, password, ip, port, user, group, site, true))
          {
            // successful
          }
          else
          {
            MessageBox.Show(ResourceStrings.LookupString(140892), ResourceStrings.LookupString(140884), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(140916) + ex.Message, ResourceStrings.LookupString(140851), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    #endregion // FileSystem Operations

    #region Debugging

    // scenario for testing the event log
    private void AddTestEventLogEntries()
    {
      // Fills the event log with 2000 error entries and shows how long that took.
      String CycleString = ResourceStrings.LookupString(140486);
      String CycleSuffix = ResourceStrings.LookupString(140490);
      DateTime zeitVorher = DateTime.Now;
      // All 2000 adds happen between BeginUpdateListView and EndUpdateListView, and the measured
      // time includes the end call.
      eventLog.BeginUpdateListView();
      for (int i = 0; i < 2000; i++)
      {
        // CycleString never changes inside the loop, so every entry gets the same text and the
        // same OID from OidNames.ToByteOID.
        String ItemString = ResourceStrings.LookupString(140521) + CycleString + ResourceStrings.LookupString(140422) + OidNames.ToByteString(CycleString) + ResourceStrings.LookupString(140427) + CycleSuffix;
        eventLog.Add(EventLogForm.EventlogType.Error, ItemString, EventLogForm.EventlogSource.SNMP,
          OidNames.ToByteOID(CycleString), "");
      } // for
      eventLog.EndUpdateListView();
      DateTime zeitNachher = DateTime.Now;
      TimeSpan zeitDiff = zeitNachher - zeitVorher;
      // Only the Minutes, Seconds and Milliseconds components of the span are formatted; hours do
      // not appear.
      String Result = String.Format(ResourceStrings.LookupString(140431), zeitDiff.Minutes, zeitDiff.Seconds, zeitDiff.Milliseconds);
      MessageBox.Show(ResourceStrings.LookupString(140450) + Result);
    } // AddTestEventLogEntries

    // debug add one message to the output box
    private void AppendLogLine (Boolean toggle, String text)
    {
      // do not do anything if activation toggle is off
      if (!toggle)
      {
        // A false toggle returns at once, before suppressOutput is even checked.
        return;
      }

      // suppressOutput is the form-wide switch also honoured by the character dump and hex dump
      // helpers.
      if (!suppressOutput)
      {
        outputBox.AppendText(text);
      }
    } // AppendLogLine

    // quick check on the log file writing speed, adding text
    private void RunLogStressTest()
    {
      // Times 10000 calls to AppendLogLine, each with the cycle number plus a resource suffix as
      // its text.
      DateTime zeitVorher = DateTime.Now;
      for (int cycle = 0; cycle < 10000; cycle++)
      {
        String CycleString = cycle.ToString() + ResourceStrings.LookupString(140458);
        // toggleme is false on every call, so AppendLogLine returns at once and nothing reaches
        // outputBox; the time covers the string building and the calls.
        bool toggleme = false;
        String text_me = CycleString;
        AppendLogLine(toggleme, text_me);
      } // for

      DateTime zeitNachher = DateTime.Now;
      TimeSpan zeitDiff = zeitNachher - zeitVorher;

      // As in AddTestEventLogEntries, only minutes, seconds and milliseconds are shown.
      String Result = String.Format(ResourceStrings.LookupString(140303), zeitDiff.Minutes, zeitDiff.Seconds, zeitDiff.Milliseconds);
      MessageBox.Show(ResourceStrings.LookupString(140322) + Result);
    } // RunLogStressTest

    // debug Text Box - hex utf16 representations
    private void DumpCharacterRoundTrip (TextBox tb)
    {
      // For each byte value, the byte goes into tb as a one-character string and is read back. The
      // byte is reported in decimal and in a resource-defined format next to what came back, with
      // marker text when the byte or the string differs.
      String myresult_line;

      // A byte counter can't exceed 255, so mybyte <= 255 is always true; the loop ends only
      // through the break at 255, since incrementing 255 wraps to 0.
      for (byte mybyte = 0; mybyte <= 255; mybyte++)
      {
        // Byte 0 is written out without passing through the text box and then skipped with
        // continue.
        if (mybyte == 0)
        {
          myresult_line = mybyte.ToString() + ResourceStrings.LookupString(140330) +
            mybyte.ToString(ResourceStrings.LookupString(140333)) +
            ResourceStrings.LookupString(140338) +
            ((char)mybyte).ToString() +
            ResourceStrings.LookupString(140341);

          if (!suppressOutput)
          {
            outputBox.AppendText(myresult_line + ResourceStrings.LookupString(140347));
          }
          continue;
        }

        String tbtext = ((char)mybyte).ToString();
        tb.Text = tbtext;
        String tboxtext = tb.Text;
        // The char read back is cast to byte, which in the default unchecked context keeps only
        // its low 8 bits; U+0141 would come back as 0x41, that is 65.
        byte mybyte_receipt = (byte)tboxtext[0];

        myresult_line = mybyte.ToString() + ResourceStrings.LookupString(140330) +
          mybyte.ToString(ResourceStrings.LookupString(140333)) +
          ResourceStrings.LookupString(140338) +
          ((char)mybyte).ToString() +
          ResourceStrings.LookupString(140344) +
          tboxtext + ResourceStrings.LookupString(142273) +
          mybyte_receipt.ToString() + ResourceStrings.LookupString(142278) +
          mybyte.ToString(ResourceStrings.LookupString(140333)) +
          ResourceStrings.LookupString(142280);
        // Two separate checks: the byte comparison catches a different low byte, the string
        // comparison catches any change, including extra characters.
        if (mybyte != mybyte_receipt)
        {
          myresult_line = myresult_line + ResourceStrings.LookupString(142286);
        }
        if (tbtext != tboxtext)
        {
          myresult_line = myresult_line + ResourceStrings.LookupString(142301);
        }

        if (!suppressOutput)
        {
          outputBox.AppendText(myresult_line + ResourceStrings.LookupString(140347));
        }

        // exit condition
        if (mybyte == 255)
        {
          // Leaving at 255 is what stops the loop; without this, mybyte would wrap to 0 and the
          // dump would repeat forever.
          break;
        }
      } // for mybyte
    } // DumpCharacterRoundTrip

    // debug output of the character range, 32 characters per line
    private void DumpCharacterGrid()
    {
      // Prints all 256 char values in rows of 32, each row prefixed with its first value.
      String myresult_range = "";
      for (byte char_pos = 0; char_pos <= 255; char_pos++)
      {
        // At 0 and 128 the row buffer starts with a resource-defined prefix; both are row starts,
        // since 128 is a multiple of 32.
        if ((char_pos == 0) || (char_pos == 128))
        {
          myresult_range = ResourceStrings.LookupString(142322);
        }
        myresult_range = myresult_range + ((char)char_pos).ToString();

        // check extending lines:
        if ((char_pos + 1) / 32 * 32 == (char_pos + 1)) // we increment here, so we get +1
        {
          // A row is flushed when char_pos + 1 is a multiple of 32, at 31, 63 and so on up to 255.
          // The sum is computed as int, so 255 + 1 is 256, not 0. char_pos - 31 is then the row's
          // first value: 63 - 31 = 32.
          if (!suppressOutput)
          {
            outputBox.AppendText((char_pos - 31).ToString() + ResourceStrings.LookupString(142320) + myresult_range + ResourceStrings.LookupString(142324));
          }

          if (!suppressOutput)
          {
            outputBox.AppendText(ResourceStrings.LookupString(142328));
          }
          // Cleared so the next row starts empty, unless it begins at 128.
          myresult_range = "";
        } // if (char_pos + 1) / 32...
        // Same wrap-around guard as in DumpCharacterRoundTrip.
        if (char_pos == 255)
          break;
      } // for char_pos
    } // DumpCharacterGrid

    // debug: write the byte range as hex strings to the device, 32 bytes per request
    private void SendHexDumpPayloads()
    {
      // Formats the 256 byte values with a resource-defined format, sends them in eight chunks of
      // 32 values with a confirmation before each, then sends one closing request.
      String myresult_range = "";
      int itemCount = 0;
      for (byte char_pos = 0; char_pos <= 255; char_pos++)
      {
        String byteString = char_pos.ToString(ResourceStrings.LookupString(142333));
        myresult_range = myresult_range + byteString;

        // Same multiple-of-32 test as DumpCharacterGrid, so chunks close at 31, 63 and so on up to
        // 255, and itemCount in the prompt runs from 0 to 7.
        if ((char_pos + 1) / 32 * 32 == (char_pos + 1))
        {
          if (!suppressOutput)
          {
            outputBox.AppendText((char_pos - 31).ToString() + ResourceStrings.LookupString(142210) + myresult_range + ResourceStrings.LookupString(142215));
          }

          if (!suppressOutput)
          {
            outputBox.AppendText(ResourceStrings.LookupString(142215));
          }

          // Cancel on any chunk's prompt stops the whole run, including the closing request at
          // 255.
          if (MessageBox.Show(itemCount.ToString() + ResourceStrings.LookupString(142212) + myresult_range, ResourceStrings.LookupString(142216), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
          {
            return;
          }

          // The OID key depends on whether communityBox.Text is in knownHosts or in channelNames.
          // A host in neither gets only a warning and that chunk is not sent, but the buffer is
          // still cleared and itemCount still advances.
          if (knownHosts.Contains(communityBox.Text))
          {
            SetOctetStringValue(communityBox.Text, ResourceStrings.LookupString(142227), myresult_range);
          }
          else if (channelNames.Contains(communityBox.Text))
          {
            SetOctetStringValue(communityBox.Text, ResourceStrings.LookupString(142248), myresult_range);
          }
          else
          {
            MessageBox.Show(ResourceStrings.LookupString(142155) + communityBox.Text, ResourceStrings.LookupString(142181), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          myresult_range = "";
          itemCount++;
        }

        if (char_pos == 255)
        {
          // At 255 the chunk test above has already sent the last 32 values. This sends one more
          // request with a fixed resource string, using the same key as the channelNames branch
          // and without the host lookup.
          myresult_range = ResourceStrings.LookupString(142189);
          MessageBox.Show(ResourceStrings.LookupString(142124) + myresult_range);
          SetOctetStringValue(communityBox.Text, ResourceStrings.LookupString(142248), myresult_range);
          return;
        }
      } // for char_pos
    } // SendHexDumpPayloads

    // debug scenario brutal writing into device
    private void SendSnmpSetRequest()
    {
      // Sends one SNMP set request that writes 32 bytes of 255 as an octet string to the OID in
      // oid1Box on the host in communityBox.
      try
      {
        Byte[] Payload =
        {
          255, 255, 255, 255,
          255, 255, 255, 255,
          255, 255, 255, 255,
          255, 255, 255, 255,
          255, 255, 255, 255,
          255, 255, 255, 255,
          255, 255, 255, 255,
          255, 255, 255, 255
        };
        String OneItem = "";
        // Each byte becomes one char by direct cast, so the value is 32 characters of U+00FF; how
        // that string turns into octets is left to the SNMP component.
        foreach (byte ThisOne in Payload)
        {
          String PreviousOne = OneItem;
          OneItem = PreviousOne + ((char)ThisOne).ToString();
        }

        String host = communityBox.Text;
        snmpManager.RemoteHost = host;
        // The host is stored in snmpManager before DiscoverDevices runs; a false result ends the
        // method without sending.
        if (!DiscoverDevices())
        {
          return;
        }

        // Objects is cleared first so the request carries only this one object.
        snmpManager.Objects.Clear();
        snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(oid1Box.Text));
        snmpManager.Objects[0].Value = OneItem;
        snmpManager.Objects[0].ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;

        try
        {
          // The write community from Globals is set just before sending.
          snmpManager.Community = Globals.SNMPCommunity_Write;
          snmpManager.SendSetRequest();
        }
        catch (Exception ex)
        {
          // Failures of the send itself are reported with the host name; the outer catch covers
          // everything before it under the same caption.
          MessageBox.Show(ResourceStrings.LookupString(142025) + host + ResourceStrings.LookupString(142053) + ex.Message, ResourceStrings.LookupString(142058), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.LookupString(142060) + ex.Message, ResourceStrings.LookupString(142058), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    } // SendSnmpSetRequest

    // debug scenario passing raw bytes into device
    private void SendHexCommand(String command)
    {
      // The command text is turned into bytes by InputValidator.StringUTF16BE2Byte and written
      // with SetBytesValue to the host in communityBox and the OID in oid1Box.
      Byte[] PassByte = InputValidator.StringUTF16BE2Byte(command);

      // An empty result from the conversion sends nothing.
      if (PassByte.Length == 0)
      {
        return;
      }

      SetBytesValue(communityBox.Text, oid1Box.Text, PassByte);
    } // SendHexCommand

    #endregion // Debugging
  } // class BoltConfigForm : Form
} // namespace BoltConfig
