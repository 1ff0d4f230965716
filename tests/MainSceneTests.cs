/*
 * Checks the main scene's panels end to end: level menu, top bar, ranking list, sound and name
 * settings, gold shop, sharing, the Android quit panel and the debug overlay. Most tests first
 * prepare server data with Ask and Cleared, which send HTTP requests on an account's behalf. They
 * then log in through Login so the client loads that data, and drive the UI by hierarchy path with
 * Click, TypeText and SetSlider. Network reachability, platform and the server's Down flag are
 * static switches that tests flip mid-run to push the client onto its offline or failure paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using cn.sharesdk.unity3d;
using RalteRix.Core;
using RalteRix.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests
{
    /// <summary>
    /// Child index n under this prefix holds level n+1, so "1/Level/BgLast" opens level 2.
    /// </summary>
    const string Levels = "Canvas/WidgetLevelMenuPanel/ScrollView/Mask/LevelGroup/";
    const string Prompt = "Canvas/WidgetOpenLevelPrompt(Clone)/BackGround/";
    const string Ranking = "Canvas/WidgetRankingListPanel(Clone)/";
    /// <summary>
    /// In each row, the child ending in "/3" holds the player name; RankedNames reads that cell.
    /// </summary>
    const string Rows = Ranking + "RankingListPanel/Mask/RankingData/";
    const string Set = "Canvas/WidgetSoundSetUIPanel(Clone)/SetPanel/ButtonGroup/";
    const string Shop = "Canvas/WidgetBuyGoldPanel/";
    const string Quit = "Canvas/WidgetQuitPanel(Clone)/";

    /// <summary>
    /// Reads values that have no text, such as scrollbars, sliders, image fills and animators, by
    /// full hierarchy path.
    /// </summary>
    static T Get<T>(string path) { return EngineHost.Find(path).GetComponent<T>(); }

    /// <summary>
    /// Adds the first 8 hex digits of a new GUID, so each test works on an account with no earlier
    /// server data.
    /// </summary>
    static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

    // Sends one request as this account straight to the server stand-in, as another device would.
    static void Ask(string uid, string query)
    {
        // Wait blocks until the response arrives, so the server state is in place before the
        // client logs in. The sid is fixed to "s".
        using (var http = new HttpClient())
            http.GetStringAsync("http://127.0.0.1:" + Game.Server.Port + "/gateway.php?" + query + "&sid=s&uid=" + uid).Wait();
    }

    // Signs the account in on the server and saves level i+1 with stars[i] and this score.
    static void Cleared(string uid, int score, params int[] stars)
    {
        Ask(uid, "m=main");
        // Levels are 1-based: stars[0] goes to stageId 1. The sign comes from the client's own
        // DataUpLoad.GetString with score, stage and stars in that order.
        for (int i = 0; i < stars.Length; i++)
            Ask(uid, "m=main&a=save&stageId=" + (i + 1) + "&star=" + stars[i] + "&score=" + score + "&sign="
                + DataUpLoad.GetInstance().GetString(score.ToString(), (i + 1).ToString(), stars[i].ToString()));
    }

    // Logs in and lets the main scene set up its panels.
    static void Login(string account = null, string dataDir = null)
    {
        Game.Login(account, dataDir);
        EngineHost.RunSeconds(0.3f);
    }

    static void Click(string path, float seconds = 0.3f)
    {
        // The path doubles as the assert message, so a failed click names the control it missed.
        Assert.True(EngineHost.Click(path), path);
        EngineHost.RunSeconds(seconds);
    }

    // The names in the ranking panel's rows, top first.
    static string[] RankedNames()
    {
        // Keeps only texts under the rows container whose path ends in "/3", the name cell of each
        // row.
        return EngineHost.Texts().Where(t => t.Key.StartsWith(Rows) && t.Key.EndsWith("/3")).Select(t => t.Value).ToArray();
    }

    [Fact]
    public void LevelMenuShowsTheUnlockedLevelsAndAClickLoadsThatLevelThroughTheLoadingBar()
    {
        string account = Unique("menu");
        // Levels 1 and 2 are cleared with 3 and 1 stars, and the menu lists levels 1 to 3, so the
        // next uncleared level is open too.
        Cleared(account, 100, 3, 1);
        Login(account);

        Assert.Equal(new[] { "1", "2", "3" }, EngineHost.Texts().Where(t => t.Key.StartsWith(Levels)).Select(t => t.Value));
        // Stars are read per named slot: level 1 with 3 stars lights Star_C, and level 2 with 1
        // star lights Star_A but not Star_B.
        Assert.Equal("Icons/LightStar", Game.Sprite(Levels + "0/Level/Star_C"));
        Assert.Equal("Icons/LightStar", Game.Sprite(Levels + "1/Level/Star_A"));
        Assert.Null(Game.Sprite(Levels + "1/Level/Star_B"));
        // With three levels open the scrollbar sits at 1; the 80-level test below expects 0.001.
        Assert.Equal(1f, Get<Scrollbar>("Canvas/WidgetLevelMenuPanel/Scrollbar").value);

        Assert.True(EngineHost.Click(Levels + "1/Level/BgLast"));
        Assert.Equal(2, UserManager.GetInstance().m_CurLevel);
        // Starting a level records an analytics mission begin carrying the level's name.
        Assert.Equal("TDGAMission.OnBegin(关卡2)", TalkingDataGA.Calls.Last());
        // Loading must appear within 1 second. One Step later the bar has barely started, and by
        // the time LevelScene is active it reads full.
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Loading", 1));
        EngineHost.Step();
        Image bar = Get<Image>("Root/m_Slider");
        Assert.True(bar.fillAmount < 0.1f);
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "LevelScene", 10));
        Assert.Equal(1f, bar.fillAmount);
        // Two more frames let the level HUD fill in its level number.
        EngineHost.Step(2);
        Assert.Equal("2", Game.Text(Game.Hud + "CurLevel/LevelNum"));
    }

    [Fact]
    public void Levels50And80BelowTheirStarsOpenTheMatchingPromptInstead()
    {
        string account = Unique("stars");
        // Levels 1 to 49 get 2 stars and 50 to 80 get 1, so 49*2 + 31 = 129. That is below both
        // prompt figures checked below, 130 and 190.
        Cleared(account, 10, Enumerable.Range(0, 80).Select(i => i < 49 ? 2 : 1).ToArray()); // 129 stars
        Login(account);
        Assert.Equal(0.001f, Get<Scrollbar>("Canvas/WidgetLevelMenuPanel/Scrollbar").value);

        Click(Levels + "49/Level/BgLast");
        Assert.True(Game.Active(Prompt + "DiamondNum"));
        Assert.Equal("PromptImage/Num130", Game.Sprite(Prompt + "DiamondNum"));
        Click(Prompt + "CloseBtn");
        Assert.False(Game.Active(Prompt + "DiamondNum"));

        Click(Levels + "79/Level/BgLast");
        Assert.Equal("PromptImage/Num190", Game.Sprite(Prompt + "DiamondNum"));
        // Neither click starts a level load; only the prompt opens.
        Assert.Equal("MainScene", EngineHost.ActiveScene);
    }

    [Fact]
    public void TopBarShowsTheLoginsGoldAndStarsAndReturnsToTheLoginScene()
    {
        string account = Unique("bar");
        // Two levels with 3 and 2 stars give 5/288. The one share award gives the 60 gold, the
        // same amount a share earns in the share test.
        Cleared(account, 10, 3, 2);
        Ask(account, "m=share&a=award");
        Login(account);

        Assert.Equal("60", Game.Text(Game.TopBar + "GoldNumTxt"));
        Assert.Equal("5/288", Game.Text(Game.TopBar + "StarNumTxt"));
        Click(Game.TopBar + "ReturnLoginButton/ReturnButton");
        Assert.Equal("LoginScene", EngineHost.ActiveScene);
    }

    [Fact]
    public void RankingAsksTheServerThenShowsOwnRowAndEntriesAndReopeningRefreshes()
    {
        string first = Unique("rank"), second = Unique("rank");
        // A score of 900000000 puts this account first in the list.
        Cleared(first, 900000000, 3);
        // Signs in as the SDK account, not as first, so first appears only as a list row.
        Login();
        const string button = Game.TopBar + "RankingListButton/RankingListBtn";

        Application.internetReachability = NetworkReachability.NotReachable;
        Click(button);
        // Offline, the click opens no ranking panel at all.
        Assert.Null(EngineHost.Find(Ranking.TrimEnd('/')));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        Assert.True(EngineHost.Click(button));
        // A second click in the same frame is refused while the first request is out.
        Assert.False(EngineHost.Click(button));
        EngineHost.RunSeconds(0.3f);
        // In the own row, cell 0 holds the rank text and cell 1 the signed-in name.
        Assert.Equal("9999", Game.Text(Ranking + "UserRankingInfo/0"));
        Assert.Equal(YiJie.YiJieSdk.Account, Game.Text(Ranking + "UserRankingInfo/1"));
        Assert.Equal(first, RankedNames()[0]);
        // The rows container is 70 units high per row, so 10 rows make 700.
        Assert.Equal(RankedNames().Length * 70f, Get<RectTransform>(Rows.TrimEnd('/')).sizeDelta.y);

        Click(Ranking + "ReturnMainButton/ReturnButton");
        // A higher score saved after the panel closed comes first on reopening, so each opening
        // asks the server again.
        Cleared(second, 950000000, 3);
        Click(button);
        string[] names = RankedNames();
        Assert.Equal(new[] { second, first }, names.Take(2));
        Assert.Equal(UserManager.GetInstance().GetRankingCount(), names.Length);
        Assert.Equal(names.Length * 70f, Get<RectTransform>(Rows.TrimEnd('/')).sizeDelta.y);
    }

    [Fact]
    public void SoundSettingsChangeTheVolumesAndComeBackAfterARestart()
    {
        // The same temporary data folder is used for both logins, so anything shown after the
        // second login was read back from disk.
        string data = Directory.CreateTempSubdirectory("ralterix").FullName;
        Login(null, data);
        AudioSource music = GameObject.Find("GlobalManager").GetComponent<AudioSource>();
        Click(Game.TopBar + "SetSoundButton/SetButton");

        Assert.True(EngineHost.SetSlider(Set + "SliderVolume", 0.25f));
        // The first AudioSource on GlobalManager follows the volume slider directly.
        Assert.Equal(0.25f, music.volume);
        Click(Set + "MuteSoundEffectButton/MuteSoundEffect");
        // Muting sound effects also moves their slider to 0.
        Assert.Equal(0f, Get<Slider>(Set + "SliderSoundEffect").value);
        Assert.True(EngineHost.Click(Set + "ClosePanelButton/CloseBtn"));
        // After the panel closes, every source still playing on GlobalManager must be at volume 0.
        AudioSource[] playing = music.GetComponents<AudioSource>().Where(s => s.isPlaying).ToArray();
        Assert.NotEmpty(playing);
        Assert.All(playing, s => Assert.Equal(0f, s.volume));

        Login(null, data);
        music = GameObject.Find("GlobalManager").GetComponent<AudioSource>();
        // Both the music volume and the two slider positions survive the restart.
        Assert.Equal(0.25f, music.volume);
        Click(Game.TopBar + "SetSoundButton/SetButton");
        Assert.Equal(0.25f, Get<Slider>(Set + "SliderVolume").value);
        Assert.Equal(0f, Get<Slider>(Set + "SliderSoundEffect").value);
    }

    [Fact]
    public void TheOneRenameGoesToTheServerARefusedOneShowsItsErrorAndEmptyOrOfflineSendNothing()
    {
        Login();
        string name = Unique("Zed");
        SaveManager save = SaveManager.GetInstance();
        Click(Game.TopBar + "SetSoundButton/SetButton");
        InputField field = Get<InputField>(Set + "InputField");

        // Neither the empty entry nor the offline one sends anything: the field stays editable and
        // shows the account name again.
        Assert.True(EngineHost.TypeText(Set + "InputField", ""));
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.True(EngineHost.TypeText(Set + "InputField", name));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(field.interactable);
        Assert.Equal(YiJie.YiJieSdk.Account, field.text);

        // A name of spaces gets past the empty check and is refused with "name is empty". The
        // field stays editable and no rename flag is saved.
        Assert.True(EngineHost.TypeText(Set + "InputField", "   "));
        EngineHost.RunSeconds(0.3f);
        Assert.Equal("name is empty", Game.Text("Canvas/ErrorInfo(Clone)/1"));
        Assert.True(field.interactable);
        Assert.Null(save.GetChangeName());

        Assert.True(EngineHost.TypeText(Set + "InputField", name));
        EngineHost.RunSeconds(0.3f);
        // After one accepted rename the field locks, and the save records "Yes" along with the new
        // name.
        Assert.False(field.interactable);
        Assert.Equal("Yes", save.GetChangeName());
        Assert.Equal(name, save.GetUserName());
        Click(Set + "ClosePanelButton/CloseBtn");
        Click(Game.TopBar + "RankingListButton/RankingListBtn");
        // The own row of the ranking shows the new name.
        Assert.Equal(name, Game.Text(Ranking + "UserRankingInfo/1"));
    }

    [Fact]
    public void AGoldPackAsksForAnOrderAndTheUnpaidPaymentLeavesTheGoldAndTheButton()
    {
        Login();
        Click(Game.TopBar + "AddGoldButton/AddGoldBtn");
        // Opening the shop fires the panel animator's "Show" trigger.
        Assert.Equal("Show", Get<Animator>("Canvas/WidgetBuyGoldPanel").lastTrigger);

        Assert.True(EngineHost.Click(Shop + "BuyGoldButton_A/BuyGoldBtn_A"));
        // A second tap in the same frame is refused while the order request is out.
        Assert.False(EngineHost.Click(Shop + "BuyGoldButton_A/BuyGoldBtn_A"));
        EngineHost.RunSeconds(0.3f);
        Assert.StartsWith("TDGAVirtualCurrency.OnChargeRequest(", TalkingDataGA.Calls.Last());
        // No payment completes here, so the button is usable again and both gold counts stay 0.
        Assert.True(Get<Button>(Shop + "BuyGoldButton_A/BuyGoldBtn_A").interactable);
        Assert.Equal("0", Game.Text(Shop + "GoldNum"));
        Assert.Equal("0", Game.Text(Game.TopBar + "GoldNumTxt"));
    }

    [Fact]
    public void WithTheServerOutOfReachEachRequestGivesUpAndItsControlWorksAgain()
    {
        Game.Boot();
        // With Down set, the first Play press fails. Once it is cleared, the same button must
        // finish login within 5 seconds, shown by the star text appearing.
        Game.Server.Down = true;
        Assert.True(EngineHost.Click(Game.Play));
        EngineHost.RunSeconds(0.3f);
        Game.Server.Down = false;
        Assert.True(EngineHost.Click(Game.Play));
        Assert.True(EngineHost.RunUntil(() => Game.Text(Game.TopBar + "StarNumTxt") != null, 5));
        EngineHost.RunSeconds(0.3f);

        Game.Server.Down = true;
        const string button = Game.TopBar + "RankingListButton/RankingListBtn";
        Click(button);
        Assert.True(Get<Button>(button).interactable);
        Assert.Null(EngineHost.Find(Ranking.TrimEnd('/')));

        Click(Shop + "BuyGoldButton_A/BuyGoldBtn_A");
        Assert.True(Get<Button>(Shop + "BuyGoldButton_A/BuyGoldBtn_A").interactable);
        // refreshed starts as null, so Assert.False tells "called with false" apart from "never
        // called"; a null value fails it.
        bool? refreshed = null;
        WWWManager.GetInstance().OnAddGoldWinCallBack += r => refreshed = r;
        WWWManager.GetInstance().RequestRefreshGoldCallBack();
        EngineHost.Step(2);
        Assert.False(refreshed);

        Click(Game.TopBar + "SetSoundButton/SetButton");
        Assert.True(EngineHost.TypeText(Set + "InputField", Unique("Off")));
        EngineHost.RunSeconds(0.3f);
        Assert.True(Get<InputField>(Set + "InputField").interactable);
        // A rename that cannot reach the server puts the account name back and shows the error
        // panel.
        Assert.Equal(YiJie.YiJieSdk.Account, Get<InputField>(Set + "InputField").text);
        Assert.True(Game.Active("Canvas/ErrorInfo(Clone)/1"));
    }

    [Fact]
    public void OfflineTheShopOpensWWWErrorPanelWhoseButtonGoesBackToLogin()
    {
        Login();
        Application.internetReachability = NetworkReachability.NotReachable;
        Click(Shop + "BuyGoldButton_B/BuyGoldBtn_B");
        // Offline, a purchase opens the network error panel instead of an order request.
        Assert.True(Game.Active("Canvas/WWWErrorPanel(Clone)/Bg"));

        Click("Canvas/WWWErrorPanel(Clone)/Bg/ReturnBtn");
        Assert.Equal("LoginScene", EngineHost.ActiveScene);
    }

    [Fact]
    public void ASuccessfulShareFromTopBarOrRankingEarnsTheAwardAFailedOrCancelledOneNothing()
    {
        Login();
        try
        {
            // NextResult is static, so the finally block puts it back to Success for later tests.
            ShareSDK.NextResult = ResponseState.Success;
            // Tapped in the same frame as the ranking button: each request reads its own answer.
            Assert.True(EngineHost.Click(Game.TopBar + "RankingListButton/RankingListBtn"));
            Click(Game.TopBar + "ShareButton/Share");
            // The first successful share adds 60 gold, and the ranking share adds another 60, for
            // 120.
            Assert.Equal("60", Game.Text(Game.TopBar + "GoldNumTxt"));
            Click(Ranking + "ShareButton/ShareBtn");
            // The ranking share sends an image whose URL ends in ranking.jpg.
            Assert.EndsWith("ranking.jpg", (string)ShareSDK.Shared.Last().fields["imageUrl"]);
            Assert.Equal("120", Game.Text(Game.TopBar + "GoldNumTxt"));

            foreach (ResponseState end in new[] { ResponseState.Fail, ResponseState.Cancel })
            {
                ShareSDK.NextResult = end;
                Click(Game.TopBar + "ShareButton/Share");
            }
            // Neither the failed nor the cancelled share changes the gold.
            Assert.Equal("120", Game.Text(Game.TopBar + "GoldNumTxt"));
        }
        finally { ShareSDK.NextResult = ResponseState.Success; }
    }

    [Fact]
    public void OnAndroidTheBackKeyOpensTheQuitPanelWhoseButtonsCloseItOrEndTheGame()
    {
        Login();
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunSeconds(0.3f);
        // Off Android the back key does nothing here.
        Assert.False(Game.Active(Quit + "Bg"));

        Application.platform = RuntimePlatform.Android;
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunSeconds(0.3f);
        Assert.True(Game.Active(Quit + "Bg"));
        Click(Quit + "QuitPanel/ReturnButton");
        Assert.False(Game.Active(Quit + "Bg"));

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunSeconds(0.3f);
        // The back key only opens the panel; quitting waits for its QuitButton.
        Assert.False(EngineHost.QuitRequested);
        Assert.True(EngineHost.Click(Quit + "QuitPanel/QuitButton"));
        // The analytics end call is the last one recorded when the game quits.
        Assert.Equal("TalkingDataGA.OnEnd()", TalkingDataGA.Calls.Last());
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void DebugOverlayShowsEveryLevelInItsColourHidesAndComesBackWithItsLines()
    {
        Game.Boot();
        const string log = "LTdebugOutput/m_LogPrefeb";
        Debug.Log("one");
        Debug.LogWarning("two");
        Debug.LogError("three");
        Debug.LogException(new InvalidOperationException("four"));
        // Each level gets its own colour and tag: info lime, warning green, error red, exception
        // black with its type and message.
        foreach (string line in new[] { "lime>[INFO]one<", "green>[WARN]two<", "red>[ERRO]three<", "black>[ECPT]InvalidOperationException: four" })
            Assert.Contains("<color=" + line, Game.Text(log));

        Assert.True(EngineHost.Click("LTdebugOutput/m_CloseButton"));
        // Closing empties the shown text and hides the scroll button.
        Assert.Null(Game.Text(log));
        Assert.False(Game.Active("LTdebugOutput/m_ScrollButton"));
        Debug.Log("five");
        // Lines logged while closed are kept and come back along with the earlier ones.
        Assert.Contains("[INFO]one", Game.Text(log));
        Assert.Contains("[INFO]five", Game.Text(log));

        Assert.True(EngineHost.Click("LTdebugOutput/m_ScrollButton"));
        // The scroll button toggles raycastTarget on the log background and swaps its label
        // between two texts.
        Assert.False(Get<Image>("LTdebugOutput/m_LogBackground").raycastTarget);
        Assert.Equal("启用滑动", Game.Text("LTdebugOutput/m_ScrollButtonText"));
        Assert.True(EngineHost.Click("LTdebugOutput/m_ScrollButton"));
        Assert.True(Get<Image>("LTdebugOutput/m_LogBackground").raycastTarget);
        Assert.Equal("屏蔽滑动", Game.Text("LTdebugOutput/m_ScrollButtonText"));
    }
}
