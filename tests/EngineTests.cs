/*
 * Checks two full starts of the game through the Game helpers. The first boots onto the login
 * scene and checks that each global manager singleton exists. The second enters level 1 and
 * compares its built grid, cell by cell, against the level's map file.
 */
using System.Linq;
using RalteRix.Levels;
using RalteRix.Managers;
using UnityEngine;
using Xunit;

public class EngineTests
{
    [Fact]
    public void TheFirstSceneAddsTheGlobalManagersAndOpensTheLoginScene()
    {
        // Boot returns only after the Play button exists and two more frames have run, so the
        // scene and the managers are in place for the asserts.
        Game.Boot();

        Assert.Equal("LoginScene", EngineHost.ActiveScene);
        Assert.NotNull(SaveManager.GetInstance());
        Assert.NotNull(ResourcePathManager.GetInstance());
        Assert.NotNull(UIResourceManager.GetInstance());
        Assert.NotNull(AudioManager.GetInstance());
        Assert.NotNull(UserManager.GetInstance());
        Assert.NotNull(WWWManager.GetInstance());
        Assert.NotNull(UIManager.GetInstance());
        Assert.NotNull(RalteRix.SDKs.TalkingDataManager.GetInstance());
        Assert.Contains("初始化WWWManager", Game.Text("LTdebugOutput/m_LogPrefeb"));
    }

    [Fact]
    public void LevelOneIsBuiltFromItsMapWithTheHeroAndTheHud()
    {
        Game.EnterLevel(1);

        Level level = LevelManager.GetInstance().m_CurLevel;
        GameObject[,] maps = LevelManager.GetInstance().m_Maps;
        // The map file is one space-separated list of codes in row-major order, so row i, column j
        // sits at index i * 20 + j; for example, row 1, column 2 is index 22.
        string[] cells = System.IO.File.ReadAllText(System.IO.Path.Combine(EngineHost.ResourcesDir, "Maps", "1.txt")).Split(' ');
        // Every code but air (0) is a piece; the portal (8) leaves the grid free for the hero to walk in.
        for (int i = 0; i < 30; i++)
            for (int j = 0; j < 20; j++)
                Assert.Equal(cells[i * 20 + j] != "0" && cells[i * 20 + j] != "8", maps[i, j] != null);
        // Exactly one grid cell may carry the Player tag, and it must be the hero's own object.
        Assert.Same(Game.Hero.gameObject, maps.Cast<GameObject>().Single(g => g != null && g.CompareTag("Player")));
        Assert.Equal("0/" + level.m_WinFunction, Game.Text(Game.Hud + "DiamondShow/DiamondCountText"));
        Assert.Equal("1", Game.Text(Game.Hud + "CurLevel/LevelNum"));
        Assert.StartsWith("01 : 5", Game.Text(Game.Hud + "TimerShow/TimerText"));
    }
}
