/*
 * Runs the level-select screen for worlds of 100 levels each. Progress lives in PlayerPrefs keys
 * such as "Level{world}-{n}" (opened), "LevelPass{world}-{n}" (cleared), "Coin", "CurrentWorld"
 * and "WorldPass{n}". Start shrinks the layout on narrower screens, shows or hides world locks
 * from cleared counts, then creates the Level records and buttons. FillList must run after that:
 * it reads the current world and sets each button's icons, interactivity and click handler.
 * Clicking an opened level stores the choice and loads scene 1. Clicking a closed one offers a
 * coin unlock or the ads menu, and the confirm, cancel and free-coin buttons all go through
 * RotateObject.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Class level manager
/// </summary>
public class LevelManager : MonoBehaviour
{
    public GameObject worldObj;
    public GameObject poster;

    /// <summary>
    /// Filled by InitLevel with one record per level, index i for level i+1; FillList reads it in
    /// step with buttonLevelList.
    /// </summary>
    public List<Level> levelList;
    /// <summary>
    /// Must already have at least 100 slots when InitLevel runs, since it writes indices 0 to 99
    /// and does not resize the array.
    /// </summary>
    public GameObject[] buttonLevelList;

    public GameObject buttonPrefab; //Prefab button
    public GameObject parentLevel;  //Content

    public GameObject contentScroll;
    public GameObject unlockLevelMenu;
    public GameObject adsCoinMenu;

    public GameObject buttonBack;

    public GameObject buttonUnlock;
    public GameObject buttonCancel;
    public GameObject buttonAds;
    public GameObject buttonCancelAds;

    public GameObject coinMenu;
    public GameObject coinAddButton;

    //Change
    public GameObject levelSelect;
    public GameObject levelSelect1;
    public GameObject levelSelectPoster;

    public GameObject world2Lock;
    public GameObject world3Lock;
    public GameObject world4Lock;
    private RectTransform rect;
    public Text coinRequireText;
    /// <summary>
    /// Level number text saved by UnlockLevelClick and read later when the confirm button runs
    /// RotateObject with type 1.
    /// </summary>
    private string levelUnlock;

    //
    public int world = 1; 

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        //CHANGE LAYOUT
        if ((float)Screen.width / Screen.height <= 1.4f)
        {
        //Level scale down
            worldObj.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);
            //poster scale down 
            poster.transform.localScale -= new Vector3(0.15f, 0.15f, 0.15f);
            //poster position down
            poster.transform.localPosition += new Vector3(0, 55f, 0);
            //Button back
            buttonBack.transform.localPosition -= new Vector3(20f, 0, 0);
            // The width/height test of 1.4 or less catches 4:3 screens (1.33) but not 16:9 (1.78);
            // every adjustment is relative to the scene's own values.
            buttonBack.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);

            // The coin menu shrinks and moves left by 80 units, while its add button moves right
            // by 25 inside it.
            coinMenu.transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
            coinAddButton.transform.localPosition += new Vector3(25f, 0, 0);
            coinAddButton.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);
            coinMenu.transform.localPosition -= new Vector3(80f, 0, 0);

            //Level select scale down
            levelSelect.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);

            //Level select1 scale down
            levelSelect1.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);

            //Level select2 scale down
            levelSelectPoster.transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
        }

        //Check world pass
        CheckWorld();

        // Update skips its clamp while rect is null, so the clamp only starts once this assignment
        // is made.
        rect = contentScroll.GetComponent<RectTransform>();

        //Init level
        InitLevel();
    }

    /// <summary>
    /// Init the level.
    /// </summary>
    private void InitLevel()
    {
        for (int i = 1; i <= 100; i++)
        {
            Level newLevel = new Level();

            // Only level 1 starts coin-enabled here; FillList sets the flag for each later level
            // from the state of the level before it.
            if(i == 1)
            {
                newLevel.unlockByCoin = 1;
            }

            newLevel.levelText = i.ToString();
            // Cost text is 200 per world number, using world as it stands during InitLevel, e.g.
            // world 3 gives "600"; FillList rewrites the label for the current world.
            newLevel.coinLevelText = string.Empty + 200 * world;

            this.levelList.Add(newLevel);

            GameObject obj = Instantiate(buttonPrefab) as GameObject;
            obj.transform.SetParent(parentLevel.transform);
            // Scale is set after parenting because SetParent keeps the world-space scale by
            // default.
            obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            this.buttonLevelList[i - 1] = obj;
        }

        // Level 1 of worlds 1 to 4 is marked opened, and world 1 passed, on every start.
        PlayerPrefs.SetInt("Level1-1", 1);
        PlayerPrefs.SetInt("Level2-1", 1);
        PlayerPrefs.SetInt("Level3-1", 1);
        PlayerPrefs.SetInt("Level4-1", 1);
        PlayerPrefs.SetInt("WorldPass1", 1);
    }

    /// <summary>
    /// Fills the list.
    /// </summary>
    public void FillList()
    {
        // GetInt returns 0 when CurrentWorld was never stored, which gives key names with world 0
        // and a cost of 0.
        world = PlayerPrefs.GetInt("CurrentWorld");

        //Update list
        for (int i = 0; i < buttonLevelList.Length; i++)
        {
            //Get level button
            LevelButton levelButton = buttonLevelList[i].GetComponent<LevelButton>();

            //Set text
            levelButton.levelText.text = this.levelList[i].levelText;
            levelButton.coinLevelText.text = string.Empty + 200 * world;

            //If the level unlock
            if (PlayerPrefs.GetInt("Level" + world + "-" + levelList[i].levelText) == 1)
            {
                levelList[i].unlock = 1;

                //Unlock next level
                if (i < 99)
                {
                    // Forward order matters: level i decides whether level i+1 is coin-enabled
                    // before i+1 is visited. Example: Level1-1 and Level1-2 set, Level1-3 not,
                    // gives levels 1 to 3 interactable, level 3 leading to UnlockLevelClick, and
                    // level 4 onward disabled.
                    levelList[i + 1].unlockByCoin = 1;
                }

                //Disable icon lock
                levelButton.levelLock.SetActive(false);
            }
            else
            {
                //Enable icon lock
                levelButton.levelLock.SetActive(true);

                if (i < 99)
                {
                    levelList[i + 1].unlockByCoin = 0;
                }
            }

            //If the level unlock by coin
            if (levelList[i].unlockByCoin == 1)
            {
                //Enable coin button
                levelButton.levelCoin.SetActive(true);

                // Interactivity follows unlockByCoin, not unlock, so every opened level plus the
                // first closed level after an opened one can be clicked.
                levelList[i].isInteracthable = true;
            }
            else
            {
                //Enable disable coin button
                levelButton.levelCoin.SetActive(false);

                levelList[i].isInteracthable = false;
            }

            // The cleared marker depends only on the LevelPass key, independent of the lock state.
            if (PlayerPrefs.GetInt("LevelPass" + world + "-" + levelList[i].levelText) == 1)
            {
                levelButton.levelUnLock.SetActive(true);
            }
            else
            {
                levelButton.levelUnLock.SetActive(false);
            }

            //Set button
            levelButton.unLock = levelList[i].unlock;
            levelButton.GetComponent<Button>().interactable = levelList[i].isInteracthable;

            // Earlier handlers are cleared so repeated FillList calls do not stack several
            // listeners on one button.
            buttonLevelList[i].GetComponent<Button>().onClick.RemoveAllListeners();

            // A cleared level counts as opened for the click even if its Level key is missing.
            if (PlayerPrefs.GetInt("LevelPass" + world + "-" + levelList[i].levelText) == 1 || PlayerPrefs.GetInt("Level" + world + "-" + levelList[i].levelText) == 1)
            {
                // The lambda reads the world field at click time and the button's label, which
                // holds this level's number.
                buttonLevelList[i].GetComponent<Button>().onClick.AddListener(() => LevelClick(world, levelButton.levelText.text));
            }
            else
            {
                buttonLevelList[i].GetComponent<Button>().onClick.AddListener(() => UnlockLevelClick(world, levelButton.levelText.text));
            }
        }
    }

    /// <summary>
    /// Levels the click.
    /// </summary>
    /// <param name="level">Level.</param>
    private void LevelClick(int world, string level)
    {
        // LoadTextFile reads CurrentWorld and CurrentLevel to pick the level file; int.Parse holds
        // because level labels come from InitLevel as digits.
        PlayerPrefs.SetInt("CurrentWorld", world);
        PlayerPrefs.SetInt("CurrentLevel", int.Parse(level));
        PlayerPrefs.SetInt("State", 0);

        //Hide banner
        AdsManager.Instance.HideBanner();

        //Set the level scene
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Unlocks the level click.
    /// </summary>
    /// <param name="level">Level.</param>
    private void UnlockLevelClick(int world, string level)
    {
        //Check coin
        if (PlayerPrefs.GetInt("Coin") >= 200 * world)
        {
            // The cost is 200 × world. With 500 coins, world 2 (cost 400) opens this confirm
            // panel, while world 3 (cost 600) opens the ads menu instead.
            unlockLevelMenu.SetActive(true);
            coinRequireText.text = "Use " + 200 * world + " coins \nto unlock this level";
            levelUnlock = level;
        }
        else
        {
            adsCoinMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Unlocks the level.
    /// </summary>
    public void UnlockLevel()
    {
        // Type 1 in RotateObject confirms the coin unlock for levelUnlock.
        StartCoroutine(RotateObject(buttonUnlock, 1, 1));
    }

    /// <summary>
    /// Cancels the unlock level.
    /// </summary>
    public void CancelUnlockLevel()
    {
        StartCoroutine(RotateObject(buttonCancel, 1, 2));
    }

    /// <summary>
    /// Cancels the watch ads.
    /// </summary>
    public void CancelWatchAds()
    {
        StartCoroutine(RotateObject(buttonCancelAds, 1, 3));
    }

    private void Update()
    {
        if (rect != null)
        {
            // Keeps the scroll content's vertical position between 130 and 2525 every frame,
            // whatever the scroll view sets.
            rect.localPosition = new Vector3(rect.localPosition.x, Mathf.Clamp(rect.localPosition.y, 130f, 2525f), rect.localPosition.z);
        }
    }

    /// <summary>
    /// Class Level.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        public string levelText;
        public string coinLevelText;
        /// <summary>
        /// 1 once the level's Level key is set; copied to LevelButton.unLock in FillList.
        /// </summary>
        public int unlock;
        /// <summary>
        /// 1 when the level may be bought: level 1 always, any other level when the one before it
        /// is opened.
        /// </summary>
        public int unlockByCoin;
        public bool isInteracthable;
    }

    /// <summary>
    /// Rotates the object.
    /// </summary>
    /// <returns>The object.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="direction">Direction.</param>
    private IEnumerator RotateObject(GameObject obj, int direction, int type)
    {
        // All work happens before the single yield, so each action completes in the frame
        // StartCoroutine is called.
        if (type == 1)
        {
            // Coins are removed through the HomeManager found in the scene. The level key is then
            // set and the list rebuilt, so this level and the next refresh at once.
            FindObjectOfType<HomeManager>().SubCoin(200 * world);
            PlayerPrefs.SetInt("Level" + world + "-" + levelUnlock, 1);
            unlockLevelMenu.SetActive(false);
            FillList();
        }
        else if (type == 2)
        {
            unlockLevelMenu.SetActive(false);
        }
        else if (type == 3)
        {
            adsCoinMenu.SetActive(false);
        }
        else if (type == 4)
        {
            // The Ads key is set before the ad is requested.
            PlayerPrefs.SetInt("Ads", 1);

            AdsManager.Instance.ShowUnityAds();
        }
        yield return null;
    }

    /// <summary>
    /// Type 4 in RotateObject sets the Ads key and shows an ad.
    /// </summary>
    public void Freecoin()
    {
        StartCoroutine(RotateObject(buttonAds, 1, 4));
    }

    private void CheckWorld()
    {
        // Counts cleared levels out of 100 for worlds 1 to 4.
        int pass1 = 0, pass2 = 0, pass3 = 0, pass4 = 0;
        for (int i = 1; i <= 100; i++)
        {
            if (PlayerPrefs.GetInt("LevelPass1-" + i) == 1)
            {
                pass1++;
            }
            if (PlayerPrefs.GetInt("LevelPass2-" + i) == 1)
            {
                pass2++;
            }
            if (PlayerPrefs.GetInt("LevelPass3-" + i) == 1)
            {
                pass3++;
            }
            if (PlayerPrefs.GetInt("LevelPass4-" + i) == 1)
            {
                pass4++;
            }
        }

        // A world opens, its lock hidden and its "WorldPass" key set, once all 100 levels of the
        // previous world are cleared.
        if (pass1 >= 100)
        {
            world2Lock.SetActive(false);
            PlayerPrefs.SetInt("WorldPass2", 1);
        }
        else
        {
            world2Lock.SetActive(true);
            PlayerPrefs.SetInt("WorldPass2", 0);
        }

        if (pass2 >= 100)
        {
            world3Lock.SetActive(false);
            PlayerPrefs.SetInt("WorldPass3", 1);
        }
        else
        {
            world3Lock.SetActive(true);
            PlayerPrefs.SetInt("WorldPass3", 0);
        }

        if (pass3 >= 100)
        {
            PlayerPrefs.SetInt("WorldPass4", 1);
            world4Lock.SetActive(false);
        }
        else
        {
            world4Lock.SetActive(true);
            PlayerPrefs.SetInt("WorldPass4", 0);
        }
    }
}
