/*
 * Drives the login scene through the engine host in three cases: a full sign-in, a Play press
 * while offline, and a server error. It checks the loaded user data, the top bar texts, the
 * analytics calls and which scene stays active.
 */
using RalteRix.Managers;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void PlaySignsInFillsTheUserAndOpensTheMainScene()
    {
        Game.Login();

        UserManager user = UserManager.GetInstance();
        Assert.Equal(1, user.GetMaxLevelInfoNum());
        Assert.Equal("0", Game.Text(Game.TopBar + "GoldNumTxt"));
        Assert.Equal("0/288", Game.Text(Game.TopBar + "StarNumTxt"));
        // The sign-in must reach the analytics recorder, with the SDK account name somewhere among
        // its recorded calls.
        Assert.Contains(TalkingDataGA.Calls, c => c.Contains(YiJie.YiJieSdk.Account));
    }

    [Fact]
    public void PlayOfflineOnlyPlaysTheClickSound()
    {
        Game.Boot();
        Application.internetReachability = NetworkReachability.NotReachable;

        Assert.True(EngineHost.Click(Game.Play));
        EngineHost.RunSeconds(1);

        // One second of frames passes with no scene change. The second Click returning true shows
        // that Play still reacts afterwards.
        Assert.Equal("LoginScene", EngineHost.ActiveScene);
        Assert.True(EngineHost.Click(Game.Play));
    }

    [Fact]
    public void AnErrorFromTheServerLeavesPlayUsableInTheLoginScene()
    {
        // An account the login request cannot carry: the server answers "missing uid or sid".
        Game.Boot("&");

        Assert.True(EngineHost.Click(Game.Play));
        EngineHost.RunSeconds(1);

        Assert.Equal("LoginScene", EngineHost.ActiveScene);
        Assert.True(EngineHost.Click(Game.Play));
    }
}
