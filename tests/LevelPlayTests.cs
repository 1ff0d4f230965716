/*
 * Plays levels 1, 2 and 3 with the joystick and checks the grid, the hero's cell and position, the
 * HUD and the timer after each move. Cell reads LevelManager.m_Maps, the grid of placed objects.
 * AssertHeroAt compares the hero's m_X and m_Y with a row and column, and his position with that
 * cell's world point in v3. Moves go through Game.Tap and Game.Step, each a short joystick push
 * run out over a fixed time.
 */
using System;
using System.Linq;
using RalteRix.Managers;
using RalteRix.State;
using UnityEngine;
using Xunit;

/// <summary>Playing a level with the joystick: its start, moving and digging, diamonds, falling pieces, the timer.</summary>
public class LevelPlayTests
{
    const string Count = Game.Hud + "DiamondShow/DiamondCountText", Timer = Game.Hud + "TimerShow/TimerText";

    static GameObject Cell(int row, int col) { return LevelManager.GetInstance().m_Maps[row, col]; }

    static void AssertHeroAt(int row, int col)
    {
        // m_X is the row and m_Y the column. Both the cell and the exact world position must
        // match, so a hero still between cells fails.
        Assert.Equal((row, col), (Game.Hero.m_X, Game.Hero.m_Y));
        Assert.Equal(LevelManager.GetInstance().v3[row, col], Game.Hero.transform.position);
    }

    [Fact]
    public void ALevelStartsWithItsManagersAndTheHeroMovesOnlyOnceTheCameraHasGlidedToHim()
    {
        Game.Login();
        Assert.True(EngineHost.Click(Game.Level1 + "BgLast"));
        Assert.True(EngineHost.RunUntil(() => Game.Hero != null, 10));
        // Every per-level manager is a component of the single LocalManager object.
        GameObject root = EngineHost.Find("LocalManager");
        foreach (Type t in new[] { typeof(LevelManager), typeof(HeroManager), typeof(TimerManager), typeof(PoolManager),
            typeof(PropManager), typeof(EnemyManager), typeof(BuffManager), typeof(EffectManager) })
            Assert.NotNull(root.GetComponent(t));
        string time = Game.Text(Timer);
        Transform cam = Camera.main.transform, hero = Game.Hero.transform;

        // Pushed while the camera still glides from the middle of the map: the hero waits for it, then walks and is followed.
        EngineHost.Joystick(1, 0);
        EngineHost.Step(5);
        // After only five frames the hero is still on his start cell (3, 3), while the camera is
        // not yet at his height.
        AssertHeroAt(3, 3);
        Assert.NotEqual(hero.position.y, cam.position.y);
        Assert.True(EngineHost.RunUntil(() => Game.Hero.m_Y == 4, 2));
        EngineHost.RunSeconds(1);
        EngineHost.ReleaseJoystick();

        // After a second of walking, the camera is centred on the hero to three decimal places in
        // both x and y.
        Assert.Equal(hero.position.x, cam.position.x, 3);
        Assert.Equal(hero.position.y, cam.position.y, 3);
        Assert.NotEqual(time, Game.Text(Timer));
    }

    [Fact]
    public void TheHeroDigsSoilCellByCellIsBlockedByMarbleAndStonesAndReverseSwapsTheDirections()
    {
        Game.EnterLevel(3);
        GameObject soil = Cell(4, 1);
        Vector3 at = soil.transform.position;
        // A 0.1 s push down starts the dig, and a pooled bubble effect appears at the soil's
        // position before the hero arrives there.
        Game.Step(0, -1, 0.1f);
        GameObject pool = EngineHost.Find("LocalManager/BubbleEffectPool");
        Assert.Contains(Enumerable.Range(0, pool.transform.childCount).Select(pool.transform.GetChild),
            t => t.gameObject.activeSelf && t.position == at);
        EngineHost.RunSeconds(0.3f);
        AssertHeroAt(4, 1);
        // Unity's overloaded equality makes the dug soil compare equal to null once it is
        // destroyed.
        Assert.True(soil == null);

        Game.Tap(-1, 0);
        // The push left from (4, 1) is refused, so the hero does not move.
        AssertHeroAt(4, 1);
        Game.Tap(0, -1, 6);
        Game.Tap(1, 0, 2);
        Game.Tap(0, -1);
        // Six down taps reach (10, 1) and two right taps reach (10, 3); the last push down leaves
        // him there.
        AssertHeroAt(10, 3);
        Game.Tap(-1, 0, 2);
        Game.Tap(0, -1, 2);
        Game.Tap(1, 0, 2);
        Game.Tap(0, 1);
        // Left 2, down 2 and right 2 lead to (12, 3), and the final push up does not move him.
        AssertHeroAt(12, 3);

        Game.Tap(1, 0);
        Game.Tap(0, -1, 7);
        Game.Tap(-1, 0);
        // Right 1, down 7 and left 1 take the hero from (12, 3) to (19, 3).
        AssertHeroAt(19, 3);
        Game.Tap(0, 1);
        Game.Tap(-1, 0);
        // An up push and then a left push end at (20, 4), one row down and one column right, which
        // is the reverse of what was pushed.
        AssertHeroAt(20, 4);
    }

    [Fact]
    public void AnEatenDiamondFliesToTheHudWhichCountsItAndTheWinCountOpensThePortal()
    {
        Game.EnterLevel(1);
        Collider2D portal = EngineHost.Find("LocalManager/Portal(Clone)").GetComponent<Collider2D>();

        Game.Tap(1, 0, 3);
        // Three right taps from (3, 3) end on (3, 6). The eaten diamond is still flying, so the
        // count reads 0/3 until it lands.
        AssertHeroAt(3, 6);
        Assert.Equal("0/3", Game.Text(Count));
        Assert.Contains(GameObject.FindGameObjectsWithTag("AddDiamond"), d => d.activeInHierarchy);
        Assert.True(EngineHost.RunUntil(() => Game.Text(Count) == "1/3", 1.5f));
        // The portal's collider stays disabled until the count reaches the win count of 3.
        Assert.False(portal.enabled);

        Game.Tap(1, 0, 2);
        Assert.True(EngineHost.RunUntil(() => Game.Text(Count) == "3/3", 1.5f));
        Assert.True(portal.enabled);
    }

    [Fact]
    public void StonesAndDiamondsFallAndRollTheHeroPushesAStoneAFallingStoneCrushesHimAndAMagicStoneTurnsAStoneIntoADiamond()
    {
        Game.EnterLevel(3);
        // Unsupported at the start: a stone falls two cells, one rolls off the stone below it and falls, a diamond falls.
        Assert.Null(Cell(9, 12));
        Assert.Equal("Stone", Cell(11, 12).tag);
        Assert.Null(Cell(10, 14));
        Assert.Equal("Stone", Cell(11, 15).tag);
        Assert.Null(Cell(9, 17));
        Assert.Equal("Diamond", Cell(11, 17).tag);

        Game.Tap(0, -1, 8);
        GameObject stone = Cell(11, 3);
        Game.Tap(1, 0, 2);
        AssertHeroAt(11, 3);
        // From the start at (3, 1), eight down taps reach (11, 1). Two right taps bring the hero
        // to (11, 3) and push the stone there one cell on, onto the exact point of (11, 4).
        Assert.Same(stone, Cell(11, 4));
        Assert.Equal(LevelManager.GetInstance().v3[11, 4], stone.transform.position);

        // Under the resting stone the hero is safe; stepping down out of its way lets it fall on him.
        Game.Tap(0, -1);
        Game.Tap(1, 0);
        EngineHost.RunSeconds(1);
        AssertHeroAt(12, 4);
        Game.Step(0, -1, 0.1f);
        Assert.True(EngineHost.RunUntil(() => Game.Hero == null, 2));
        // The recorded cause is Dia here, against Timer for the time-out below.
        Assert.Equal(EHeroDiaType.Dia, HeroManager.GetInstance().m_HeroDiaType);

        Game.EnterLevel(2);
        Game.Tap(0, -1, 11);
        Game.Tap(1, 0, 10);
        AssertHeroAt(13, 10);
        Game.Tap(0, 1);
        Game.Tap(1, 0);
        Game.Tap(0, -1);
        AssertHeroAt(12, 11);
        stone = Cell(11, 11);
        Game.Tap(-1, 0);
        EngineHost.RunSeconds(1);
        // Stepping left from (12, 11) frees the stone above him. A second later (11, 11) and (12,
        // 11) are empty, and below the magic stone at (13, 11) a diamond sits at (14, 11).
        Assert.True(stone == null);
        Assert.True(Cell(12, 11) == null);
        Assert.Equal("MagicStone", Cell(13, 11).tag);
        Assert.Equal("Diamond", Cell(14, 11).tag);
    }

    [Fact]
    public void TheCountdownSoundsAtElevenSecondsAndAtZeroTheHeroDiesByTime()
    {
        Game.EnterLevel(1);
        // The frame length is restored in finally, so a failing assert does not leave 0.25 s
        // frames for later tests.
        float dt = EngineHost.DeltaTime;
        try
        {
            // Long frames run the two minutes quickly.
            EngineHost.DeltaTime = 0.25f;
            Func<bool> countdown = () => AudioManager.GetInstance().GetComponents<AudioSource>().Any(a => a.clip != null && a.clip.name == "Sounds/CountDown");
            Assert.True(EngineHost.RunUntil(() => Game.Text(Timer) == "00 : 12", 120));
            // The countdown clip is not playing at 12 seconds left, and it is playing by 11.
            Assert.False(countdown());
            Assert.True(EngineHost.RunUntil(() => Game.Text(Timer) == "00 : 11", 2));
            Assert.True(countdown());
            Assert.NotNull(Game.Hero);

            // The hero dies once the timer reaches zero, and the recorded cause is Timer.
            Assert.True(EngineHost.RunUntil(() => Game.Hero == null, 12));
            Assert.Equal("00 : 00", Game.Text(Timer));
            Assert.Equal(EHeroDiaType.Timer, HeroManager.GetInstance().m_HeroDiaType);
            EngineHost.RunSeconds(2);
        }
        finally
        {
            EngineHost.DeltaTime = dt;
        }
        // The lose panel for a time-out: no death image, the cause reported, and its return button.
        Assert.True(Game.Active("Canvas/WidgetLoseUI/LosePanel"));
        // Game.Sprite returns null when there is no override sprite, so a time-out leaves ShadeBg
        // without a cause image.
        Assert.Null(Game.Sprite("Canvas/WidgetLoseUI/LosePanel/ShadeBg"));
        // Last is used because the failure report must be the most recent analytics call.
        Assert.Equal("TDGAMission.OnFailed(关卡1, 时间到了)", TalkingDataGA.Calls.Last());
        Assert.True(EngineHost.Click("Canvas/WidgetLoseUI/LosePanel/ReturnMainButton/Return"));
        EngineHost.Step(2);
        Assert.Equal("MainScene", EngineHost.ActiveScene);
    }
}
