using RalteRix.Enemys;
using RalteRix.Managers;
using RalteRix.SceneElements;
using RalteRix.State;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Bats, props, buffs, the spider web and guide cards, played on the shipped maps 2 and 3 (see notes/maps.md).</summary>
public class LevelPiecesTests
{
    const string Key = "Canvas/FunctionKey", Joystick = "Canvas/Joystick/m_ETCJoystick";

    /// <summary>Holds the function key, pushes the joystick that way, lets both go.</summary>
    static void Use(float x, float y)
    {
        Assert.True(EngineHost.PointerDown(Key));
        EngineHost.Joystick(x, y);
        EngineHost.Step(2);
        EngineHost.ReleaseJoystick();
        EngineHost.PointerUp(Key);
    }

    static string Cell(int row, int col)
    {
        GameObject g = LevelManager.GetInstance().m_Maps[row, col];
        return g == null ? null : g.tag;
    }

    /// <summary>Whether the hero carries the buff's effect, shown.</summary>
    static bool Effect(string name)
    {
        Transform hero = Game.Hero.transform;
        for (int i = 0; i < hero.childCount; i++)
            if (hero.GetChild(i).name == name + "(Clone)" && hero.GetChild(i).gameObject.activeSelf) return true;
        return false;
    }

    [Fact]
    public void RageKillsABatShieldKeepsItOffAndWithoutEitherItKillsTheHero()
    {
        Game.EnterLevel(3);
        Game.Tap(1, 0, 3); // Rage at (3,3), then the soil between the hero and the DiamondBat's corridor
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<DiamondBat>() == null, 5));
        Assert.True(Game.Hero != null);
        Assert.Equal(1, EnemyManager.GetInstance().GetCurEnemyCount());

        Game.Tap(-1, 0, 3);
        Game.Tap(0, -1, 10); // the Shield at (13,1)
        Game.Tap(0, 1, 6);
        Game.Tap(1, 0, 3); // (7,4), beside the VampireBat's corridor
        EngineHost.RunSeconds(3);
        Assert.True(Game.Hero != null);
        Assert.False(Game.Active("Canvas/WidgetLoseUI/LosePanel"));

        Assert.True(EngineHost.RunUntil(() => Game.Active("Canvas/WidgetLoseUI/LosePanel"), 12));
        Assert.True(Game.Hero == null);
    }

    [Fact]
    public void PropsArePickedUpShownOnTheKeyUsedOnceAndGiveBackTheTongue()
    {
        Game.EnterLevel(2);
        PropManager props = PropManager.GetInstance();
        string icon = EngineHost.PathOf(EngineHost.Find(Key).transform.GetChild(0).gameObject);
        Use(1, 0); // the tongue eats the soil at (2,2)
        EngineHost.RunSeconds(0.5f);
        Assert.Null(Cell(2, 2));

        Game.Tap(1, 0, 2); // the Fireball at (2,3)
        Assert.Equal(EPropType.Fireball, props.CurProp);
        Assert.Equal("Icons/Fireball", Game.Sprite(icon));
        Use(0, -1);
        EngineHost.RunSeconds(2);
        Assert.Null(Cell(3, 3));
        Assert.Null(Cell(7, 3));
        Assert.Equal(EPropType.BasicSkill, props.CurProp);
        Assert.Equal("Icons/Tongue", Game.Sprite(icon));

        Game.Tap(1, 0, 2); // the MagicBall at (2,5): the stone below becomes a diamond
        Use(0, -1);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("Diamond", Cell(3, 5));

        Game.Tap(1, 0, 2); // the Bomb at (2,7): the stone below is blown up
        Use(0, -1);
        EngineHost.RunSeconds(0.5f);
        Assert.Null(Cell(3, 7));

        Game.Tap(1, 0, 2); // the Bullet at (2,9): down the air shaft, back up into the hero
        Use(0, -1);
        Assert.Equal(EPropType.BasicSkill, props.CurProp);
        Assert.True(EngineHost.RunUntil(() => props.CurProp == EPropType.Bullet, 4));
    }

    [Fact]
    public void BuffsShowOnTheHeroOneAtATimeAndEndAfterTenSeconds()
    {
        Game.EnterLevel(2);
        HeroManager hero = HeroManager.GetInstance();
        Game.Tap(1, 0, 10); // the Shield at (2,11)
        Assert.True(hero.GetIsOpenShield());
        Assert.True(Effect("BuffShield"));
        EngineHost.RunSeconds(10);
        Assert.False(hero.GetIsOpenShield());
        Assert.False(Effect("BuffShield"));

        Game.Tap(1, 0, 2); // AddSpeed at (2,13)
        Assert.Equal(5f, Game.Hero.m_Speed);
        Assert.True(Effect("BuffAddSpeed"));
        Game.Tap(1, 0, 2); // SlowSpeed at (2,15) takes its place
        Assert.Equal(1f, Game.Hero.m_Speed);
        Assert.False(Effect("BuffAddSpeed"));
        Assert.True(Effect("BuffSlowSpeed"));
        EngineHost.RunSeconds(10);
        Assert.Equal(3f, Game.Hero.m_Speed);
        Assert.False(Effect("BuffSlowSpeed"));

        Game.EnterLevel(96); // the last level, laid out as level 3
        Game.Tap(0, -1, 15); // past the Shield at (13,1), which runs out
        Game.Tap(1, 0, 4);
        EngineHost.RunSeconds(10);
        Game.Tap(0, -1); // the random buff at (19,5)
        string buff = BuffManager.GetInstance().CurBuff;
        Assert.Contains(buff, new[] { "AddSpeed", "SlowSpeed", "Shield", "Rage", "Reverse" });
        Assert.True(Effect("Buff" + buff));
    }

    [Fact]
    public void AGuideCardPausesThePlayAndIsKeptTheWebHoldsTheHero()
    {
        Game.EnterLevel(2);
        Animator web = Object.FindObjectOfType<SpiderWeb>().transform.GetChild(0).GetComponent<Animator>();
        Game.Tap(0, -1, 8);
        Game.Tap(1, 0, 15);
        Assert.Equal("Close", web.lastTrigger);
        Game.Tap(0, -1, 2); // onto the guide card at (12,16)
        const string Card = "Canvas/WidgetGuideCardPanel/", Timer = Game.Hud + "TimerShow/TimerText";
        Assert.Equal("GuideCardImage/Guide2_1", Game.Sprite(Card + "Card"));
        Assert.Equal(1, SaveManager.GetInstance().GetGuideCardId()); // "2_1"
        Assert.False(Game.Active(Joystick));
        string time = Game.Text(Timer);
        EngineHost.RunSeconds(2);
        Assert.Equal(time, Game.Text(Timer));
        Assert.True(EngineHost.PointerClick(Card + "Bg"));
        Assert.True(Game.Active(Joystick));

        Game.Step(-1, 0);
        Assert.Null(Cell(12, 16));
        Game.Step(-1, 0, 0.3f); // into the web at (12,14)
        Assert.Equal("Show", web.lastTrigger);
        Game.Step(-1, 0, 0.5f);
        Assert.Equal(14, Game.Hero.m_Y);
        EngineHost.RunSeconds(0.5f);
        Game.Step(-1, 0);
        Assert.Equal(13, Game.Hero.m_Y);
        Assert.NotEqual(time, Game.Text(Timer));

        const string Album = "Canvas/HaveBeenCollectedGuideCardPanel/";
        Assert.True(EngineHost.Click(Game.Hud + "GuideCardPanelBtn/GuideCards"));
        Assert.Equal("2/2", Game.Text(Album + "Paging"));
        Assert.Equal("GuideCardImage/Guide2_1", Game.Sprite(Album + "GuideCard"));
        Assert.True(EngineHost.Click(Album + "LeftButton"));
        Assert.Equal("1/2", Game.Text(Album + "Paging"));
        Assert.Equal("GuideCardImage/Guide1_1", Game.Sprite(Album + "GuideCard"));
    }
}
