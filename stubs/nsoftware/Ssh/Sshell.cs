// Stand-in for /n software IPWorks SSH Sshell (nsoftware.IPWorksSSH.Sshell), handing on to SSH.NET 2023.0.0's SshClient:
// password logon and Execute(command), whose output is raised as Stdout / Stderr while the command runs.
// Events are raised on the calling thread, or through InvokeThrough (BeginInvoke) when raised from another thread.
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using nsoftware.Internal;
using Renci.SshNet;

namespace nsoftware.IPWorksSSH
{
    public class Sshell : Component
    {
        SshClient client;

        public string SSHHost { get; private set; } = "";
        public string SSHUser { get; set; } = "";
        public string SSHPassword { get; set; } = "";
        /// <summary>The control (form) through which events from other threads are delivered.</summary>
        public ISynchronizeInvoke InvokeThrough { get; set; }
        public bool Connected => client != null && client.IsConnected;

        public event EventHandler<SshellSSHServerAuthenticationEventArgs> SSHServerAuthentication;
        public event EventHandler<SshellStdoutEventArgs> Stdout;
        public event EventHandler<SshellStderrEventArgs> Stderr;
        public event EventHandler<SshellErrorEventArgs> Error;

        public void SSHLogon(string host, int port)
        {
            SSHLogoff();
            SSHHost = host ?? "";
            var c = new SshClient(SshLink.Info(SSHHost, port, SSHUser, SSHPassword, 30));
            c.ErrorOccurred += (s, e) =>
            {
                var x = SshLink.Wrap(e.Exception);
                EventPump.Post(InvokeThrough, null, () => Error?.Invoke(this, new SshellErrorEventArgs { ErrorCode = x.Code, Description = x.Message }));
            };
            try
            {
                SshLink.Connect(c, fingerprint =>
                {
                    var e = new SshellSSHServerAuthenticationEventArgs { Fingerprint = fingerprint };
                    SSHServerAuthentication?.Invoke(this, e);
                    return e.Accept;
                });
                client = c;
            }
            catch { c.Dispose(); throw; }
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

        /// <summary>Runs one command (its own channel, so "cd" does not carry over) and returns when it ends.</summary>
        public void Execute(string command)
        {
            if (!Connected) throw new IPWorksSSHException(1100, "Not logged on to an SSH server.");
            SshLink.Run(() =>
            {
                using (var cmd = client.CreateCommand(command ?? ""))
                {
                    Decoder outText = Encoding.UTF8.GetDecoder(), errText = Encoding.UTF8.GetDecoder();
                    var run = cmd.BeginExecute();
                    for (bool ended = false; !ended;)
                    {
                        ended = run.AsyncWaitHandle.WaitOne(50);
                        Drain(cmd.OutputStream, outText, t => Stdout?.Invoke(this, new SshellStdoutEventArgs { Text = t }));
                        Drain(cmd.ExtendedOutputStream, errText, t => Stderr?.Invoke(this, new SshellStderrEventArgs { Text = t }));
                        if (ended) cmd.EndExecute(run);   // after draining: EndExecute reads what is left into Result
                    }
                }
                return 0;
            });
        }

        void Drain(Stream s, Decoder d, Action<string> raise)
        {
            for (long n; (n = s.Length) > 0;)
            {
                var b = new byte[Math.Min(n, 65536)];
                int got = s.Read(b, 0, b.Length);
                if (got <= 0) return;
                var chars = new char[d.GetCharCount(b, 0, got)];
                d.GetChars(b, 0, got, chars, 0);
                if (chars.Length > 0) EventPump.Post(InvokeThrough, null, () => raise(new string(chars)));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) SSHLogoff();
            base.Dispose(disposing);
        }
    }
}
