/*
 * Shows a modal settings dialog where the user picks a network adapter, chooses whether to use
 * IPv6, sets two event-log checkboxes and picks a user settings folder. A caller fills the adapter
 * list with InitNicAdapters, then preselects an entry with SetNicAdapter or SetFirstNicAdapter,
 * and reads the choices back through the getters after the dialog closes. Each change of selection
 * in the combobox looks the adapter up through NetworkHelper.Find by its description and fills the
 * read-only address boxes and the up/down indicator. The IPv6 checkbox is enabled when the adapter
 * reports a non-empty IPv6 address and disabled when it reports none. The OK handler keeps the
 * dialog open on invalid input by resetting DialogResult to None.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace BoltConfig
{

    public class SettingsForm : System.Windows.Forms.Form
    {
        // Required by the Forms Designer.
        public SettingsForm()
        {
            // Every control is created here, so no setter or getter below may run before the
            // constructor finishes.
            InitializeComponent();
        }

        public void SetIPv6Visible(bool visible) {
            chkUseIPv6.Visible = visible;
            txtLastKnownIPv6.Visible = visible;
            lblLastKnownIP.Visible = visible;
        }

        public void SetIPv6CheckboxEnabled(bool enabled) {
            chkUseIPv6.Enabled = enabled;
        }

        /// <summary>
        /// With AutoCheck false a user click no longer toggles the box, but code can still set
        /// Checked.
        /// </summary>
        public void SetIPv6CheckboxAutocheck(bool enabled) {
            chkUseIPv6.AutoCheck = enabled;
        }

        public void SetWriteEventlogFileSetting(bool writeEventlogFile) {
            chkWriteEventlogFile.Checked = writeEventlogFile;
        }

        public bool GetWriteEventlogFileSettings() {
            return chkWriteEventlogFile.Checked;
        }

        public void SetShowEventlogAtStartupSetting(bool showEventlogAtStartup) {
            chkShowEventlogAtStartup.Checked = showEventlogAtStartup; 
        }

        public bool GetShowEventlogAtStartupSettings() {
            return chkShowEventlogAtStartup.Checked;
        }

        // Adds all available NIC adapters to the screen.
        public void InitNicAdapters() {
            try {
                cbxNicAdapterName2use.Items.Clear();

                this.txtLastKnownIP.Text = "";
                this.txtMacAddress.Text = "";
                this.txtLastKnownIPv6.Text = "";
                this.chkUseIPv6.Checked = false;
                this.lblLastKnownIPFoundOn.Text = "";
                // Image index 0 is keyed "cancel.png" in InitializeComponent and serves as the
                // "not up" indicator.
                this.picLastKnownIPFoundOn.Image = imageList1.Images[0];

                // Add all TCPv4 adapters
                foreach (NetworkHelper cCurAdapter in NetworkHelper.GetTCPIPv4Adapters())
                    cbxNicAdapterName2use.Items.Add(cCurAdapter.Description);
            } catch (Exception p_oEx) {
                MessageBox.Show("Initializing the NIC adapters caused an error:\n" + p_oEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //Sets the given NIC adapter as the preselected one (displayed in the NIC combobox) and the IPv6 checkbox depending on what was set by the user.
        public bool SetNicAdapter(string nicAdapterName, bool useIPv6) {
            try {
                // Items are strings, so the lookup is an exact, case-sensitive match; a stored
                // "Intel X" does not find a listed "intel x" and gives -1.
                int index = cbxNicAdapterName2use.Items.IndexOf(nicAdapterName);
                int mone = -1;

                // Stored setting not found. 
                if (index == mone) {
                    // An empty Text makes GetSelectedNicAdapter return "" and makes btnOk_Click
                    // refuse to close.
                    cbxNicAdapterName2use.Text = "";
                    chkUseIPv6.Checked = false;
                    return false;
                }

                // NIC setting was found!
                cbxNicAdapterName2use.SelectedIndex = index;
                // This assignment must come after SelectedIndex, because the selection handler
                // sets chkUseIPv6 back to false whenever the index changes.
                chkUseIPv6.Checked = useIPv6; 

                NetworkHelper cCurAdapter = NetworkHelper.Find(cbxNicAdapterName2use.SelectedItem.ToString());

                // Nothing more to check if the network adapter details couldn't be found.
                if (cCurAdapter == null) {
                    return true;
                }

                // If no IPv6 is available for the selected adapater-disable the IPv6 checkbox
                if (cCurAdapter.IPv6Address == "") {
                    // The stored IPv6 choice is overridden when the adapter has no IPv6 address.
                    chkUseIPv6.Enabled = false;
                    chkUseIPv6.Checked = false;
                    return true;
                }

                chkUseIPv6.Enabled = true;

                // All done - Network adapter found.
                return true;
            } catch (Exception p_oEx) {
                MessageBox.Show("Setting the NIC adapter caused an error:\n" + p_oEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        //Gets the first available NIC adapter that should be pre-selected when the user first starts the app.
        public string SetFirstNicAdapter() {
            try {
                int cbCount = this.cbxNicAdapterName2use.Items.Count;
                int zero = 0;

                //If no NIC adapter is available - return the empty string.
                if (cbCount <= zero)
                    return "";

                //There are one or more available NIC adapter - Find the fist one and return it.
                this.cbxNicAdapterName2use.SelectedIndex = 0;

                NetworkHelper cCurAdapter = NetworkHelper.Find(this.cbxNicAdapterName2use.SelectedItem.ToString());

                // Return the selected adapter as it is if its details couldn't be found.
                if (cCurAdapter == null) {
                    // In DropDownList style, Text is the text of the selected item, so the first
                    // description is returned.
                    return this.cbxNicAdapterName2use.Text;
                }

                chkUseIPv6.Checked = false;

                // If no IPv6 is available for the selected adapater-disable the IPv6 checkbox
                if (cCurAdapter.IPv6Address == "") {
                    chkUseIPv6.Enabled = false;
                    return this.cbxNicAdapterName2use.Text;
                }

                chkUseIPv6.Enabled = true;

                return this.cbxNicAdapterName2use.Text;
            } catch (Exception p_oEx) {
                MessageBox.Show("Setting the first NIC adapter caused an error:\n" + p_oEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A failure returns "", the same value as an empty adapter list, so a caller
                // cannot tell the two apart.
                return "";
            }
        }

        public string GetSelectedNicAdapter()
        {
            return this.cbxNicAdapterName2use.Text;
        }

        public bool GetUseIPv6() {
            return this.chkUseIPv6.Checked;
        }

        public void SetUseIPv6(bool useIPv6) {
            this.chkUseIPv6.Checked = useIPv6;
        }

        // Gets triggered when the SelectedValue in the NIC adapter combobox is changed.
        private void cbxNicAdapterName2use_SelectedIndexChanged(object sender, System.EventArgs e) {
            try {
                this.lblLastKnownIPFoundOn.Text = "";
                picLastKnownIPFoundOn.Image = imageList1.Images[0];

                int index = cbxNicAdapterName2use.SelectedIndex;
                int minusOne = -1;

                // The index is -1 whenever the selection is cleared, and this warning is shown in
                // that case too.
                if (index == minusOne) {
                    MessageBox.Show("Please select a valid NIC adapter.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string devName = cbxNicAdapterName2use.SelectedItem.ToString();

                NetworkHelper cCurAdapter = NetworkHelper.Find(devName);

                if (cCurAdapter == null) {
                    MessageBox.Show("NIC adapter " + devName + " couldn't be found.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                this.txtLastKnownIP.Text = cCurAdapter.IPv4Address;
                this.txtMacAddress.Text = cCurAdapter.MacAddress;
                this.txtLastKnownIPv6.Text = cCurAdapter.IPv6Address;
                // Every change of selection clears the IPv6 choice, so a caller restoring a saved
                // choice must set it after selecting the adapter.
                chkUseIPv6.Checked = false;

                // Disable the IPv6 checkbox if no IPv6 is available for the selected adapater.
                if (cCurAdapter.IPv6Address == "") {
                    chkUseIPv6.Enabled = false;
                } else {
                    chkUseIPv6.Enabled = true;
                }

                // The device is valid. The addresses were filled above. Now check if the device is up or down.
                if (NetworkHelper.IsAdapterUp(devName, true)) {
                    this.lblLastKnownIPFoundOn.Text = "The adapter is up";
                    // Image index 1 is keyed "tick.png".
                    picLastKnownIPFoundOn.Image = imageList1.Images[1];
                } else {
                    this.lblLastKnownIPFoundOn.Text = "The adapter is down";
                    picLastKnownIPFoundOn.Image = imageList1.Images[0];
                }
            } catch (Exception p_oEx) {
                MessageBox.Show("The MAC address attempt caused an error:\n" + p_oEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        //Gets called when the OK button on the setting form is pressed.
        private void btnOk_Click(object sender, EventArgs e) {
            //If no NIC adapter available - Stop here.
            if (cbxNicAdapterName2use.Text == "") {
                System.Windows.Forms.DialogResult result = MessageBox.Show("There's no NIC adapter that works! Therefore, you can't use this program.", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                // btnOk has DialogResult OK, so the form would close after this click; setting
                // None keeps it open for correction.
                this.DialogResult = DialogResult.None;
                return;
            }

            //If no IPv6 is available for the selected NIC adapter - Yield an error.
            if (chkUseIPv6.Checked == true) {
                // This box is filled by the selection handler, so empty means the adapter reported
                // no IPv6 address.
                if (txtLastKnownIPv6.Text == "") {
                    MessageBox.Show("No IPv6 is available for the chosen adapter - Choose another one.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }

            //The user wants to connect without IPv6 - check that an IPv4 address is available.
            if (chkUseIPv6.Checked == false) {
                // When every check passes, DialogResult stays OK and the dialog closes.
                if (txtLastKnownIP.Text == "") {
                    MessageBox.Show("You don't need to use IPv6 with the chosen adapter because you've got an IPv4 adress. Choose another adapter or disable the IPv6 checkbox.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
        }

        /// <summary>
        /// Cancel closes the dialog through the button's DialogResult property; this handler adds
        /// nothing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            
        }

        private void SettingsForm_Activated(object sender, EventArgs e) {

        }

        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e) {

        }

        /// <summary>
        /// A folder that does not exist empties the text box, so a later GetUserSettingsFolder call
        /// finds that Directory.Exists("") is false and returns "".
        /// </summary>
        public void SetUserSettingsFolder(string userSettingsFolder) {
            try {
                //First - check if the directory holding the new user settings exists.
                if (Directory.Exists(userSettingsFolder) == false){
                    MessageBox.Show("The new user settings folder " + userSettingsFolder, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.txtUserSettingsFolder.Text = "";
                    return;
                }

                this.txtUserSettingsFolder.Text = userSettingsFolder;
            } catch (Exception p_oEx) {
                MessageBox.Show("The new user settings folder could not be set\n" + p_oEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns "" both for a missing folder and on an exception, after showing a message in
        /// either case.
        /// </summary>
        public string GetUserSettingsFolder() {
            try {
                //First - check if the directory holding the new user settings exists.
                if (Directory.Exists(this.txtUserSettingsFolder.Text) == false) {
                    MessageBox.Show("The new user settings folder " + this.txtUserSettingsFolder.Text, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return "";
                }

                return this.txtUserSettingsFolder.Text;
            } catch (Exception p_oEx) {
                MessageBox.Show("Reading the new user settings folder caused an error\n" + p_oEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
        }

        private void btnBrowseNewUserSettingsFolder_Click(object sender, EventArgs e) {
            try {
                // The dialog instance is reused on each click, so Reset clears what the previous
                // use left before the properties are set again.
                this.folderBrowserDialog1.Reset();
                this.folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
                this.folderBrowserDialog1.SelectedPath = this.txtUserSettingsFolder.Text;
                this.folderBrowserDialog1.Description = "Select the new user settings folder";
                this.folderBrowserDialog1.ShowNewFolderButton = true;

                //Sleep for a while before sending the keystroke so that the browser dialog box has time to get focus.
                Thread.Sleep(100);
                SendKeys.Send("{LEFT}"); //send LEFT key

                if (this.folderBrowserDialog1.ShowDialog() == DialogResult.Cancel)
                    return; 

                // The chosen path is stored without an existence check; GetUserSettingsFolder
                // performs that check when the value is read.
                this.txtUserSettingsFolder.Text = this.folderBrowserDialog1.SelectedPath;
            } catch (Exception p_oEx) {
                MessageBox.Show("Changing the new User Settings folder caused an error:\n" + p_oEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Windows Form Designer generated code


        /// <summary>
        /// components owns non-control parts such as imageList1; base.Dispose then disposes the
        /// child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds all controls in suspended layout; chkUseIPv6, txtLastKnownIPv6 and lblLastKnownIP
        /// start hidden until SetIPv6Visible(true), chkUseIPv6 starts disabled, and the combobox
        /// uses DropDownList so its Text is either a listed item or empty.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new Properties.SettingsFormResources();
            this.chkWriteEventlogFile = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkShowEventlogAtStartup = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.picLastKnownIPFoundOn = new System.Windows.Forms.PictureBox();
            this.lblLastKnownIPFoundOn = new System.Windows.Forms.Label();
            this.url = new System.Windows.Forms.Label();
            this.lblLastKnownIP = new System.Windows.Forms.Label();
            this.txtLastKnownIPv6 = new System.Windows.Forms.TextBox();
            this.picCurMacAdressFoundOn = new System.Windows.Forms.PictureBox();
            this.lblLastKnowIPv6 = new System.Windows.Forms.Label();
            this.chkUseIPv6 = new System.Windows.Forms.CheckBox();
            this.txtMacAddress = new System.Windows.Forms.TextBox();
            this.txtLastKnownIP = new System.Windows.Forms.TextBox();
            this.lblScollIteration = new System.Windows.Forms.Label();
            this.cbxNicAdapterName2use = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnBrowseNewUserSettingsFolder = new System.Windows.Forms.Button();
            this.lblNewUserSettingsFolder = new System.Windows.Forms.Label();
            this.txtUserSettingsFolder = new System.Windows.Forms.TextBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLastKnownIPFoundOn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCurMacAdressFoundOn)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkWriteEventlogFile
            // 
            this.chkWriteEventlogFile.AutoSize = true;
            this.chkWriteEventlogFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkWriteEventlogFile.Location = new System.Drawing.Point(52, 51);
            this.chkWriteEventlogFile.Name = "chkWriteEventlogFile";
            this.chkWriteEventlogFile.Size = new System.Drawing.Size(122, 17);
            this.chkWriteEventlogFile.TabIndex = 1;
            this.chkWriteEventlogFile.Text = "Write Eventlog File";
            this.chkWriteEventlogFile.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(255, 359);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 20;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(340, 359);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkShowEventlogAtStartup
            // 
            this.chkShowEventlogAtStartup.AutoSize = true;
            this.chkShowEventlogAtStartup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkShowEventlogAtStartup.Location = new System.Drawing.Point(52, 28);
            this.chkShowEventlogAtStartup.Name = "chkShowEventlogAtStartup";
            this.chkShowEventlogAtStartup.Size = new System.Drawing.Size(205, 17);
            this.chkShowEventlogAtStartup.TabIndex = 0;
            this.chkShowEventlogAtStartup.Text = "Display the Eventlog at startup of program";
            this.chkShowEventlogAtStartup.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.picLastKnownIPFoundOn);
            this.groupBox3.Controls.Add(this.lblLastKnownIPFoundOn);
            this.groupBox3.Controls.Add(this.url);
            this.groupBox3.Controls.Add(this.lblLastKnownIP);
            this.groupBox3.Controls.Add(this.txtLastKnownIPv6);
            this.groupBox3.Controls.Add(this.picCurMacAdressFoundOn);
            this.groupBox3.Controls.Add(this.lblLastKnowIPv6);
            this.groupBox3.Controls.Add(this.chkUseIPv6);
            this.groupBox3.Controls.Add(this.txtMacAddress);
            this.groupBox3.Controls.Add(this.lblScollIteration);
            this.groupBox3.Controls.Add(this.txtLastKnownIP);
            this.groupBox3.Controls.Add(this.cbxNicAdapterName2use);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(12, 119);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(403, 140);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Network adapter";
            // 
            // picLastKnownIPFoundOn
            // 
            this.picLastKnownIPFoundOn.Image = ((System.Drawing.Image)(resources.GetObject("picLastKnownIPFoundOn.Image")));
            this.picLastKnownIPFoundOn.Location = new System.Drawing.Point(94, 59);
            this.picLastKnownIPFoundOn.Name = "picLastKnownIPFoundOn";
            this.picLastKnownIPFoundOn.Size = new System.Drawing.Size(16, 16);
            this.picLastKnownIPFoundOn.TabIndex = 81;
            this.picLastKnownIPFoundOn.TabStop = false;
            // 
            // lblLastKnownIPFoundOn
            // 
            this.lblLastKnownIPFoundOn.AutoSize = true;
            this.lblLastKnownIPFoundOn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLastKnownIPFoundOn.Location = new System.Drawing.Point(117, 61);
            this.lblLastKnownIPFoundOn.Name = "lblLastKnownIPFoundOn";
            this.lblLastKnownIPFoundOn.Size = new System.Drawing.Size(37, 13);
            this.lblLastKnownIPFoundOn.TabIndex = 80;
            this.lblLastKnownIPFoundOn.Text = "label5";
            // 
            // url
            // 
            this.url.AutoSize = true;
            this.url.Location = new System.Drawing.Point(7, 61);
            this.url.Name = "url";
            this.url.Size = new System.Drawing.Size(81, 13);
            this.url.TabIndex = 2;
            this.url.Text = "Last known IP:";
            // 
            // lblLastKnownIP
            // 
            this.lblLastKnownIP.AutoSize = true;
            this.lblLastKnownIP.Location = new System.Drawing.Point(201, 89);
            this.lblLastKnownIP.Name = "lblLastKnownIP";
            this.lblLastKnownIP.Size = new System.Drawing.Size(37, 13);
            this.lblLastKnownIP.TabIndex = 5;
            this.lblLastKnownIP.Text = "label7";
            this.lblLastKnownIP.Visible = false;
            // 
            // txtLastKnownIPv6
            // 
            this.txtLastKnownIPv6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLastKnownIPv6.Location = new System.Drawing.Point(243, 86);
            this.txtLastKnownIPv6.Name = "txtLastKnownIPv6";
            this.txtLastKnownIPv6.ReadOnly = true;
            this.txtLastKnownIPv6.Size = new System.Drawing.Size(153, 20);
            this.txtLastKnownIPv6.TabIndex = 6;
            this.txtLastKnownIPv6.Visible = false;
            // 
            // picCurMacAdressFoundOn
            // 
            this.picCurMacAdressFoundOn.Image = ((System.Drawing.Image)(resources.GetObject("picCurMacAdressFoundOn.Image")));
            this.picCurMacAdressFoundOn.Location = new System.Drawing.Point(54, 23);
            this.picCurMacAdressFoundOn.Name = "picCurMacAdressFoundOn";
            this.picCurMacAdressFoundOn.Size = new System.Drawing.Size(26, 27);
            this.picCurMacAdressFoundOn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picCurMacAdressFoundOn.TabIndex = 79;
            this.picCurMacAdressFoundOn.TabStop = false;
            // 
            // lblLastKnowIPv6
            // 
            this.lblLastKnowIPv6.AutoSize = true;
            this.lblLastKnowIPv6.Location = new System.Drawing.Point(6, 109);
            this.lblLastKnowIPv6.Name = "lblLastKnowIPv6";
            this.lblLastKnowIPv6.Size = new System.Drawing.Size(81, 13);
            this.lblLastKnowIPv6.TabIndex = 7;
            this.lblLastKnowIPv6.Text = "Last known IPv6:";
            // 
            // chkUseIPv6
            // 
            this.chkUseIPv6.AutoSize = true;
            this.chkUseIPv6.Enabled = false;
            this.chkUseIPv6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkUseIPv6.Location = new System.Drawing.Point(244, 110);
            this.chkUseIPv6.Name = "chkUseIPv6";
            this.chkUseIPv6.Size = new System.Drawing.Size(70, 17);
            this.chkUseIPv6.TabIndex = 9;
            this.chkUseIPv6.Text = "Use IPv6";
            this.chkUseIPv6.UseVisualStyleBackColor = true;
            this.chkUseIPv6.Visible = false;
            // 
            // txtMacAddress
            // 
            this.txtMacAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMacAddress.Location = new System.Drawing.Point(92, 106);
            this.txtMacAddress.Name = "txtMacAddress";
            this.txtMacAddress.ReadOnly = true;
            this.txtMacAddress.Size = new System.Drawing.Size(100, 20);
            this.txtMacAddress.TabIndex = 8;
            // 
            // txtLastKnownIP
            // 
            this.txtLastKnownIP.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLastKnownIP.Location = new System.Drawing.Point(92, 84);
            this.txtLastKnownIP.Name = "txtLastKnownIP";
            this.txtLastKnownIP.ReadOnly = true;
            this.txtLastKnownIP.Size = new System.Drawing.Size(100, 20);
            this.txtLastKnownIP.TabIndex = 4;
            // 
            // lblScollIteration
            // 
            this.lblScollIteration.AutoSize = true;
            this.lblScollIteration.Location = new System.Drawing.Point(49, 89);
            this.lblScollIteration.Name = "lblScollIteration";
            this.lblScollIteration.Size = new System.Drawing.Size(37, 13);
            this.lblScollIteration.TabIndex = 3;
            this.lblScollIteration.Text = "label1";
            // 
            // cbxNicAdapterName2use
            // 
            this.cbxNicAdapterName2use.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxNicAdapterName2use.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxNicAdapterName2use.FormattingEnabled = true;
            this.cbxNicAdapterName2use.Location = new System.Drawing.Point(92, 26);
            this.cbxNicAdapterName2use.Name = "cbxNicAdapterName2use";
            this.cbxNicAdapterName2use.Size = new System.Drawing.Size(245, 21);
            this.cbxNicAdapterName2use.TabIndex = 0;
            this.cbxNicAdapterName2use.SelectedIndexChanged += new System.EventHandler(this.cbxNicAdapterName2use_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkShowEventlogAtStartup);
            this.groupBox1.Controls.Add(this.chkWriteEventlogFile);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(403, 87);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Troubleshooting";
            // 
            // imageList1
            // 
            this.imageList1.Images.AddStrip((System.Drawing.Image)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "cancel.png");
            this.imageList1.Images.SetKeyName(1, "tick.png");
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnBrowseNewUserSettingsFolder);
            this.groupBox4.Controls.Add(this.lblNewUserSettingsFolder);
            this.groupBox4.Controls.Add(this.txtUserSettingsFolder);
            this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox4.Location = new System.Drawing.Point(12, 280);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(403, 63);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "User settings folder";
            // 
            // btnBrowseNewUserSettingsFolder
            // 
            this.btnBrowseNewUserSettingsFolder.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseNewUserSettingsFolder.Image")));
            this.btnBrowseNewUserSettingsFolder.Location = new System.Drawing.Point(363, 19);
            this.btnBrowseNewUserSettingsFolder.Name = "btnBrowseNewUserSettingsFolder";
            this.btnBrowseNewUserSettingsFolder.Size = new System.Drawing.Size(33, 29);
            this.btnBrowseNewUserSettingsFolder.TabIndex = 9;
            this.btnBrowseNewUserSettingsFolder.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnBrowseNewUserSettingsFolder.UseVisualStyleBackColor = true;
            this.btnBrowseNewUserSettingsFolder.Click += new System.EventHandler(this.btnBrowseNewUserSettingsFolder_Click);
            // 
            // lblNewUserSettingsFolder
            // 
            this.lblNewUserSettingsFolder.AutoSize = true;
            this.lblNewUserSettingsFolder.Location = new System.Drawing.Point(6, 26);
            this.lblNewUserSettingsFolder.Name = "lblNewUserSettingsFolder";
            this.lblNewUserSettingsFolder.Size = new System.Drawing.Size(76, 13);
            this.lblNewUserSettingsFolder.TabIndex = 7;
            this.lblNewUserSettingsFolder.Text = "Current folder:";
            // 
            // txtUserSettingsFolder
            // 
            this.txtUserSettingsFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtUserSettingsFolder.Location = new System.Drawing.Point(92, 23);
            this.txtUserSettingsFolder.Name = "txtUserSettingsFolder";
            this.txtUserSettingsFolder.ReadOnly = true;
            this.txtUserSettingsFolder.Size = new System.Drawing.Size(265, 20);
            this.txtUserSettingsFolder.TabIndex = 8;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(427, 394);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Single Line Unite Connect settings";
            this.Activated += new System.EventHandler(this.SettingsForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLastKnownIPFoundOn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCurMacAdressFoundOn)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Holds imageList1 so that Dispose releases it along with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkWriteEventlogFile;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkShowEventlogAtStartup;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label lblLastKnownIP;
        private System.Windows.Forms.TextBox txtLastKnownIPv6;
        private System.Windows.Forms.PictureBox picCurMacAdressFoundOn;
        private System.Windows.Forms.Label lblLastKnowIPv6;
        private System.Windows.Forms.CheckBox chkUseIPv6;
        private System.Windows.Forms.TextBox txtMacAddress;
        private System.Windows.Forms.TextBox txtLastKnownIP;
        private System.Windows.Forms.Label lblScollIteration;
        /// <summary>
        /// Items are the adapter descriptions that InitNicAdapters adds.
        /// </summary>
        private System.Windows.Forms.ComboBox cbxNicAdapterName2use;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// The code depends on this order of images: index 0 means down or unknown, and index 1
        /// means the adapter is up.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label lblLastKnownIPFoundOn;
        private System.Windows.Forms.Label url;
        private System.Windows.Forms.PictureBox picLastKnownIPFoundOn;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label lblNewUserSettingsFolder;
        private System.Windows.Forms.TextBox txtUserSettingsFolder;
        private FolderBrowserDialog folderBrowserDialog1;
        private Button btnBrowseNewUserSettingsFolder;
    }
}
