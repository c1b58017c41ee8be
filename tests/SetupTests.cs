/*
 * Runs the built Setup.exe under mono as a child process with its own HOME and PATH, then checks
 * its exit code and the files it leaves. The error-box test starts xdotool alongside setup to read
 * every window's name and press Return on the window named OK, so setup can go on and exit.
 */
using System.Diagnostics;
using Xunit;

/// <summary>Starts the built Setup.exe with mono, as a user does, each test with its own empty HOME.</summary>
public class SetupTests
{
    /// <summary>
    /// From an output directory such as tests/bin/Debug/net8.0/, four levels up is the repository
    /// root.
    /// </summary>
    static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    /// <summary>
    /// The output directory's parent, e.g. Debug, so the Setup.exe from the same build
    /// configuration is run.
    /// </summary>
    static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
    static readonly string SetupExe = Path.Combine(Root, "src/bin", Configuration, "net48/Setup.exe");
    /// <summary>
    /// The stubs folder goes first, so its tools are found before system ones.
    /// </summary>
    static readonly string StubsFirstOnPath = Path.Combine(Root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh, empty HOME.
    /// </summary>
    readonly string home = Directory.CreateTempSubdirectory().FullName;

    Process Start(string file, string args, string path)
    {
        var psi = new ProcessStartInfo(file, args) { RedirectStandardOutput = true };
        psi.Environment["HOME"] = home;
        psi.Environment["PATH"] = path;
        return Process.Start(psi)!;
    }

    int RunSetup(string args, string path)
    {
        using var setup = Start("mono", $"\"{SetupExe}\" {args}", path);
        setup.WaitForExit();
        return setup.ExitCode;
    }

    [Fact]
    public void InstallsThenUninstallsTheKiosk()
    {
        string installed = Path.Combine(home, ".local/share/BrabedexKiosk/BrabedexKiosk.exe");

        Assert.Equal(0, RunSetup("", StubsFirstOnPath));
        Assert.Equal(File.ReadAllBytes(Path.Combine(Root, "stubs/BrabedexKiosk.exe")), File.ReadAllBytes(installed));

        Assert.Equal(0, RunSetup("-UNINSTALL", StubsFirstOnPath));
        Assert.False(Directory.Exists(Path.GetDirectoryName(installed)));
    }

    [Theory]
    [InlineData(false)] // no powershell.exe on PATH
    [InlineData(true)]  // install.ps1 fails: a folder stands where the kiosk's file goes
    public void ShowsTheErrorBoxAndExits1(bool scriptFails)
    {
        if (scriptFails)
            Directory.CreateDirectory(Path.Combine(home, ".local/share/BrabedexKiosk/BrabedexKiosk.exe"));
        using var setup = Start("mono", $"\"{SetupExe}\"", scriptFails ? StubsFirstOnPath : "/usr/bin:/bin");
        // The --sync search waits until the OK window exists, and timeout stops xdotool after 60
        // seconds if it never appears.
        using var xdotool = Start("timeout", "60 xdotool search --sync --name ^OK$ search --name . getwindowname %@ search --name ^OK$ key Return", "/usr/bin:/bin");
        // This blocks until xdotool exits, after Return has been sent.
        string windowNames = xdotool.StandardOutput.ReadToEnd();
        setup.WaitForExit(60_000);

        Assert.Contains("הקול החמישי – כיתה", windowNames);
        Assert.Equal(1, setup.ExitCode);
    }
}
