/*
 * Saves and restores two sets of form values as XML files that the user picks through the form's
 * file dialogs. SaveSettings and SaveProfile each get a target path from ChooseSaveFile. Each
 * builds an XmlDocument made of a declaration and a root element holding one list element, with
 * section elements under that list, and writes it only after the whole tree is built. LoadSettings
 * and LoadProfile get a source path from ChooseOpenFile and check for one marker node. They then
 * read each value by a looked-up path and pass every value that parses to the matching Write or
 * Set method. Both chooser methods return an empty string for a cancel or a failure, and every
 * caller treats that as a signal to stop.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using XMLTools;


namespace BoltConfig
{
    public partial class BoltConfigForm
        : Form
    {
        /// <summary>
        /// Returns the full path of one existing file chosen under dataRoot. It returns an empty
        /// string when the dialog is cancelled, when the chosen file no longer exists, or when any
        /// exception occurs, so the callers only ever test for the empty string and never see null.
        /// </summary>
        private string ChooseOpenFile()
        {
            try
            {
                // Only the single path in FileName is read back, so multiple selection is switched
                // off.
                openFileDialog.Multiselect = false;
                // Clearing FileName stops a name left from the previous use of the shared dialog
                // from being offered again.
                openFileDialog.FileName = "";
                // Each call resets the start folder to dataRoot, so a folder the user browsed to
                // last time does not carry over.
                openFileDialog.InitialDirectory = dataRoot;
                // The filter text comes from the resource table, like every other string shown or
                // used as a name in these methods.
                openFileDialog.Filter = ResourceStrings.LookupString(67680);
                // Any result other than OK ends the method here, with an empty string and no
                // message.
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return "";

                string strFile = openFileDialog.FileName;
                // The path is checked again after the dialog closes. If the file is missing, the
                // user sees a warning that includes the path and the method returns an empty
                // string, so XmlDocument.Load is never reached with that path.
                if (!File.Exists(strFile))
                {
                    MessageBox.Show(ResourceStrings.LookupString(67705) + strFile + ResourceStrings.LookupString(67591), ResourceStrings.LookupString(67605),
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return "";
                }

                return strFile;
            }
            catch (Exception ex)
            {
                // Any exception from setting up or showing the dialog is shown with its message.
                // It then becomes the same empty-string result that a cancel gives.
                MessageBox.Show(ResourceStrings.LookupString(67613) + ex.Message, ResourceStrings.LookupString(67642),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
        }

        /// <summary>
        /// Returns the path the user chose to save to, or an empty string on cancel or error. The
        /// file's existence is not checked, so an existing file may be chosen; XmlDocument.Save
        /// later replaces it.
        /// </summary>
        private string ChooseSaveFile()
        {
            try
            {
                // Clearing the name and resetting the folder here works the same way as in
                // ChooseOpenFile, so each save starts fresh in dataRoot.
                saveFileDialog.FileName = "";
                saveFileDialog.InitialDirectory = dataRoot;
                saveFileDialog.Filter = ResourceStrings.LookupString(67644);
                // DefaultExt lets the dialog add an extension when the typed file name has none.
                saveFileDialog.DefaultExt = ResourceStrings.LookupString(69589);
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return ""; 
                
                return saveFileDialog.FileName;
            }
            catch (Exception ex)
            {
                // Dialog errors are reported, then turned into the empty string that the save
                // methods treat as a cancel.
                MessageBox.Show(ResourceStrings.LookupString(69593) + ex.Message, ResourceStrings.LookupString(69626),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
        }

        /// <summary>
        /// Builds the settings document from the Read methods and the receiver text boxes, then
        /// writes it to the chosen file. The tree is built fully in memory before the single Save
        /// call, so an exception from any Read method stops the method before the file is touched
        /// and only shows an error.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                string strFileToSave = ChooseSaveFile();
                // An empty path means a cancel or a chooser failure, so nothing is built or
                // written.
                if (strFileToSave == "")
                    return;

                XmlDocument docXML = new XmlDocument();

                // The declaration takes its version and encoding text from resources and has no
                // standalone attribute. The variable sectionNode holds it only briefly and is then
                // reused for each section element.
                XmlNode sectionNode = docXML.CreateXmlDeclaration(ResourceStrings.LookupString(69628), ResourceStrings.LookupString(69504), null);
                // XmlDocument accepts a declaration only as its first child, so it must be
                // appended before the root element.
                docXML.AppendChild(sectionNode);

                XmlNode rootNode = docXML.CreateElement(ResourceStrings.LookupString(69514));
                XmlNode settingsList = docXML.CreateElement(ResourceStrings.LookupString(69524));
                // The list is attached to the root before any section exists. Later AppendChild
                // calls on settingsList add to the same node, which is already in the tree.
                rootNode.AppendChild(settingsList);
                docXML.AppendChild(rootNode);

                // The first section holds the five level values. Each is one element whose text is
                // the ToString of the value returned.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(69539));

                XmlNode subNode;

                XmlNode valueNode = docXML.CreateElement(ResourceStrings.LookupString(69541));
                // Each number is stored as decimal text. LoadSettings accepts it back only if it
                // parses as an integer and fits the target type.
                valueNode.InnerText = ReadMicLevelXlr().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69550));
                valueNode.InnerText = ReadHeadphoneInitialLevel().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69565));
                valueNode.InnerText = ReadVolumeSideTone().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69444));
                valueNode.InnerText = ReadMicLevelInternal().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69456));
                valueNode.InnerText = ReadMicLevelHeadset().ToString();
                sectionNode.AppendChild(valueNode);

                // A section is attached to the list once all its values have been added. The order
                // of these AppendChild calls sets the order of the sections in the file.
                settingsList.AppendChild(sectionNode);

                // The second section holds the input processing values.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(69464));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69483));
                valueNode.InnerText = ReadAutoLevelControl().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69501));
                valueNode.InnerText = ReadInputHpFilter().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69380));
                valueNode.InnerText = ReadInputEqPreset().ToString();
                sectionNode.AppendChild(valueNode);

                // The noise gate entry is a container rather than text. It holds two child
                // elements: the gate state from GetNoiseGate and the threshold from
                // ReadNoiseGateThreshold, which is a signed value.
                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69395));
                subNode = docXML.CreateElement(ResourceStrings.LookupString(69401));
                subNode.InnerText = GetNoiseGate().ToString();
                valueNode.AppendChild(subNode);
                subNode = docXML.CreateElement(ResourceStrings.LookupString(69409));
                subNode.InnerText = ReadNoiseGateThreshold().ToString();
                valueNode.AppendChild(subNode);
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69423));
                valueNode.InnerText = ReadInputAutoEchoCanceller().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69437));
                valueNode.InnerText = ReadNoiseSuppression().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69326));
                valueNode.InnerText = ReadInputCompressor().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69339));
                valueNode.InnerText = ReadDucker().ToString();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                // The output section reuses the element names of the input high-pass filter and EQ
                // preset entries, so in the file only the enclosing section tells input and output
                // apart.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(69340));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69501));
                valueNode.InnerText = ReadOutputHpFilter().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69380));
                valueNode.InnerText = ReadOutputEqPreset().ToString();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(69358));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69366));
                // Text box contents are saved exactly as typed, with no parsing, so any string is
                // stored, including an empty one.
                valueNode.InnerText = ReceiverAddressBox.Text;
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69250));
                valueNode.InnerText = ReceiverIdBox.Text;
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                // This section carries its value as direct text instead of in a child element.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(69258));
                sectionNode.InnerText = ReadTalkbackButtonFunction().ToString();
                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(69283));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69291));
                valueNode.InnerText = ReadDisplayBrightness().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69296));
                valueNode.InnerText = ReadDisplayDimLevel().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69311));
                valueNode.InnerText = ReadDisplayDimTime().ToString();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                // The first element added to this section has no inner text, so it is always
                // written empty. It uses the same looked-up name as the noise gate state element
                // in the input section.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(69191));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69401));
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(69194));
                // ReadLockPin already returns a string, so it is stored without conversion.
                valueNode.InnerText = ReadLockPin();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                // XmlDocument.Save creates or overwrites the file at the chosen path. Exceptions
                // from it, such as a read-only target, go to the catch below.
                docXML.Save(strFileToSave);

                // On success, a message shows the path that was written.
                MessageBox.Show(ResourceStrings.LookupString(69198) + strFileToSave);
            }
            catch (Exception ex)
            {
                // Every failure after the path was chosen ends here. No partial file exists unless
                // Save itself failed partway.
                MessageBox.Show(ResourceStrings.LookupString(69208) + ex.Message, ResourceStrings.LookupString(69238),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads a settings file and applies each value it can parse, one at a time in the order
        /// below. Nothing is undone if an exception stops the method partway: values already
        /// written stay applied and the remaining ones are skipped.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                // The message box is modal, so the file dialog opens only after the user dismisses
                // it.
                MessageBox.Show(ResourceStrings.LookupString(69240));

                // A cancel, a missing file or a dialog error returns an empty string, which ends
                // the load before anything is applied.
                string strFileToOpen = ChooseOpenFile();
                if (strFileToOpen == "")
                    return;

                XmlDocument docXML = new XmlDocument();
                // Load throws on a missing path or on text that is not well-formed XML. The catch
                // reports the error while no value has been applied yet.
                docXML.Load(strFileToOpen);

                // If MyXml.ExistsSingleNode returns false for the looked-up marker path, the file
                // is rejected with a warning before any Write method runs.
                if (!MyXml.ExistsSingleNode(docXML, ResourceStrings.LookupString(69139)))
                {
                    MessageBox.Show(ResourceStrings.LookupString(69163), ResourceStrings.LookupString(69064),
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // strValue holds each looked-up text in turn. nNumber serves only as the TryParse
                // output here, and nValue is the converted argument.
                string strValue;
                UInt16 nValue;
                int nNumber;

                // Each numeric value follows the same pattern. Int32.TryParse screens out text
                // that is not an integer, including empty text, and that setting is left
                // unchanged. Passing it does not settle the range: Convert.ToUInt16 parses again
                // and throws OverflowException outside 0 to 65535.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(69072), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    // For example, "12" becomes 12 and is written, while "-1" or "70000" passes
                    // TryParse but throws here, which jumps to the catch and abandons every value
                    // after this one.
                    nValue = Convert.ToUInt16(strValue);
                    WriteMicLevelXlr(nValue);
                }

                // Values are applied in their own order, which differs from the save order: side
                // tone is written before the headphone level.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(69115), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteVolumeSideTone(nValue);
                }

                // The headphone level follows the same parse-then-convert pattern.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(69020), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteHeadphoneInitialLevel(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68941), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteMicLevelInternal(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68987), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteMicLevelHeadset(nValue);
                }

                // The input processing values start here, each again skipped when it is not an
                // integer and aborting the load when it is out of range.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68893), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteAutoLevelControl(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68826), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteInputHpFilter(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68740), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteInputEqPreset(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68790), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    // SetNoiseGate takes the gate state that GetNoiseGate supplied when saving.
                    SetNoiseGate(nValue);
                }

                // The threshold is the one signed value.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68719), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    // Convert.ToInt16 accepts -32768 to 32767. So "-12" becomes -12 and passes
                    // through the short cast unchanged, while "40000" passes TryParse but throws
                    // OverflowException here.
                    nNumber = Convert.ToInt16(strValue);
                    WriteNoiseGateThreshold((short)nNumber);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(68646), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteInputAutoEchoCanceller(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78815), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteNoiseSuppression(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78739), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteInputCompressor(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78659), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteDucker(nValue);
                }

                // The output values are read by their own paths, separate from the input high-pass
                // filter and EQ paths.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78703), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteOutputHpFilter(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78616), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteOutputEqPreset(nValue);
                }

                // The channel name has no parse check. Whatever text GetSingleNode returns, empty
                // included, reaches SetChannelName.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78537), true);
                SetChannelName(strValue);

                // The group ID must parse and fit 0 to 65535 before SetGroupId is called.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78581), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetGroupId(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78493), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteTalkbackButtonFunction(nValue);
                }

                // The lock PIN is passed as raw text to WriteLockPin, the same way the channel
                // name is.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78414), true);
                WriteLockPin(strValue);

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78445), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteDisplayBrightness(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78362), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteDisplayDimLevel(nValue);
                }

                // Display dim time is the last value. Reaching the end of the try block means
                // every conversion succeeded, yet no success message is shown.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78273), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    WriteDisplayDimTime(nValue);
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from loading, a range conversion or a Write method, is
                // reported here. Values applied before it remain in effect.
                MessageBox.Show(ResourceStrings.LookupString(78313) + ex.Message, ResourceStrings.LookupString(78216),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the profile document the same way SaveSettings does, but from the Get methods
        /// ending in 2, the transmitter text boxes and several extra list selections and box texts,
        /// with its own looked-up names. As there, nothing is written unless the whole tree is
        /// built without an exception.
        /// </summary>
        private void SaveProfile()
        {
            try
            {
                string strFileToSave = ChooseSaveFile();
                // An empty path means a cancel or a chooser failure, so no document is built.
                if (strFileToSave == "")
                    return;

                XmlDocument docXML = new XmlDocument();

                // The declaration and root are set up in the same order as in SaveSettings,
                // because the declaration must be the first child.
                XmlNode sectionNode = docXML.CreateXmlDeclaration(ResourceStrings.LookupString(78226), ResourceStrings.LookupString(78230), null);
                docXML.AppendChild(sectionNode);

                XmlNode rootNode = docXML.CreateElement(ResourceStrings.LookupString(78232));
                XmlNode settingsList = docXML.CreateElement(ResourceStrings.LookupString(78250));
                rootNode.AppendChild(settingsList);
                docXML.AppendChild(rootNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(78262));

                XmlNode subNode;

                XmlNode valueNode = docXML.CreateElement(ResourceStrings.LookupString(78264));
                valueNode.InnerText = GetMicLevelXlr2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78145));
                valueNode.InnerText = GetHeadphoneInitialLevel2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78160));
                valueNode.InnerText = GetVolumeSideTone2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78175));
                valueNode.InnerText = GetMicLevelInternal2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78187));
                valueNode.InnerText = GetMicLevelHeadset2().ToString();
                sectionNode.AppendChild(valueNode);

                // The first section also carries a list selection and the type combo box text,
                // which is stored exactly as shown in the box.
                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78195));
                valueNode.InnerText = GetWListSelection().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78207));
                valueNode.InnerText = typeComboBox.Text;
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(78087));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78098));
                valueNode.InnerText = GetAutoLevelControl2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78116));
                valueNode.InnerText = GetInputHpFilter2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78131));
                valueNode.InnerText = GetInputEqPreset2().ToString();
                sectionNode.AppendChild(valueNode);

                // The noise gate container again holds the state and threshold children, here from
                // GetInputNoiseGate2 and GetNoiseGateThreshold2.
                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78138));
                subNode = docXML.CreateElement(ResourceStrings.LookupString(78016));
                subNode.InnerText = GetInputNoiseGate2().ToString();
                valueNode.AppendChild(subNode);
                subNode = docXML.CreateElement(ResourceStrings.LookupString(78024));
                subNode.InnerText = GetNoiseGateThreshold2().ToString();
                valueNode.AppendChild(subNode);
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78038));
                valueNode.InnerText = GetInputAutoEchoCanceller2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78052));
                valueNode.InnerText = GetNoiseSuppression2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78069));
                valueNode.InnerText = GetInputCompressor2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77954));
                valueNode.InnerText = GetDucker2().ToString();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                // The output section repeats the input section's high-pass filter and EQ preset
                // element names, so only the parent section separates them.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77963));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78116));
                valueNode.InnerText = GetOutputHpFilter2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78131));
                valueNode.InnerText = GetOutputEqPreset2().ToString();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77973));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77981));
                // The transmitter address and ID are saved as raw text with no validation.
                valueNode.InnerText = TransmitterAddressBox.Text;
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77993));
                valueNode.InnerText = TransmitterIdBox.Text;
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(78001));
                sectionNode.InnerText = GetTalkbackButtonFunction2().ToString();
                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77898));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77906));
                valueNode.InnerText = GetDisplayBrightness2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77919));
                valueNode.InnerText = GetDisplayDimLevel2().ToString();
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77926));
                valueNode.InnerText = GetDisplayDimTime2().ToString();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                // This section starts with an empty element that shares its name with the noise
                // gate state child, then holds the lock PIN text.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77934));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(78016));
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77937));
                valueNode.InnerText = GetLockPin2();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                // This list selection, like the mode selection and toggle that follow, is stored
                // as the direct text of its own section.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77941));
                sectionNode.InnerText = GetMListSelection().ToString();
                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77826));
                sectionNode.InnerText = GetKModeSelection().ToString();
                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77839));
                sectionNode.InnerText = GetSecondToggle().ToString();
                settingsList.AppendChild(sectionNode);

                // The same looked-up name is reused for a value inside the next section, so the
                // two are told apart only by their parent element.
                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77844));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77854));
                // Box texts are saved as shown. LoadProfile puts them back only if they parse as
                // an integer from 0 to 65535.
                valueNode.InnerText = audioQualityBox.Text;
                sectionNode.AppendChild(valueNode);

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77862));
                valueNode.InnerText = micSourceBox.Text;
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77868));

                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77872));
                valueNode.InnerText = GetCuListSelection().ToString();
                sectionNode.AppendChild(valueNode);

                // This value element shares its name with the section above it.
                valueNode = docXML.CreateElement(ResourceStrings.LookupString(77844));
                valueNode.InnerText = GetCListSelection().ToString();
                sectionNode.AppendChild(valueNode);

                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(77883));
                sectionNode.InnerText = GetAListSelection().ToString();
                settingsList.AppendChild(sectionNode);

                sectionNode = docXML.CreateElement(ResourceStrings.LookupString(79814));
                sectionNode.InnerText = GetYListSelection().ToString();
                settingsList.AppendChild(sectionNode);

                // The file is written once, after every section is attached. It overwrites any
                // existing file at the path.
                docXML.Save(strFileToSave);

                // On success, the saved path is shown to the user.
                MessageBox.Show(ResourceStrings.LookupString(79824) + strFileToSave);
            }
            catch (Exception ex)
            {
                // Errors from any Get method, element creation or Save are reported here.
                MessageBox.Show(ResourceStrings.LookupString(79842) + ex.Message, ResourceStrings.LookupString(79749),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Restores a profile file through the Set methods and directly into a few boxes. As in
        /// LoadSettings, values are applied one by one, the first exception stops the load, and
        /// values applied before it stay applied.
        /// </summary>
        private void LoadProfile()
        {
            try
            {
                // The modal message must be dismissed before the file dialog opens.
                MessageBox.Show(ResourceStrings.LookupString(79759));

                string strFileToOpen = ChooseOpenFile();
                if (strFileToOpen == "")
                    return;

                XmlDocument docXML = new XmlDocument();
                // Load throws on malformed XML before any value is applied, and the catch reports
                // it.
                docXML.Load(strFileToOpen);

                // A file is rejected with a warning before any Set call unless
                // MyXml.ExistsSingleNode finds the looked-up marker path.
                if (!MyXml.ExistsSingleNode(docXML, ResourceStrings.LookupString(79778)))
                {
                    MessageBox.Show(ResourceStrings.LookupString(79807), ResourceStrings.LookupString(79713),
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string strValue;
                UInt16 nValue;
                int nNumber;

                // The same pattern applies here: text that is not an integer is skipped, and an
                // integer outside 0 to 65535 makes Convert.ToUInt16 throw and ends the load.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79721), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetMicLevelXlr2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79633), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetVolumeSideTone2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79679), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetHeadphoneInitialLevel2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79597), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetMicLevelInternal2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79512), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetMicLevelHeadset2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79431), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetWListSelection(nValue);
                }

                // The type combo text is assigned with no check, so empty or unexpected text goes
                // straight into the box.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79474), true);
                typeComboBox.Text = strValue;

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79385), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetAutoLevelControl2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79323), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetInputHpFilter2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79242), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetInputEqPreset2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79289), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetInputNoiseGate2(nValue);
                }

                // The signed threshold goes through Convert.ToInt16, so "-12" is applied as -12
                // and "40000" throws OverflowException.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79223), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nNumber = Convert.ToInt16(strValue);
                    SetNoiseGateThreshold2((short)nNumber);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79155), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetInputAutoEchoCanceller2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79081), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetNoiseSuppression2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(79010), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetInputCompressor2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78935), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetDucker2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78848), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetOutputHpFilter2(nValue);
                }

                // The output EQ preset value is applied through SetEqPreset.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(78902), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetEqPreset(nValue);
                }

                // The channel name is passed as raw text to SetChannelName3, with no parse check.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80868), true);
                SetChannelName3(strValue);

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80789), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetGroupId3(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80706), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetTalkbackButtonFunction2(nValue);
                }

                // The lock PIN is applied as raw text, empty included.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80752), true);
                SetLockPin2(strValue);

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80660), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetDisplayBrightness2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80582), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetDisplayDimLevel2(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80626), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetDisplayDimTime2(nValue);
                }

                // The remaining list selections and the toggle follow the same parse-then-convert
                // pattern.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80543), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetMListSelection(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80449), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetKModeSelection(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80491), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetSecondToggle(nValue);
                }

                // nValue is computed but not passed on, yet the conversion still acts as a range
                // check. A value outside 0 to 65535 throws before the box text is set, so "2" is
                // written to the box as the original string, "abc" is skipped, and "-1" aborts the
                // load.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80397), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    audioQualityBox.Text = strValue;
                }

                // The mic source box follows the same pattern: only in-range integer text is
                // written, and it is written as the original string.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80436), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    micSourceBox.Text = strValue;
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80353), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetCuListSelection(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80261), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetCListSelection(nValue);
                }

                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80296), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetAListSelection(nValue);
                }

                // This is the last value. No success message follows a complete load.
                strValue = MyXml.GetSingleNode(docXML, ResourceStrings.LookupString(80208), true);
                if (Int32.TryParse(strValue, out nNumber))
                {
                    nValue = Convert.ToUInt16(strValue);
                    SetYListSelection(nValue);
                }
            }
            catch (Exception ex)
            {
                // Every failure in the load lands here. Settings applied before the failure are
                // not restored.
                MessageBox.Show(ResourceStrings.LookupString(80255) + ex.Message, ResourceStrings.LookupString(80163),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
