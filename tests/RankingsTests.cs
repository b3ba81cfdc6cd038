/*
 * Tests the leaderboard client inside the test process against a RankServer process on a loopback
 * port. The port is picked once, and the static constructor hands it over through RANK_SERVICE_URL
 * before the singleton is first used. Each test builds a NetMono host, resets the user id to 0 and
 * redirects console output, from which login replies and toasts are read. Dispose restores the
 * console, destroys the host and kills the server. Replies arrive only as frames run, so every
 * wait pumps Player.RunFrames.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Network;
using UnityEngine;
using Xunit;

// F1: the leaderboard client (RankingsSingleton through NetMono) against the RankServer stand-in, started here.
[Collection("Game")]
public class RankingsTests : IDisposable
{
    // RankingsSingleton reads its address once, when first used.
    static readonly int Port = FreePort();
    static RankingsTests() { Environment.SetEnvironmentVariable("RANK_SERVICE_URL", "http://127.0.0.1:" + Port); }

    readonly RankingsSingleton rank;
    readonly GameObject host;
    /// <summary>
    /// The original writer is kept so Dispose can put the console back; log collects the toast and
    /// login lines the tests count.
    /// </summary>
    readonly TextWriter stdout = Console.Out;
    readonly StringWriter log = new StringWriter();
    Process server;

    public RankingsTests()
    {
        rank = RankingsSingleton.Instance;
        host = new GameObject("Net", typeof(NetMono));
        rank.SetMono(host.GetComponent<NetMono>());
        // Each test starts logged out with id 0, for which the client sends nothing.
        rank.SetUserID(0);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        UnityEngine.Object.Destroy(host);
        // Destroy takes effect at the end of a frame, so one frame runs before the next test
        // builds its host.
        Player.RunFrames(1);
        if (server != null && !server.HasExited) { server.Kill(); server.WaitForExit(); }
    }

    [Fact]
    public void ALoggedInUsersScoreAndNewNameAndPictureComeBackInTheRanks()
    {
        StartServer();
        rank.BeginNetwordLogin();
        Assert.True(WaitFor(() => rank.GetUserID() > 0));
        int id = rank.GetUserID();
        string name = rank.GetUserName();
        Assert.False(string.IsNullOrEmpty(name));

        rank.SubmitScore(321, 1);
        // Submitting is not awaited, so RanksUntil keeps asking for rank type 1 until a reply
        // carries the new score.
        RankBackData back = RanksUntil(1, r => r.data.my_rank.rank_score == 321);
        Assert.Equal(1, back.data.my_rank.rank);
        Assert.Contains(back.data.all_rank, u => u.user_id == id && u.user_name == name && u.rank_score == 321);

        rank.SubmitName("Ada");
        back = RanksUntil(1, r => r.data.my_rank.user_name == "Ada");
        Assert.Equal("Ada", back.data.all_rank.Single(u => u.user_id == id).user_name);

        rank.SubmitBase(4);
        back = RanksUntil(1, r => r.data.my_rank.user_image == "4");
        Assert.Equal("4", back.data.all_rank.Single(u => u.user_id == id).user_image);
    }

    [Fact]
    public void NothingIsSentBeforeLoginAndAFailedReplyLeavesTheUserOutAndShowsTheToast()
    {
        StartServer();
        bool called = false;
        rank.RankRequest(1, d => called = true);     // user id 0: not sent, so the service cannot refuse it
        // Waits a full second for a callback that must not come; the false result is ignored.
        WaitFor(() => false, 1);
        Assert.False(called);
        Assert.Equal(0, Toasts());

        rank.SetUserID(9999);                         // unknown to the service: a code other than 0
        rank.RankRequest(1, d => called = true);
        Assert.True(WaitFor(() => Toasts() == 1));
        Assert.False(called);

        // With the server gone, login still logs its reply line but leaves the id at 0.
        server.Kill();
        server.WaitForExit();
        rank.SetUserID(0);
        rank.BeginNetwordLogin();
        Assert.True(WaitFor(() => log.ToString().Contains("__NetwordLogin返回内容:")));
        Assert.Equal(0, rank.GetUserID());

        // A non-zero id against no server fails the request, shows the second toast and skips the
        // callback.
        rank.SetUserID(5);
        rank.RankRequest(1, d => called = true);
        Assert.True(WaitFor(() => Toasts() == 2));
        Assert.False(called);
    }

    int Toasts() => Regex.Matches(log.ToString(), @"\[Toast\] 数据获取异常").Count;

    /// <summary>
    /// Sends a fresh request each round and waits up to 10 s for its reply. It stops once a reply
    /// passes ok or 10 s have passed overall, then asserts that the last reply passed. A reply that
    /// never comes leaves got null.
    /// </summary>
    RankBackData RanksUntil(int type, Func<RankBackData, bool> ok)
    {
        RankBackData got = null;
        Stopwatch sw = Stopwatch.StartNew();
        while ((got == null || !ok(got)) && sw.Elapsed.TotalSeconds < 10)
        {
            RankBackData reply = null;
            rank.RankRequest(type, d => reply = d);
            WaitFor(() => reply != null);
            got = reply;
        }
        Assert.True(got != null && ok(got));
        return got;
    }

    // Runs frames until done, or until the given seconds of real time have passed.
    static bool WaitFor(Func<bool> done, double seconds = 10)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done() && sw.Elapsed.TotalSeconds < seconds)
        {
            Player.RunFrames(1);
            Thread.Sleep(5);
        }
        return done();
    }

    void StartServer()
    {
        // Only standard output is redirected, so the ready line can be read.
        ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "RankServer.dll"));
        psi.ArgumentList.Add(Port.ToString());
        server = Process.Start(psi);
        // Blocks until the server's first line, which must say listening, so no request goes out
        // before it accepts.
        Assert.Contains("listening", server.StandardOutput.ReadLine());
    }

    static int FreePort()
    {
        // Port 0 lets the system assign an unused loopback port; it is read and the listener
        // stopped so the server can bind it.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
