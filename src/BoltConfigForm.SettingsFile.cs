/*
 * Saves the form's current device settings to an XML file the user picks and loads them back into
 * the form, and runs one SSH session to a device through the shared sshClient field. SaveSettings2
 * reads each value from a getter or a control and builds a declaration, a root element and one
 * application element that holds grouped child elements, then writes the file. LoadSettings2 reads
 * nodes by lookup key and passes numeric values to the matching setters, or puts text into
 * controls. Connect must succeed before ExecuteCommand does anything, and Disconnect ends the
 * session. Every element name, path and message text comes from ResourceStrings.LookupString, so
 * those keys fix the file layout.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using nsoftware.IPWorksSSH;

namespace BoltConfig {
  public partial class BoltConfigForm : Form {

    /// <summary>
    /// Builds the whole document in memory, filling each group before attaching it, and writes it
    /// only at the end. Any exception, whether from a getter, a control or the write, is caught and
    /// shown with its message. Because doc.Save is the last step, a failure before it means this
    /// method writes nothing.
    /// </summary>
    private void SaveSettings2() {
      try {
        string FileName = ChooseSaveFile();

        string DefaultFileName = FileName;
        // An empty name from ChooseSaveFile ends the method here with no message, before any XML
        // is built.
        if (DefaultFileName == "") {
          return;
        }
        XmlDocument doc;
        doc = new XmlDocument();
        XmlNode docNode;
        XmlNode rootNode;
        // The declaration uses two looked-up strings and no standalone value (null). It is
        // appended first because an XmlDocument accepts a declaration only as its first node.
        docNode = doc.CreateXmlDeclaration(ResourceStrings.LookupString(80165), ResourceStrings.LookupString(80169), null);
        doc.AppendChild(docNode);

        // rootNode holds only appNode, and every group and leaf setting below is attached to
        // appNode, so the file reads: declaration, root, app element, then the settings.
        rootNode = doc.CreateElement(ResourceStrings.LookupString(80179));
        XmlNode appNode;
        appNode = doc.CreateElement(ResourceStrings.LookupString(80189));
        rootNode.AppendChild(appNode);
        // A document may have only one top-level element, so rootNode is the only element appended
        // to doc. From here on, docNode is reused for each settings group.
        doc.AppendChild(rootNode);

        // First group: the level getters, the selected channel and the primaryComboBox text. The
        // combo box text is stored exactly as shown, not as a number.
        docNode = doc.CreateElement(ResourceStrings.LookupString(80068));
        XmlNode subNode;

        subNode = doc.CreateElement(ResourceStrings.LookupString(80078));
        // Numeric getters are written with ToString(), so each element holds the plain decimal
        // form of its value; a level of 12 becomes the text 12.
        subNode.InnerText = this.GetMicLevelXlr().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(80087));
        subNode.InnerText = this.GetHeadphoneInitialLevel().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(80102));
        subNode.InnerText = this.GetVolumeSideTone().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(80109));
        subNode.InnerText = this.GetMicLevelInternal().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(80121));
        subNode.InnerText = this.GetMicLevelHeadset().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(80001));
        subNode.InnerText = this.GetSelectedChannel().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(80013));
        subNode.InnerText = this.primaryComboBox.Text;
        docNode.AppendChild(subNode);

        // The group is attached only after all its children are filled. Assigning a new element to
        // docNode below does not detach this one, because appNode keeps its own reference.
        appNode.AppendChild(docNode);


        docNode = doc.CreateElement(ResourceStrings.LookupString(80021));

        subNode = doc.CreateElement(ResourceStrings.LookupString(80032));
        subNode.InnerText = this.GetAutoLevelControl().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(80058));
        subNode.InnerText = this.GetInputHpFilter().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(79937));
        subNode.InnerText = this.GetInputEqPreset().ToString();
        docNode.AppendChild(subNode);

        // The noise gate is the only setting nested two levels deep. It is a sub-element with two
        // children, the gate value and the threshold, so a reader must look one level lower for
        // both.
        subNode = doc.CreateElement(ResourceStrings.LookupString(79944));
        XmlNode subSubNode;
        subSubNode = doc.CreateElement(ResourceStrings.LookupString(79958));
        subSubNode.InnerText = this.GetInputNoiseGate().ToString();
        subNode.AppendChild(subSubNode);
        subSubNode = doc.CreateElement(ResourceStrings.LookupString(79966));
        subSubNode.InnerText = this.GetNoiseGateThreshold().ToString();
        subNode.AppendChild(subSubNode);
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(79972));
        subNode.InnerText = this.GetInputAutoEchoCanceller().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(79994));
        subNode.InnerText = this.GetNoiseSuppression().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(79883));
        subNode.InnerText = this.GetInputCompressor().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(79888));
        subNode.InnerText = this.GetDucker().ToString();
        docNode.AppendChild(subNode);

        appNode.AppendChild(docNode);


        // The output group reuses the child names 80058 and 79937 from the input group. The two
        // sets of values stay apart only because their parent elements differ, so any lookup must
        // include the group name.
        docNode = doc.CreateElement(ResourceStrings.LookupString(79897));

        subNode = doc.CreateElement(ResourceStrings.LookupString(80058));
        subNode.InnerText = this.GetOutputHpFilter().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(79937));
        subNode.InnerText = this.GetOutputEqPreset().ToString();
        docNode.AppendChild(subNode);

        appNode.AppendChild(docNode);


        docNode = doc.CreateElement(ResourceStrings.LookupString(79915));

        subNode = doc.CreateElement(ResourceStrings.LookupString(79923));
        // The address and id are saved as the raw text box contents, with no parsing or checks.
        subNode.InnerText = this.HandheldAddressBox.Text;
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(79935));
        subNode.InnerText = this.HandheldIdBox.Text;
        docNode.AppendChild(subNode);

        appNode.AppendChild(docNode);


        // Some settings are leaf elements placed directly under appNode, with the value as their
        // own InnerText rather than inside a group.
        docNode = doc.CreateElement(ResourceStrings.LookupString(81863));
        docNode.InnerText = this.GetTalkbackButtonFunction().ToString();
        appNode.AppendChild(docNode);


        docNode = doc.CreateElement(ResourceStrings.LookupString(81880));

        subNode = doc.CreateElement(ResourceStrings.LookupString(81888));
        subNode.InnerText = this.GetDisplayBrightness().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(81901));
        subNode.InnerText = this.GetDisplayDimLevel().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(81908));
        subNode.InnerText = this.GetDisplayDimTime().ToString();
        docNode.AppendChild(subNode);

        appNode.AppendChild(docNode);


        docNode = doc.CreateElement(ResourceStrings.LookupString(81916));

        subNode = doc.CreateElement(ResourceStrings.LookupString(79958));
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(81799));
        // GetLockPin already returns a string, so its value is stored unchanged.
        subNode.InnerText = this.GetLockPin();
        docNode.AppendChild(subNode);

        appNode.AppendChild(docNode);


        docNode = doc.CreateElement(ResourceStrings.LookupString(81803));
        docNode.InnerText = this.GetPrimarySelection().ToString();
        appNode.AppendChild(docNode);

        docNode = doc.CreateElement(ResourceStrings.LookupString(81808));
        docNode.InnerText = this.GetModeSelection().ToString();
        appNode.AppendChild(docNode);

        docNode = doc.CreateElement(ResourceStrings.LookupString(81821));
        docNode.InnerText = this.GetSecondaryFlag().ToString();
        appNode.AppendChild(docNode);

        // Key 81834 names this group and also names a child in the next group, so two elements
        // share that name at different depths.
        docNode = doc.CreateElement(ResourceStrings.LookupString(81834));

        subNode = doc.CreateElement(ResourceStrings.LookupString(81836));
        subNode.InnerText = this.firstChoiceBox.Text;
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(81844));
        subNode.InnerText = this.secondChoiceBox.Text;
        docNode.AppendChild(subNode);

        appNode.AppendChild(docNode);


        docNode = doc.CreateElement(ResourceStrings.LookupString(81730));

        subNode = doc.CreateElement(ResourceStrings.LookupString(81734));
        subNode.InnerText = this.GetSecondarySelection().ToString();
        docNode.AppendChild(subNode);

        subNode = doc.CreateElement(ResourceStrings.LookupString(81834));
        subNode.InnerText = this.GetTertiarySelection().ToString();
        docNode.AppendChild(subNode);

        appNode.AppendChild(docNode);


        docNode = doc.CreateElement(ResourceStrings.LookupString(81737));
        docNode.InnerText = this.GetQuaternarySelection().ToString();
        appNode.AppendChild(docNode);

        docNode = doc.CreateElement(ResourceStrings.LookupString(81748));
        docNode.InnerText = this.GetQuinarySelection().ToString();
        appNode.AppendChild(docNode);

        // XmlDocument.Save creates the file or overwrites an existing one with that name. The
        // confirmation appends the full path to a looked-up prefix.
        doc.Save(DefaultFileName);
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(81766) + DefaultFileName);
      } catch (System.Exception ex) {
        // Shown for any failure while building or saving the document. The file is left as it was
        // unless the failure happened inside Save itself.
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(81776) + ex.Message, ResourceStrings.LookupString(81686), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
      }
    }

    /// <summary>
    /// Reads each setting on its own and applies it at once. If an exception jumps to the catch,
    /// the settings applied before it stay on the form and the ones after it are skipped.
    /// </summary>
    private void LoadSettings2() {
      try {
        // This notice appears before the file dialog on every call, even if the user then cancels.
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(81688));

        string FileName;
        FileName = ChooseOpenFile();
        string DefaultFileName;
        DefaultFileName = FileName;
        if (DefaultFileName == "")
        {
          return;
        }
        XmlDocument doc;
        doc = new XmlDocument();
        // With no resolver, the loaded file cannot pull in external DTDs or entities while it is
        // parsed.
        doc.XmlResolver = null;
        doc.Load(DefaultFileName);

        // A file without the node at this key is rejected with a warning before any setter runs,
        // so nothing on the form changes.
        if (!XMLTools.MyXml.ExistsSingleNode(doc, ResourceStrings.LookupString(81715)))
        {
          System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(81611),
          ResourceStrings.LookupString(81640), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

          return;
        }

        string nodeValueString;
        ushort nodeValueUInt16;
        int checkInt;

        // This pattern repeats for every numeric setting. int.TryParse only screens out
        // non-numeric text, which is skipped silently, and Convert.ToUInt16 does the real
        // conversion. A value such as 70000 or -1 passes TryParse but makes Convert.ToUInt16 throw
        // OverflowException, which ends the whole load in the catch.
        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81648), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetMicLevelXlr(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81563), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetVolumeSideTone(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81596), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetHeadphoneInitialLevel(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81517), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetMicLevelInternal(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81435), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetMicLevelHeadset(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81469), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetSelectedChannel(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81387), true);
        // Text settings are copied without any check: whatever string GetSingleNode returns
        // replaces the combo box text.
        this.primaryComboBox.Text = nodeValueString;

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81293), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetAutoLevelControl(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81226), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetInputHpFilter(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81268), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetInputEqPreset(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81190), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetInputNoiseGate(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81119), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          // The threshold is the only signed value. Convert.ToInt16 accepts -32768 to 32767, so a
          // reading of -40 is kept and then cast back to short without loss, while 40000 throws.
          checkInt = Convert.ToInt16(nodeValueString);
          this.SetNoiseGateThreshold((short)checkInt);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(81046), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetInputAutoEchoCanceller(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(80975), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetNoiseSuppression(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(80899), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetInputCompressor(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(80947), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetDucker(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74719), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetOutputHpFilter(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74632), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetOutputEqPreset(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74681), true);
        // The channel name and, further down, the lock pin go to their setters as strings, with no
        // numeric screen.
        this.SetChannelName2(nodeValueString);

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74597), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetGroupId2(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74509), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetTalkbackButtonFunction(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74558), true);
        this.SetLockPin(nodeValueString);

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74461), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetDisplayBrightness(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74378), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetDisplayDimLevel(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74417), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetDisplayDimTime(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74329), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetPrimarySelection(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74366), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetModeSelection(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74275), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetSecondaryFlag(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74176), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          // The converted ushort is never used here. The conversion only makes out-of-range
          // numbers throw, so the box receives the original text only for values from 0 to 65535.
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.firstChoiceBox.Text = nodeValueString;
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74218), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          // Same range check as above; only text for values from 0 to 65535 reaches
          // secondChoiceBox.
          this.secondChoiceBox.Text = nodeValueString;
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74128), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetSecondarySelection(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74167), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetTertiarySelection(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74069), true);
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetQuaternarySelection(nodeValueUInt16);
        }

        nodeValueString = XMLTools.MyXml.GetSingleNode(doc, ResourceStrings.LookupString(74104), true);

        // This is the last setting read. Reaching its end without an exception means every earlier
        // numeric value passed both the parse and the range check.
        if (int.TryParse(nodeValueString, out checkInt))
        {
          nodeValueUInt16 = Convert.ToUInt16(nodeValueString);
          this.SetQuinarySelection(nodeValueUInt16);
        }
      } catch (System.Exception ex) {
        // Reports the first failure, whether from parsing the file, a conversion or a setter.
        // Everything applied before that point stays applied.
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(74018) + ex.Message, ResourceStrings.LookupString(73921), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
      }
    }

    /// <summary>
    /// Shows a fixed looked-up help text, and the catch reports any failure to show it.
    /// </summary>
    private void ShowHelp() {
      try {
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73931));
      } catch (System.Exception ex) {
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73934) + ex.Message, ResourceStrings.LookupString(73965), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
      }
    }

    /// <summary>
    /// Shows a fixed looked-up about text, with the same error reporting as ShowHelp.
    /// </summary>
    private void ShowAbout() {
      try {
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73975));
      } catch (System.Exception ex) {
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73978) + ex.Message, ResourceStrings.LookupString(73882), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
      }
    }

    public void SaveReceiver() {
    }

    public void LoadReceiver() {
    }

    public void SaveTransmitter() {
    }

    public void LoadTransmitter() {
    }

    public void SaveHandheld() {
    }

    public void LoadHandheld() {
    }

    public void SaveBoundary() {
    }

    public void LoadBoundary() {
    }

    public void SaveMicUnit() {
    }

    public void LoadMicUnit() {
    }

    public void SaveAntenna() {
    }

    public void LoadAntenna() {
    }

    /// <summary>
    /// Opens an SSH session to host e on port 22 through the shared sshClient and reports the
    /// outcome as a bool. An existing connection counts as success and is reused as it is, so
    /// credentials changed in the boxes only take effect after Disconnect.
    /// </summary>
    private bool Connect(string e)
    {
      try {
        if (sshClient.Connected) {
          return true;
        }
        // Both boxes must be non-empty to be used. If either is blank, the user and password both
        // come from Globals.GetSSHUser, so a typed user with an empty password is ignored
        // entirely.
        if (sshUserBox.Text != "" && sshPasswordBox.Text != "") {
          sshClient.SSHUser = sshUserBox.Text;
          sshClient.SSHPassword = sshPasswordBox.Text;
        } else {
          sshClient.SSHUser = Globals.GetSSHUser(out string SSHPassword);
          sshClient.SSHPassword = SSHPassword;
        }
        // Assigned before SSHLogon, so the form is already the invoke target when the session
        // starts.
        sshClient.InvokeThrough = this;
        sshClient.SSHLogon(e, 22);
        return true;
      } catch (Exception e1) {
        // Any logon failure is shown to the user and turned into false, so callers test the return
        // value instead of catching exceptions.
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73884) + e1.Message, ResourceStrings.LookupString(73908), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        return false;
      }
    }

    /// <summary>
    /// Ends the session if one is open. Having nothing to close also returns true; only a failing
    /// SSHLogoff returns false, and its message includes the host name.
    /// </summary>
    private bool Disconnect()
    {
      try {
        if (sshClient.Connected) {
          sshClient.SSHLogoff();
        }
        return true;
      } catch (Exception e1) {
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73918) + sshClient.SSHHost + ResourceStrings.LookupString(73819) + e1.Message, ResourceStrings.LookupString(73816), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        return false;
      }
    }

    /// <summary>
    /// Runs command e only on an already open session and never connects by itself. Connect must
    /// have returned true first; otherwise a warning is shown and false is returned. The command's
    /// output is not read here.
    /// </summary>
    private bool ExecuteCommand(string e) {
      try {
        if (sshClient.Connected) {
          sshClient.Execute(e);
          return true;
        }
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73826), ResourceStrings.LookupString(73846), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        return false;
      } catch (Exception e1) {
        // Failures during execution are reported with the host name and turned into false,
        // matching how Connect and Disconnect report errors.
        System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(73854) + sshClient.SSHHost + ResourceStrings.LookupString(73750) + e1.Message, ResourceStrings.LookupString(73755), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        return false;
      }
    }
    /// <summary>
    /// Refreshes the device list only when lockButton is checked and autoConnectDone is false. The
    /// flag is read but not set here, so each call refreshes again until other code sets it.
    /// </summary>
    private void AutoConnectIfEnabled() {
      if (!lockButton.Checked) {
        return;
      }
      if (autoConnectDone) {
        return;
      }
      // RefreshDeviceList is called in event-handler form, with null for both the sender and the
      // arguments.
      RefreshDeviceList(null, null);
    }
  }
}
