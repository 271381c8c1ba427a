using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class game controller, the game scene's script
/// </summary>
public class GameController : MonoBehaviour
{
    private static GameController instance;

    public bool isWin;
    public bool isGameOver;

    //Moves left
    public int move;

    //Direction in which the water flows as it enters a cell: 0 right, 90 up, 180 left, 270 down
    public int beta;

    public GameObject tilePrefab;
    public GameObject board;

    //Sprite of each map value
    public Sprite[] sprites;

    //Array map
    private int[,] maps;

    public static GameController Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        //Init
        instance = this;
    }

    /// <summary>
    /// Start this instance: one tile a cell, row by row, under the board.
    /// </summary>
    void Start()
    {
        maps = LoadTextFile.Instance.LoadLevelText();

        for (int row = 0; row < 12; row++)
        {
            for (int col = 0; col < 8; col++)
            {
                GameObject tile = Instantiate(tilePrefab) as GameObject;
                tile.transform.SetParent(board.transform);

                if (maps[row, col] != 0)
                    tile.GetComponent<Image>().sprite = sprites[maps[row, col]];

                TouchManager touch = tile.GetComponent<TouchManager>();
                tile.GetComponent<Button>().onClick.AddListener(() => touch.RotateImage());
            }
        }
    }

    /// <summary>
    /// Spends one move.
    /// </summary>
    public void Move()
    {
        move--;
    }

    /// <summary>
    /// Follows the water from the cell at row, col, which it enters flowing in direction beta.
    /// </summary>
    public void CheckWin(int row, int col)
    {
        while (row >= 1 && row <= 11 && col >= 0 && col <= 7)
        {
            int z = (int)board.transform.GetChild(row * 8 + col).eulerAngles.z;

            //The side the water comes in by, in the tile's unturned frame
            int side = (beta + 180 - z + 360) % 360;

            //The drain opens on every side
            if (maps[row, col] == 3)
            {
                isWin = true;
                PlayerPrefs.SetInt("LevelPass" + PlayerPrefs.GetInt("CurrentWorld") + "-" + PlayerPrefs.GetInt("CurrentLevel"), 1);
                return;
            }

            //Straight opens 0 and 180, elbow 0 and 90; the water leaves by the other opening
            int other;
            if (maps[row, col] == 1 && (side == 0 || side == 180))
                other = 180 - side;
            else if (maps[row, col] == 2 && (side == 0 || side == 90))
                other = 90 - side;
            else
                break;

            beta = (other + z) % 360;

            if (beta == 0)
                col++;
            else if (beta == 90)
                row--;
            else if (beta == 180)
                col--;
            else
                row++;
        }

        //The pipes are not joined
        if (move <= 0)
            isGameOver = true;
    }
}
