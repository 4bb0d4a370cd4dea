/*
 * Runs the form's device network work: an SFTP firmware download with progress, cancel and
 * host-key prompts, SNMP get requests and their replies, and an SNMP trap listener whose traps
 * become event-log text. Handlers for component events fill a small context object and pass one of
 * its methods to Invoke, so UI work runs on the form's thread. The transferCancelled field links
 * the cancel button to DownloadFirmware. The lastRequestId field lets HandleSnmpResponse match
 * replies to the request SendSnmpGetRequest sent. The read community saved by SaveCommunityStrings
 * is the one HandleSnmpTrap requires of incoming traps.
 */
using System;
using System.IO;
using System.Windows.Forms;
using nsoftware.IPWorks;
using nsoftware.IPWorksEncrypt;
using nsoftware.IPWorksSNMP;
using nsoftware.IPWorksSSH;
using nsoftware.IPWorksZip;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Downloads fileName from host over SFTP into the configPath folder. Host, file name and
        /// the local folder are checked first, and each failure shows an error box and returns
        /// before any connection is made. An existing local copy is deleted only if the user picks
        /// OK; Cancel ends the call with nothing changed.
        /// </summary>
        private void DownloadFirmware(string host, string fileName, string remotePath) {
            try {
                if(host == "") {
                    MessageBox.Show(ResourceStrings.LookupString(96507), ResourceStrings.LookupString(96412), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(fileName == "") {
                    MessageBox.Show(ResourceStrings.LookupString(96422), ResourceStrings.LookupString(96412), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // configPath is a form field, so the target folder comes from form state rather
                // than from the arguments.
                if(!Directory.Exists(configPath)) {
                    MessageBox.Show(ResourceStrings.LookupString(96328) + configPath, ResourceStrings.LookupString(96412), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The local path joins configPath, a separator from the resource table and the
                // full fileName, so any folder part inside fileName is kept locally.
                string localFile = configPath + ResourceStrings.LookupString(96370) + fileName;
                if(File.Exists(localFile)) {
                    if(MessageBox.Show(ResourceStrings.LookupString(96368) + localFile + ResourceStrings.LookupString(96287), ResourceStrings.LookupString(96297), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                        File.Delete(localFile);
                    else
                        return;
                }

                // The wait cursor is set before logon because SSHLogon and Download block this
                // thread; every exit path after this point sets the cursor back to the default.
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                // The SFTP client gets password authentication and the shared algorithm lists from
                // Globals on every call, so changes made there apply at the next download.
                this.sftpClient.SSHAuthMode = SftpSSHAuthModes.amPassword;
                this.sftpClient.SSHEncryptionAlgorithms = Globals.SSHEncryptionAlgorithms;
                this.sftpClient.SSHCompressionAlgorithms = Globals.SSHCompressionAlgorithms;
                // The user name and password typed on the form are used only when both boxes are
                // filled in. If either box is empty, both values come from Globals.GetSFTPUser,
                // which returns the user and hands back the password through its out parameter.
                if(this.sshUserBox.Text != "" && this.sshPasswordBox.Text != "") {
                    this.sftpClient.SSHUser = this.sshUserBox.Text;
                    this.sftpClient.SSHPassword = this.sshPasswordBox.Text;
                }
                else {
                    string password;
                    string user = Globals.GetSFTPUser(out password);
                    this.sftpClient.SSHUser = user;
                    this.sftpClient.SSHPassword = password;
                }

                // The timeout is 10, and the logon uses the standard SSH port 22, so the port on
                // the form has no effect here.
                this.sftpClient.Timeout = 10;
                this.sftpClient.SSHLogon(host, 22);
                // An empty remotePath falls back to the default firmware folder in
                // Globals.SSHRemoteDevicesFirmwareUpdatePath.
                if(remotePath != "")
                    this.sftpClient.RemotePath = remotePath;
                else
                    this.sftpClient.RemotePath = Globals.SSHRemoteDevicesFirmwareUpdatePath;

                this.sftpClient.LocalFile = localFile;
                // Only the file name part is sent as the remote name. For example, fileName
                // "fw/a.bin" requests "a.bin" from the remote folder but is saved locally as
                // configPath + separator + "fw/a.bin".
                this.sftpClient.RemoteFile = Path.GetFileName(fileName);
                // The flag is cleared just before Download so that a cancel left over from an
                // earlier transfer is not counted against this one.
                this.transferCancelled = false;
                this.sftpClient.Download();
                // CancelSftpTransfer may have set the flag while Download ran. When it is set, the
                // flag is reset and any partly written local file is removed before the cancel
                // notice is shown.
                if(this.transferCancelled) {
                    Application.UseWaitCursor = false;
                    Cursor.Current = Cursors.Default;
                    this.transferCancelled = false;
                    if(File.Exists(localFile))
                        File.Delete(localFile);

                    MessageBox.Show(ResourceStrings.LookupString(96305), ResourceStrings.LookupString(98246), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Logoff runs on both the normal and the cancelled path, and the cursor is
                // restored after it.
                this.sftpClient.SSHLogoff();
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(98249), ResourceStrings.LookupString(98246), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch(System.Exception ex) {
                // Any failure, whether logon, download or file deletion, lands here. The cursor is
                // restored first so the message boxes are not shown under a wait cursor.
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                // The first box reports the host the client was set to and whether it is still
                // connected. It is shown before SSHLogoff changes that state.
                MessageBox.Show(this.sftpClient.SSHHost + ResourceStrings.LookupString(98270) + this.sftpClient.Connected.ToString(), ResourceStrings.LookupString(96297), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.sftpClient.SSHLogoff();
                MessageBox.Show(ResourceStrings.LookupString(98281) + ex.Message, ResourceStrings.LookupString(96412), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Progress event from the SFTP client. The context object carries the form, the event args
        /// and the sender, and UpdateTransferProgress runs through Invoke so that it touches
        /// controls on the UI thread. Invoke waits for it to finish before this handler returns.
        /// </summary>
        private void HandleSftpTransfer(object sender, SftpTransferEventArgs e) {
            SftpProgressContext context = new SftpProgressContext();
            context.Owner = this;
            context.TransferArgs = e;
            context.Sender = sender;
            // A null event is ignored after the context is built, so no progress update is posted
            // for it.
            if(e == null)
                return;

            try {
                Invoke(new MethodInvoker(context.UpdateTransferProgress));
            }
            catch(System.Exception ex) {
                MessageBox.Show("HandleSftpTransfer error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets transferCancelled, which DownloadFirmware reads only after Download returns. The
        /// flag is set only while the client reports a connection, so a click with no session open
        /// changes nothing.
        /// </summary>
        private void CancelSftpTransfer(object sender, EventArgs e) {
            try {
                if(this.sftpClient.Connected) {
                    this.transferCancelled = true;
                }
            }
            catch(System.Exception ex) {
                MessageBox.Show("Click_SFTP_Connect error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Host-key check during SSH logon. If the component has not already accepted the key, the
        /// user is shown the fingerprint and the host, and Accept becomes true only on Yes. No, or
        /// an exception here, leaves the key unaccepted.
        /// </summary>
        private void HandleSshAuthentication(object sender, SftpSSHServerAuthenticationEventArgs e) {
            try {
                if(!e.Accept)
                    e.Accept = MessageBox.Show("Accept the SSH host key " + e.Fingerprint + " of " + this.sftpClient.SSHHost + "?", "SSH Server Authentication", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }
            catch(System.Exception ex) {
                MessageBox.Show("sftpClient_SSHServerAuthentication error: " + ex.Message, "SSH Server Authentication", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends an SNMPv2c get for the single object 1.3.6.1.2.1.1.1.0, which is the standard
        /// MIB-II system description.
        /// </summary>
        private void SendSnmpGetRequest(object sender, EventArgs e) {
            try {
                this.snmpManager.SNMPVersion = SnmpmgrSNMPVersions.snmpverV2c;
                // Timeout is 0 only for this send and is put back to 10 afterwards, both after a
                // normal send and in the catch block, so other manager calls keep the longer
                // timeout.
                this.snmpManager.Timeout = 0;
                // The object list is cleared first so that the request carries exactly one
                // variable binding. HandleSnmpResponse relies on that when it checks Objects[0].
                this.snmpManager.Objects.Clear();
                this.snmpManager.Objects.Add(new SNMPObject("1.3.6.1.2.1.1.1.0", null, SNMPObjectTypes.otOctetString));
                // RequestId is read before SendGetRequest so lastRequestId holds the id of this
                // request. HandleSnmpResponse compares incoming replies against it.
                this.lastRequestId = this.snmpManager.RequestId;
                this.snmpManager.SendGetRequest();
                this.snmpManager.Timeout = 10;
            }
            catch(System.Exception ex) {
                MessageBox.Show("Click_SNMP_Ping error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.snmpManager.Timeout = 10;
            }
        }

        /// <summary>
        /// Turns the trap listener on, but only if NetworkHelper.Check_Ip_Port returns a string
        /// that Is_Valid_Ip accepts. Otherwise that string is shown in a warning and the listener
        /// is left as it was.
        /// </summary>
        private void StartTrapListener(object sender, EventArgs e) {
            try {
                string ret = NetworkHelper.Check_Ip_Port();
                if(!NetworkHelper.Is_Valid_Ip(ret, true))
                    MessageBox.Show("Unable to get Ip Address: " + ret, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    this.trapManager.Active = true;
            }
            catch(IPWorksSNMPException ex) {
                // 10048 and 10049 are the Winsock codes for an address already in use and an
                // address that is not available here. They are reported with the listener's
                // LocalPort and LocalHost. Any other code is shown together with its message.
                if(ex.Code == 10048) {
                    MessageBox.Show("Port " + this.trapManager.LocalPort + " is already in use.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(ex.Code == 10049) {
                    MessageBox.Show("Host is an invalid address: " + this.trapManager.LocalHost, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("Exception Code: " + ex.Code + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns the trap listener off behind the same address check as StartTrapListener, and maps
        /// error codes the same way.
        /// </summary>
        private void StopTrapListener(object sender, EventArgs e) {
            try {
                string ret = NetworkHelper.Check_Ip_Port();
                if(!NetworkHelper.Is_Valid_Ip(ret, true))
                    MessageBox.Show("Unable to get Ip Address: " + ret, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    this.trapManager.Active = false;
            }
            catch(IPWorksSNMPException ex) {
                if(ex.Code == 10048) {
                    MessageBox.Show("Port " + this.trapManager.LocalPort + " is already in use.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(ex.Code == 10049) {
                    MessageBox.Show("Host is an invalid address: " + this.trapManager.LocalHost, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("Exception Code: " + ex.Code + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Activates the SNMP manager after the same address check used for the trap listener. A
        /// port conflict is reported with the manager's own LocalPort.
        /// </summary>
        private void StartSnmpManager(object sender, EventArgs e) {
            MessageBox.Show("trace 1");
            try {
                string ret = NetworkHelper.Check_Ip_Port();
                if(!NetworkHelper.Is_Valid_Ip(ret, true)) {
                    MessageBox.Show("Unable to get Ip Address: " + ret, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                this.snmpManager.Active = true;
            }
            catch(IPWorksSNMPException ex) {
                if(ex.Code == 10048) {
                    MessageBox.Show("Port " + this.snmpManager.LocalPort + " is already in use.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(ex.Code == 10049) {
                    MessageBox.Show("Host is an invalid address: " + this.trapManager.LocalHost, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("Exception Code: " + ex.Code + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deactivates the SNMP manager behind the same address check and error-code handling as
        /// StartSnmpManager.
        /// </summary>
        private void StopSnmpManager(object sender, EventArgs e) {
            MessageBox.Show("trace 2");
            try {
                string ret = NetworkHelper.Check_Ip_Port();
                if(!NetworkHelper.Is_Valid_Ip(ret, true)) {
                    MessageBox.Show("Unable to get Ip Address: " + ret, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                this.snmpManager.Active = false;
            }
            catch(IPWorksSNMPException ex) {
                if(ex.Code == 10048) {
                    MessageBox.Show("Port " + this.trapManager.LocalPort + " is already in use.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(ex.Code == 10049) {
                    MessageBox.Show("Host is an invalid address: " + this.trapManager.LocalHost, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("Exception Code: " + ex.Code + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Calls Reset on the SNMP manager after the address check. Exceptions from the component
        /// are sorted by the same two Winsock codes as above.
        /// </summary>
        private void ResetSnmpManager(object sender, EventArgs e) {
            MessageBox.Show("trace 3");
            try {
                string ret = NetworkHelper.Check_Ip_Port();
                if(!NetworkHelper.Is_Valid_Ip(ret, true)) {
                    MessageBox.Show("Unable to get Ip Address: " + ret, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                this.snmpManager.Reset();
            }
            catch(IPWorksSNMPException ex) {
                if(ex.Code == 10048) {
                    MessageBox.Show("Port " + this.trapManager.LocalPort + " is already in use.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(ex.Code == 10049) {
                    MessageBox.Show("Host is an invalid address: " + this.trapManager.LocalHost, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("Exception Code: " + ex.Code + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies both community strings from the form into Globals. HandleSnmpTrap drops any trap
        /// whose community differs from the read string saved here, so a change applies to the very
        /// next trap.
        /// </summary>
        private void SaveCommunityStrings(object sender, EventArgs e) {
            try {
                Globals.SNMPCommunity_Read = this.readCommunityBox.Text;
                Globals.SNMPCommunity_Write = this.writeCommunityBox.Text;
            }
            catch(Exception ex) {
                MessageBox.Show("MyMenus.ipam_Popup_Set_Snmp_Community error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles replies to SendSnmpGetRequest. An error status in the reply is shown with its
        /// source address, and nothing is logged. A reply is logged only when its request id
        /// matches lastRequestId and its first object is the system description OID that was
        /// requested; anything else is dropped without a message.
        /// </summary>
        private void HandleSnmpResponse(object sender, SnmpmgrResponseEventArgs e) {
            ResponseContext context = new ResponseContext();
            context.Owner = this;
            context.ResponseArgs = e;
            if(e == null)
                return;

            try {
                if(this.snmpManager.ErrorStatus != 0) {
                    string errtext = "ErrorStatus: " + this.snmpManager.ErrorStatus + ": " + this.snmpManager.ErrorDescription;
                    MessageBox.Show("SNMP Error (" + e.SourceAddress + "): " + errtext, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else if(e.RequestId != this.lastRequestId)
                    return;
                else if(this.snmpManager.Objects.Count < 1 || this.snmpManager.Objects[0].Oid != "1.3.6.1.2.1.1.1.0")
                    return;

                string oid = this.snmpManager.Objects[0].Oid;
                if(this.snmpManager.ErrorStatus == 0) {
                    byte[] bytes = this.snmpManager.Objects[0].ValueB;
                }

                // LogSourceAddress runs on the UI thread through Invoke, using the event args
                // stored in the context.
                Invoke(new MethodInvoker(context.LogSourceAddress));
            }
            catch(System.Exception ex) {
                MessageBox.Show("snmpSample_Response error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true when the manager holds an SNMP error and false only when ErrorStatus is 0.
        /// An exception while building the report also returns true, so callers treat it as an
        /// error.
        /// </summary>
        private bool CheckSnmpManagerError() {
            string errtext = "";
            try {
                if(this.snmpManager.ErrorStatus != 0) {
                    int ees = this.snmpManager.ErrorStatus;
                    errtext = this.snmpManager.ErrorDescription;
                    // SNMP error indexes start at 1, so 1 is subtracted to get a list position.
                    // For example, ErrorIndex 3 names Objects[2]. ErrorIndex 0 gives -1, which is
                    // raised to 0 so the first object is reported.
                    int index = this.snmpManager.ErrorIndex - 1;
                    if(index < 0)
                        index = 0;

                    string oid = "";
                    string oid_Name = "";
                    // If the index is past the end of the object list, the OID and its name stay
                    // empty, but the event and message box are still produced.
                    if(index < this.snmpManager.Objects.Count) {
                        oid = this.snmpManager.Objects[index].Oid;
                        oid_Name = OidNames.Get_Oid_Name(oid);
                    }

                    string evtext = "Oid (" + oid + "): " + oid_Name + "  Failed: " + errtext + " Error Status: " + ees.ToString() + ResourceStrings.LookupString(90212);
                    string ip_source = this.snmpManager.RemoteHost;
                    // The event log entry records the error text, the base OID from OidNames and
                    // the manager's RemoteHost as the source address.
                    this.eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, evtext, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.Get_Oid_BaseOid(oid), ip_source);
                    MessageBox.Show("SNMP Error Status: " + ees.ToString() + " " + errtext + " Index: " + index.ToString() + " Main Oid: " + oid + " " + oid_Name, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return true;
                }

                return false;
            }
            catch(System.Exception ex) {
                MessageBox.Show("Check_SNMP_Get_Bulk_Response_Error_Status error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return true;
        }

        /// <summary>
        /// Same check and report as CheckSnmpManagerError, with a different resource suffix on the
        /// event text. Here the index is used as ErrorIndex minus 1 with no lower bound applied,
        /// and only the upper bound against Objects.Count is checked.
        /// </summary>
        private bool CheckSnmpManagerErrorNoClamp() {
            string errtext = "";
            try {
                if(this.snmpManager.ErrorStatus != 0) {
                    int ees = this.snmpManager.ErrorStatus;
                    errtext = this.snmpManager.ErrorDescription;
                    int index = this.snmpManager.ErrorIndex - 1;

                    string oid = "";
                    string oid_Name = "";
                    if(index < this.snmpManager.Objects.Count) {
                        oid = this.snmpManager.Objects[index].Oid;
                        oid_Name = OidNames.Get_Oid_Name(oid);
                    }

                    string evtext = "Oid (" + oid + "): " + oid_Name + "  Failed: " + errtext + " Error Status: " + ees.ToString() + ResourceStrings.LookupString(92151);
                    string ip_source = this.snmpManager.RemoteHost;
                    this.eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, evtext, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.Get_Oid_BaseOid(oid), ip_source);
                    MessageBox.Show("SNMP Error Status: " + ees.ToString() + " " + errtext + " Index: " + index.ToString() + " Main Oid: " + oid + " " + oid_Name, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return true;
                }

                return false;
            }
            catch(System.Exception ex) {
                MessageBox.Show("Check_SNMP_Get_Bulk_Response_Error_Status error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return true;
        }

        /// <summary>
        /// Turns a received trap into event-log text. A trap is used only if its community equals
        /// Globals.SNMPCommunity_Read; other traps return with nothing logged. The first variable
        /// binding decides the event type. Each later binding adds one "name = value" line, and
        /// some of those lines also set Host, Channel or Detail on the context.
        /// </summary>
        private void HandleSnmpTrap(object sender, SnmptrapmgrTrapEventArgs e) {
            SnmpEventContext context = new SnmpEventContext();
            context.Owner = this;
            if(e == null)
                return;

            try {
                context.Address = e.SourceAddress;
                context.LogText = context.Address + " Trap OID (" + e.TrapOID + ") ";
                if(e.Community != Globals.SNMPCommunity_Read)
                    return;

                // Once the community matches, all context text fields start empty, so values from
                // the address line set above do not carry into the log.
                context.LogText = "";
                context.Host = "";
                context.Channel = "";
                context.EventText = "";
                context.Detail = "";
                for(int i = 0; i < this.trapManager.Objects.Count; i++) {
                    string oid = this.trapManager.Objects[i].Oid;
                    string oid_Value = this.trapManager.Objects[i].Value;
                    string vb_type = "";
                    // Binding 0 holds the trap identity. Its type text comes from
                    // OidNames.Get_Trap_Type, and a resource-chosen suffix is added for the two
                    // trap OID families. If the OID is in neither family, nothing is added for
                    // this binding.
                    if(i == 0) {
                        context.EventText = OidNames.Get_Trap_Type(oid);
                        string trapType = context.EventText;
                        string trapLine = ResourceStrings.LookupString(91679) + context.Address + ":  " + oid + "  " + context.EventText + "  " + oid_Value;
                        if(oid.StartsWith("1.3.6.1.2.1.118.0")) {
                            if(trapType == ResourceStrings.LookupString(91914) || trapType == ResourceStrings.LookupString(91943))
                                context.LogText += trapLine + ResourceStrings.LookupString(91585);
                            else if(trapType == ResourceStrings.LookupString(91965) || trapType == ResourceStrings.LookupString(91868) || trapType == ResourceStrings.LookupString(91778)
                                || trapType == ResourceStrings.LookupString(91811) || trapType == ResourceStrings.LookupString(91714) || trapType == ResourceStrings.LookupString(91744)
                                || trapType == ResourceStrings.LookupString(91649))
                                context.LogText += trapLine + ResourceStrings.LookupString(91602);
                            else
                                context.LogText += trapLine + ResourceStrings.LookupString(91621);
                        }
                        else if(oid.StartsWith("1.3.6.1.2.1.117.0")) {
                            if(trapType == ResourceStrings.LookupString(91551) || trapType == ResourceStrings.LookupString(91582) || trapType == ResourceStrings.LookupString(91484)
                                || trapType == ResourceStrings.LookupString(91517) || trapType == ResourceStrings.LookupString(91419))
                                context.LogText += trapLine + ResourceStrings.LookupString(91446);
                            else
                                context.LogText += trapLine + ResourceStrings.LookupString(91621);
                        }
                    }
                    else {
                        vb_type = "";
                        // ".0" is added to the OID before the name lookup and before any nested
                        // prefix check. The string values have NUL characters removed so that Host
                        // and Channel display cleanly. When several bindings match, the last one
                        // decides Host or Channel.
                        if(oid.StartsWith(ResourceStrings.LookupString(91337))) {
                            oid += ".0";
                            context.Host = oid_Value;
                            context.Host = context.Host.Replace("\u0000", "");
                            vb_type = "ID";
                        }
                        else if(oid.StartsWith(ResourceStrings.LookupString(91377))) {
                            oid += ".0";
                            context.Channel = oid_Value;
                            context.Channel = context.Channel.Replace("\u0000", "");
                            vb_type = "Desc";
                        }
                        else if(oid.StartsWith("1.3.6.1.2.1.117.0")) {
                            oid += ".0";
                            if(oid.StartsWith(ResourceStrings.LookupString(91282))) {
                                switch(oid_Value) {
                                    case "0":
                                        vb_type = "STOPPED";
                                        context.Detail = "";
                                        break;
                                    case "1":
                                        vb_type = "RUNNING";
                                        context.Detail = vb_type;
                                        break;
                                    case "2":
                                        vb_type = "CONNECTION LOST";
                                        context.Detail = vb_type;
                                        break;
                                    case "3":
                                        vb_type = "UPDATE";
                                        context.Detail = vb_type;
                                        break;
                                    case "4":
                                        vb_type = "PAUSE";
                                        context.Detail = vb_type;
                                        break;
                                    // One more value, given by the resource table, is recognised.
                                    // Any other value gets no label and clears Detail.
                                    default:
                                        if(oid_Value == ResourceStrings.LookupString(91317)) {
                                            vb_type = ResourceStrings.LookupString(91153);
                                            context.Detail = vb_type;
                                        }
                                        else {
                                            vb_type = "";
                                            context.Detail = "";
                                        }
                                        break;
                                }
                            }
                        }
                        string oid_Name = OidNames.Get_Oid_Name(oid);
                        // A state label, when there is one, is appended after the value. Otherwise
                        // the line holds only the OID name and the raw value.
                        if(vb_type != "")
                            context.LogText += ResourceStrings.LookupString(91183) + oid_Name + " = " + oid_Value + "  " + vb_type + Environment.NewLine;
                        else
                            context.LogText += ResourceStrings.LookupString(91183) + oid_Name + " = " + oid_Value + Environment.NewLine;
                    }
                }
                // The blank line at the end separates this trap from the next entry. WriteEventLog
                // then runs through Invoke so that it writes on the UI thread.
                context.LogText += Environment.NewLine;

                Invoke(new MethodInvoker(context.WriteEventLog));
            }
            catch(System.Exception ex) {
                MessageBox.Show("snmpSample_Trap error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Engine check for incoming SNMPv3 traffic on the trap manager. Only requests the
        /// component has not already accepted are reported: the user, remote address, port and
        /// security level are formatted and appended to the log on the UI thread. Accept itself is
        /// never changed here, so the component's own decision stands.
        /// </summary>
        private void HandleTrapEngineCheck(object sender, SnmptrapmgrCheckEngineEventArgs e) {
            CheckEngineContext context = new CheckEngineContext();
            context.Owner = this;
            try {
                if(!e.Accept) {
                    string mes = "";
                    mes = "Accept: " + e.Accept + Environment.NewLine;
                    mes = mes + "User: " + e.User + Environment.NewLine;
                    mes = mes + "RemoteAddress: " + e.RemoteAddress + Environment.NewLine;
                    mes = mes + "RemotePort: " + e.RemotePort + Environment.NewLine;
                    mes = mes + "SecurityLevel: " + e.SecurityLevel + Environment.NewLine;
                    context.Text = mes;
                    Invoke(new MethodInvoker(context.AppendLogText));
                }
            }
            catch(Exception ex) {
                MessageBox.Show("trapManager_CheckEngine error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
