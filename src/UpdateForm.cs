/*
 * Checks a remote server for a newer build of the running program and for driver configuration
 * files, and lets the user download and apply them. On load it fetches an XML manifest from
 * BoltConfig.Globals.bdDownloadURL and validates it against a schema. It then fills two info boxes
 * and the name fields that the download buttons later read. The program package and a lone config
 * file download through UpdateManager with progress and completion callbacks, while a config list
 * that includes extra files is fetched one file at a time by DownloadFilesAsync. The flags
 * isManagerDownloading and isConfigDownloading decide when the Close button is enabled, and
 * FormClosing refuses to close while it is disabled; after closing, a caller reads
 * IsUpdateAccepted and GetUpdateFilePath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using XMLTools;

/// <summary>
/// Dialog form whose state lives in the fields at the bottom: the manifest fills the name fields
/// and the download list, and the button handlers read them and flip the two download flags.
/// </summary>
internal class UpdateForm : Form
{
	/// <summary>
	/// The constructor only builds the controls; UpdateForm_Load resets all working state each time
	/// the form loads.
	/// </summary>
	public UpdateForm()
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Runs on form load: checks connectivity, fetches and validates the manifest, then enables
	/// only the buttons whose manifest entries are complete. Any exception, including XML parse
	/// errors or a malformed version string, ends in the single catch at the bottom.
	/// </summary>
	private void UpdateForm_Load(object sender, EventArgs e)
	{
		try
		{
			Cursor.Current = Cursors.WaitCursor;
			// Every name, flag and the extra-file list are reset so a reloaded form never reuses
			// entries from an earlier manifest.
			this.managerPackageName = "";
			this.driverConfigName = "";
			this.updateFileName = "";
			this.isManagerDownloading = false;
			this.isConfigDownloading = false;
			this.isConfigAccepted = false;
			this.extraConfigFiles = new List<string>();
			// Download and cancel buttons start disabled and are enabled only by the manifest
			// parsing below.
			this.managerDownloadButton.Enabled = false;
			this.managerCancelButton.Enabled = false;
			this.configDownloadButton.Enabled = false;
			this.configCancelButton.Enabled = false;
			this.updateFileDownloadButton.Enabled = false;
			this.statusLabel.BackColor = Color.Gainsboro;
			string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			this.versionLabel.Text = version;
			string bdDownloadURL = BoltConfig.Globals.bdDownloadURL;
			string remoteFileName = ResourceStrings.LookupString(244421);
			string schemaName = ResourceStrings.LookupString(244441);
			Uri uri = new Uri(bdDownloadURL);
			this.urlFileLabel.Text = "";
			// The last URI segment is shown as a warning: for a URL ending in "/files/update.xml"
			// the segments end in "update.xml" and the label stays hidden, but for one ending in
			// "/files/" the last segment is "files/", so the red label appears.
			int num = uri.Segments.Length;
			if (num > 0)
			{
				this.urlFileLabel.Text = uri.Segments[num - 1];
				if (this.urlFileLabel.Text != "update.xml")
				{
					this.urlFileLabel.Visible = true;
				}
			}
			// The host is probed before any fetch, so an unreachable server gives one clear
			// message instead of a fetch exception.
			if (!UpdateManager.CanFetchFromUrl(uri.Host, 3000))
			{
				MessageBox.Show("Unable to communicate with server.", "No Connection", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.statusLabel.Text = "No Connection";
			}
			else
			{
				// An empty string from the fetch counts as failure; no parsing is attempted and
				// all buttons stay disabled.
				string configXml = UpdateManager.FetchRemoteString(bdDownloadURL, remoteFileName, false);
				if (configXml == "")
				{
					MessageBox.Show("Unable to Retrieve XML config file.", "Configuration Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					this.statusLabel.Text = "Config Error";
				}
				else
				{
					string validationError;
					string validationWarning;
					// Three outcomes: invalid with no warning text stops here, invalid with a
					// warning asks the user, and valid goes to the else branch further down. The
					// accepted-warning branch and the valid branch parse the document in the same
					// way.
					if (!MyXml.IsXMLStringXSDResourceValid(configXml, schemaName, out validationError, out validationWarning))
					{
						// Only an error was reported, so nothing is parsed and the status shows
						// the error.
						if (validationWarning == "")
						{
							MessageBox.Show("XML config file is invalid : " + validationError, "Configuration Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							this.statusLabel.Text = "Config Error";
						}
						else if (validationWarning != "")
						{
							// Only a Yes answer continues; the manifest is then treated exactly as
							// if it had validated.
							if (MessageBox.Show("XML config file validation failed : " + validationWarning + "\r\r\rDo you wish to continue?", "Configuration Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
							{
								this.statusLabel.Text = "Config Error";
							}
							else
							{
								this.statusLabel.Text = "Config Valid";
								XmlDocument xmlDocument = new XmlDocument();
								xmlDocument.LoadXml(configXml);
								// The XPath lowercases A to Z in each element's local name before
								// comparing, so <Manager>, <MANAGER> and a namespace-prefixed
								// <x:manager> all match.
								if (MyXml.ExistsSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']"))
								{
									string name = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@name", false);
									string releaseVersion = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@version", false);
									string published = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@published", false);
									MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@compatibility", false);
									// Both name and version attributes must be non-empty;
									// otherwise the manager box stays empty and no download is
									// offered.
									if (name != "" && releaseVersion != "")
									{
										Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
										Version newVersion = new Version(releaseVersion);
										this.managerInfoTextBox.Text = "Update version: " + name + "\r";
										this.managerInfoTextBox.AppendText("Release version: " + releaseVersion + "\r");
										this.managerInfoTextBox.AppendText("Published: " + published + "\r");
										if (newVersion.CompareTo(currentVersion) > 0)
										{
											this.managerDownloadButton.Enabled = true;
											this.managerCancelButton.Enabled = true;
											this.managerPackageName = name;
											this.statusLabel.Text = "Update Available";
											this.statusLabel.BackColor = Color.LightGreen;
											this.managerInfoTextBox.AppendText("New update available!\r");
										}
										else
										{
											this.managerInfoTextBox.AppendText("No updates found.\r");
										}
									}
								}
								// Unlike the manager entry, the driver config has no version
								// comparison: a name and a version are enough to enable its
								// download.
								if (MyXml.ExistsSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']"))
								{
									string configName = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@name", false);
									string configVersion = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@version", false);
									string configPublished = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@published", false);
									MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@compatibility", false);
									string lastModified = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@lastmodified", false);
									if (configName != "" && configVersion != "")
									{
										this.configInfoTextBox.Text = "Update version: " + configName + "\r";
										this.configInfoTextBox.AppendText("Release version: " + configVersion + "\r");
										this.configInfoTextBox.AppendText("Published: " + configPublished + "\r");
										this.configDownloadButton.Enabled = true;
										this.configCancelButton.Enabled = true;
										this.driverConfigName = configName;
									}
									// The lastmodified attribute value is stored as
									// updateFileName, the file that updateFileDownloadButton_Click
									// later fetches and opens.
									if (lastModified != "")
									{
										this.configInfoTextBox.AppendText("Last modified: " + lastModified + "\r");
										this.updateFileName = lastModified;
										this.updateFileDownloadButton.Enabled = true;
									}
								}
								if (MyXml.ExistsSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'extradriverconfig']"))
								{
									// Extra entries carry name, version and published as child
									// elements, not as attributes. A missing child makes
									// SelectSingleNode return null, so reading InnerText throws
									// and the outer catch reports it.
									foreach (XmlNode xmlNode in xmlDocument.DocumentElement.SelectNodes("//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'extradriverconfig']"))
									{
										string extraName = xmlNode.SelectSingleNode("./name").InnerText;
										string extraVersion = xmlNode.SelectSingleNode("./version").InnerText;
										string extraPublished = xmlNode.SelectSingleNode("./published").InnerText;
										if (extraName != "" && extraVersion != "")
										{
											this.configInfoTextBox.AppendText("\r");
											this.configInfoTextBox.AppendText("Update version: " + extraName + "\r");
											this.configInfoTextBox.AppendText("Release version: " + extraVersion + "\r");
											this.configInfoTextBox.AppendText("Published: " + extraPublished + "\r");
										}
										// The name is queued even when the display check above
										// failed, so an empty name still becomes an entry in the
										// download list.
										this.extraConfigFiles.Add(extraName);
									}
								}
							}
						}
					}
					else
					{
						// Validated manifest: same manager, driver config and extra-file parsing
						// as the accepted-warning branch above.
						this.statusLabel.Text = "Config Valid";
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.LoadXml(configXml);
						if (MyXml.ExistsSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']"))
						{
							string name = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@name", false);
							string releaseVersion = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@version", false);
							string published = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@published", false);
							MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'manager']/@compatibility", false);
							if (name != "" && releaseVersion != "")
							{
								// The running assembly's version is compared against the
								// manifest's release version; only a strictly newer release
								// enables the manager download.
								Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
								Version newVersion = new Version(releaseVersion);
								this.managerInfoTextBox.Text = "Update version: " + name + "\r";
								this.managerInfoTextBox.AppendText("Release version: " + releaseVersion + "\r");
								this.managerInfoTextBox.AppendText("Published: " + published + "\r");
								if (newVersion.CompareTo(currentVersion) > 0)
								{
									this.managerDownloadButton.Enabled = true;
									this.managerCancelButton.Enabled = true;
									this.managerPackageName = name;
									this.statusLabel.Text = "Update Available";
									this.statusLabel.BackColor = Color.LightGreen;
									this.managerInfoTextBox.AppendText("New update available!\r");
								}
								else
								{
									this.managerInfoTextBox.AppendText("No updates found.\r");
								}
							}
						}
						if (MyXml.ExistsSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']"))
						{
							string configName = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@name", false);
							string configVersion = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@version", false);
							string configPublished = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@published", false);
							MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@compatibility", false);
							string lastModified = MyXml.GetSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'driverconfig']/@lastmodified", false);
							if (configName != "" && configVersion != "")
							{
								this.configInfoTextBox.Text = "Update version: " + configName + "\r";
								this.configInfoTextBox.AppendText("Release version: " + configVersion + "\r");
								this.configInfoTextBox.AppendText("Published: " + configPublished + "\r");
								this.configDownloadButton.Enabled = true;
								this.configCancelButton.Enabled = true;
								this.driverConfigName = configName;
							}
							if (lastModified != "")
							{
								this.configInfoTextBox.AppendText("Last modified: " + lastModified + "\r");
								// Same rule as above: the lastmodified value becomes the file name
								// for the separate update-file download.
								this.updateFileName = lastModified;
								this.updateFileDownloadButton.Enabled = true;
							}
						}
						if (MyXml.ExistsSingleNode(xmlDocument, "//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'extradriverconfig']"))
						{
							foreach (XmlNode xmlNode in xmlDocument.DocumentElement.SelectNodes("//*[translate(local-name(),'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')= 'extradriverconfig']"))
							{
								string extraName = xmlNode.SelectSingleNode("./name").InnerText;
								string extraVersion = xmlNode.SelectSingleNode("./version").InnerText;
								string extraPublished = xmlNode.SelectSingleNode("./published").InnerText;
								if (extraName != "" && extraVersion != "")
								{
									this.configInfoTextBox.AppendText("\r");
									this.configInfoTextBox.AppendText("Update version: " + extraName + "\r");
									this.configInfoTextBox.AppendText("Release version: " + extraVersion + "\r");
									this.configInfoTextBox.AppendText("Published: " + extraPublished + "\r");
								}
								// Queued regardless of whether its name and version were
								// displayed.
								this.extraConfigFiles.Add(extraName);
							}
						}
					}
				}
			}
			// The wait cursor is reset on both the normal path and the catch path.
			Cursor.Current = Cursors.Default;
		}
		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			MessageBox.Show("Exception at checking for updates : " + ex.Message, "Version Check Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Async void wrapper so a button click can start the sequential download without awaiting it;
	/// anything escaping DownloadFilesAsync is caught here instead of reaching the message loop
	/// unhandled.
	/// </summary>
	private async void DownloadExtraConfigFiles(string[] files)
	{
		try
		{
			await this.DownloadFilesAsync(files);
		}
		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			MessageBox.Show(ResourceStrings.LookupString(239171) + ex.Message, ResourceStrings.LookupString(239210), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Downloads each file in order into the temp download folder, awaiting one before starting the
	/// next. Each file gets its own WebClient, stored in configClient so the config Cancel button
	/// stops the current transfer. Config, apply and Close buttons are disabled for the whole run
	/// and re-enabled after the loop.
	/// </summary>
	private async Task DownloadFilesAsync(string[] files)
	{
		// Declared outside the loop and captured by the completion handler; each iteration assigns
		// the current file's path before its download starts.
		string localPath = null;
		try
		{
			string bdDownloadURL = BoltConfig.Globals.bdDownloadURL;
			// Target folder is the temp path plus localDownloadPath; it is created on demand.
			string text = InputValidator.GetMyTempPath() + "\\" + BoltConfig.Globals.localDownloadPath;
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			this.applyConfigButton.Enabled = false;
			this.configDownloadButton.Enabled = false;
			this.isConfigDownloading = true;
			this.closeButton.Enabled = false;
			foreach (string fileName in files)
			{
				using (WebClient webClient = new WebClient())
				{
					// Overwritten per file, so cancelling affects only the transfer currently
					// running.
					this.configClient = webClient;
					string address = bdDownloadURL + "/" + fileName;
					localPath = text + "\\" + fileName;
					// Progress text example: "a.xml :   45% - 4500 of 10000 bytes..." with the bar
					// set to 45.
					webClient.DownloadProgressChanged += (progressSender, progressArgs) =>
					{
						try
						{
							this.configProgressLabel.Text = string.Concat(new string[]
							{
								fileName,
								" :   ",
								progressArgs.ProgressPercentage.ToString(),
								"% - ",
								progressArgs.BytesReceived.ToString(),
								" of ",
								progressArgs.TotalBytesToReceive.ToString(),
								" bytes..."
							});
							this.configProgressBar.Value = progressArgs.ProgressPercentage;
						}
						catch (Exception progressException)
						{
							// A display failure clears the config flag and may re-enable Close
							// even though the transfer itself continues.
							this.isConfigDownloading = false;
							if (!this.isManagerDownloading && !this.isConfigDownloading)
							{
								this.closeButton.Enabled = true;
							}
							MessageBox.Show("Exception at displaying download progress : " + progressException.Message, "Progress Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					};
					webClient.DownloadFileCompleted += (completedSender, completedArgs) =>
					{
						try
						{
							// A cancelled or failed transfer deletes the partial local file before
							// reporting.
							if (completedArgs.Cancelled)
							{
								this.configProgressLabel.Text = "Cancelled";
								File.Delete(localPath);
								MessageBox.Show("Download cancelled.", "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
							else if (completedArgs.Error != null)
							{
								this.configProgressLabel.Text = "Failed";
								File.Delete(localPath);
								MessageBox.Show("Download failed!\r" + completedArgs.Error.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
							else
							{
								// Without response headers the handler returns early, skipping the
								// timestamp, the completion message and the copy.
								if (((WebClient)completedSender).ResponseHeaders == null)
								{
									return;
								}
								// When the server sends Last-Modified, the local file's write time
								// is set to that moment instead of the download time.
								string lastModifiedHeader = ((WebClient)completedSender).ResponseHeaders.Get("Last-Modified");
								if (lastModifiedHeader != null)
								{
									DateTime lastModified = Convert.ToDateTime(lastModifiedHeader);
									if (File.Exists(localPath))
									{
										File.SetLastWriteTime(localPath, lastModified);
									}
								}
								MessageBox.Show("Download complete.\r" + fileName, "Download Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								if (File.Exists(localPath))
								{
									// Only a file that exists is handed to UpdateManager for
									// copying to the download folder.
									UpdateManager.CopyFileToDownloadFolder(localPath);
								}
							}
						}
						catch (Exception completedException)
						{
							MessageBox.Show("Exception at completing download : " + completedException.Message, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					};
					try
					{
						await webClient.DownloadFileTaskAsync(address, localPath);
					}
					catch (WebException ex)
					{
						// A cancelled request stops the whole loop, so files after the cancelled
						// one are not fetched.
						if (ex.Status == WebExceptionStatus.RequestCanceled)
						{
							break;
						}
						// Other errors are reported and the loop moves on to the next file.
						MessageBox.Show("Exception at async file download : " + ex.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					catch (Exception ex2)
					{
						MessageBox.Show("Exception at async file download : " + ex2.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
			// Reached after all files or a cancel-break; restores the buttons disabled before the
			// loop.
			this.isConfigDownloading = false;
			this.configDownloadButton.Enabled = true;
			this.applyConfigButton.Enabled = true;
			this.closeButton.Enabled = true;
		}
		catch (Exception ex3)
		{
			// Failures outside the per-file try, such as creating the directory, end here with
			// only the download button re-enabled.
			Cursor.Current = Cursors.Default;
			this.configDownloadButton.Enabled = true;
			MessageBox.Show("Exception at async file download : " + ex3.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Blocking counterpart of DownloadFilesAsync: same URL and path rules, no progress or cancel.
	/// Because one try wraps the loop, the first failing file stops all later ones.
	/// </summary>
	private void DownloadFiles(string[] files)
	{
		try
		{
			string bdDownloadURL = BoltConfig.Globals.bdDownloadURL;
			string text = InputValidator.GetMyTempPath() + "\\" + BoltConfig.Globals.localDownloadPath;
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			foreach (string fileName in files)
			{
				using (WebClient webClient = new WebClient())
				{
					string address = bdDownloadURL + "/" + fileName;
					string localPath = text + "\\" + fileName;
					webClient.DownloadFile(address, localPath);
					// Same Last-Modified stamping as the async completion handler, done right
					// after the synchronous download.
					if (webClient.ResponseHeaders != null)
					{
						string value = webClient.ResponseHeaders.Get("Last-Modified");
						if (value != null)
						{
							DateTime dateTime = Convert.ToDateTime(value);
							File.SetLastWriteTime(localPath, dateTime);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			MessageBox.Show("Exception at downloading extra driver config files : " + ex.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Starts the asynchronous program-package download using the name recorded by UpdateForm_Load.
	/// The returned WebClient is kept for managerCancelButton_Click, and Close stays disabled until
	/// a completion, cancel or error handler clears isManagerDownloading.
	/// </summary>
	private void managerDownloadButton_Click(object sender, EventArgs e)
	{
		try
		{
			this.managerProgressLabel.Text = "";
			this.managerProgressBar.Value = 0;
			string bdDownloadURL = BoltConfig.Globals.bdDownloadURL;
			string text = this.managerPackageName;
			// An empty name means the manifest offered no newer version; normally the button is
			// disabled in that case anyway.
			if (text != "")
			{
				this.managerClient = UpdateManager.StartAsyncDownload(bdDownloadURL, text, new DownloadProgressChangedEventHandler(this.OnManagerDownloadProgress), new AsyncCompletedEventHandler(this.OnManagerDownloadCompleted));
				this.isManagerDownloading = true;
				this.closeButton.Enabled = false;
			}
			else
			{
				MessageBox.Show("Unknown URI - DownloadManagerPackage", "URI Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			this.isManagerDownloading = false;
			// Close is re-enabled only when the config side is idle too; the same two-flag check
			// appears after every flag change in this form.
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at downloading update : " + ex.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Cancels the manager transfer and clears its flag at once instead of waiting for the
	/// completion callback.
	/// </summary>
	private void managerCancelButton_Click(object sender, EventArgs e)
	{
		try
		{
			UpdateManager.CancelDownload(this.managerClient);
			this.isManagerDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
		}
		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			this.isManagerDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at canceling download : " + ex.Message, "Cancel Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Progress callback for the manager download; text example: "45% :   4500 of 10000 bytes...".
	/// </summary>
	private void OnManagerDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
	{
		try
		{
			this.managerProgressLabel.Text = string.Concat(new string[]
			{
				e.ProgressPercentage.ToString(),
				"% :   ",
				e.BytesReceived.ToString(),
				" of ",
				e.TotalBytesToReceive.ToString(),
				" bytes..."
			});
			this.managerProgressBar.Value = e.ProgressPercentage;
		}
		catch (Exception ex)
		{
			this.isManagerDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at displaying download progress : " + ex.Message, "Progress Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Completion callback for the manager download. Each branch clears isManagerDownloading and
	/// uses e.UserState as the local file path, which it deletes on cancel or failure and
	/// timestamps on success.
	/// </summary>
	private void OnManagerDownloadCompleted(object sender, AsyncCompletedEventArgs e)
	{
		try
		{
			if (e.Cancelled)
			{
				this.managerProgressLabel.Text = "Cancelled";
				// UserState is read as the path of the downloaded file; a null UserState would
				// throw here and go to the catch.
				string text = e.UserState.ToString();
				File.Delete(text);
				this.isManagerDownloading = false;
				if (!this.isManagerDownloading && !this.isConfigDownloading)
				{
					this.closeButton.Enabled = true;
				}
				MessageBox.Show(ResourceStrings.LookupString(245348), "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (e.Error != null)
			{
				this.managerProgressLabel.Text = "Failed";
				string text = e.UserState.ToString();
				File.Delete(text);
				this.isManagerDownloading = false;
				if (!this.isManagerDownloading && !this.isConfigDownloading)
				{
					this.closeButton.Enabled = true;
				}
				MessageBox.Show("Download failed!\r" + e.Error.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				// With no response headers the handler returns before clearing the flag, enabling
				// Close or enabling Install.
				if (((WebClient)sender).ResponseHeaders == null)
				{
					return;
				}
				string text = e.UserState.ToString();
				string value = ((WebClient)sender).ResponseHeaders.Get("Last-Modified");
				if (value != null)
				{
					DateTime dateTime = Convert.ToDateTime(value);
					File.SetLastWriteTime(text, dateTime);
				}
				this.isManagerDownloading = false;
				if (!this.isManagerDownloading && !this.isConfigDownloading)
				{
					this.closeButton.Enabled = true;
				}
				MessageBox.Show("Download complete.\r" + text, "Download Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// Install becomes available only after a successful manager download.
				this.installButton.Enabled = true;
			}
		}
		catch (Exception ex)
		{
			this.isManagerDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at completing download : " + ex.Message, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Synchronously downloads the file named by the manifest's lastmodified attribute and opens it
	/// with Process.Start. A failed open is reported apart from a failed download.
	/// </summary>
	private void updateFileDownloadButton_Click(object sender, EventArgs e)
	{
		try
		{
			string bdDownloadURL = BoltConfig.Globals.bdDownloadURL;
			string text = this.updateFileName;
			if (text != "")
			{
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					string message;
					if (UpdateManager.DownloadFileToLocal(bdDownloadURL, text, out message, false))
					{
						// The expected location is the temp path, then localDownloadPath, then the
						// file name.
						string localPath = InputValidator.GetMyTempPath() + "\\" + BoltConfig.Globals.localDownloadPath + "\\" + text;
						if (File.Exists(localPath))
						{
							try
							{
								Process.Start(localPath);
								MessageBox.Show("File downloaded : " + localPath, "Download Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							catch (Exception ex)
							{
								MessageBox.Show("Update file downloaded but could not be opened : " + localPath + "\r\r" + ex.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
						}
						else
						{
							MessageBox.Show("Update file not found : " + localPath, "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
					else
					{
						MessageBox.Show("Download of update file failed : " + text + "\rMessage : " + message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
				catch (Exception ex2)
				{
					MessageBox.Show("Exception at downloading update file : " + text + "\r\r" + ex2.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			Cursor.Current = Cursors.Default;
		}
		catch (Exception ex3)
		{
			Cursor.Current = Cursors.Default;
			MessageBox.Show("Exception at downloading update file : " + ex3.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Chooses between two download paths. With extra files queued, the main config name is put at
	/// the front of the list and all files go through DownloadFilesAsync; otherwise only the main
	/// config is fetched through UpdateManager with the config callbacks.
	/// </summary>
	private void configDownloadButton_Click(object sender, EventArgs e)
	{
		try
		{
			this.configProgressLabel.Text = "";
			this.configProgressBar.Value = 0;
			string bdDownloadURL = BoltConfig.Globals.bdDownloadURL;
			string text = this.driverConfigName;
			if (this.extraConfigFiles.Count > 0)
			{
				// Example: extras ["a.xml","b.xml"] and driverConfigName "main.xml" become
				// ["main.xml","a.xml","b.xml"]; a second click finds "main.xml" already present,
				// so it is not inserted again.
				if (text != "" && this.extraConfigFiles.IndexOf(text) == -1)
				{
					this.extraConfigFiles.Insert(0, text);
				}
				this.DownloadExtraConfigFiles(this.extraConfigFiles.ToArray());
			}
			else if (text != "")
			{
				// The returned client is stored so configCancelButton_Click can stop this
				// transfer.
				this.configClient = UpdateManager.StartAsyncDownload(bdDownloadURL, text, new DownloadProgressChangedEventHandler(this.OnConfigDownloadProgress), new AsyncCompletedEventHandler(this.OnConfigDownloadCompleted));
				this.isConfigDownloading = true;
				this.closeButton.Enabled = false;
			}
			else
			{
				this.isConfigDownloading = false;
				if (!this.isManagerDownloading && !this.isConfigDownloading)
				{
					this.closeButton.Enabled = true;
				}
				MessageBox.Show("Unknown URI - DownloadDriverConfig", "URI Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			this.isConfigDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at downloading driver config : " + ex.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Cancels whichever config transfer configClient currently holds and clears the config flag
	/// immediately.
	/// </summary>
	private void configCancelButton_Click(object sender, EventArgs e)
	{
		try
		{
			UpdateManager.CancelDownload(this.configClient);
			this.isConfigDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
		}
		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			this.isConfigDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at canceling download : " + ex.Message, "Cancel Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Progress callback for the single-config download; same text format as the manager progress.
	/// </summary>
	private void OnConfigDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
	{
		try
		{
			this.configProgressLabel.Text = string.Concat(new string[]
			{
				e.ProgressPercentage.ToString(),
				"% :   ",
				e.BytesReceived.ToString(),
				" of ",
				e.TotalBytesToReceive.ToString(),
				" bytes..."
			});
			this.configProgressBar.Value = e.ProgressPercentage;
		}
		catch (Exception ex)
		{
			this.isConfigDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at displaying download progress : " + ex.Message, "Progress Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Completion callback for the single-config download. It mirrors OnManagerDownloadCompleted,
	/// but on success it also copies the file to the download folder and enables Apply instead of
	/// Install.
	/// </summary>
	private void OnConfigDownloadCompleted(object sender, AsyncCompletedEventArgs e)
	{
		try
		{
			if (e.Cancelled)
			{
				this.configProgressLabel.Text = "Cancelled";
				string text = e.UserState.ToString();
				File.Delete(text);
				this.isConfigDownloading = false;
				if (!this.isManagerDownloading && !this.isConfigDownloading)
				{
					this.closeButton.Enabled = true;
				}
				MessageBox.Show(ResourceStrings.LookupString(238565), "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (e.Error != null)
			{
				this.configProgressLabel.Text = "Failed";
				string text = e.UserState.ToString();
				File.Delete(text);
				this.isConfigDownloading = false;
				if (!this.isManagerDownloading && !this.isConfigDownloading)
				{
					this.closeButton.Enabled = true;
				}
				MessageBox.Show("Download failed!\r" + e.Error.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				if (((WebClient)sender).ResponseHeaders == null)
				{
					return;
				}
				string text = e.UserState.ToString();
				string value = ((WebClient)sender).ResponseHeaders.Get("Last-Modified");
				if (value != null)
				{
					DateTime dateTime = Convert.ToDateTime(value);
					// The timestamp is set only when the file exists; the manager handler has no
					// such check.
					if (File.Exists(text))
					{
						File.SetLastWriteTime(text, dateTime);
					}
				}
				this.isConfigDownloading = false;
				if (!this.isManagerDownloading && !this.isConfigDownloading)
				{
					this.closeButton.Enabled = true;
				}
				MessageBox.Show("Download complete.\r" + text, "Download Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				if (File.Exists(text))
				{
					UpdateManager.CopyFileToDownloadFolder(text);
				}
				this.applyConfigButton.Enabled = true;
			}
		}
		catch (Exception ex)
		{
			this.isConfigDownloading = false;
			if (!this.isManagerDownloading && !this.isConfigDownloading)
			{
				this.closeButton.Enabled = true;
			}
			MessageBox.Show("Exception at completing download : " + ex.Message, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// While Close is disabled, because a download is running, every close attempt is cancelled,
	/// including the title-bar close button.
	/// </summary>
	private void UpdateForm_FormClosing(object sender, FormClosingEventArgs e)
	{
		if (e != null)
		{
			if (!this.closeButton.Enabled)
			{
				e.Cancel = true;
			}
		}
	}

	/// <summary>
	/// Refuses to install during any download, then asks for confirmation before handing the
	/// package name to UpdateManager.ReplaceExecutableAndRestart.
	/// </summary>
	private void installButton_Click(object sender, EventArgs e)
	{
		try
		{
			if (this.isManagerDownloading || this.isConfigDownloading)
			{
				MessageBox.Show("Cannot install while downloading or installing!", "Download In Progress", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (MessageBox.Show("Install downloaded update file : " + this.managerPackageName, "Install Update", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				UpdateManager.ReplaceExecutableAndRestart(this.managerPackageName);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show("Exception at installing update : " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Marks the config as accepted and closes the dialog with OK, but only if the file exists in
	/// the temp folder. A missing file disables Apply so the user cannot retry without downloading
	/// again.
	/// </summary>
	private void applyConfigButton_Click(object sender, EventArgs e)
	{
		try
		{
			if (this.isManagerDownloading || this.isConfigDownloading)
			{
				MessageBox.Show("Cannot download new config while update is  downloading or installing!", "Download In Progress", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				DialogResult dialogResult = MessageBox.Show("Download new driver config : " + this.driverConfigName, "Download New Driver Config", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				if (dialogResult == DialogResult.OK)
				{
					// Only the file name part is kept and joined to the temp path itself, not the
					// localDownloadPath subfolder: "configs/drv.xml" becomes temp path +
					// "\drv.xml".
					string text = InputValidator.GetMyTempPath() + "\\" + Path.GetFileName(this.driverConfigName);
					if (!File.Exists(text))
					{
						MessageBox.Show("New driver config file not found : " + text + ".\r\r\rPlease download from the server manually.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						this.applyConfigButton.Enabled = false;
					}
					else
					{
						this.isConfigAccepted = true;
						// Setting DialogResult ends the dialog; callers then see isConfigAccepted
						// through IsUpdateAccepted.
						base.DialogResult = DialogResult.OK;
					}
				}
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show("Exception at downloading new driver config : " + ex.Message, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// True only after Apply succeeded.
	/// </summary>
	public bool IsUpdateAccepted()
	{
		return this.isConfigAccepted;
	}

	/// <summary>
	/// Returns "" unless Apply succeeded and the file still exists at the path Apply checked; the
	/// path is rebuilt here the same way.
	/// </summary>
	public string GetUpdateFilePath()
	{
		try
		{
			if (!this.isConfigAccepted)
			{
				return "";
			}
			string text = InputValidator.GetMyTempPath() + "\\" + Path.GetFileName(this.driverConfigName);
			if (File.Exists(text))
			{
				return text;
			}
			MessageBox.Show("New driver config file not found : " + text, "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			this.applyConfigButton.Enabled = false;
			return "";
		}
		catch (Exception ex)
		{
			MessageBox.Show("Exception at getting new driver config file ststus : " + ex.Message, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		return "";
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates and places all controls and wires the click, Load and FormClosing handlers. Install,
	/// Apply and the manager download button start disabled, urlFileLabel starts hidden in red, and
	/// closeButton carries DialogResult.OK so clicking it closes the dialog.
	/// </summary>
	private void InitializeComponent()
	{
		this.versionCaptionLabel = new Label();
		this.versionLabel = new Label();
		this.closeButton = new Button();
		this.statusLabel = new Label();
		this.managerInfoTextBox = new TextBox();
		this.managerCaptionLabel = new Label();
		this.configCaptionLabel = new Label();
		this.configInfoTextBox = new TextBox();
		this.managerProgressBar = new ProgressBar();
		this.managerProgressLabel = new Label();
		this.managerDownloadButton = new Button();
		this.configProgressBar = new ProgressBar();
		this.configProgressLabel = new Label();
		this.configDownloadButton = new Button();
		this.managerCancelButton = new Button();
		this.configCancelButton = new Button();
		this.installButton = new Button();
		this.applyConfigButton = new Button();
		this.updateFileDownloadButton = new Button();
		this.updateFileCaptionLabel = new Label();
		this.urlFileLabel = new Label();
		this.SuspendLayout();
		this.versionCaptionLabel.AutoSize = true;
		this.versionCaptionLabel.Font = new Font(ResourceStrings.LookupString(237931), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.versionCaptionLabel.Location = new Point(12, 17);
		this.versionCaptionLabel.Name = ResourceStrings.LookupString(237950);
		this.versionCaptionLabel.Size = new Size(185, 13);
		this.versionCaptionLabel.TabIndex = 14;
		this.versionCaptionLabel.Text = ResourceStrings.LookupString(237831);
		this.versionLabel.AutoSize = true;
		this.versionLabel.Location = new Point(200, 17);
		this.versionLabel.Name = ResourceStrings.LookupString(237856);
		this.versionLabel.Size = new Size(42, 13);
		this.versionLabel.TabIndex = 13;
		this.versionLabel.Text = ResourceStrings.LookupString(237875);
		this.closeButton.DialogResult = DialogResult.OK;
		this.closeButton.Location = new Point(141, 517);
		this.closeButton.Name = ResourceStrings.LookupString(237883);
		this.closeButton.Size = new Size(75, 23);
		this.closeButton.TabIndex = 50;
		this.closeButton.Text = ResourceStrings.LookupString(237885);
		this.closeButton.UseVisualStyleBackColor = true;
		this.statusLabel.AutoSize = true;
		this.statusLabel.BackColor = Color.Gainsboro;
		this.statusLabel.Location = new Point(12, 40);
		this.statusLabel.Name = ResourceStrings.LookupString(237762);
		this.statusLabel.Size = new Size(122, 13);
		this.statusLabel.TabIndex = 16;
		this.statusLabel.Text = ResourceStrings.LookupString(237785);
		this.managerInfoTextBox.Location = new Point(15, 93);
		this.managerInfoTextBox.Multiline = true;
		this.managerInfoTextBox.Name = ResourceStrings.LookupString(237808);
		this.managerInfoTextBox.ReadOnly = true;
		this.managerInfoTextBox.ScrollBars = ScrollBars.Both;
		this.managerInfoTextBox.Size = new Size(328, 76);
		this.managerInfoTextBox.TabIndex = 17;
		this.managerCaptionLabel.AutoSize = true;
		this.managerCaptionLabel.Font = new Font(ResourceStrings.LookupString(237931), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.managerCaptionLabel.Location = new Point(12, 74);
		this.managerCaptionLabel.Name = ResourceStrings.LookupString(237705);
		this.managerCaptionLabel.Size = new Size(257, 13);
		this.managerCaptionLabel.TabIndex = 18;
		this.managerCaptionLabel.Text = ResourceStrings.LookupString(237714);
		this.configCaptionLabel.AutoSize = true;
		this.configCaptionLabel.Font = new Font(ResourceStrings.LookupString(237931), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.configCaptionLabel.Location = new Point(12, 273);
		this.configCaptionLabel.Name = ResourceStrings.LookupString(237752);
		this.configCaptionLabel.Size = new Size(254, 13);
		this.configCaptionLabel.TabIndex = 20;
		this.configCaptionLabel.Text = ResourceStrings.LookupString(237633);
		this.configInfoTextBox.Location = new Point(15, 293);
		this.configInfoTextBox.Multiline = true;
		this.configInfoTextBox.Name = ResourceStrings.LookupString(237679);
		this.configInfoTextBox.ReadOnly = true;
		this.configInfoTextBox.ScrollBars = ScrollBars.Both;
		this.configInfoTextBox.Size = new Size(328, 76);
		this.configInfoTextBox.TabIndex = 39;
		this.managerProgressBar.Location = new Point(15, 177);
		this.managerProgressBar.Name = ResourceStrings.LookupString(237568);
		this.managerProgressBar.Size = new Size(227, 23);
		this.managerProgressBar.Step = 1;
		this.managerProgressBar.Style = ProgressBarStyle.Continuous;
		this.managerProgressBar.TabIndex = 22;
		this.managerProgressLabel.AutoSize = true;
		this.managerProgressLabel.Location = new Point(12, 203);
		this.managerProgressLabel.Name = ResourceStrings.LookupString(237607);
		this.managerProgressLabel.Size = new Size(64, 13);
		this.managerProgressLabel.TabIndex = 21;
		this.managerProgressLabel.Text = ResourceStrings.LookupString(239552);
		this.managerDownloadButton.Enabled = false;
		this.managerDownloadButton.Location = new Point(265, 177);
		this.managerDownloadButton.Name = ResourceStrings.LookupString(239571);
		this.managerDownloadButton.Size = new Size(78, 23);
		this.managerDownloadButton.TabIndex = 23;
		this.managerDownloadButton.Text = ResourceStrings.LookupString(239594);
		this.managerDownloadButton.UseVisualStyleBackColor = true;
		this.managerDownloadButton.Click += new EventHandler(this.managerDownloadButton_Click);
		this.configProgressBar.Location = new Point(15, 375);
		this.configProgressBar.Name = ResourceStrings.LookupString(239601);
		this.configProgressBar.Size = new Size(227, 23);
		this.configProgressBar.Step = 1;
		this.configProgressBar.Style = ProgressBarStyle.Continuous;
		this.configProgressBar.TabIndex = 26;
		this.configProgressLabel.AutoSize = true;
		this.configProgressLabel.Location = new Point(12, 401);
		this.configProgressLabel.Name = ResourceStrings.LookupString(239504);
		this.configProgressLabel.Size = new Size(64, 13);
		this.configProgressLabel.TabIndex = 25;
		this.configProgressLabel.Text = ResourceStrings.LookupString(239552);
		this.configDownloadButton.Location = new Point(265, 375);
		this.configDownloadButton.Name = ResourceStrings.LookupString(239537);
		this.configDownloadButton.Size = new Size(78, 23);
		this.configDownloadButton.TabIndex = 40;
		this.configDownloadButton.Text = ResourceStrings.LookupString(239594);
		this.configDownloadButton.UseVisualStyleBackColor = true;
		this.configDownloadButton.Click += new EventHandler(this.configDownloadButton_Click);
		this.managerCancelButton.Location = new Point(265, 203);
		this.managerCancelButton.Name = ResourceStrings.LookupString(239432);
		this.managerCancelButton.Size = new Size(78, 23);
		this.managerCancelButton.TabIndex = 27;
		this.managerCancelButton.Text = ResourceStrings.LookupString(239465);
		this.managerCancelButton.UseVisualStyleBackColor = true;
		this.managerCancelButton.Click += new EventHandler(this.managerCancelButton_Click);
		this.configCancelButton.Location = new Point(265, 401);
		this.configCancelButton.Name = ResourceStrings.LookupString(239474);
		this.configCancelButton.Size = new Size(78, 23);
		this.configCancelButton.TabIndex = 41;
		this.configCancelButton.Text = ResourceStrings.LookupString(239465);
		this.configCancelButton.UseVisualStyleBackColor = true;
		this.configCancelButton.Click += new EventHandler(this.configCancelButton_Click);
		this.installButton.Enabled = false;
		this.installButton.Location = new Point(265, 231);
		this.installButton.Name = ResourceStrings.LookupString(239379);
		this.installButton.Size = new Size(78, 23);
		this.installButton.TabIndex = 29;
		this.installButton.Text = ResourceStrings.LookupString(239402);
		this.installButton.UseVisualStyleBackColor = true;
		this.installButton.Click += new EventHandler(this.installButton_Click);
		this.applyConfigButton.Enabled = false;
		this.applyConfigButton.Location = new Point(265, 430);
		this.applyConfigButton.Name = ResourceStrings.LookupString(239410);
		this.applyConfigButton.Size = new Size(78, 23);
		this.applyConfigButton.TabIndex = 42;
		this.applyConfigButton.Text = ResourceStrings.LookupString(239305);
		this.applyConfigButton.UseVisualStyleBackColor = true;
		this.applyConfigButton.Click += new EventHandler(this.applyConfigButton_Click);
		this.updateFileDownloadButton.Location = new Point(265, 486);
		this.updateFileDownloadButton.Name = ResourceStrings.LookupString(239318);
		this.updateFileDownloadButton.Size = new Size(78, 23);
		this.updateFileDownloadButton.TabIndex = 43;
		this.updateFileDownloadButton.Text = ResourceStrings.LookupString(239594);
		this.updateFileDownloadButton.UseVisualStyleBackColor = true;
		this.updateFileDownloadButton.Click += new EventHandler(this.updateFileDownloadButton_Click);
		this.updateFileCaptionLabel.AutoSize = true;
		this.updateFileCaptionLabel.Location = new Point(262, 468);
		this.updateFileCaptionLabel.Name = ResourceStrings.LookupString(239350);
		this.updateFileCaptionLabel.Size = new Size(80, 13);
		this.updateFileCaptionLabel.TabIndex = 32;
		this.updateFileCaptionLabel.Text = ResourceStrings.LookupString(239359);
		this.urlFileLabel.AccessibleDescription = ResourceStrings.LookupString(239240);
		this.urlFileLabel.AutoSize = true;
		this.urlFileLabel.ForeColor = Color.Red;
		this.urlFileLabel.Location = new Point(12, 2);
		this.urlFileLabel.Name = ResourceStrings.LookupString(239246);
		this.urlFileLabel.RightToLeft = RightToLeft.No;
		this.urlFileLabel.Size = new Size(53, 13);
		this.urlFileLabel.TabIndex = 33;
		this.urlFileLabel.Text = ResourceStrings.LookupString(239257);
		this.urlFileLabel.Visible = false;
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(355, 546);
		this.Controls.Add(this.urlFileLabel);
		this.Controls.Add(this.updateFileCaptionLabel);
		this.Controls.Add(this.updateFileDownloadButton);
		this.Controls.Add(this.applyConfigButton);
		this.Controls.Add(this.installButton);
		this.Controls.Add(this.configCancelButton);
		this.Controls.Add(this.managerCancelButton);
		this.Controls.Add(this.configProgressBar);
		this.Controls.Add(this.configProgressLabel);
		this.Controls.Add(this.configDownloadButton);
		this.Controls.Add(this.managerDownloadButton);
		this.Controls.Add(this.managerProgressBar);
		this.Controls.Add(this.managerProgressLabel);
		this.Controls.Add(this.configCaptionLabel);
		this.Controls.Add(this.configInfoTextBox);
		this.Controls.Add(this.managerCaptionLabel);
		this.Controls.Add(this.managerInfoTextBox);
		this.Controls.Add(this.statusLabel);
		this.Controls.Add(this.closeButton);
		this.Controls.Add(this.versionCaptionLabel);
		this.Controls.Add(this.versionLabel);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.Name = ResourceStrings.LookupString(239264);
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = ResourceStrings.LookupString(239277);
		this.FormClosing += new FormClosingEventHandler(this.UpdateForm_FormClosing);
		this.Load += new EventHandler(this.UpdateForm_Load);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Client of the current program-package download, used only for cancelling.
	/// </summary>
	private WebClient managerClient;

	/// <summary>
	/// Client of the current config download, set either by StartAsyncDownload or per file inside
	/// DownloadFilesAsync.
	/// </summary>
	private WebClient configClient;

	/// <summary>
	/// True from the start of a manager download until a callback, cancel or error clears it; Close
	/// is enabled only while both download flags are false.
	/// </summary>
	private bool isManagerDownloading;

	private bool isConfigDownloading;

	/// <summary>
	/// Set only by a successful Apply; read by IsUpdateAccepted and GetUpdateFilePath.
	/// </summary>
	private bool isConfigAccepted;

	/// <summary>
	/// Package name from the manifest; stays "" unless the release is newer than the running
	/// version.
	/// </summary>
	private string managerPackageName = "";

	private string driverConfigName = "";

	/// <summary>
	/// File name taken from the driverconfig lastmodified attribute.
	/// </summary>
	private string updateFileName = "";

	/// <summary>
	/// Ordered list of config files for DownloadFilesAsync; configDownloadButton_Click may insert
	/// the main config name at its front.
	/// </summary>
	private List<string> extraConfigFiles;

	private IContainer components;

	private Label versionCaptionLabel;

	private Label versionLabel;

	/// <summary>
	/// Its Enabled state also acts as the busy signal checked by UpdateForm_FormClosing.
	/// </summary>
	private Button closeButton;

	private Label statusLabel;

	private TextBox managerInfoTextBox;

	private Label managerCaptionLabel;

	private Label configCaptionLabel;

	private TextBox configInfoTextBox;

	private ProgressBar managerProgressBar;

	private Label managerProgressLabel;

	private Button managerDownloadButton;

	private ProgressBar configProgressBar;

	private Label configProgressLabel;

	private Button configDownloadButton;

	private Button managerCancelButton;

	private Button configCancelButton;

	private Button installButton;

	private Button applyConfigButton;

	private Button updateFileDownloadButton;

	private Label updateFileCaptionLabel;

	private Label urlFileLabel;
}
