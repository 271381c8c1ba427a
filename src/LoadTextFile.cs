using UnityEngine;

/// <summary>
/// Class load text file
/// </summary>
public class LoadTextFile : MonoBehaviour
{
    private static LoadTextFile instance;

    //Current world
    private int pack;

    //Current level
    private int level;

    //Array map
    private int[,] maps;

    public static LoadTextFile Instance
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
    /// Start this instance.
    /// </summary>
    void Start()
    {
        pack = PlayerPrefs.GetInt("CurrentWorld");
        level = PlayerPrefs.GetInt("CurrentLevel");

        LoadLevelText();
    }

    void Update()
    {

    }

    /// <summary>
    /// Loads the level text.
    /// </summary>
    /// <returns>The level text.</returns>
    public int[,] LoadLevelText()
    {
        //Init array
        maps = new int[13, 8];

        //Get current world
        pack = PlayerPrefs.GetInt("CurrentWorld");

        //Get current level
        level = PlayerPrefs.GetInt("CurrentLevel");

        // Reads Resources/levels/pack{world}/{level}, e.g. pack2/15; a missing asset leaves
        // textfile null.
        TextAsset textfile = (TextAsset)Resources.Load("levels/pack" + pack + "/" + level);

        string[] lines = textfile.text.Split('\n');

        int lineCount = 0;

       
            
		// The 13th line holds the move count, which is doubled; a file with fewer than 13 lines
		// throws here.
		GameController.Instance.move=int.Parse(lines[12])*2;

		foreach (string s in lines)
		{
			// The last character of each line is skipped; every other character must be one digit,
			// filling up to 13 rows by 8 columns.
			for (int ix = 0; ix < s.Length-1; ix++)
			{
				maps[lineCount,ix] = int.Parse(s[ix].ToString());

			}
			lineCount++;

			if (lineCount == 13)
				break;
		}
           

        return maps;
    }
}
