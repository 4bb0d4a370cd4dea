// Stand-in for the newer Unite Manager release that the update site offers (UniteManager-1.7.0.0.exe in the version
// file): the program that UpdateForm's Install (UpdateManager.ReplaceExecutableAndRestart) copies over the running
// BoltConfig.exe and starts. It only shows its version. stubs/run-standins builds it with mcs into the site's files.
using System.Reflection;
using System.Windows.Forms;

[assembly: AssemblyVersion("1.7.0.0")]

static class UniteManagerRelease
{
    static void Main()
    {
        Form form = new Form { Text = "Unite Manager 1.7.0.0", Width = 420, Height = 120 };
        form.Controls.Add(new Label { Text = "Unite Manager 1.7.0.0 (update stand-in) is installed.", AutoSize = true, Left = 12, Top = 20 });
        Application.Run(form);
    }
}
