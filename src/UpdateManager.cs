/*
 * Supports a WinForms application's self-update: it probes a server, fetches text and XML with
 * WebClient, downloads files into a temp subfolder, and swaps the running executable for a
 * downloaded one. A static proxy mode, set through SetProxyMode, is applied by every
 * WebClient-based fetch except CanFetchFromUrl, which connects without it. CheckForUpdate chains
 * CanFetchFromUrl, FetchRemoteString and an XSD check, then compares the remote XmlVersion with
 * the assembly version. The async download starters write into the same temp subfolder that
 * ReplaceExecutableAndRestart reads from. They also share static fields (the active client,
 * progress bar and label) with the event handlers and CancelActiveDownload. Most methods report
 * failures in a message box and return false, an empty string, null or 0 rather than throwing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

class UpdateManager
{
	/// <summary>
	/// Holds the client most recently started by either async download method; CancelActiveDownload
	/// cancels only this one, so starting a second download replaces the reference to the first.
	/// </summary>
	static WebClient httpWebClient;
	/// <summary>
	/// Targets updated by Client_DownloadProgressChanged and Client_DownloadFileCompleted;
	/// StartDownloadWithProgress sets them before starting the download, so the handlers update the
	/// controls of the latest call.
	/// </summary>
	static ProgressBar progressBar;
	static Label label;
	/// <summary>
	/// -1 means no mode chosen: HasProxySetting then reports false and each WebClient keeps its own
	/// default proxy. GetProxy maps 0 to 2 onto proxies and throws for -1 and 3.
	/// </summary>
	static int proxytype = -1;

	/// <summary>
	/// Returns the lowercase hex MD5 of the file's bytes after showing it in a message box; a
	/// missing file or any read error shows a box and returns an empty string.
	/// </summary>
	public static string GetFileHash(string fName
	)
	{
		try
		{
			if (File.Exists(fName))
			{
				byte[] hashBytes;
				// The digest bytes 0x0A, 0xFF become "0A-FF" from BitConverter, then "0aff" after
				// the dashes are removed and the text is lowercased; a full MD5 gives 32 hex
				// characters.
				using (var md5 = System.Security.Cryptography.MD5.Create())
				using (var stream = File.OpenRead(fName)) hashBytes = md5.ComputeHash(stream);

				// Convert the byte array to hexadecimal string
				string filemd5 = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
				MessageBox.Show("File md5 is: " + filemd5
				);
				return (filemd5);
			}
			else
			{
				DialogResult result = MessageBox.Show("File not found:" + fName, "File Not Found",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return ("");
			}
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in GetFileCheckSum:" + ex.Message + "\n-->" + ex.InnerException, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
			return ("");
		}
	}

	/// <summary>
	/// Stores any integer without checking it; values outside -1 to 3 pass HasProxySetting but
	/// match no case in GetProxy, which then returns null.
	/// </summary>
	public static void SetProxyMode(int ptype
	)
	{
		try
		{
			proxytype = ptype;
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in  SetProxyType:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	public static int GetProxyMode(
	)
	{
		return (proxytype);
	}

	/// <summary>
	/// True for every mode except -1, including 3, for which GetProxy shows an error and returns
	/// null.
	/// </summary>
	public static bool HasProxySetting(
	)
	{
		try
		{
			if (GetProxyMode() == -1)
			{
				return (false);
			}
			else
			{
				return (true);
			}
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in IsProxydefined:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
			return (false);
		}
	}

	/// <summary>
	/// Builds the proxy for the current mode: 0 yields null, which as a WebClient.Proxy means a
	/// direct connection; 1 takes the default proxy with the process's credentials; 2 takes the
	/// system proxy with the default network credentials. Modes -1 and 3 throw, and the catch turns
	/// that into an error box and a null result.
	/// </summary>
	public static IWebProxy GetProxy(
	)
	{
		try
		{
			IWebProxy wproxy = null;
			switch (GetProxyMode()
			)
				{
					case -1:
						throw new NotSupportedException("Proxy not set:" + -1);

					case 0:
						wproxy = null;
						break;

					case 1:
						wproxy = WebRequest.DefaultWebProxy;
						wproxy.Credentials = CredentialCache.DefaultCredentials;
						break;

					case 2:
						wproxy = WebRequest.GetSystemWebProxy();
						wproxy.Credentials = CredentialCache.DefaultNetworkCredentials;
						break;

					case 3:
						throw new NotSupportedException("Proxy setting not set:" + 3);
				}

				return (wproxy);
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in ProxySettings:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
			return (null);
		}
	}

	/// <summary>
	/// Tries a TCP connect and waits at most 80 ms for it; a connect still pending after that
	/// returns false, and the client is disposed on leaving the using block.
	/// </summary>
	public static bool CanConnectToHost(string strHost, int nPort
	)
	{
		int timeout = 80;

		try
		{
			using (var client = new TcpClient())
			{
				// BeginConnect starts the connect without blocking, so the wait below can bound
				// it.
				var result = client.BeginConnect(strHost, nPort, null, null); //host,port
				var success = result.AsyncWaitHandle.WaitOne(timeout); //wait waiting time
				if (!success)
				{
					return (false);
				}

				// EndConnect rethrows a refused or failed connect, which lands in the catch and
				// yields false.
				client.EndConnect(result);
			}
			return (true);
		}
		catch (Exception ex
		)
		{
			// Every failure shows a warning except a Win32Exception (SocketException derives from
			// it) whose ErrorCode is 11001; that case returns false silently.
			Win32Exception win32Ex = ex as Win32Exception;
			if (win32Ex == null || win32Ex.ErrorCode != 11001)
			{ //WSAHOST_NOT_FOUND
				MessageBox.Show("Error in TestTcpConnect: " + ex.Message, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
					MessageBoxOptions.DefaultDesktopOnly);
			}
		}

		return (false);
	}

	public static bool CanFetchFromUrl(string networkHost, int milliSecToWait
	)
	{
		try
		{
			var task = new Task<string>(() =>
			{
				try
				{
					var strAddress = "https://" + networkHost + "/intro/index.html";
					WebClient wcRequest = new WebClient();
					// Result blocks this worker task, not the caller, until the string arrives or
					// the request fails.
					return (wcRequest.DownloadStringTaskAsync(strAddress).Result);
				}
				catch
				{
					return (null);
				}
			});

			task.Start();
			// On timeout, Wait returns false without stopping the task.
			if (task.Wait(milliSecToWait))
			{
				// Task completed within timeout.
				if (task.Result == null)
				{
					return (false);
				}

				return (true);
			}
			else
			{
				// task timeout
				return (false);
			}
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in TestNameResolution: " + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
			return (false);
		}
	}

	/// <summary>
	/// Downloads url/fileName into the localDownloadPath subfolder of the temp path, creating that
	/// folder if needed, and returns true on success. On failure errStr holds the exception message
	/// plus any inner message on a second line; Show controls only the message boxes, not the
	/// result.
	/// </summary>
	public static bool DownloadFileToLocal(string url, string latestVersionFileName, out string errStr,
		bool Show = true
	)
	{
		try
		{
			errStr = "";
			var httpGetClient = new WebClient();
			if (HasProxySetting())
			{
				//proxy is set
				httpGetClient.Proxy = GetProxy();
			}

			var remoteUrl = url + "/" + latestVersionFileName;
			#region "Download file"

			// Create the local download folder
			var localFolder = InputValidator.GetMyTempPath() + @"\" + BoltConfig.Globals.localDownloadPath;

			if (!Directory.Exists(localFolder))

			{
				Directory.CreateDirectory(localFolder);
			}

			// From here the parameter holds the full local path, so the catch's message shows the
			// local path for later failures and the bare name for earlier ones.
			latestVersionFileName = localFolder + @"\" + latestVersionFileName;

			// Download the file and save it in the temporal folder
			httpGetClient.DownloadFile(remoteUrl, latestVersionFileName); // download and save
			// When the server sends Last-Modified, the local file's write time is set to it, so
			// the file carries the server's timestamp rather than the download time.
			if (httpGetClient.ResponseHeaders != null
			)
			{
				var strDateHeader = httpGetClient.ResponseHeaders.Get("Last-Modified");
				if (strDateHeader != null
				)
				{
					// Convert timestamp to DateTime object
					var dt = Convert.ToDateTime(strDateHeader); // Last-Modified header is in GMT
					File.SetLastWriteTime(latestVersionFileName, dt);
				}
			} // end test for null headers

			#endregion

			if (Show == true) {
				MessageBox.Show("File downloaded: " + latestVersionFileName, "PROXY DOWNLOAD",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		catch (Exception ex
		)
		{
			errStr = ex.Message;
			if (ex.InnerException != null
			)
			{
				errStr = errStr + "\n" + ex.InnerException.Message;
			}

			if (Show == true) {
				MessageBox.Show("in Test download=" + latestVersionFileName + "\n" + errStr, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
					MessageBoxOptions.DefaultDesktopOnly);
			}
			return (false);
		}

		return (true);
	} // DownloadFileToLocal

	public static void ShowRemoteText(string serverIp, string filename
	)
	{
		try
		{
			var url = serverIp + "/" + filename;
			var client = new WebClient();
			if (HasProxySetting())
			{
				//proxy is set
				client.Proxy = GetProxy();
			}

			var thefile = client.DownloadString(url); // open the remote url and read the whole contents
			MessageBox.Show("Downloaded string is: " + thefile);
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("in Test download=" + "\nError =" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // ShowRemoteText

	/// <summary>
	/// Returns the text at serverIp/filename, or an empty string after an error box on any failure;
	/// CheckForUpdate treats that empty string as failure, so an empty remote file reads the same
	/// way. Show only adds a box with the data on success.
	/// </summary>
	public static string FetchRemoteString(string serverIp, string filename,
		bool Show = false
	)
	{
		try
		{
			var url = serverIp + "/" + filename;
			var client = new WebClient();
			if (HasProxySetting())
			{
				//proxy is set
				client.Proxy = GetProxy();
			}

			var thefile = client.DownloadString(url); // open the remote url and read the whole contents
			if (Show)
			{
				MessageBox.Show("XML file:" + filename + "\n" + "Data:" + thefile, "Data from dranonix",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			return (thefile);
		}
		catch (WebException webex
		)
		{
			// A DNS failure gets its own short message; other web errors, such as HTTP status
			// failures, show the exception text.
			if (webex.Status == WebExceptionStatus.NameResolutionFailure)
			{
				MessageBox.Show("Cannot reach dranonix site", "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
					MessageBoxOptions.DefaultDesktopOnly);
			}
			else
			{
				MessageBox.Show("Error in TestDownload of: " + filename + "\nError:" + webex.Message, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
					MessageBoxOptions.DefaultDesktopOnly);
			}

			return ("");
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in TestDownload of: " + filename + "\nError:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
			return ("");
		}
	} // FetchRemoteString

	/// <summary>
	/// Downloads an XML file, shows its text, validates it against the caller's XSD through the
	/// resource-based check, then reads three nodes. The validation result is only displayed;
	/// parsing goes ahead even when it is false, and a parse error lands in the catch.
	/// </summary>
	public static void ShowRemoteXmlNodes(string serverIp, string filename, string xsdrulesfile
	)
	{
		try
		{
			var url = (serverIp + "/" + filename);
			var client = new WebClient();
			if (HasProxySetting())
			{
				//proxy is set
				client.Proxy = GetProxy();
			}

			var xmlval = client.DownloadString(url); // open the remote url and read the whole contents
			MessageBox.Show("Downloaded stream is: " + xmlval);

			var doc = new XmlDocument();
			var outMessageSuccess = "";
			var outMessageFailure = "";
			var isValidXml = XMLTools.MyXml.IsXMLStringXSDResourceValid(xmlval, xsdrulesfile,
				out outMessageSuccess, out outMessageFailure
			);
			MessageBox.Show("Valdation=" + isValidXml + "- " + outMessageSuccess, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Information);
			doc.LoadXml(xmlval);
			// The filename parameter is reused for the XmlUrl value; the original name is no
			// longer needed once the URL is built.
			filename = XMLTools.MyXml.GetSingleNode(doc, "XmlUrl", true);
			var ver = XMLTools.MyXml.GetSingleNode(doc, "XmlFilename", true);
			var datum = XMLTools.MyXml.GetSingleNode(doc, "XmlDate", true);
			MessageBox.Show("xml url is " + filename + " " + ver + " " + datum);
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in  TestDownloadxml:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // ShowRemoteXmlNodes()

	/// <summary>
	/// Follows the same flow as ShowRemoteXmlNodes, but always validates against LatestVersion.xsd
	/// and through IsXMLStringValid rather than the resource-based check.
	/// </summary>
	public static void CheckRemoteXml(string serverIp, string cxmlFileName
	)
	{
		try
		{
			var url = (serverIp + "/" + cxmlFileName);
			var client = new WebClient();

			if (HasProxySetting())
			{
				//proxy is set
				client.Proxy = GetProxy();
			}

			var strData = client.DownloadString(url); // open the remote url and read the whole contents
			MessageBox.Show("Downloaded stream is: " + strData);

			var doc = new XmlDocument();
			var outMessageSuccess = "";
			var outMessageFailure = "";
			var xsdRulesFile = "LatestVersion.xsd";
			var isValidXml = XMLTools.MyXml.IsXMLStringValid(strData, xsdRulesFile,
				out outMessageSuccess, out outMessageFailure
			);
			MessageBox.Show("XMLValid=" + isValidXml + "- " + outMessageSuccess, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Information);

			doc.LoadXml(strData);
			cxmlFileName = XMLTools.MyXml.GetSingleNode(doc, "XmlUrl", true);
			var ver = XMLTools.MyXml.GetSingleNode(doc, "XmlFileName", true);
			var datum = XMLTools.MyXml.GetSingleNode(doc, "XmlDate", true);
			MessageBox.Show("xml url is " + cxmlFileName + " " + ver + " " + datum);
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in  TestDownloadCxml:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // CheckRemoteXml()

	// download using async
	public static WebClient StartAsyncDownload(string serverIp,
		string filename,
		DownloadProgressChangedEventHandler Progresshandler,
		AsyncCompletedEventHandler Completedhandler
	)
	{
		try
		{
			// Starts a background download of serverIp/filename into the existing temp download
			// folder and returns the WebClient so the caller can cancel it; progress and
			// completion go to the caller's handlers. Unlike DownloadFileToLocal, this does not
			// create the folder: if it is missing, the client is returned without starting
			// anything.
			string url;
			var client = new WebClient();
			if (HasProxySetting())
			{
				//proxy is set
				client.Proxy = GetProxy();
			}

			httpWebClient = client;
			url = serverIp + "/" + filename;
			filename = Path.GetFileName(url);
			var tempPath = InputValidator.GetMyTempPath();
			tempPath = tempPath + @"\" + BoltConfig.Globals.localDownloadPath + @"\";
			if (Directory.Exists(tempPath) == false)
			{
				MessageBox.Show("Error in Download, temp path not found= " + tempPath,
					"Path Not Found",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return (client); // cancelled
			}

			filename = tempPath + filename;
			var Uri = new Uri(url);

			// Progress Event
			client.DownloadProgressChanged += Progresshandler.Invoke;

			// Download Completed Event
			client.DownloadFileCompleted += Completedhandler.Invoke;
			// The local path is also passed as the user state, which is how a completion handler
			// such as Client_DownloadFileCompleted finds the file to delete on cancel or error.
			client.DownloadFileAsync(Uri, filename, filename
			);

			return (client);
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in Download=" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);

			return (null);
		}
	}

	/// <summary>
	/// Works like StartAsyncDownload, but wires this class's own handlers and stores the progress
	/// bar and label in the static fields those handlers update; they are set here before
	/// DownloadFileAsync can raise any event.
	/// </summary>
	public static WebClient StartDownloadWithProgress(string serverIp,
		string filename,
		ProgressBar progressBar,
		Label labelName
	)
	{
		try
		{
			string url;
			var client = new WebClient();
			if (HasProxySetting())
			{
				//proxy is set
				client.Proxy = GetProxy();
			}

			httpWebClient = client;
			UpdateManager.progressBar = progressBar;
			UpdateManager.label = labelName;
			url = serverIp + "/" + filename;
			filename = Path.GetFileName(url);
			var tempPath = InputValidator.GetMyTempPath();
			tempPath = tempPath + @"\" + BoltConfig.Globals.localDownloadPath + @"\";
			if (Directory.Exists(tempPath) == false)
			{
				MessageBox.Show("Error in Download, temp path not found= " + tempPath, "Path Not Found",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return (client); // cancelled
			}

			filename = tempPath + filename;
			var Uri = new Uri(url);
			// The bar is reset only after the folder check passes, so a missing folder leaves the
			// bar at its previous value.
			progressBar.Value = 0;

			// Progress Event
			client.DownloadProgressChanged += Client_DownloadProgressChanged;

			// Download Completed Event
			client.DownloadFileCompleted += Client_DownloadFileCompleted;
			client.DownloadFileAsync(Uri, filename, filename
			);

			return (client);
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in Download=" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
			return (null);
		}
	} // Download

	// cancel download
	public static void CancelActiveDownload(
	)
	{
		// Cancels the static client, which is whichever async download started last; with no
		// download started it does nothing. WebClient reports the cancellation through
		// DownloadFileCompleted with Cancelled set.
		try
		{
			if (httpWebClient != null
			)
			{
				httpWebClient.CancelAsync();
			}
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in CancelDownload:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // cancelDownload

	// cancel downloadclient
	public static void CancelDownload(WebClient wclient
	)
	{
		// Cancels a client the caller kept, such as the return value of either async starter, so
		// several downloads can be cancelled independently.
		try
		{
			if (wclient != null
			)
			{
				wclient.CancelAsync();
			}
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in CancelDownload:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // cancelDownload

	// DownLoad Progress Event
	static void Client_DownloadProgressChanged(object sender,
		DownloadProgressChangedEventArgs e
	)
	{
		try
		{
			// For 4500 of 10000 bytes at 45 percent, the label reads "45 - 4500/10000 bytes" and
			// the bar moves to 45.
			label.Text = e.ProgressPercentage + " - " +
			             e.BytesReceived + @"/" + e.TotalBytesToReceive + " bytes";
			progressBar.Value = e.ProgressPercentage;
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in onDownloadProgressChanged:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // onDownloadProgressChanged

	// DownLoad Completed Event
	static void Client_DownloadFileCompleted(object sender,
		AsyncCompletedEventArgs e
	)
	{
		// Handles three outcomes: a cancelled or failed download deletes the partial local file
		// named by the user state, and a success stamps the file with the server's Last-Modified
		// time when headers exist. A success with no response headers shows nothing.
		try
		{
			if (e.Cancelled == true
			)
			{
				label.Text = "Canceled!";
				var filename = e.UserState.ToString();
				File.Delete(filename);
				MessageBox.Show("Downloaded canceled", "Message",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else if (e.Error != null
			)
			{
				label.Text = "Error";
				var filename = e.UserState.ToString();
				File.Delete(filename);
				MessageBox.Show("Error in Download: " + e.Error.Message, "Message",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else if ((sender as WebClient).ResponseHeaders != null
			) // save the date/last modified
			{
				var filename = e.UserState.ToString();
				var strDateHeader = (sender as WebClient).ResponseHeaders.Get("Last-Modified");
				if (strDateHeader != null
				)
				{
					// Convert timestamp to DateTime object
					var dt = Convert.ToDateTime(strDateHeader); // Last-Modified header is in GMT
					File.SetLastWriteTime(filename, dt);
				}
				MessageBox.Show("Downloaded file complete", "Message",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			} // else no errors
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in onDownloadFileCompleted:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // onDownloadFileCompleted

	/// <summary>
	/// Installs a file from the temp download folder over the running executable. The current exe
	/// is renamed to its path plus a 14-digit month, day, year, hour, minute, second stamp, and the
	/// new file is copied to the original path; if the copy fails, the rename is undone before
	/// rethrowing. If the user accepts, the new exe is started and this process exits; declining or
	/// any error returns 0.
	/// </summary>
	public static int ReplaceExecutableAndRestart(string newfilename
	)
	{
		try
		{
			var currentTime = DateTime.Now;
			int ret;
			DialogResult result;
			var strModTimeEpoch = currentTime.ToString("MMddyyyyHHmmss");
			newfilename = InputValidator.GetMyTempPath() + @"\" + BoltConfig.Globals.localDownloadPath + @"\" + newfilename;
			var currentAppPath = Application.ExecutablePath;
			var currentAppNameNewExtension = currentAppPath + "." + strModTimeEpoch;
			// A backup left by an earlier run in the same second would block the rename, so it is
			// deleted first.
			if (File.Exists(currentAppNameNewExtension)
			)
			{
				File.Delete(currentAppNameNewExtension);
			}
			// The running exe is moved aside rather than overwritten, which frees its path for the
			// copy.
			File.Move(currentAppPath, currentAppNameNewExtension); 
			try
			{
				File.Copy(newfilename, currentAppPath);
			}
			catch
			{
				File.Move(currentAppNameNewExtension, currentAppPath);
				throw;
			}
			MessageBox.Show("Downloaded file: " + newfilename + " Moved file:" + currentAppPath + " to:" +
			                currentAppNameNewExtension, "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
			result = MessageBox.Show("Run the new application automatically?", "Message",
				MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question);
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				Process.Start(Application.ExecutablePath);
				Environment.Exit(0);
				ret = 2;
			}
			else
			{
				ret = 0;
			}
			return(ret);
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in InstallDownload()" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
			return (0);
		}
	} // ReplaceExecutableAndRestart

	/// <summary>
	/// Copies a file into the temp path itself, not the download subfolder. An existing copy there
	/// is first renamed to its name plus a timestamp, because File.Copy without overwrite fails
	/// when the target exists.
	/// </summary>
	public static void CopyFileToDownloadFolder(string newfilenamepath
	)
	{
		try
		{
			var startDateTime = DateTime.Now;
			var strModTimeEpoch = startDateTime.ToString("MMddyyyyHHmmss");

			var targetFilePath = InputValidator.GetMyTempPath() + @"\" + Path.GetFileName(newfilenamepath);
			var backupFilePath = "";

			// keep a backup of an existing copy
			if (File.Exists(targetFilePath)
			)
			{
				backupFilePath = targetFilePath + "." + strModTimeEpoch;
				File.Move(targetFilePath, backupFilePath);
			}

			File.Copy(newfilenamepath, targetFilePath);
			if (backupFilePath != "")
			{
				MessageBox.Show("Copied file: " + newfilenamepath + " to:" + targetFilePath + " backup:" + backupFilePath,
					"Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show("Copied file: " + newfilenamepath + " to:" + targetFilePath,
					"Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		catch (Exception ex
		)
		{
			MessageBox.Show("Error in PostInstalllatestVersion:" + ex.Message, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
				MessageBoxOptions.DefaultDesktopOnly);
		}
	} // CopyFileToDownloadFolder

	/// <summary>
	/// Returns true only when the server's LatestVersion.xml names a download file and a version
	/// newer than this assembly. Steps run in order: reachability within 3000 ms, fetch, XSD check,
	/// then parse and compare, and each failure returns false. Show silences the reachability and
	/// fetch messages, but FetchRemoteString's own error boxes and the continue prompt still
	/// appear.
	/// </summary>
	public static bool CheckForUpdate(bool Show = true
	)
	{
		var latestVersionFile = "";
		var OutMessageSuccess = "";
		var OutMessageFailure = "";
		var isLatestVersion = false;


		try
		{
			Cursor cursorPrev = Cursors.WaitCursor;
			Cursor.Current = cursorPrev;
			// get the remote file
			latestVersionFile = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			var downloadUrl = BoltConfig.Globals.bdDownloadURL;
			var latestVersionFileName = "LatestVersion.xml";
			var latestVersionXsdFileName = "LatestVersion.xsd";

			// check if server is reachable
			var uri = new Uri(downloadUrl);
			// Only the host part of the configured URL is probed, through the fixed page that
			// CanFetchFromUrl requests.
			var isHostAvailable = CanFetchFromUrl(uri.Host, 3000
			);
			if (isHostAvailable == false
			)
			{
				//calledby button call -> Show = true
				if (Show == true) { // show messages 
					MessageBox.Show("Host server is unavailable. Try again.", "Message",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				return (false);
			}

			// get the auto update file
			var xmlString = FetchRemoteString(downloadUrl, latestVersionFileName, false);
			if (xmlString == "")
			{
				if (Show == true) { // show messages 
				MessageBox.Show("Cannot connect to the autoupdates server. Try again.", "Message",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				return (false);
			}

			// validate the file
			if (XMLTools.MyXml.IsXMLStringXSDResourceValid(xmlString, latestVersionXsdFileName
				, out OutMessageSuccess, out OutMessageFailure)
			== false
			)
			{
				// A failed check with no failure text stops here; a failed check with failure text
				// lets the user choose to go on with the unvalidated file.
				if (OutMessageFailure == "")
				{
					if (Show == true) { // show messages 
						MessageBox.Show("Remote update file: " + OutMessageSuccess, "Message",
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					return (false);
				}

				if (OutMessageFailure != "")
				{
					if (MessageBox.Show("Remote update file: " + OutMessageFailure + "\nContinue anyway?", "Message",
						    MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
					!= DialogResult.Yes
					)
					{
						return (false);
					}
				}
			}

			var doc = new XmlDocument();
			doc.LoadXml(xmlString);
			// validate the xml remote file
			if (XMLTools.MyXml.ExistsSingleNode(doc, "XmlFileName"))
			{
				var strDownlodableFileName =
					XMLTools.MyXml.GetSingleNode(doc, "XmlFileName", false); // the file name only
				latestVersionFile = XMLTools.MyXml.GetSingleNode(doc, "XmlVersion", false); // the latest version
				var strInstallSetupParms = XMLTools.MyXml.GetSingleNode(doc, "XmlParm", false);
				if (strDownlodableFileName != "" && latestVersionFile != "")
				{
					var dtLocalApplicationVersion =
						Assembly.GetExecutingAssembly().GetName().Version;
					var dtRemoteApplicationVersion = new System.Version(latestVersionFile);
					if (dtRemoteApplicationVersion.CompareTo(dtLocalApplicationVersion) > 0)
					{
						isLatestVersion = true;
					}
				}
			} // end validate the new release .xml file

			Cursor.Current = Cursors.Default;
			return (isLatestVersion);
		}
		catch (Exception ex
		)
		{
			Cursor.Current = Cursors.Default;
			MessageBox.Show("Error in autouptades=" + "\n" + ex.Message
				, "Error"
				, MessageBoxButtons.OK
				, MessageBoxIcon.Error
				, MessageBoxDefaultButton.Button1
				, MessageBoxOptions.DefaultDesktopOnly);
			return (false);
		}
	} // CheckForUpdate
}
