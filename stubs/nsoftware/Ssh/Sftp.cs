// Stand-in for /n software IPWorks SSH Sftp (nsoftware.IPWorksSSH.Sftp), handing on to SSH.NET 2023.0.0's SftpClient:
// password logon, RemotePath, upload/download of LocalFile <-> RemoteFile with Transfer events, FileExists, DeleteFile.
// All events are raised on the calling thread (the host-key question is handed over from SSH.NET's thread). While a
// transfer runs on a window's thread, that thread's messages are handled between blocks, as IPWorks does in blocking
// calls: the window is repainted and its buttons (e.g. a cancel button) can be clicked.
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Renci.SshNet;

namespace nsoftware.IPWorksSSH
{
    public class Sftp : Component
    {
        SftpClient client;
        string remotePath = "";

        public SftpSSHAuthModes SSHAuthMode { get; set; } = SftpSSHAuthModes.amPassword;
        /// <summary>Comma-separated cipher names to allow (SSH names, e.g. "aes256-ctr,aes128-ctr"); "" = all.</summary>
        public string SSHEncryptionAlgorithms { get; set; } = "";
        /// <summary>Comma-separated compression names to allow ("none"); "" = all.</summary>
        public string SSHCompressionAlgorithms { get; set; } = "";
        public string SSHUser { get; set; } = "";
        public string SSHPassword { get; set; } = "";
        public string SSHHost { get; private set; } = "";
        /// <summary>Seconds for connecting and for each SFTP operation.</summary>
        public int Timeout { get; set; } = 60;
        public bool Connected => client != null && client.IsConnected;
        public string LocalFile { get; set; } = "";
        public string RemoteFile { get; set; } = "";

        public event EventHandler<SftpSSHServerAuthenticationEventArgs> SSHServerAuthentication;
        public event EventHandler<SftpTransferEventArgs> Transfer;

        /// <summary>The remote working directory; set before SSHLogon it is entered at logon.</summary>
        public string RemotePath
        {
            get => Connected ? client.WorkingDirectory : remotePath;
            set
            {
                remotePath = value ?? "";
                if (Connected && remotePath != "") SshLink.Run(() => { client.ChangeDirectory(remotePath); return 0; });
            }
        }

        /// <summary>Whether RemoteFile exists (relative names are in RemotePath).</summary>
        public bool FileExists => SshLink.Run(() => Need().Exists(Full(RemoteFile)));

        public void SSHLogon(string host, int port)
        {
            SSHLogoff();
            SSHHost = host ?? "";
            if (SSHAuthMode != SftpSSHAuthModes.amPassword) throw new IPWorksSSHException(1101, "Only password authentication is supported.");
            var c = new SftpClient(SshLink.Info(SSHHost, port, SSHUser, SSHPassword, Timeout, SSHEncryptionAlgorithms, SSHCompressionAlgorithms));
            c.OperationTimeout = TimeSpan.FromSeconds(Timeout > 0 ? Timeout : 60);
            try
            {
                SshLink.Connect(c, fingerprint =>
                {
                    var e = new SftpSSHServerAuthenticationEventArgs { Fingerprint = fingerprint };
                    SSHServerAuthentication?.Invoke(this, e);
                    return e.Accept;
                });
                client = c;
                if (remotePath != "") RemotePath = remotePath;
            }
            catch { SSHLogoff(); c.Dispose(); throw; }
        }

        /// <summary>Closes the session; does nothing when not logged on.</summary>
        public void SSHLogoff()
        {
            var c = client;
            client = null;
            if (c == null) return;
            try { c.Disconnect(); } catch (Exception) { }
            c.Dispose();
        }

        public void DeleteFile(string fileName) => SshLink.Run(() => { Need().DeleteFile(Full(fileName)); return 0; });

        /// <summary>Uploads LocalFile to RemoteFile (its file name when empty), replacing it.</summary>
        public void Upload()
        {
            var c = Need();
            string remote = Full(string.IsNullOrEmpty(RemoteFile) ? Path.GetFileName(LocalFile) : RemoteFile);
            SshLink.Run(() =>
            {
                using (var src = File.OpenRead(LocalFile))
                using (var dst = c.Open(remote, FileMode.Create, FileAccess.Write))
                    Copy(src, dst, src.Length);
                return 0;
            });
        }

        /// <summary>Downloads RemoteFile to LocalFile (overwritten).</summary>
        public void Download()
        {
            var c = Need();
            SshLink.Run(() =>
            {
                string remote = Full(RemoteFile);
                long size = c.GetAttributes(remote).Size;
                using (var src = c.OpenRead(remote))
                using (var dst = File.Create(LocalFile))
                    Copy(src, dst, size);
                return 0;
            });
        }

        void Copy(Stream src, Stream dst, long total)
        {
            var buf = new byte[32768];
            long done = 0;
            for (int n; (n = src.Read(buf, 0, buf.Length)) > 0;)
            {
                dst.Write(buf, 0, n);
                done += n;
                Transfer?.Invoke(this, new SftpTransferEventArgs { PercentDone = total > 0 ? (int)Math.Min(100, done * 100 / total) : 100 });
                if (SynchronizationContext.Current is WindowsFormsSynchronizationContext) Application.DoEvents();
            }
        }

        /// <summary>A remote name relative to RemotePath made absolute (SSH.NET's streams ignore the working directory).</summary>
        string Full(string name) => (name ?? "").StartsWith("/") ? name : Need().WorkingDirectory.TrimEnd('/') + "/" + name;

        SftpClient Need()
        {
            if (!Connected) throw new IPWorksSSHException(1100, "Not logged on to an SFTP server.");
            return client;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) SSHLogoff();
            base.Dispose(disposing);
        }
    }
}
