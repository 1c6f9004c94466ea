/*
 * Drives the login screen through whole journeys on simulated phones. A device name is both the id
 * handed to the game and the name of its temporary data folder, so launching the same name again
 * reopens that phone's saved data. Launch resets the network manager, the shared Player singleton
 * and the friend list before each start. See fails the test when its condition does not hold
 * within the timeout. Tests that point the version server, a URL mapping or the server port
 * elsewhere restore them in finally blocks, so a failed wait cannot leak the change into later
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
    /// <summary>Switches the phone on: the game starts afresh (no connection, empty profile) on that device's folder and id.</summary>
    internal static void Launch(string device)
    {
        // Set before Runner.Start so the run started below sees this device's id.
        Environment.SetEnvironmentVariable("DEVICE_ID", device);
        NetworkCommunicationMgr.INSTANCE.Clear();
        Player p = Player.Instance;
        // Player.Instance is one object shared by every launch, so the fields a login sets are
        // cleared for the next phone.
        p.Init = false; p.PlatformId = null; p.synData = false; p.Live = 0;
        p.PlayerCannonList.Clear();
        RankInfoMgr.playerFriendsInfo = null;
        Runner.Start(Path.Combine(Path.GetTempPath(), device));
    }

    /// <summary>
    /// "N" gives 32 hex digits with no hyphens, so the name serves as both folder name and id.
    /// </summary>
    static string NewDevice() => "login-" + Guid.NewGuid().ToString("N");
    static string DialogText() => Runner.Find<Dialog>()?.label.text;
    static bool Shown(string name) => Runner.Named(name) != null;
    /// <summary>
    /// Waits ten seconds by default; a false result from WaitUntil fails the test at once.
    /// </summary>
    static void See(Func<bool> condition, float seconds = 10) => Assert.True(Runner.WaitUntil(condition, seconds));

    internal static void QQLogin()
    {
        See(() => Shown("QQButton"));
        Runner.Exec("tap QQButton");
        // The tests treat the Enter button as the sign of a finished login.
        See(() => Shown("EnterButton"));
    }

    /// <summary>Starts a phone while the version server announces a resource update, and takes it.</summary>
    static void Update(string device, string version)
    {
        // Set before Launch so the start-up version check sees the new resource version; the
        // finally clears it even when a wait fails.
        VersionServer.ResourceVersion = version;
        try
        {
            Launch(device);
            See(() => DialogText() == "检测到资源更新,是否进行更新?");
            Runner.Exec("press Dialog.OnOK");
            See(() => DialogText() == "游戏更新成功");
        }
        finally { VersionServer.ResourceVersion = null; }
    }

    [Fact]
    public void J1_VersionCheck()
    {
        Launch(NewDevice());
        See(() => Shown("QQButton"));

        string device = NewDevice(), dir = Path.Combine(Path.GetTempPath(), device);
        Update(device, "resource-version:1.1");
        Assert.True(File.Exists(Path.Combine(dir, "version1.1.zip")));
        // A taken update leaves the package, an update.txt holding "resources " plus the version
        // string, and the version saved in PlayerPrefs.
        Assert.Equal("resources resource-version:1.1", File.ReadAllText(Path.Combine(dir, "update.txt")));
        Assert.Equal("resource-version:1.1", PlayerPrefs.GetString("ResourceVersion"));
        Assert.True(Shown("QQButton"));
        string zip = Path.Combine(dir, "version1.1.zip"), cut = Path.Combine(dir, "cut.zip");
        // Keeps only the first 1000 bytes of the package, so UnPackFiles gets a cut archive and
        // must report failure; the folder is passed with a trailing slash.
        File.WriteAllBytes(cut, File.ReadAllBytes(zip)[..1000]);
        Assert.False(Runner.Find<CompareVersion>().UnPackFiles(dir + "/", cut));

        device = NewDevice(); dir = Path.Combine(Path.GetTempPath(), device);
        Update(device, "resource-version:1.3"); // two versions behind: each package in turn
        // Order sorts the names because Directory.GetFiles returns them in no set order.
        Assert.Equal(new[] { "version1.1.zip", "version1.2.zip", "version1.3.zip" }, Directory.GetFiles(dir, "*.zip").Select(Path.GetFileName).Order());

        VersionServer.ProgramVersion = "2.0";
        try
        {
            Launch(NewDevice());
            See(() => DialogText() == "检测到游戏更新,是否进行更新?");
            // OK on the program-update dialog returns to the login button; tapping it asks again
            // to download, and the two OKs together must open both download addresses.
            Runner.Exec("tap OKButton");
            Runner.Exec("tap QQButton");
            See(() => DialogText() == "检测到游戏更新,是否进行下载?");
            Runner.Exec("tap OKButton");
        }
        finally { VersionServer.ProgramVersion = null; }
        Assert.Contains("https://downloads.example/game/starzuma.apk", Application.OpenedUrls);
        Assert.Contains("https://downloads.example/starzuma.apk", Application.OpenedUrls);

        string server = WWW.UrlMap["downloads.example"];
        // Port 1 on the loopback address takes no connections, so the start-up request fails; the
        // timeout dialog gets 30 seconds, and the login button must not appear.
        WWW.UrlMap["downloads.example"] = "http://127.0.0.1:1";
        try
        {
            Launch(NewDevice());
            See(() => DialogText() == "网络连接超时，请检查网络", 30);
        }
        finally { WWW.UrlMap["downloads.example"] = server; }
        Assert.False(Shown("QQButton"));
    }

    [Fact]
    public void J2_QQLogin()
    {
        string device = NewDevice();
        Launch(device);
        QQLogin();
        Player p = Player.Instance;
        // The test login server answers with the device name as id and "at-" plus it as token; a
        // new player starts with 2000 gold, full lives and cannon 1 at level 1.
        Assert.Equal(device, p.Id);
        Assert.Equal("at-" + device, p.AccessToken);
        Assert.Equal(2000, p.Gold);
        Assert.Equal(p.MaxLiveAmount, p.Live);
        Assert.Equal(1, p.GetPlayerCannon(1).Level);
        Assert.NotNull(RankInfoMgr.playerFriendsInfo.PlayerFriendList);
        Assert.False(Shown("QQButton"));

        // Sends the QQ SDK's cancel message the way native code would, which must log out back to
        // the login button.
        Phone.UnitySendMessage("TencentAndroidReceiver", "CancelMessage", "");
        See(() => Shown("QQButton") && !Shown("EnterButton"));

        // Five starts spend every life, leaving 0; the server refuses a sixth with
        // ResponseException.
        for (int i = 0; i < 5; i++) p.GetPlayerDao().StartGame(p, 1, 1);
        Assert.Equal(0, p.Live);
        Assert.Throws<ResponseException>(() => p.GetPlayerDao().StartGame(p, 1, 1));

        int port = ResourcesMgr.Instance.ServerPort;
        // Port 1 makes the login request fail and shows the retry dialog; the port is restored
        // before OK is pressed, so the retry succeeds.
        ResourcesMgr.Instance.ServerPort = 1;
        try
        {
            Launch(NewDevice());
            See(() => Shown("QQButton"));
            Runner.Exec("tap QQButton");
            See(() => DialogText() == "网络连接失败，是否重试?");
        }
        finally { ResourcesMgr.Instance.ServerPort = port; }
        Runner.Exec("press Dialog.OnOK");
        See(() => Shown("EnterButton"));

        Launch(device); // the sign-in answers with a token the login server does not take
        See(() => Shown("QQButton"));
        // "at-expired" differs from the "at-" plus device token the server issued, so the login
        // must end on a dialog with no Enter button, even after three more seconds.
        Phone.UnitySendMessage("TencentAndroidReceiver", "LoginMessage",
            "{\"openid\":\"" + device + "\",\"access_token\":\"at-expired\",\"pay_token\":\"pt\",\"pf\":\"android\",\"pfkey\":\"k\"}");
        See(() => DialogText() != null);
        Runner.Wait(3);
        Assert.False(Shown("EnterButton"));
    }

    [Fact]
    public void J3_GuestLoginThenMergeIntoQQ()
    {
        string device = NewDevice();
        Launch(device);
        See(() => Shown("DeviceButton"));
        // The guest button logs in as "guest-" plus the device name; one started game leaves that
        // account a life short.
        Runner.Exec("tap DeviceButton");
        See(() => Shown("EnterButton"));
        Player p = Player.Instance;
        Assert.Equal("guest-" + device, p.Id);
        p.GetPlayerDao().StartGame(p, 1, 1);

        Launch(device);
        See(() => Shown("QQButton"));
        Runner.Exec("tap QQButton");
        // On the same phone, the QQ login finds the earlier guest account and offers to merge it;
        // after OK, the player carries the QQ id and keeps the guest's spent life.
        See(() => DialogText() != null && DialogText().StartsWith("检测到当前机器使用过游客帐号登录"));
        Runner.Exec("press Dialog.OnOK");
        See(() => Shown("EnterButton"));
        Assert.Equal(device, p.Id);
        Assert.Equal(p.MaxLiveAmount - 1, p.Live);
    }

    [Fact]
    public void J4_EnterLoadsTheMainSceneThroughLoading()
    {
        Launch(NewDevice());
        QQLogin();
        // With the new-player guide marked done, Enter must queue mainScene and reach it through
        // the loading scene.
        Player.Instance.GetPlayerDao().DoneNewerGuide(Player.Instance);
        Runner.Exec("tap EnterButton");
        See(() => Application.loadedLevelName == "loading");
        Assert.Equal("mainScene", LevelMgr.Instance.LevelToLoad);
        See(() => Application.loadedLevelName == "mainScene");
    }

    [Fact]
    public void J5_BackKeyQuitsAndMoreGames()
    {
        Launch(NewDevice());
        // Escape opens the quit confirmation, whose OK sets QuitRequested; the more-games button
        // must open its web page.
        Runner.Exec("key Escape");
        Assert.Equal("确定退出游戏吗?", DialogText());
        Runner.Exec("press Dialog.OnOK");
        Assert.True(Application.QuitRequested);
        Runner.Exec("press LoginServer.MoreGame");
        Assert.Contains("http://www.play.cn", Application.OpenedUrls);
    }
}
