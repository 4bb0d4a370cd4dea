/*
 * Appends comma-separated event lines to a per-day log file in a "log" folder under the storage
 * path from InputValidator.GetFileStoragePath. Everything shares static state, so SetEnabled(true)
 * must run first: it turns on the flag and builds the folder and file name that WriteEntry relies
 * on. Failures are shown in a message box instead of being thrown.
 */
using System;
using System.Windows.Forms;
using System.IO;

internal class FileLogger : Form
{
    #region Variables

    public enum EventlogType : byte
    {
        Error = 0,
        Warning = 1,
        Information = 2
    };

    public enum EventlogSource : byte
    {
        Application = 0,
        SNMP = 1, 
        mDNS = 2,
        SFTP = 3,  
        zip = 4
    }

    /// <summary>
    /// Shared by all callers; WriteEntry skips all work while this is false.
    /// </summary>
    private static bool bFlagEnableLogging = false;
    private static string sLogFileName = "";
    private static string sLogDirectory = "";

    #endregion // Variables

    #region Private methods

    /// <summary>
    /// Determines the complete log file path.
    /// </summary>
    private static void BuildLogFileName()
    {
        try
        {
            string sDirectory = InputValidator.GetFileStoragePath();
            // Runs exactly once; both paths reach a break after the folder is confirmed or
            // created.
            while (true)
            {
                string sBaseExists = sDirectory + "\\log"; 
                sLogDirectory = sBaseExists;
                if (Directory.Exists(sBaseExists))
                    // if path already exists then break here
                    break;

                // if path isn't there create one now
                Directory.CreateDirectory(sBaseExists);
                break;
			}

			// The date is read here, so entries keep going to the file for the day the name was
			// built until SetEnabled(true) runs again.
			sLogFileName = sLogDirectory + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + "_Uniteevents.log";
		}
        catch (Exception ex)
        {
            MessageBox.Show("Logging error [BuildLogFileName]: " + ex.Message, "UniteSoftware", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    #endregion // private methods

    #region Public methods

    /// <summary>
    /// Turns logging on or off.
    /// </summary>
    /// <param name="bEnableLogging"></param>
    public static void SetEnabled(bool bEnableLogging)
    {
        try
        {
            bFlagEnableLogging = bEnableLogging;
            if (bEnableLogging)
                BuildLogFileName();
        }
        catch (Exception ex)
        {
            MessageBox.Show("Logging error [EnableLogging]: " + ex.Message, "UniteSoftware", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    /// <summary>
    /// This method writes out the passed string as a line item in the active error log file.
    /// </summary>
    /// <param name="sMessage"></param>
    public static void WriteEntry(EventlogType enumEventlogType, string sMessage, EventlogSource enumEventlogSource)
    {
        try
        {
            if (bFlagEnableLogging)
            {
                // Still empty if BuildLogFileName threw before setting the name.
                if (sLogFileName == "")
                {
                    MessageBox.Show("Log filename is not set.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                DateTime dtNow = DateTime.Now;
                string sNow = dtNow.ToString("yyyy-MM-dd HH:mm:ss");
                // Enum values print by name; for example, Warning, "disk full" and SFTP give
                // "Warning,<timestamp>,disk full,SFTP," with a trailing comma.
                string sOut = enumEventlogType + "," + sNow + "," + sMessage + "," + enumEventlogSource + ",";

                // AppendText creates the file when it is missing, and disposing the writer closes
                // it after each entry.
                using (StreamWriter sw = File.AppendText(sLogFileName))
                    sw.WriteLine(sOut);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Logging error [LogData]: " + ex.Message, "UniteSoftware", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	#endregion // Public methods
}
