/*
 * Tests for the online account, run against a GatewayServer that each test starts on a free
 * loopback port with a few accounts and a buddy link. The constructor points both MobileConnect
 * and Host at that server, and Dispose stops it. Tests change the server's accounts, clock, error
 * number or Joey wait before acting, then check the game's state, the server's records and the
 * lines from Host.Show. Because replies arrive over real HTTP, every request is followed by tens
 * of frames so that its answer can come in.
 */
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The online account (J22-J27) against the game server stand-in on a free loopback port.</summary>
public class OnlineTests : GameTest
{
    /// <summary>
    /// Port 0 lets the system pick a free port. Each account is "name:password"; the last one puts
    /// &amp; and = into both the name and the password, which LogIn later sends as "a&amp;b=c" and
    /// "p=w&amp;d".
    /// </summary>
    private readonly GatewayServer m_server = GatewayServer.Start(0, "--account", "ann:secret", "--account", "bob:pass", "--buddy", "ann:bob", "--account", "a&b=c:p=w&d");

    /// <summary>
    /// Both the game's gateway address and the host's are set to the same server, so every request
    /// in the test goes to it.
    /// </summary>
    public OnlineTests() { MobileConnect.prodGatewayURL = Host.Gateway = m_server.Url; }

    /// <summary>
    /// The server is stopped before the base Dispose runs.
    /// </summary>
    public override void Dispose() { m_server.Stop(); base.Dispose(); }

    /// <summary>Types the name and password into the login popup and logs in; a reply keeps frames in real time.</summary>
    private static void LogIn(string name, string password)
    {
        Host.Press("TopBar", "BtnClicked_AJLogin");
        Host.Press("m_fensaRioName");
        Host.Run("type " + name);
        Host.Press("m_fensaRioPassword");
        Host.Run("type " + password);
        Host.Press("TopBar", "BtnClicked_AJLoginServer");
        Host.Frames(120);
    }

    [Fact]
    public void LoginWithTheTypedNameLogsInAgainAtTheNextStartUntilLogout()
    {
        ToMenu();
        // The login must be remembered: after a restart on the same DataFolder, 60 frames are
        // enough for the account to log in again without typing.
        LogIn("ann", "secret");
        Assert.True(Core.FensaRioManager.IsLoggedIn);
        Assert.False(Objects.TopBar.m_popupLogin.activeSelf);
        Host.Press("TopBar", "BtnClicked_Options");
        Assert.Contains("m_loggedInName: ann", Host.Show());
        Host.Stop();
        Host.Start(DataFolder);
        ToMenu();
        Host.Frames(60);
        Assert.True(Core.FensaRioManager.IsLoggedIn);
        Host.Press("TopBar", "BtnClicked_Options");
        // Logging out must clear the remembered name to an empty string and remove the name line
        // from the options.
        Host.Press("TopBar", "BtnClicked_AJLogout");
        Host.Frames(1);
        Assert.False(Core.FensaRioManager.IsLoggedIn);
        Assert.DoesNotContain(Host.Show(), line => line.StartsWith("m_loggedInName"));
        Assert.Equal("", Core.StatManager.GetFensaRioLoginName());
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void BoardsShowTheLocalRowsTheBuddiesAndTheWorldAndARowsDetails()
    {
        // Only bob has a score on the server, with best 900 and two rockets.
        GatewayServer.Account bob = m_server.Find("bob");
        bob.HasScore = true;
        bob.Best = 900;
        bob.Counts[5] = 2; // rockets
        ToMenu();
        Host.Press("Leaderboards", "BtnClicked_Category");
        Host.Press("Results", "BtnClicked_AJ");
        // Before login the world board shows the not-logged-in panel.
        Assert.True(Objects.Results.m_notLoggedIn.activeSelf);
        LogIn("ann", "secret");
        Host.Press("Results", "BtnClicked_Buddies");
        Host.Frames(60);
        // Buddies list bob (900) above ann, then an empty row; the world board has only bob,
        // because ann has no score yet.
        Assert.Equal(new[] { "bob", "ann", "" }, Rows(3));
        Host.Press("Results", "BtnClicked_AJ");
        Host.Frames(60);
        Assert.Equal(new[] { "bob", "" }, Rows(2));
        // Pressing bob's row shows his details, where the rocket count is 2.
        Host.Run("press Friend: 0 BtnClicked");
        Assert.Equal("2", Objects.Results.m_friendDetails.m_labelRocketAmount.text);
        Host.Press("Results", "BtnClicked_Local");
        Assert.Equal(Core.StatManager.LocalLeaderboardPlayers[0].m_name, Rows(1)[0]);
    }

    [Fact]
    public void ARunsScoreGoesToTheServerAndABestMadeLoggedOutGoesAfterTheNextLogin()
    {
        // A run while logged in sends best 1000 and 2 rockets. A better run of 1500 while logged
        // out is not sent, but goes after the next login, which raises the rocket count to 2 + 1 =
        // 3.
        GatewayServer.Account ann = m_server.Find("ann");
        ToMenu();
        LogIn("ann", "secret");
        EndRun(1000, 2);
        Assert.Equal(1000, ann.Best);
        Assert.Equal(2, ann.Counts[5]);
        Host.Press("TopBar", "BtnClicked_AJLogout");
        EndRun(1500, 1);
        Assert.Equal(1000, ann.Best);
        LogIn("ann", "secret");
        Assert.Equal(1500, ann.Best);
        Assert.Equal(3, ann.Counts[5]);
        // The local highest score reads 0 at the end of this sequence.
        Assert.Equal(0, (int)Core.StatManager.GetHighestScore());
    }

    [Fact]
    public void PickupCountsReachTheServerWhereTheDecimalMarkIsAComma()
    {
        ToMenu();
        LogIn("ann", "secret");
        // The culture is switched to German, which writes decimals with a comma, only around
        // EndRun and is restored in finally, so a failure cannot leave it set for the tests that
        // follow.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { EndRun(1000, 2); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(2, m_server.Find("ann").Counts[5]);
    }

    /// <summary>The end of a run as the results screen saves it: height, rockets used, Actor_Player.SaveStats.</summary>
    private static void EndRun(int height, int rockets)
    {
        // HeightGainedInt stands for the height of the run, rockets are added one at a time, and
        // the 60 frames let the upload answer arrive.
        Objects.LevelManager.HeightGainedInt = height;
        for (int i = 0; i < rockets; i++) Objects.Player.AddRockets();
        Objects.Player.SaveStats();
        Host.Frames(60);
    }

    [Fact]
    public void GemsMoveToTheAccountAndASecondTransferInsideTheWaitShowsTheWaitTime()
    {
        // A fixed server clock makes the second transfer fall inside the wait after the first one.
        m_server.Clock = () => 1000000;
        ToMenu();
        LogIn("ann", "secret");
        // Eleven AddGems presses give 11 × 1000 = 11,000; the transfer moves 10,000 to the account
        // and leaves 1,000.
        for (int i = 0; i < 11; i++) Host.Press("Menu", "Debug_AddGems");
        Host.Press("TopBar", "BtnClicked_TransferGems");
        Assert.Contains("m_gemTransferAmount: 11,000", Host.Show());
        Host.Press("TopBar", "BtnClicked_TransferGemsYes");
        Host.Frames(60);
        Assert.Equal(10000, m_server.Find("ann").Gems);
        Assert.Contains("m_labelGems: 1,000", Host.Show());
        Assert.Contains("m_locErrorTitle: Success", Host.Show());
        Host.Press("TopBar", "BtnClicked_TransferGems");
        Host.Press("TopBar", "BtnClicked_TransferGemsYes");
        Host.Frames(60);
        // The second transfer is refused with the wait message, and the gems stay at 1,000.
        Assert.Contains("m_locError: Next Gem transfer available in 1 day ", Host.Show());
        Assert.Equal(1000, (int)Core.StatManager.GetGems());
    }

    [Fact]
    public void Height1000UnlocksTheJoeyTheAccountGetsItAndAnotherFromThisDeviceCosts5000Gems()
    {
        ToMenu();
        LogIn("ann", "secret");
        // Height 1000 and the summary screen make finishing the results unlock the Joey; closing
        // that popup sends it to ann's account within 120 frames.
        Objects.LevelManager.HeightGainedInt = 1000;
        Objects.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY; // the run ended: the results show the summary
        Host.Frames(1);
        Host.Press("Summary", "BtnClicked_SummaryFinish");
        Host.Frames(1);
        Assert.True(Objects.TopBar.m_popupJoeyUnlocked.activeSelf);
        Host.Press("m_popupJoeyUnlockedClose");
        Host.Frames(120);
        Assert.True(Objects.TopBar.m_popupJoeyTransferred.activeSelf);
        Assert.True(m_server.Find("ann").HasJoey);
        Host.Press("m_popupJoeyTransferredClose");
        Host.Press("TopBar", "BtnClicked_AJLogout");
        LogIn("bob", "pass");
        // With no wait, bob's request from this same device asks whether to send another Joey;
        // five AddGems presses give the 5000 gems it costs, leaving 0.
        m_server.JoeyWaitSeconds = 0;
        for (int i = 0; i < 5; i++) Host.Press("Menu", "Debug_AddGems");
        Host.Press("TopBar", "BtnClicked_TransferJoey");
        Host.Frames(60);
        Assert.True(Objects.TopBar.m_popupJoeyTransferredDevice.activeSelf);
        Host.Press("TopBar", "BtnClicked_SendAnotherJoeyYes");
        Host.Frames(60);
        Assert.True(m_server.Find("bob").HasJoey);
        Assert.Equal(0, (int)Core.StatManager.GetGems());
    }

    [Fact]
    public void AnalyticsEventsAndTheRunsSessionReachThePublisherServices()
    {
        ToMenu();
        LogIn("ann", "secret");
        // A run of height 120 with no rockets must produce the session line below; both services
        // must also have received ann's server id as the player identifier.
        EndRun(120, 0);
        string player = "SetPlayerIdentifier " + m_server.Find("ann").Id;
        Assert.Contains("TrackEvent /settings/ loginsuccess", AnalyticsControl.instance.Received);
        Assert.Contains(player, AnalyticsControl.instance.Received);
        Assert.Contains(player, MetricsControl.instance.Received);
        Assert.Contains("LogSession score=120 seconds=0 height=120 gems=0 modeOfDeath=0", MetricsControl.instance.Received);
    }

    /// <summary>
    /// Reads the names of the first count rows of the board; a row with no entry has an empty name.
    /// </summary>
    private static string[] Rows(int count)
    {
        return Objects.Results.m_leaderboardFriends.Take(count).Select(row => row.m_labelName.text).ToArray();
    }

    // ----- Rules the jobs rest on -------------------------------------------------------------------

    [Fact]
    public void AWrongPasswordShowsTheLoginError()
    {
        ToMenu();
        // A wrong password must leave the player logged out and show the login error.
        LogIn("ann", "wrong");
        Assert.False(Core.FensaRioManager.IsLoggedIn);
        Assert.Contains("m_locError: errorlogin", Host.Show());
    }

    [Fact]
    public void ANameWithAmpersandAndEqualsComesBackWholeInTheReplyEnvelope()
    {
        ToMenu();
        // & and = in the name must survive the form post and the reply, so the world board shows
        // the whole name with the score 300.
        LogIn("a&b=c", "p=w&d");
        EndRun(300, 0);
        Host.Press("Leaderboards", "BtnClicked_Category");
        Host.Press("Results", "BtnClicked_AJ");
        Host.Frames(60);
        Assert.Equal(new[] { "a&b=c", "" }, Rows(2));
        Assert.Equal("300", Objects.Results.m_leaderboardFriends[0].m_labelScore.text);
    }

    /// <summary>
    /// Error 2 and 500 still leave the player logged in after the popup, while 403 does not.
    /// </summary>
    [Theory]
    [InlineData(2, "Out of Date")]
    [InlineData(403, "Error 403")]
    [InlineData(500, "Error 500")]
    public void ServerErrorNumbersShowTheirPopups(int number, string title)
    {
        ToMenu();
        m_server.Error = number;
        LogIn("ann", "secret");
        Assert.Contains("m_locErrorTitle: " + title, Host.Show());
        Assert.Equal(number != 403, Core.FensaRioManager.IsLoggedIn);
    }

    [Fact]
    public void ClosingTheCredentialsErrorInTheMenuHidesItAndOpensTheLoginAgain()
    {
        ToMenu();
        // After the 403 credentials error, closing the popup and waiting 20 frames must bring the
        // login popup back.
        m_server.Error = 403;
        LogIn("ann", "secret");
        Host.Press("m_popupErrorClose");
        Host.Frames(20);
        Assert.False(Objects.TopBar.m_popupError.activeSelf);
        Assert.True(Objects.TopBar.m_popupLogin.activeSelf);
    }

    [Fact]
    public void WithoutAConnectionTheRequestsShowTheirPopups()
    {
        ToMenu();
        LogIn("ann", "secret");
        // With the server stopped, the buddies request and then a new login must each show their
        // own error, and the login must not stay pending.
        m_server.Stop();
        Host.Press("Results", "BtnClicked_Buddies");
        Host.Frames(60);
        Assert.Contains("m_locError: errorbuddies", Host.Show());
        Host.Press("TopBar", "BtnClicked_AJLogout");
        LogIn("ann", "secret");
        Assert.Contains("m_locError: errorlogin", Host.Show());
        Assert.False(Core.FensaRioManager.LoggingIn);
        // The reachability is set to none for a frame and the press, then set back at once,
        // because it is a static field that the other tests share.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Frames(1);
        Host.Press("TopBar", "BtnClicked_AJLogin");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Contains("m_locError: errorinternet", Host.Show());
    }

    [Fact]
    public void WithAServerThatNeverAnswersTheLoginTimesOutAfterTwentySeconds()
    {
        ToMenu();
        using HttpListener silent = ServeInstead(null);
        LogIn("ann", "secret");
        // LogIn already ran 120 frames; 120 + 1050 = 1170 frames are 19.5 s at 60 a second, still
        // waiting, and 40 more make 1210 frames, about 20.2 s, past the timeout.
        Host.Frames(1050);
        Assert.Contains("m_locTalking: talkinglogin", Host.Show());
        Host.Frames(40);
        Assert.Contains("m_locError: errortimeout", Host.Show());
        Assert.False(Core.FensaRioManager.LoggingIn);
    }

    [Fact]
    public void AnErrorNumberInAReplyWithoutJsonShowsItsPopup()
    {
        ToMenu();
        using HttpListener server = ServeInstead("eN=2&qId=1");
        LogIn("ann", "secret");
        Assert.Contains("m_locErrorTitle: Out of Date", Host.Show());
    }

    /// <summary>Stops the stand-in and serves its address with a listener that answers the first post with that body, or never (null).</summary>
    private HttpListener ServeInstead(string body)
    {
        m_server.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(m_server.Url);
        listener.Start();
        // Only one BeginGetContext is made, so only the first request is answered; any later
        // request, or every request when body is null, gets no reply.
        if (body != null) listener.BeginGetContext(result =>
        {
            HttpListenerResponse response = listener.EndGetContext(result).Response;
            response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
            response.Close();
        }, null);
        return listener;
    }
}
