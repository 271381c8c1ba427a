/*
 * These tests check the level-select scene as it first opens: the hundred list buttons, locked
 * worlds 2 to 4 and the saved first-level values, the panel scale for each screen shape, and the
 * limits on the list's scroll position.
 */
using UnityEngine;
using Xunit;

public class LevelSelectTests : Fresh
{
    [Fact]
    public void OpeningPutsAHundredButtonsUnderTheListAndUnlocksTheFirstLevels()
    {
        Game.Open(0);

        Assert.Equal(100, Levels.parentLevel.transform.childCount);
        Assert.True(Levels.world2Lock.activeSelf && Levels.world3Lock.activeSelf && Levels.world4Lock.activeSelf);
        Game.Act("world 2");
        // World 2 is locked, so its click changes nothing and CurrentWorld keeps the default of 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentWorld"));
        foreach (string key in new[] { "Level1-1", "Level2-1", "Level3-1", "Level4-1", "WorldPass1" })
            Assert.Equal(1, PlayerPrefs.GetInt(key));
    }

    [Theory]
    [InlineData(1024, 768, 0.9f)]
    [InlineData(1280, 720, 1f)]
    public void PanelsScaleDownOnA4To3ScreenOnly(int width, int height, float scale)
    {
        Screen.width = width;
        Screen.height = height;
        Game.Open(0);

        Assert.Equal(scale, Levels.worldObj.transform.localScale.x, 3);
    }

    [Fact]
    public void TheListContentIsHeldBetween130And2525()
    {
        Game.Open(0);

        // Scrolling down by 500 would pass the lower limit, so y is held at 130. A scroll of 5000
        // likewise stops at 2525.
        Game.Act("scroll -500");
        Assert.Equal(130, Levels.contentScroll.transform.localPosition.y);
        Game.Act("scroll 5000");
        Assert.Equal(2525, Levels.contentScroll.transform.localPosition.y);
    }
}
