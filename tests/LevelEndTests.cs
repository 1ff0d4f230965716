using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using RalteRix.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests
{
    /// <summary>
    /// UI paths under the canvas for EngineHost.Find and Click; Results and Pause end in a slash so
    /// a child's name can be appended.
    /// </summary>
    const string Results = "Canvas/WidgetSettlementUI/";
    const string Lose = "Canvas/WidgetLoseUI/LosePanel";
    const string Pause = "Canvas/WidgetSoundSetLevelPanel(Clone)/SetPanel/ButtonGroup/";
    const string Buy = "Canvas/WidgetBuyPropTipsPanel/BgPanel";
    const string Joystick = "Canvas/Joystick/m_ETCJoystick";
    const string Error = "Canvas/WWWErrorPanel/Bg";

    /// <summary>Level 1: walks right through the three diamonds onto the portal, until the results end.</summary>
    static void WinLevel1()
    {
        // Holding right for 2.5 s carries the hero along level 1's row. The wait then accepts
        // either the results panel's return button or the network error panel, so the failure
        // tests can reuse this walk.
        EngineHost.Joystick(1, 0);
        EngineHost.RunSeconds(2.5f);
        EngineHost.ReleaseJoystick();
        Assert.True(EngineHost.RunUntil(() => Game.Active(Results + "ReturnMainButton/ReturnBtn") || Game.Active(Error), 6));
    }

    /// <summary>Clicks the button and runs until a new hero of a level scene takes input.</summary>
    static void Reenter(string button)
    {
        // The current hero is kept so the wait ends only on a rebuilt level with a new
        // PlayerControl, not on the hero still showing.
        var old = Game.Hero;
        Assert.True(EngineHost.Click(button));
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "LevelScene" && Game.Hero != null && Game.Hero != old, 10));
        EngineHost.RunSeconds(1.5f);
    }

    static int TimeLeft()
    {
        // The timer text has the form "MM : SS"; for example, "01 : 56" splits into 1 and 56 and
        // gives 1 * 60 + 56 = 116 seconds.
        string[] t = Game.Text(Game.Hud + "TimerShow/TimerText").Split(" : ");
        return int.Parse(t[0]) * 60 + int.Parse(t[1]);
    }

    [Fact]
    public void WinningShowsTheResultsUploadsThemAndOffersReturnRetryAndNext()
    {
        Game.EnterLevel(1);
        WinLevel1();

        // 3 diamonds x 10 + 116 s left x 5, then 3 stars (diamonds and time) x 100.
        Assert.Equal(new[] { "3", "0", "0", "01:56", "910" },
            new[] { "DiamondCount", "OtherDiamondCount", "EnemyCount", "TimerCount", "TotalText" }.Select(t => Game.Text(Results + "SettlementAwardNum/" + t)));
        UserManager user = UserManager.GetInstance();
        // Three stars and a highest level of 2 show that the first win was stored and unlocked the
        // next level.
        Assert.Equal(3, user.m_CurLevelInfo.m_LevelStar);
        Assert.Equal(2, user.GetMaxLevelInfoNum());
        Assert.True(Game.Active(Results + "AnewButton/AnewBtn") && Game.Active(Results + "NextButton/NextBtn"));

        // Retry rebuilds level 1 from scratch, so the diamond count is back to 0 of 3.
        Reenter(Results + "AnewButton/AnewBtn");
        Assert.Equal("0/3", Game.Text(Game.Hud + "DiamondShow/DiamondCountText"));

        // A slower run, no better in stars: nothing is stored or uploaded, the buttons show at once.
        EngineHost.RunSeconds(2);
        // This run ends about two seconds later, so its time bonus is smaller; for example, 114 s
        // left gives 30 + 570 + 300 = 900, and the stored 910 must stay.
        WinLevel1();
        Assert.Equal(910, user.m_CurLevelInfo.m_levelIntegral);
        Assert.True(Game.Active(Results + "NextButton/NextBtn"));

        Assert.True(EngineHost.Click(Results + "ReturnMainButton/ReturnBtn"));
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "MainScene" && Game.Text(Game.TopBar + "StarNumTxt") != null, 5));
        EngineHost.Step(2);
        // The top bar now counts level 1's three stars, level 1's third star sprite is lit, and
        // the second level's button shows its number.
        Assert.Equal("3/288", Game.Text(Game.TopBar + "StarNumTxt"));
        Assert.Equal("Icons/LightStar", Game.Sprite(Game.Level1 + "Star_C"));
        Assert.Equal("2", Game.Text("Canvas/WidgetLevelMenuPanel/ScrollView/Mask/LevelGroup/1/Level/Level"));

        // Level 1 is entered again from the menu and won, and Next must load a level scene whose
        // HUD shows level 2.
        Reenter(Game.Level1 + "BgLast");
        WinLevel1();
        Reenter(Results + "NextButton/NextBtn");
        Assert.Equal("2", Game.Text(Game.Hud + "CurLevel/LevelNum"));
    }

    [Fact]
    public async Task ARefusedUploadOrNoNetworkOpensTheErrorPanelInsteadOfTheButtons()
    {
        Game.EnterLevel(1);
        // With reachability set to NotReachable the result cannot go up, so the error panel shows
        // and the Next button does not.
        Application.internetReachability = NetworkReachability.NotReachable;
        WinLevel1();
        Assert.True(Game.Active(Error));
        Assert.False(Game.Active(Results + "NextButton/NextBtn"));

        // The account signs in elsewhere, so the server refuses this session's result.
        Game.EnterLevel(1);
        WWWManager www = WWWManager.GetInstance();
        // The uid comes from this session's WWWManager, so only the sid differs from the running
        // client. The request is awaited before the win, so the server already knows of it when
        // the result arrives.
        await new HttpClient().GetStringAsync(Environment.GetEnvironmentVariable("RALTERIX_GATEWAY") + "/gateway.php?m=main&sid=other&uid=" + www.m_Uid);
        WinLevel1();
        Assert.True(Game.Active(Error));
        Assert.False(Game.Active(Results + "NextButton/NextBtn"));
        // The error panel's return button leads back to the login scene within two frames.
        Assert.True(EngineHost.Click(Error + "/ReturnBtn"));
        EngineHost.Step(2);
        Assert.Equal("LoginScene", EngineHost.ActiveScene);

        // The server can't be reached when the result goes up.
        Game.EnterLevel(1);
        // Down is set only after entering, so login and loading still reached the server. Boot
        // sets Down back to false for every later start.
        Game.Server.Down = true;
        WinLevel1();
        Assert.True(Game.Active(Error));
    }

    [Fact]
    public void DeathShowsTheLosePanelWithItsCauseAndItsButtonsWork()
    {
        // Map 3: Rage is picked up and runs out, then the diamond bat reaches the hero.
        Game.EnterLevel(3);
        // The baseline analytics count and music volume are taken before the death, so later
        // checks see only what the death changed.
        int calls = TalkingDataGA.Calls.Count;
        AudioSource music = GameObject.Find("GlobalManager").GetComponent<AudioSource>();
        float volume = music.volume;
        Game.Step(1, 0);
        Game.Step(1, 0);
        EngineHost.RunSeconds(11);
        Game.Step(1, 0);
        Assert.True(EngineHost.RunUntil(() => Game.Hero == null, 6));
        // The death halves the music volume, for example from 1 to 0.5. The check at the end shows
        // it returns to the full value, not to a quarter, despite the extra halving call below.
        Assert.Equal(volume / 2, music.volume);
        AudioManager.GetInstance().SetBgSoundVolumeHalve(); // a second halving while the first holds
        EngineHost.RunSeconds(1);
        // The lose panel appears between one and two seconds after the death, not at once.
        Assert.False(Game.Active(Lose));
        EngineHost.RunSeconds(1);
        Assert.True(Game.Active(Lose));
        // ShadeBg shows the cause of death; a time-out leaves it without a sprite.
        Assert.Equal("Icons/DieByTime", Game.Sprite(Lose + "/ShadeBg"));
        Assert.Contains("TDGAMission.OnFailed(关卡3, 玩家死亡)", TalkingDataGA.Calls.Skip(calls));
        int left = TimeLeft();
        // While the lose panel is up, the timer no longer counts down.
        EngineHost.RunSeconds(2);
        Assert.Equal(left, TimeLeft());
        Assert.Equal(volume, music.volume);

        Assert.True(EngineHost.Click(Lose + "/ShardButton/ShardBtn"));
        EngineHost.Step(2);
        Assert.Equal(GameServer.Server.ShareAward, UserManager.GetInstance().m_User.m_GoldNum);
        Reenter(Lose + "/ResetGameButton/AnewStartGame");
        Assert.False(Game.Active(Lose));
    }

    [Fact]
    public void PauseFreezesTheLevelSavesTheSoundAndResetsOrExits()
    {
        Game.EnterLevel(3);
        // The bat is found by its tag before the pause so its position can be compared across the
        // pause.
        GameObject bat = GameObject.FindGameObjectWithTag("Enemy2");
        Assert.True(EngineHost.Click(Game.Hud + "StopGameBtn/StopBtn"));
        EngineHost.RunSeconds(1);
        int left = TimeLeft();
        Vector3 at = bat.transform.position;
        // A two-second push while paused must move neither the timer, the bat nor the hero, who
        // stays in column 1.
        Game.Step(1, 0, 2);
        Assert.Equal(left, TimeLeft());
        Assert.Equal(at, bat.transform.position);
        Assert.Equal(1, Game.Hero.m_Y);

        // The music level and the effects mute set here are read back after a restart, which shows
        // that they survive the level reload.
        Assert.True(EngineHost.SetSlider(Pause + "SliderVolume", 0.4f));
        Assert.True(EngineHost.Click(Pause + "MuteSoundEffectButton/MuteSoundEffect"));
        Assert.True(EngineHost.Click(Pause + "ContinueButton/ContinueBtn"));
        // After Continue, one step moves the hero to column 2 and the bat moves again.
        Game.Step(1, 0, 0.3f);
        Assert.NotEqual(at, bat.transform.position);
        Assert.Equal(2, Game.Hero.m_Y);
        EngineHost.RunSeconds(1);
        Assert.True(TimeLeft() < left);

        int calls = TalkingDataGA.Calls.Count;
        Assert.True(EngineHost.Click(Game.Hud + "StopGameBtn/StopBtn"));
        EngineHost.Step(2);
        // A restart from the pause panel reports a failure and then a new begin for level 3, and
        // Exit reports one more failure. The expected list below is in that order.
        Reenter(Pause + "ResetGameButton/ResetBtn");
        Assert.Equal(1, Game.Hero.m_Y);
        Assert.True(EngineHost.Click(Game.Hud + "StopGameBtn/StopBtn"));
        EngineHost.Step(2);
        Assert.Equal(0.4f, EngineHost.Find(Pause + "SliderVolume").GetComponent<Slider>().value);
        // Muting the effects shows as a sound-effect slider value of 0.
        Assert.Equal(0f, EngineHost.Find(Pause + "SliderSoundEffect").GetComponent<Slider>().value);
        Assert.True(EngineHost.Click(Pause + "ReturnMainButton/ExitBtn"));
        EngineHost.Step(2);
        Assert.Equal("MainScene", EngineHost.ActiveScene);
        Assert.Equal(new[] { "TDGAMission.OnFailed(关卡3, 重新开始游戏声音设置界面)", "TDGAMission.OnBegin(关卡3)", "TDGAMission.OnFailed(关卡3, 声音界面返回关卡选择界面)" },
            TalkingDataGA.Calls.Skip(calls));
    }

    [Fact]
    public void BuyingTimeOrADiamondSpendsGoldThroughTheServer()
    {
        // Two shares before entering fund both purchases below, which leave the balance at exactly
        // 0.
        Game.Login();
        Assert.True(EngineHost.Click(Game.TopBar + "ShareButton/Share"));
        Assert.True(EngineHost.Click(Game.TopBar + "ShareButton/Share"));
        Reenter(Game.Level1 + "BgLast");

        // Opening the buy panel for time stops the timer and hides the joystick until a choice is
        // made.
        Assert.True(EngineHost.Click(Game.Hud + "AddTimeBtn/AddTime"));
        EngineHost.Step(2);
        int left = TimeLeft();
        EngineHost.RunSeconds(2);
        Assert.Equal(left, TimeLeft());
        Assert.False(Game.Active(Joystick));
        Assert.True(EngineHost.Click(Buy + "/OkBtn"));
        EngineHost.Step(2);
        // OK adds the time, and the range of 5 to 6 tolerates a whole-second boundary between the
        // two readings.
        Assert.InRange(TimeLeft() - left, 5, 6);
        // After the purchase, both the add-time button and the buy panel are hidden.
        Assert.False(Game.Active(Game.Hud + "AddTimeBtn/AddTime") || Game.Active(Buy));
        Assert.True(Game.Active(Joystick));

        Assert.True(EngineHost.Click(Game.Hud + "AddDiamondBtn/AddDiamond"));
        EngineHost.Step(2);
        Assert.True(EngineHost.Click(Buy + "/OkBtn"));
        EngineHost.Step(2);
        // Buying a diamond counts it toward the three needed without the hero picking one up.
        Assert.Equal("1/3", Game.Text(Game.Hud + "DiamondShow/DiamondCountText"));
        Assert.False(Game.Active(Game.Hud + "AddDiamondBtn/AddDiamond"));
        Assert.Equal(0, UserManager.GetInstance().m_User.m_GoldNum);

        // Gold shown as enough but short on the server: the refusal changes nothing, No resumes play.
        Game.EnterLevel(1);
        // EnterLevel has just booted a new account, so only the client's figure is raised to 60
        // here.
        UserManager.GetInstance().SetUserGold(60);
        Assert.True(EngineHost.Click(Game.Hud + "AddTimeBtn/AddTime"));
        EngineHost.Step(2);
        left = TimeLeft();
        Assert.True(EngineHost.Click(Buy + "/OkBtn"));
        EngineHost.RunSeconds(1);
        // The timer stays frozen while the buy panel is open, so an unchanged reading shows that
        // no time was added.
        Assert.Equal(left, TimeLeft());
        // No answer at all, the server out of reach: the same, and OK can be pressed again.
        Game.Server.Down = true;
        Assert.True(EngineHost.Click(Buy + "/OkBtn"));
        EngineHost.RunSeconds(1);
        // Down is cleared right after the attempt so later requests reach the server again.
        Game.Server.Down = false;
        Assert.Equal(left, TimeLeft());
        Assert.True(EngineHost.Find(Buy + "/OkBtn").GetComponent<Button>().interactable);
        Assert.True(Game.Active(Game.Hud + "AddTimeBtn/AddTime") && Game.Active(Buy) && EngineHost.Click(Buy + "/NoBtn"));
        EngineHost.RunSeconds(1.5f);
        // No closes the panel and the timer runs again, so after 1.5 s fewer seconds are left.
        Assert.True(TimeLeft() < left);
        Assert.False(Game.Active(Buy));
        Assert.True(Game.Active(Joystick));
    }

    [Fact]
    public void StarInfoShowsTheLevelsStarConditionsUntilTapped()
    {
        Game.EnterLevel(1);
        // The star-info panel shows level 1's values 3 and 60, and it holds play by hiding the
        // joystick until its image is tapped.
        Assert.True(EngineHost.Click(Game.Hud + "StarInfoBtn/Starbtn"));
        EngineHost.Step(1);
        Assert.Equal("3", Game.Text("Canvas/WidgetGetStarInfoPanel/Image/StarNum"));
        Assert.Equal("60", Game.Text("Canvas/WidgetGetStarInfoPanel/Image/TimerNum"));
        Assert.False(Game.Active(Joystick));
        Assert.True(EngineHost.PointerClick("Canvas/WidgetGetStarInfoPanel/Image"));
        Assert.False(Game.Active("Canvas/WidgetGetStarInfoPanel/Image"));
        Assert.True(Game.Active(Joystick));
    }

    [Fact]
    public void TheGoldTipHidesItselfAndTheOpenLevelPromptClosesOnItsButton()
    {
        Game.EnterLevel(1);
        // This click opens a text tip rather than the buy panel; the tip is the first child of the
        // cloned TextInfoPanel.
        Assert.True(EngineHost.Click(Game.Hud + "AddDiamondBtn/AddDiamond"));
        GameObject tip = EngineHost.Find("Canvas/TextInfoPanel(Clone)").transform.GetChild(0).gameObject;
        Assert.True(tip.activeSelf && !Game.Active(Buy));
        // The tip is still shown at 1.4 s and hidden by 1.6 s.
        EngineHost.RunSeconds(1.4f);
        Assert.True(tip.activeSelf);
        EngineHost.RunSeconds(0.2f);
        Assert.False(tip.activeSelf);

        // Next from level 49 with fewer than 130 stars opens the prompt and stays.
        WinLevel1();
        UserManager user = UserManager.GetInstance();
        // This loop sets one star on each of levels 3 to 49, for example 47 stars plus level 1's
        // 3, which stays below 130.
        for (int i = 3; i <= 49; i++)
            user.SetLevelInfoData(i.ToString(), 1);
        // Next then acts from level 49.
        user.SetOnClickLevl(49);
        Assert.True(EngineHost.Click(Results + "NextButton/NextBtn"));
        EngineHost.Step(2);
        // The scene stays the level scene, and the prompt opens over it instead of a new level
        // loading.
        Assert.Equal("LevelScene", EngineHost.ActiveScene);
        Assert.Equal("PromptImage/Num130", Game.Sprite("Canvas/WidgetOpenLevelPrompt/BackGround/DiamondNum"));
        Assert.True(EngineHost.Click("Canvas/WidgetOpenLevelPrompt/BackGround/CloseBtn"));
        Assert.False(Game.Active("Canvas/WidgetOpenLevelPrompt/BackGround"));
    }
}
