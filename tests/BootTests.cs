/*
 * Drives the game's boot scene through GameRun with scripted clicks, one-second waits and screen
 * dumps, then checks what the run left in its persistent Android folder. Each test builds a new
 * GameRun. Some tests pass a HOTFIX_URL pair that points at the stub server folder, a temporary
 * copy of it, a local HTTP listener or the program's own StreamingAssets. The menu counts as
 * reached when the last dump holds the main panel's level line. The failure cases work on
 * temporary copies of the program or server folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// G1: the boot scene copies the bundles and tables, checks the hot-update server and goes on to the menu.
public class BootTests
{
    /// <summary>
    /// A file URI for the stub server folder four levels above the test binaries, with a trailing
    /// slash; new Uri(Server).LocalPath turns it back into a folder path below.
    /// </summary>
    static readonly string Server = new Uri(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/HotFixServer/"))).AbsoluteUri;
    /// <summary>
    /// Only the prefix of the dumped level line is matched, so the level value shown does not
    /// matter.
    /// </summary>
    const string Menu = "Panel_Main(Clone)/panel/imgBg/txtLv = ";

    /// <summary>
    /// Copied and downloaded files land in the run's persistent folder, under the Android
    /// subfolder.
    /// </summary>
    static string Persisted(GameRun run, string file) => Path.Combine(run.Persistent, "Android", file);

    [Fact]
    public void StartWithoutUpdateCopiesBundlesAndTablesThenShowsTheMenu()
    {
        var run = new GameRun();
        run.Run("click btnStart\nwait 1\nshow", scene: null);
        Assert.Contains(Menu, run.LastScreen);
        // Spot-checks three of the copied bundle files.
        foreach (string name in new[] { "0", "9", "-" })
            Assert.True(File.Exists(Persisted(run, name + ".assetbundle")), name);
        // With no server set, the recorded version table holds version 1.
        Assert.Contains("\"Version\":1", File.ReadAllText(Persisted(run, "Version.txt")));
        Assert.True(File.Exists(Persisted(run, "ResInfoJson.txt")));
    }

    [Fact]
    public void HotUpdateShowsTheSizeDownloadsTheChangedBundleAndTheServerTables()
    {
        var run = new GameRun();
        // The first dump should show the download size; the second, after the download button,
        // should show the menu.
        run.Run("click btnHotFix\nwait 1\nshow\nclick btnDownload\nwait 1\nshow", scene: null, ("HOTFIX_URL", Server));
        // Some non-space text followed by a whole number of kilobytes, such as a label ending in
        // 12KB.
        Assert.Matches(@"panelHotFix/Text = \S+\d+KB", run.Output);
        Assert.Contains(Menu, run.LastScreen);
        string server = new Uri(Server).LocalPath;
        // Bundle 0 is checked as the changed bundle, so the saved copy must match the server's
        // bytes.
        Assert.Equal(File.ReadAllBytes(Path.Combine(server, "Android/0.assetbundle")), File.ReadAllBytes(Persisted(run, "0.assetbundle")));
        Assert.Equal(File.ReadAllText(Path.Combine(server, "Version.txt")), File.ReadAllText(Persisted(run, "Version.txt")));
        Assert.Equal(File.ReadAllText(Path.Combine(server, "ResInfoJson.txt")), File.ReadAllText(Persisted(run, "ResInfoJson.txt")));
    }

    [Fact]
    public void ACopyOrDownloadThatFailsIsNotRecordedAsDoneSoItIsDoneAgain()
    {
        // A program whose StreamingAssets lost bundle "5": the copy is not reported done and no version is recorded.
        string program = Path.Combine(Path.GetTempPath(), "game-program-" + Guid.NewGuid().ToString("N"));
        // Copies every file of the test output, subfolders included, so one bundle can be taken
        // away without touching the real StreamingAssets.
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(program, Path.GetRelativePath(AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        string lost = Path.Combine(program, "StreamingAssets/Android/5.assetbundle");
        // Renaming keeps the bundle so it can be put back before the second start.
        File.Move(lost, lost + ".kept");
        var run = new GameRun { Program = program };
        run.Run("click btnStart\nwait 1\nshow", scene: null);
        // The whole output is checked, not only the last screen, so the menu must not have been
        // shown at all.
        Assert.DoesNotContain(Menu, run.Output);
        // With no Version.txt the copy is not recorded as done, so the next start on the same run
        // copies again.
        Assert.False(File.Exists(Persisted(run, "Version.txt")));
        File.Move(lost + ".kept", lost);
        run.Run("click btnStart\nwait 1\nshow", scene: null);
        Assert.Contains(Menu, run.LastScreen);
        Assert.True(File.Exists(Persisted(run, "5.assetbundle")));
        Directory.Delete(program, true);

        // A server whose changed bundle cannot be downloaded: its tables are not saved, so the update is offered again.
        string server = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
        // The temporary server holds only the two tables and no Android bundles, so a bundle it
        // lists cannot be downloaded.
        Directory.CreateDirectory(server);
        foreach (string table in new[] { "Version.txt", "ResInfoJson.txt" })
            File.Copy(Path.Combine(new Uri(Server).LocalPath, table), Path.Combine(server, table));
        run = new GameRun();
        run.Run("click btnHotFix\nwait 1\nclick btnDownload\nwait 1\nshow", scene: null, ("HOTFIX_URL", new Uri(server + "/").AbsoluteUri));
        // The failed download still ends at the menu, and the saved version stays at 1 rather than
        // the server's.
        Assert.Contains(Menu, run.LastScreen);
        Assert.Contains("\"Version\":1", File.ReadAllText(Persisted(run, "Version.txt")));
    }

    [Fact]
    public void AnErrorPageFromTheServerIsAnErrorAndNotItsVersionTable()
    {
        // Binding port 0 lets the system choose a free port; stopping at once frees it for the
        // HttpListener.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        Task.Run(async () =>
        {
            try
            {
                while (true)
                {
                    var context = await server.GetContextAsync();
                    // Every request gets a 404 whose body is itself JSON, so only the status marks
                    // it as an error.
                    context.Response.StatusCode = 404;
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"code\":404,\"message\":\"Not Found\"}"));
                    context.Response.Close();
                }
            }
            catch (Exception) { }   // the listener is closed
        });
        var run = new GameRun();
        run.Run("click btnHotFix\nwait 1\nshow", scene: null, ("HOTFIX_URL", $"http://127.0.0.1:{port}/"));
        // The boot log must record this step as False.
        Assert.Contains("第四步,结果为False", run.Output);
        Assert.Contains(Menu, run.LastScreen);
    }

    [Fact]
    public void AServerThatIsNotNewerGoesStraightToTheMenuAndACurrentVersionCopiesNothing()
    {
        var run = new GameRun();
        // The program's own StreamingAssets serves as a server whose tables match the local ones.
        string sameVersion = new Uri(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/")).AbsoluteUri;
        run.Run("click btnHotFix\nwait 1\nshow", scene: null, ("HOTFIX_URL", sameVersion));
        // No size text is dumped, so no download was offered.
        Assert.DoesNotContain("panelHotFix/Text", run.Output);
        Assert.Contains(Menu, run.LastScreen);

        // With a current version recorded, a deleted bundle is not copied back on the next start.
        File.Delete(Persisted(run, "5.assetbundle"));
        run.Run("click btnStart\nwait 1\nshow", scene: null);
        Assert.Contains(Menu, run.LastScreen);
        Assert.False(File.Exists(Persisted(run, "5.assetbundle")));
    }
}
