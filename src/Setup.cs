using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// The Setup.exe course-installer program. It lays down the three resources
/// embedded in this assembly into a fresh temp folder, then starts PowerShell
/// to run install.ps1 (or uninstall.ps1 for /uninstall) with a hidden window
/// and waits for it. The temp folder is left in place.
/// </summary>
internal static class Setup
{
    /// <summary>
    /// Windows Forms dialogs such as the error MessageBox need a single-threaded apartment.
    /// </summary>
    [STAThread]
    private static int Main(string[] args)
    {
        // /uninstall mode: run the embedded uninstall.ps1 instead.
        bool uninstall = args.Length > 0
                      && args[0].TrimStart('/', '-').ToLowerInvariant() == "uninstall";

        // A unique temp folder for this run, e.g. C:\Users\<you>\AppData\Local\Temp\BrabedexKioskSetup-<n>.
        string tempDir = Path.Combine(Path.GetTempPath(), "BrabedexKioskSetup-" + DateTime.Now.Ticks);

        try
        {
            Directory.CreateDirectory(tempDir);

            // Lay down the embedded payload files, copied byte-for-byte.
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resources = { "BrabedexKiosk.exe", "install.ps1", "uninstall.ps1" };
            foreach (string resource in resources)
            {
                // A resource name that isn't embedded gives a null stream, so CopyTo throws and
                // the run ends in the error box; names must match the manifest names exactly.
                using (Stream s = asm.GetManifestResourceStream(resource))
                using (FileStream f = File.Create(Path.Combine(tempDir, resource)))
                {
                    s.CopyTo(f);
                }
            }

            // -WindowStyle Hidden hides the PowerShell console window;
            // -NoProfile keeps startup fast and predictable.
            string script = Path.Combine(tempDir, uninstall ? "uninstall.ps1" : "install.ps1");
            ProcessStartInfo psi = new ProcessStartInfo(
                "powershell.exe",
                "-NoProfile -ExecutionPolicy Bypass -WindowStyle Hidden -File \"" + script + "\"");
            // CreateNoWindow only takes effect when UseShellExecute is false.
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            // Relative paths inside the scripts resolve against the extracted payload folder.
            psi.WorkingDirectory = tempDir;

            using (Process p = Process.Start(psi))
            {
                p.WaitForExit();   // wait until the script finishes
                // A script that fails ends in the error box like any other failure.
                if (p.ExitCode != 0)
                    throw new Exception("PowerShell exit code " + p.ExitCode);
            }

            return 0;
        }
        catch (Exception ex)
        {
            // RightAlign with RtlReading lays out the Hebrew text right to left.
            MessageBox.Show(
                "ההתקנה נכשלה:\n" + ex.Message,
                "הקול החמישי – כיתה",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1,
                MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
            // Any failure, from folder creation to the script's exit code, exits with 1.
            return 1;
        }
        // No cleanup of tempDir.
    }
}
