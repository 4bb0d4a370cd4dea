// Stand-in for /n software IPWorks SSH (nsoftware.IPWorksSSH): the enum, event arguments and exception that BoltConfig
// uses with Sftp and Sshell, and the shared connect logic over SSH.NET 2023.0.0.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace nsoftware.IPWorksSSH
{
    /// <summary>
    /// This stub has only the none and password modes, while the IPWorks SSH enum also has
    /// public-key, keyboard-interactive and other modes.
    /// </summary>
    public enum SftpSSHAuthModes { amNone = 0, amPassword = 1 }

    public class IPWorksSSHException : Exception
    {
        /// <summary>201 = timeout; socket failures carry the Winsock number (10061 refused, 11001 unknown host);
        /// 1101 authentication failed, 1102 host key rejected, 1103 remote file error, 1100 other SSH errors.</summary>
        public int Code { get; }
        internal IPWorksSSHException(int code, string message, Exception inner = null) : base(message, inner) { Code = code; }
    }

    public class SftpSSHServerAuthenticationEventArgs : EventArgs
    {
        /// <summary>Starts false; set true to trust the server's host key.</summary>
        public bool Accept { get; set; }
        /// <summary>MD5 fingerprint of the host key, "aa:bb:...".</summary>
        public string Fingerprint { get; internal set; }
    }

    public class SshellSSHServerAuthenticationEventArgs : EventArgs
    {
        public bool Accept { get; set; }
        public string Fingerprint { get; internal set; }
    }

    public class SftpTransferEventArgs : EventArgs
    {
        public int PercentDone { get; internal set; }
    }

    public class SshellStdoutEventArgs : EventArgs { public string Text { get; internal set; } }
    public class SshellStderrEventArgs : EventArgs { public string Text { get; internal set; } }

    public class SshellErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; internal set; }
        public string Description { get; internal set; }
    }

    internal static class SshLink
    {
        /// <summary>Password (and keyboard-interactive with the same password) login data; the algorithm lists
        /// (comma separated, "" or "*" = all) narrow what SSH.NET offers.</summary>
        public static ConnectionInfo Info(string host, int port, string user, string password, int timeout, string ciphers = "", string compressions = "")
        {
            var kbd = new KeyboardInteractiveAuthenticationMethod(user ?? "");
            kbd.AuthenticationPrompt += (s, e) => { foreach (var p in e.Prompts) p.Response = password ?? ""; };
            var info = new ConnectionInfo(host, port, user ?? "", new PasswordAuthenticationMethod(user ?? "", password ?? ""), kbd)
            { Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : 60) };
            Narrow(info.Encryptions, ciphers);
            Narrow(info.CompressionAlgorithms, compressions);
            return info;
        }

        static void Narrow<T>(System.Collections.Generic.IDictionary<string, T> offered, string list)
        {
            var wanted = (list ?? "").Split(',').Select(x => x.Trim()).Where(x => x != "").ToList();
            if (wanted.Count == 0 || wanted.Contains("*") || !offered.Keys.Any(wanted.Contains)) return;
            foreach (var k in offered.Keys.Where(k => !wanted.Contains(k)).ToList()) offered.Remove(k);
        }

        /// <summary>Connects on a worker thread while the calling thread answers the host-key question
        /// (SSH.NET asks it on its own threads; the component's event must run on the caller's thread).</summary>
        public static void Connect(BaseClient client, Func<string, bool> acceptHostKey)
        {
            var calls = new BlockingCollection<Action>();
            bool refused = false;
            client.HostKeyReceived += (s, e) =>
            {
                bool ok = false;
                using (var done = new ManualResetEventSlim())
                {
                    calls.Add(() => { try { ok = acceptHostKey(string.Join(":", e.FingerPrint.Select(b => b.ToString("x2")))); } finally { done.Set(); } });
                    done.Wait();
                }
                e.CanTrust = ok;
                refused = !ok;
            };
            Exception error = null;
            var worker = new Thread(() => { try { client.Connect(); } catch (Exception x) { error = x; } finally { calls.CompleteAdding(); } }) { IsBackground = true };
            worker.Start();
            foreach (var call in calls.GetConsumingEnumerable()) call();
            worker.Join();
            if (refused) throw new IPWorksSSHException(1102, "The server's host key was not accepted.", error);
            if (error != null) throw Wrap(error);
        }

        public static IPWorksSSHException Wrap(Exception e)
        {
            if (e is IPWorksSSHException x) return x;
            if (e is SshOperationTimeoutException || e is TimeoutException) return new IPWorksSSHException(201, "Timeout: " + e.Message, e);
            if (e is SocketException se) return new IPWorksSSHException(se.ErrorCode, se.Message, se);
            if (e is SshAuthenticationException) return new IPWorksSSHException(1101, "SSH authentication failed: " + e.Message, e);
            if (e is SftpPathNotFoundException || e is SftpPermissionDeniedException || e is System.IO.IOException) return new IPWorksSSHException(1103, e.Message, e);
            return new IPWorksSSHException(1100, e.Message, e);
        }

        public static T Run<T>(Func<T> f)
        {
            try { return f(); }
            catch (Exception e) { throw Wrap(e); }
        }
    }
}
