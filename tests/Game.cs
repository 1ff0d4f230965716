using System;
using System.IO;
using GameServer;
using RalteRix.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using YiJie;

// The engine stand-in is one world per process, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player does: the server stand-in on this machine, the engine started on the first scene,
/// a new account for every test, input through the host.
/// </summary>
static class Game
{
    public const string Play = "Canvas/WidgetLoginSceneBtnPanel/Play/PlayerGame";
    public const string TopBar = "Canvas/WidgetCommonButtonPanel/";
    public const string Hud = "Canvas/LevelCommonDataPanael/";
    public const string Level1 = "Canvas/WidgetLevelMenuPanel/ScrollView/Mask/LevelGroup/0/Level/";

    public static readonly Server Server = new Server();
    static int s_Account;

    static Game()
    {
        // WWWManager reads the gateway once, so it is set before the game's first start.
        Environment.SetEnvironmentVariable("RALTERIX_GATEWAY", Server.Start(0));
        EngineHost.WaitForRequests = true;
        EngineHost.LogOut = Environment.GetEnvironmentVariable("RALTERIX_TEST_LOG") == null ? null : Console.Out;
    }

    /// <summary>Starts on the first scene with fresh saved settings and runs until the login scene is up.</summary>
    public static void Boot(string account = null, string dataDir = null)
    {
        YiJieSdk.Account = account ?? "player" + ++s_Account + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        YiJieSdk.PayAnswer = false;
        Server.Down = false;
        EngineHost.Start(null, dataDir ?? Directory.CreateTempSubdirectory("ralterix").FullName);
        Assert.True(EngineHost.RunUntil(() => EngineHost.Find(Play) != null, 5));
        EngineHost.Step(2);
    }

    /// <summary>Boots, clicks Play and runs until the main scene shows the top bar.</summary>
    public static void Login(string account = null, string dataDir = null)
    {
        Boot(account, dataDir);
        Assert.True(EngineHost.Click(Play));
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "MainScene" && Text(TopBar + "StarNumTxt") != null, 10));
    }

    /// <summary>Logs in, clicks the level's button in the menu and runs until the hero takes input.</summary>
    public static void EnterLevel(int level = 1)
    {
        Login();
        for (int i = 2; i <= level; i++)
            UserManager.GetInstance().SetLevelInfoData(i.ToString(), 0);
        if (level == 1)
            Assert.True(EngineHost.Click(Level1 + "BgLast"));
        else
        {
            UserManager.GetInstance().SetOnClickLevl(level);
            SceneManager.LoadScene("Loading");
        }
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "LevelScene" && Hero != null, 10));
        EngineHost.RunSeconds(1.5f);
    }

    public static RalteRix.Players.PlayerControl Hero
    {
        get { HeroManager h = HeroManager.GetInstance(); return h == null ? null : h.m_PlayerControl; }
    }

    /// <summary>The text of the active Text at that path, or null.</summary>
    public static string Text(string path)
    {
        GameObject g = EngineHost.Find(path);
        Text t = g == null || !g.activeInHierarchy ? null : g.GetComponent<Text>();
        return t == null ? null : t.text;
    }

    public static bool Active(string path)
    {
        GameObject g = EngineHost.Find(path);
        return g != null && g.activeInHierarchy;
    }

    /// <summary>The name of the sprite the Image at that path shows, or null.</summary>
    public static string Sprite(string path)
    {
        Sprite s = EngineHost.Find(path).GetComponent<Image>().overrideSprite;
        return s == null ? null : s.name;
    }

    /// <summary>That many joystick steps in one direction.</summary>
    public static void Tap(float x, float y, int times = 1)
    {
        for (int i = 0; i < times; i++) Step(x, y);
    }

    /// <summary>One step of the joystick: pushed for a frame, released, and the step run out.</summary>
    public static void Step(float x, float y, float seconds = 0.4f)
    {
        EngineHost.Joystick(x, y);
        EngineHost.Step(2);
        EngineHost.ReleaseJoystick();
        EngineHost.RunSeconds(seconds);
    }
}
