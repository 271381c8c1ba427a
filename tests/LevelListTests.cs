/*
 * These tests check world 2's level list: how each button shows as open, buyable, locked or
 * cleared, buying a level with coins, and the ads menu when coins fall short. Saved values are set
 * before the scene opens. Every click goes through Game.Act, so only active, interactable buttons
 * respond.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelListTests : Fresh
{
    /// <summary>
    /// The level number counts from 1, so level n is buttonLevelList[n - 1].
    /// </summary>
    private static LevelButton Level(int level) => Levels.buttonLevelList[level - 1].GetComponent<LevelButton>();

    private static bool Clickable(int level) => Level(level).GetComponent<Button>().interactable;

    private static void OpenWorld2()
    {
        // The tests expect world 2 to open once all hundred world-1 levels are marked passed.
        // SelectWorld fills the list only when WorldPass2 is 1.
        for (int i = 1; i <= 100; i++)
            PlayerPrefs.SetInt("LevelPass1-" + i, 1);
        Game.Open(0);
        Game.Act("world 2");
    }

    [Fact]
    public void AWorldShowsItsOpenBuyableLockedAndClearedLevels()
    {
        // This is set before opening, so the list is built with level 5 already cleared.
        PlayerPrefs.SetInt("LevelPass2-5", 1);
        OpenWorld2();

        Assert.False(Level(1).levelLock.activeSelf);
        Assert.True(Clickable(1));
        Assert.True(Level(2).levelLock.activeSelf && Level(2).levelCoin.activeSelf && Clickable(2));
        Assert.Equal("400", Level(2).coinLevelText.text);
        Assert.False(Level(3).levelCoin.activeSelf || Clickable(3));
        Assert.True(Level(5).levelUnLock.activeSelf);
        Assert.False(Level(4).levelUnLock.activeSelf);

        // World 3 is still locked, so the list stays as it was.
        Game.Act("world 3");
        // SelectWorld(3) returns early while WorldPass3 is not 1, so CurrentWorld and the list
        // keep their world-2 values.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentWorld"));
        Assert.Equal("400", Level(2).coinLevelText.text);
    }

    [Fact]
    public void BuyingALevelTakesItsPriceAndOpensIt()
    {
        // 500 coins cover the 400 price and leave 100 after unlocking.
        PlayerPrefs.SetInt("Coin", 500);
        OpenWorld2();

        Game.Act("level 2");
        Assert.True(Levels.unlockLevelMenu.activeSelf);
        Assert.Equal("Use 400 coins \nto unlock this level", Levels.coinRequireText.text);
        Game.Act("cancel");
        Assert.False(Levels.unlockLevelMenu.activeSelf);
        // Cancelling spends nothing.
        Assert.Equal(500, PlayerPrefs.GetInt("Coin"));

        Game.Act("level 2");
        Game.Act("unlock");
        Assert.False(Levels.unlockLevelMenu.activeSelf);
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level2-2"));
        Assert.False(Level(2).levelLock.activeSelf);
        // Buying level 2 makes level 3 the next buyable level.
        Assert.True(Level(3).levelCoin.activeSelf && Clickable(3));
    }

    [Fact]
    public void WithTooFewCoinsTheAdsMenuOpensAndFreecoinAsksForAnAd()
    {
        // 399 is one coin short of the 400 price, so the ads menu opens instead of the unlock
        // menu.
        PlayerPrefs.SetInt("Coin", 399);
        OpenWorld2();

        Game.Act("level 2");
        Assert.True(Levels.adsCoinMenu.activeSelf);
        Assert.False(Levels.unlockLevelMenu.activeSelf);
        Game.Act("ads");
        // Freecoin records the request by setting the saved Ads value to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
        Game.Act("cancelads");
        Assert.False(Levels.adsCoinMenu.activeSelf);
    }
}
