using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : Fresh
{
    private static GameController Controller => GameController.Instance;

    private static Transform Tile(int row, int col) => Controller.board.transform.GetChild(row * 8 + col);

    /// <summary>
    /// Level 1 of world 1: an elbow, a straight and an elbow in row 1 lead to the drain at row 2,
    /// column 2 once the last elbow is turned twice; 2 taps, so 4 moves.
    /// </summary>
    private static void StartLevel1()
    {
        Game.Open(0);
        Game.Act("world 1");
        Game.Act("level 1");
    }

    [Fact]
    public void ClickingAPlayableLevelLoadsItsBoard()
    {
        StartLevel1();

        Assert.Equal(1, PlayerPrefs.GetInt("CurrentWorld"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.True(PlayerPrefs.HasKey("State"));
        Assert.Equal(96, Controller.board.transform.childCount);
        Assert.Equal("Type2", Tile(1, 0).GetComponent<Image>().sprite.name);
        Assert.Equal("Type3", Tile(2, 2).GetComponent<Image>().sprite.name);
        Assert.Null(Tile(0, 0).GetComponent<Image>().sprite);
        Assert.Equal(4, Controller.move);
    }

    [Fact]
    public void ATapTurnsTheTileOverTheFramesAndPipesSpendAMove()
    {
        StartLevel1();

        Tile(1, 1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(15, Tile(1, 1).eulerAngles.z);
        // A second tap while it turns does nothing.
        Game.Act("tap 1 1");
        Assert.Equal(90, Tile(1, 1).eulerAngles.z);
        Assert.Equal(3, Controller.move);

        Game.Act("tap 5 5");
        Assert.Equal(90, Tile(5, 5).eulerAngles.z);
        Assert.Equal(3, Controller.move);
    }

    [Fact]
    public void TheSolutionsTapsWinAndSaveTheLevelAsCleared()
    {
        StartLevel1();

        // One turn points the elbow up, out of the board.
        Game.Act("tap 1 2");
        Assert.False(Controller.isWin);
        Game.Act("tap 1 2");
        Assert.True(Controller.isWin);
        Assert.False(Controller.isGameOver);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelPass1-1"));
    }

    [Fact]
    public void SpendingEveryMoveUnjoinedEndsTheGameAndThenTapsChangeNothing()
    {
        StartLevel1();

        for (int i = 0; i < 3; i++)
            Game.Act("tap 1 1");
        Assert.False(Controller.isGameOver);
        Game.Act("tap 1 1");
        Assert.True(Controller.isGameOver);

        Game.Act("tap 1 2");
        Assert.Equal(0, Tile(1, 2).eulerAngles.z);
        Assert.Equal(0, Controller.move);
    }
}
