/*
 * Moves device settings between the form's controls and plain ushort, short or string values
 * through PocketGUIData getters and setters, and uploads firmware files to a device host over
 * SFTP. The update click handler maps the pressed button's name to a device type, a model text and
 * a local firmware path. It picks a remote directory from the file name, checks archives with
 * TryScanArchive and hands the result to UploadFirmwareFile. UploadFirmwareFile and
 * UploadFirmwareFiles share the form's sftpClient and the transferCancelled flag: each sets
 * password authentication and algorithms, logs on to port 22, deletes a same-named remote file,
 * uploads and logs off. Results and errors appear as message boxes, and once the wait cursor is
 * set, every exit path resets it.
 */
using BoltConfig.Devices;
using nsoftware.IPWorksSSH;
using System;
using System.IO;
using System.Windows.Forms;

namespace BoltConfig
{
  public partial class BoltConfigForm : Form
  {
    #region Getter/Setter Device Parameters

    /// <summary>
    /// Each Read/Write pair passes a control to the matching PocketGUIData method, which converts
    /// between the control's state and the value; these methods keep no value of their own.
    /// </summary>
    private ushort ReadInputAutoEchoCanceller()
    {
      return PocketGUIData.GetGUI_InputAutoEchoCanceller(autoEchoCancellerCheck);
    }
    private void WriteInputAutoEchoCanceller( ushort value )
    {
      PocketGUIData.SetGUI_InputAutoEchoCanceller(autoEchoCancellerCheck, value);
    }
    private string ReadLockPin()
    {
      return PocketGUIData.GetGUI_LockPin(lockPinBox);
    }
    private void WriteLockPin( string value )
    {
      PocketGUIData.SetGUI_LockPin(lockPinBox, value);
    }
    private ushort ReadButtonLock()
    {
      return PocketGUIData.GetGUI_ButtonLock(buttonLockCheck);
    }
    private void WriteButtonLock( ushort value )
    {
      PocketGUIData.SetGUI_ButtonLock(buttonLockCheck, value);
    }
    private ushort ReadPowerLock()
    {
      return PocketGUIData.GetGUI_PowerLock(powerLockCheck);
    }
    private void WritePowerLock( ushort value )
    {
      PocketGUIData.SetGUI_PowerLock(powerLockCheck, value);
    }
    private ushort ReadChannelLock()
    {
      return PocketGUIData.GetGUI_ChannelLock(channelLockCheck);
    }
    private void WriteChannelLock( ushort value )
    {
      PocketGUIData.SetGUI_ChannelLock(channelLockCheck, value);
    }
    private ushort ReadMenuLock()
    {
      return PocketGUIData.GetGUI_MenuLock(menuLockCheck);
    }
    private void WriteMenuLock( ushort value )
    {
      PocketGUIData.SetGUI_MenuLock(menuLockCheck, value);
    }
    private ushort ReadFunctionLock()
    {
      return PocketGUIData.GetGUI_FunctionLock(functionLockCheck);
    }
    private void WriteFunctionLock( ushort value )
    {
      PocketGUIData.SetGUI_FunctionLock(functionLockCheck, value);
    }
    private ushort ReadAutoPowerOff()
    {
      return PocketGUIData.GetGUI_AutoPowerOff(autoPowerOffCheck);
    }
    private void WriteAutoPowerOff( ushort value )
    {
      PocketGUIData.SetGUI_AutoPowerOff(autoPowerOffCheck, value);
    }
    private ushort ReadLiftOffPowerState()
    {
      return PocketGUIData.GetGUI_LiftOffPowerState(liftOffPowerStateCheck);
    }
    private void WriteLiftOffPowerState( ushort value )
    {
      PocketGUIData.SetGUI_LiftOffPowerState(liftOffPowerStateCheck, value);
    }
    private ushort ReadTalkbackActivation()
    {
      // The three radio buttons go in as one group and PocketGUIData returns a single value for
      // the whole group.
      return PocketGUIData.GetGUI_TalkbackActivation(talkbackActivationRadioOne, talkbackActivationRadioTwo, talkbackActivationRadioThree);
    }
    private void WriteTalkbackActivation( ushort value )
    {
      // The setter also gets all three buttons, so a single value can set the group as a whole.
      PocketGUIData.SetGUI_TalkbackActivation(talkbackActivationRadioOne, talkbackActivationRadioTwo, talkbackActivationRadioThree, value);
    }
    private ushort ReadTalkbackButtonFunction()
    {
      return PocketGUIData.GetGUI_TalkbackButtonFunction(talkbackButtonRadioOne, talkbackButtonRadioTwo, talkbackButtonRadioThree);
    }
    private void WriteTalkbackButtonFunction( ushort value )
    {
      PocketGUIData.SetGUI_TalkbackButtonFunction(talkbackButtonRadioOne, talkbackButtonRadioTwo, talkbackButtonRadioThree, value);
    }
    /// <summary>
    /// Firmware version is display-only here: the same value goes to two labels so both places show
    /// it, and there is no matching Read method.
    /// </summary>
    private void SetFirmwareVersionLabels( string value )
    {
      PocketGUIData.SetGUI_FirmwareVersion(firmwareVersionLabelA, value);
      PocketGUIData.SetGUI_FirmwareVersion(firmwareLabel, value);
    }
    /// <summary>
    /// Battery level is likewise written to two labels at once, keeping both displays in step.
    /// </summary>
    private void SetBatteryLevelLabels( ushort value )
    {
      PocketGUIData.SetGUI_BatteryLevel(batteryLevelLabelA, value);
      PocketGUIData.SetGUI_BatteryLevel(batteryLabel, value);
    }
    /// <summary>
    /// Battery health and charging cycles each have a single label and only a setter.
    /// </summary>
    private void SetBatteryHealthLabel( ushort value )
    {
      PocketGUIData.SetGUI_BatteryHealth(batteryHealthLabel, value);
    }
    private void SetChargingCyclesLabel( ushort value )
    {
      PocketGUIData.SetGUI_ChargingCycles(chargingCyclesLabel, value);
    }
    private ushort ReadMicLevelXlr()
    {
      return PocketGUIData.GetGUI_MicLevelXLR(micLevelXlrCombo);
    }
    private void WriteMicLevelXlr( ushort value )
    {
      PocketGUIData.SetGUI_MicLevelXLR(micLevelXlrCombo, value);
    }
    private ushort ReadHeadphoneInitialLevel()
    {
      return PocketGUIData.GetGUI_HeadphoneInitialLevel(headphoneInitialLevelCombo);
    }
    private void WriteHeadphoneInitialLevel( ushort value )
    {
      PocketGUIData.SetGUI_HeadphoneInitialLevel(headphoneInitialLevelCombo, value);
    }
    private ushort ReadMicLevelHeadset()
    {
      return PocketGUIData.GetGUI_MicLevelHeadset(micLevelHeadsetCombo);
    }
    private void WriteMicLevelHeadset( ushort value )
    {
      PocketGUIData.SetGUI_MicLevelHeadset(micLevelHeadsetCombo, value);
    }
    private ushort ReadMicLevelInternal()
    {
      return PocketGUIData.GetGUI_MicLevelInternal(micLevelInternalCombo);
    }
    private void WriteMicLevelInternal( ushort value )
    {
      PocketGUIData.SetGUI_MicLevelInternal(micLevelInternalCombo, value);
    }
    private ushort ReadVolumeSideTone()
    {
      return PocketGUIData.GetGUI_VolumeSideTone(volumeSideToneCombo);
    }
    private void WriteVolumeSideTone( ushort value )
    {
      PocketGUIData.SetGUI_VolumeSideTone(volumeSideToneCombo, value);
    }
    private ushort ReadDisplayBrightness()
    {
      return PocketGUIData.GetGUI_DisplayBrightness(displayBrightnessCombo);
    }
    private void WriteDisplayBrightness( ushort value )
    {
      PocketGUIData.SetGUI_DisplayBrightness(displayBrightnessCombo, value);
    }
    private ushort ReadDisplayDimLevel()
    {
      return PocketGUIData.GetGUI_DisplayDimLevel(displayDimLevelCombo);
    }
    private void WriteDisplayDimLevel( ushort value )
    {
      PocketGUIData.SetGUI_DisplayDimLevel(displayDimLevelCombo, value);
    }
    private ushort ReadDisplayDimTime()
    {
      return PocketGUIData.GetGUI_DisplayDimTime(displayDimTimeCombo);
    }
    private void WriteDisplayDimTime( ushort value )
    {
      PocketGUIData.SetGUI_DisplayDimTime(displayDimTimeCombo, value);
    }
    private ushort ReadAutoLevelControl()
    {
      return PocketGUIData.GetGUI_AutoLevelControl(autoLevelControlCombo);
    }
    private void WriteAutoLevelControl( ushort value )
    {
      PocketGUIData.SetGUI_AutoLevelControl(autoLevelControlCombo, value);
    }
    private ushort ReadInputHpFilter()
    {
      return PocketGUIData.GetGUI_InputHPFilter(inputHpFilterCombo);
    }
    private void WriteInputHpFilter( ushort value )
    {
      PocketGUIData.SetGUI_InputHPFilter(inputHpFilterCombo, value);
    }
    private ushort ReadInputEqPreset()
    {
      return PocketGUIData.GetGUI_InputEQPreset(inputEqPresetCombo);
    }
    private void WriteInputEqPreset( ushort value )
    {
      PocketGUIData.SetGUI_InputEQPreset(inputEqPresetCombo, value);
    }
    /// <summary>
    /// Noise gate threshold is the only setting here typed as short rather than ushort, so its
    /// value is signed and can be negative.
    /// </summary>
    private short ReadNoiseGateThreshold()
    {
      return PocketGUIData.GetGUI_NoiseGateThreshold(noiseGateThresholdCombo);
    }
    private void WriteNoiseGateThreshold( short value )
    {
      PocketGUIData.SetGUI_NoiseGateThreshold(noiseGateThresholdCombo, value);
    }
    private ushort ReadNoiseSuppression()
    {
      return PocketGUIData.GetGUI_NoiseSuppression(noiseSuppressionCombo);
    }
    private void WriteNoiseSuppression( ushort value )
    {
      PocketGUIData.SetGUI_NoiseSuppression(noiseSuppressionCombo, value);
    }
    private ushort ReadInputCompressor()
    {
      return PocketGUIData.GetGUI_InputCompressor(inputCompressorCombo);
    }
    private void WriteInputCompressor( ushort value )
    {
      PocketGUIData.SetGUI_InputCompressor(inputCompressorCombo, value);
    }
    private ushort ReadDucker()
    {
      return PocketGUIData.GetGUI_Ducker(duckerCombo);
    }
    private void WriteDucker( ushort value )
    {
      PocketGUIData.SetGUI_Ducker(duckerCombo, value);
    }
    private ushort ReadOutputHpFilter()
    {
      return PocketGUIData.GetGUI_OutputHpFilter(outputHpFilterCombo);
    }
    private void WriteOutputHpFilter( ushort value )
    {
      PocketGUIData.SetGUI_OutputHpFilter(outputHpFilterCombo, value);
    }
    private ushort ReadOutputEqPreset()
    {
      return PocketGUIData.GetGUI_OutputEQPreset(outputEqPresetCombo);
    }
    private void WriteOutputEqPreset( ushort value )
    {
      PocketGUIData.SetGUI_OutputEQPreset(outputEqPresetCombo, value);
    }
    private ushort ReadDectRegion()
    {
      return PocketGUIData.GetGUI_DectRegion(dectRegionCombo);
    }
    private void WriteDectRegion( ushort value )
    {
      PocketGUIData.SetGUI_DectRegion(dectRegionCombo, value);
    }

    #endregion Getter/Setter Device Parameters

    /// <summary>
    /// The sender is cast to Button inside the try, so a sender of another type ends in the catch
    /// below; the button's Name alone chooses the device, path box and remote directory.
    /// </summary>
    private void HandleDeviceUpdateClick( object sender, EventArgs e )
    {
      // deviceModel starts from a resource string and deviceType from Unknown; only the matching
      // branch below replaces them.
      string deviceModel = ResourceStrings.LookupString( 95596 );
      DeviceType deviceType = DeviceType.Unknown;
      try
      {
        string localFile = "";
        string remotePath = "";
        string remoteFileName = "";
        // checkArchive marks a file that must pass TryScanArchive first; an empty remoteFileName
        // makes UploadFirmwareFile keep the local file name.
        bool checkArchive = false;
        string buttonName = ( (Button)sender ).Name;

        // This chain only picks which extra charger path box (Two to Six) belongs to the button.
        // That box is used further down only when the button is neither of the two buttons tested
        // next.
        TextBox chargerPathBox = null;
        if( buttonName == ResourceStrings.LookupString( 95494 ) )
        {
          chargerPathBox = chargerFirmwarePathTwo;
        }
        else if( buttonName == ResourceStrings.LookupString( 95513 ) )
        {
          chargerPathBox = chargerFirmwarePathThree;
        }
        else if( buttonName == ResourceStrings.LookupString( 95537 ) )
        {
          chargerPathBox = chargerFirmwarePathFour;
        }
        else if( buttonName == ResourceStrings.LookupString( 95428 ) )
        {
          chargerPathBox = chargerFirmwarePathFive;
        }
        else if( buttonName == ResourceStrings.LookupString( 95455 ) )
        {
          chargerPathBox = chargerFirmwarePathSix;
        }

        if( buttonName == ResourceStrings.LookupString( 95602 ) )
        {
          deviceType = DeviceType.Charger;
          deviceModel = chargerModelLabel.Text;
          localFile = chargerFirmwarePathOne.Text;
          // Three-way choice: a lowercased path containing resource string 95364 goes to the
          // shared devices directory with an archive check. Otherwise a case-sensitive test for
          // 95416 picks the atomic or the plain charger directory. For example, a path containing
          // neither string goes to SSHRemoteChargerFirmwareUpdatePath.
          if( localFile.ToLower().Contains( ResourceStrings.LookupString( 95364 ) ) )
          {
            remotePath = Globals.SSHRemoteDevicesFirmwareUpdatePath;
            checkArchive = true;
          }
          else if( !localFile.Contains( ResourceStrings.LookupString( 95416 ) ) )
          {
            remotePath = Globals.SSHRemoteChargerFirmwareUpdatePath;
          }
          else
          {
            remotePath = Globals.SSHRemoteChargerAtomicFirmwareUpdatePath;
          }
        }
        else if( buttonName == ResourceStrings.LookupString( 95472 ) )
        {
          deviceType = DeviceType.Multichannel;
          deviceModel = multichannelModelLabel.Text;
          localFile = multichannelFirmwarePath.Text;
          // Same three-way test as for the charger, but the non-archive targets are the antenna
          // directories.
          if( localFile.ToLower().Contains( ResourceStrings.LookupString( 95364 ) ) )
          {
            remotePath = Globals.SSHRemoteDevicesFirmwareUpdatePath;
            checkArchive = true;
          }
          else if( !localFile.Contains( ResourceStrings.LookupString( 95416 ) ) )
          {
            remotePath = Globals.SSHRemoteAntennaFirmwareUpdatePath;
          }
          else
          {
            remotePath = Globals.SSHRemoteAntennaAtomicFirmwareUpdatePath;
          }
        }
        else if( chargerPathBox != null )
        {
          // Extra charger slots always target the shared devices directory; only the archive check
          // depends on the file name.
          deviceType = DeviceType.Charger;
          deviceModel = chargerModelLabel.Text;
          localFile = chargerPathBox.Text;
          remotePath = Globals.SSHRemoteDevicesFirmwareUpdatePath;
          checkArchive = localFile.ToLower().Contains( ResourceStrings.LookupString( 95364 ) );
        }
        else
        {
          // For an unknown button the name is shown. localFile stays empty, so the File.Exists
          // test below also shows the not-found message and returns.
          MessageBox.Show( ResourceStrings.LookupString( 95304 ) + ( (Button)sender ).Name );
          remotePath = "";
        }

        // The scan runs only when the file exists; a missing file skips it and is reported by the
        // next check instead.
        if( checkArchive && File.Exists( localFile ) )
        {
          string archiveContents;
          // A failed scan aborts before any connection and names the file in a warning.
          if( !TryScanArchive( localFile, out archiveContents ) )
          {
            MessageBox.Show( Path.GetFileName( localFile ) + ResourceStrings.LookupString( 95375 ), ResourceStrings.LookupString( 95408 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
            return;
          }
          // When localFile differs from SSHRemoteFilenameFirmwareUpdateZIP, the upload is stored
          // remotely under that fixed name instead of the local file name.
          if( localFile != Globals.SSHRemoteFilenameFirmwareUpdateZIP )
          {
            remoteFileName = Globals.SSHRemoteFilenameFirmwareUpdateZIP;
          }
        }

        if( !File.Exists( localFile ) )
        {
          MessageBox.Show( ResourceStrings.LookupString( 95327 ) + localFile + ResourceStrings.LookupString( 95333 ), ResourceStrings.LookupString( 95408 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
          return;
        }

        // The host comes from defaultNameBox. showSuccessMessage is false so that only this
        // handler's own success box appears, not the uploader's generic one.
        string host = defaultNameBox.Text;
        if( UploadFirmwareFile( host, localFile, remotePath, deviceType, deviceModel, false, remoteFileName ) )
        {
          // The success text differs only for multichannel; every charger path uses the other
          // text.
          if( deviceType == DeviceType.Multichannel )
          {
            MessageBox.Show( ResourceStrings.LookupString( 95355 ), ResourceStrings.LookupString( 97166 ), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
          }
          else
          {
            MessageBox.Show( ResourceStrings.LookupString( 97178 ), ResourceStrings.LookupString( 97166 ), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
          }
        }
      }
      catch( Exception ex )
      {
        // Any exception raised here, such as the failed cast of a non-Button sender, ends in one
        // error box showing its message.
        MessageBox.Show( ResourceStrings.LookupString( 96969 ) + ex.Message, ResourceStrings.LookupString( 96999 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
      }
    }

    /// <summary>
    /// Returns true only after an upload finished without cancellation. It returns false after a
    /// validation failure, a cancellation or any exception, each time after showing a message.
    /// remoteFileName left empty keeps the local file name.
    /// </summary>
    private bool UploadFirmwareFile( string host, string localFile, string remotePath, DeviceType deviceType, string deviceModel, bool showSuccessMessage = true, string remoteFileName = "" )
    {
      try
      {
        // Checks run in order (empty host, empty path, missing file), and each returns false
        // before connecting or changing the cursor.
        if( host == "" )
        {
          DialogResult dialogResult = MessageBox.Show( ResourceStrings.LookupString( 97001 ), ResourceStrings.LookupString( 96908 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
          return false;
        }
        if( localFile == "" )
        {
          MessageBox.Show( ResourceStrings.LookupString( 96918 ), ResourceStrings.LookupString( 96908 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
          return false;
        }
        if( !File.Exists( localFile ) )
        {
          MessageBox.Show( ResourceStrings.LookupString( 96954 ), ResourceStrings.LookupString( 96908 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
          return false;
        }
        // From here on the wait cursor is shown, and the success, cancel and catch paths all reset
        // it.
        Application.UseWaitCursor = true;
        Cursor.Current = Cursors.WaitCursor;
        sftpClient.SSHAuthMode = SftpSSHAuthModes.amPassword;
        sftpClient.SSHEncryptionAlgorithms = Globals.SSHEncryptionAlgorithms;
        sftpClient.SSHCompressionAlgorithms = Globals.SSHCompressionAlgorithms;
        string password;
        // User and password come from Globals, chosen by device type and model.
        string sFTPUser = Globals.GetSFTPUser(deviceType, deviceModel, out password);
        sftpClient.SSHUser = sFTPUser;
        sftpClient.SSHPassword = password;
        sftpClient.Timeout = 10;
        // RemotePath is given a resource value before logon and replaced after logon by the target
        // directory. An empty remotePath falls back to the shared devices directory.
        sftpClient.RemotePath = ResourceStrings.LookupString( 96856 );
        // Port 22 is the standard SSH port; a failed logon throws and is handled in the catch.
        sftpClient.SSHLogon(host, 22);
        if(remotePath != "")
        {
          sftpClient.RemotePath = remotePath;
        }
        else
        {
          sftpClient.RemotePath = Globals.SSHRemoteDevicesFirmwareUpdatePath;
        }
        sftpClient.LocalFile = localFile;
        // The remote name defaults to the file name without its directory, so with an empty
        // remoteFileName the local file C:\fw\a.bin is stored as a.bin.
        if(remoteFileName == "")
        {
          sftpClient.RemoteFile = Path.GetFileName(localFile);
        }
        else
        {
          sftpClient.RemoteFile = remoteFileName;
        }
        // FileExists tests RemoteFile in the current RemotePath; an existing copy is deleted so
        // the upload writes a fresh file.
        if(sftpClient.FileExists)
        {
          sftpClient.DeleteFile(sftpClient.RemoteFile);
        }
        // The flag is cleared before Upload so that a value left over from an earlier transfer is
        // not taken as a cancel of this one.
        transferCancelled = false;
        sftpClient.Upload();
        // If the flag was set while Upload ran, the partial remote file is removed and the flag is
        // cleared for the next transfer. The user is told, the session is closed and the method
        // returns false.
        if(transferCancelled)
        {
          Application.UseWaitCursor = false;
          Cursor.Current = Cursors.Default;
          if(sftpClient.FileExists)
          {
            sftpClient.DeleteFile(sftpClient.RemoteFile);
          }
          transferCancelled = false;
          MessageBox.Show(ResourceStrings.LookupString(96862), ResourceStrings.LookupString(96877), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          sftpClient.SSHLogoff();
          Application.UseWaitCursor = false;
          Cursor.Current = Cursors.Default;
          return false;
        }
        // On success the session closes before the cursor resets; the generic box appears only
        // when the caller asked for it.
        sftpClient.SSHLogoff();
        Application.UseWaitCursor = false;
        Cursor.Current = Cursors.Default;
        if(showSuccessMessage)
        {
          MessageBox.Show(ResourceStrings.LookupString(96880), ResourceStrings.LookupString(96877), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        return true;
      }
      catch(Exception ex)
      {
        Application.UseWaitCursor = false;
        Cursor.Current = Cursors.Default;
        // IPWorks errors with code 201 add a warning to eventLog, if it exists, and show an
        // exclamation box naming the host; other codes show an error box. Any other exception
        // shows two boxes: first the host with its connection state, then the error text.
        if(ex is IPWorksSSHException)
        {
          if(((IPWorksSSHException)ex).Code == 201)
          {
            if(eventLog != null)
            {
              eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, ResourceStrings.LookupString(96775), MyEventlogForm.EventLogForm.EventlogSource.SFTP, ResourceStrings.LookupString(96822), sftpClient.SSHHost);
            }
            MessageBox.Show(ResourceStrings.LookupString(96828) + sftpClient.SSHHost + ResourceStrings.LookupString(96743) + ex.Message, ResourceStrings.LookupString(96756), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
          else
          {
            MessageBox.Show(ResourceStrings.LookupString(96764) + sftpClient.SSHHost + ResourceStrings.LookupString(96660) + ex.Message, ResourceStrings.LookupString(96908), MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }
        }
        else
        {
          MessageBox.Show( sftpClient.SSHHost + ResourceStrings.LookupString(96665) + sftpClient.Connected.ToString(), ResourceStrings.LookupString(96756), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          MessageBox.Show(ResourceStrings.LookupString(96764) + sftpClient.SSHHost + ResourceStrings.LookupString(96660) + ex.Message, ResourceStrings.LookupString(96908), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        // Logoff also runs when logon never succeeded, before false is returned.
        sftpClient.SSHLogoff();
        return false;
      }
    }

    /// <summary>
    /// Uploads several files in one session to one directory. There is no return value; the outcome
    /// is shown only through message boxes, and any exception, including a null array, ends in the
    /// catch.
    /// </summary>
    private void UploadFirmwareFiles( string host, string[] localFiles, string remotePath )
    {
      try
      {
        if( host == "" )
        {
          MessageBox.Show( ResourceStrings.LookupString( 96676 ), ResourceStrings.LookupString( 96591 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
          return;
        }
        if( localFiles.Length == 0 )
        {
          MessageBox.Show( ResourceStrings.LookupString( 96593 ), ResourceStrings.LookupString( 96591 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
          return;
        }
        // Every file is checked before connecting, so one missing file stops the batch before
        // anything is uploaded.
        foreach( string localFile in localFiles )
        {
          if( !File.Exists( localFile ) )
          {
            MessageBox.Show( ResourceStrings.LookupString( 96513 ), ResourceStrings.LookupString( 96591 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
            return;
          }
        }
        Application.UseWaitCursor = true;
        Cursor.Current = Cursors.WaitCursor;
        sftpClient.SSHAuthMode = SftpSSHAuthModes.amPassword;
        sftpClient.SSHEncryptionAlgorithms = Globals.SSHEncryptionAlgorithms;
        sftpClient.SSHCompressionAlgorithms = Globals.SSHCompressionAlgorithms;
        // Typed credentials are used only when both boxes are filled; if either is empty, Globals
        // supplies a user and password that do not depend on a device.
        if(sshUserBox.Text != "" && sshPasswordBox.Text != "")
        {
          sftpClient.SSHUser = sshUserBox.Text;
          sftpClient.SSHPassword = sshPasswordBox.Text;
        }
        else
        {
          string password;
          string sFTPUser = Globals.GetSFTPUser(out password);
          sftpClient.SSHUser = sFTPUser;
          sftpClient.SSHPassword = password;
        }
        sftpClient.Timeout = 10;
        // Unlike UploadFirmwareFile, RemotePath is set only after logon, to remotePath or to the
        // shared devices directory when it is empty.
        sftpClient.SSHLogon(host, 22);
        if(remotePath != "")
        {
          sftpClient.RemotePath = remotePath;
        }
        else
        {
          sftpClient.RemotePath = Globals.SSHRemoteDevicesFirmwareUpdatePath;
        }
        // The flag is cleared once for the whole batch and tested after each file's upload.
        transferCancelled = false;
        foreach( string localFile in localFiles )
        {
          sftpClient.LocalFile = localFile;
          // Each file keeps its own name, so two inputs with the same file name end with only the
          // later one on the host, because the earlier copy is deleted as an existing file.
          sftpClient.RemoteFile = Path.GetFileName(localFile);
          if(sftpClient.FileExists)
          {
            sftpClient.DeleteFile(sftpClient.RemoteFile);
          }
          sftpClient.Upload();
          // A cancel removes only the current file's partial copy; files already uploaded stay on
          // the host, and the remaining files are skipped.
          if(transferCancelled)
          {
            Application.UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
            if(sftpClient.FileExists)
            {
              sftpClient.DeleteFile(sftpClient.RemoteFile);
            }
            transferCancelled = false;
            MessageBox.Show(ResourceStrings.LookupString(96551), ResourceStrings.LookupString(96566), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            sftpClient.SSHLogoff();
            Application.UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
            return;
          }
        }
        // The success box appears only after every file has uploaded and the session is closed.
        sftpClient.SSHLogoff();
        Application.UseWaitCursor = false;
        Cursor.Current = Cursors.Default;
        MessageBox.Show(ResourceStrings.LookupString(96569), ResourceStrings.LookupString(96566), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      catch(Exception ex)
      {
        // In the catch the cursor is reset, then a box shows the host and its connection state,
        // then the session is closed, then the error text is shown.
        Application.UseWaitCursor = false;
        Cursor.Current = Cursors.Default;
        MessageBox.Show(sftpClient.SSHHost + ResourceStrings.LookupString(96456) + sftpClient.Connected.ToString(), ResourceStrings.LookupString(96475), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        sftpClient.SSHLogoff();
        MessageBox.Show(ResourceStrings.LookupString(96483) + ex.Message, ResourceStrings.LookupString(96591), MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
    }
  }
}
