// The host's part, in place of Unity's player and the two scene files: builds scene 0 (level select)
// and scene 1 (the game) in code, wiring each public field as the Inspector would, then reads one
// player action a line, clicks the matching button and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// The update check's two addresses; null keeps the script's own.
    /// </summary>
    public static string probe, versionUrl;

    //The buttons of the live scene, by the action that clicks them
    private static Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    private static LevelManager levels;
    private static GameController game;

    static void Main(string[] args)
    {
        // The --screen value has the form WIDTHxHEIGHT, so 1024x768 splits into 1024 and 768. A
        // value with no x, or one that is not a number, throws here before any scene opens.
        string[] size = (Option(args, "--screen") ?? "1280x720").Split('x');
        Screen.width = int.Parse(size[0]);
        Screen.height = int.Parse(size[1]);
        // Both addresses stay null when their flag is absent, and LevelSelect then keeps the
        // popup's own values.
        probe = Option(args, "--probe");
        versionUrl = Option(args, "--version-url");

        // Open also runs one frame, so the first Show sees a built scene whose Start methods have
        // already run.
        Open(0);
        Console.Write(Show());
        string line;
        // The loop ends at end of input, when ReadLine returns null, or on the word quit. Each
        // line is trimmed first.
        while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
        {
            try
            {
                Act(line);
            }
            catch (SystemException)
            {
                // Catching SystemException covers the index, format and null-reference errors that
                // a bad action raises in Act. For example, level 0 indexes buttonLevelList at -1.
                // The screen is printed again either way.
                Console.WriteLine("No such action: " + line);
            }
            Console.Write(Show());
        }

        //Unity saves the player's values on quit
        PlayerPrefs.Save();
    }

    /// <summary>
    /// This returns the argument right after the first occurrence of name. It returns null when
    /// name is absent or is the last argument.
    /// </summary>
    private static string Option(string[] args, string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();

    /// <summary>
    /// Registers the two scenes, loads one and runs its first frame.
    /// </summary>
    public static void Open(int scene)
    {
        // Register overwrites its dictionary entry, so Open can be called again and again, as the
        // tests do.
        Host.Register(0, LevelSelect);
        Host.Register(1, GameScene);
        // LoadScene only records the index. The scene is built inside the Frame call below, which
        // first clears the previous scene's objects and coroutines.
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>
    /// Carries out one player action, then runs a second of frames.
    /// </summary>
    public static void Act(string action)
    {
        // The added space means word always has at least two entries. A bare "level" then gives an
        // empty word[1], which int.Parse rejects.
        string[] word = (action + " ").Split(' ');
        Button button = null;
        // Each action is handled as follows. "level N" takes the Nth list button, counting from 1.
        // "tap R C" takes board child R*8+C, which matches the row-by-row order of eight per row
        // that GameController.Start adds tiles in; "tap 2 3" is child 19. "scroll" moves the
        // content directly, "menu" requests scene 0, and any other text is looked up in full, such
        // as "world 2".
        if (word[0] == "level")
            button = levels.buttonLevelList[int.Parse(word[1]) - 1].GetComponent<Button>();
        else if (word[0] == "tap")
            button = game.board.transform.GetChild(int.Parse(word[1]) * 8 + int.Parse(word[2])).GetComponent<Button>();
        else if (word[0] == "scroll")
            levels.contentScroll.transform.localPosition += new Vector3(0, float.Parse(word[1]), 0);
        else if (word[0] == "menu")
            SceneManager.LoadScene(0);
        else
            buttons.TryGetValue(action, out button);

        // This models what a player can press. A disabled button does nothing, and so does one
        // with any inactive parent, such as "unlock" while its menu is hidden.
        if (button != null && button.interactable && button.gameObject.activeInHierarchy)
            button.onClick.Invoke();

        // 1 / 0.02 is 50, so 50 frames run, one second of game time. That is enough for a
        // requested scene to load and for short waits in coroutines to finish.
        for (int i = 0; i < 1 / Host.step; i++)
            Host.Frame();
    }

    /// <summary>
    /// What the screen shows now.
    /// </summary>
    public static string Show()
    {
        var s = new StringBuilder();
        // Only one scene's field is non-null after a scene is built, so levels decides which
        // screen to print.
        if (levels != null)
        {
            // The x scale of worldObj and the y position of the content are printed so that panel
            // scaling and scroll limits can be seen.
            s.AppendLine("Coins " + PlayerPrefs.GetInt("Coin") + " | world locks shown: " + (levels.world2Lock.activeSelf ? "2 " : "") + (levels.world3Lock.activeSelf ? "3 " : "") + (levels.world4Lock.activeSelf ? "4 " : "")
                + "| world panel scale " + levels.worldObj.transform.localScale.x + " | list y " + levels.contentScroll.transform.localPosition.y);
            if (levels.unlockLevelMenu.activeSelf)
                s.AppendLine("Unlock menu: " + levels.coinRequireText.text.Replace("\n", "") + " [unlock] [cancel]");
            if (levels.adsCoinMenu.activeSelf)
                s.AppendLine("Not enough coins: [ads] for free coins [cancelads]");
            UpdatePopup popup = UpdatePopup.instance;
            if (popup.panelupdate.activeSelf)
                s.AppendLine("Update panel: " + popup.title.text + " - " + popup.content.text + " [later] [skip] [update]");
            s.AppendLine("World " + levels.world + " levels (* cleared, o open, $ buyable, # locked):");
            s.AppendLine(string.Concat(levels.buttonLevelList.Select(b =>
            {
                LevelButton l = b.GetComponent<LevelButton>();
                // Each button prints one character, checked in order. A shown cleared mark gives
                // *. Otherwise no lock icon gives o, a lock on a clickable button gives $, and
                // anything else gives #.
                return l.levelUnLock.activeSelf ? '*' : !l.levelLock.activeSelf ? 'o' : b.GetComponent<Button>().interactable ? '$' : '#';
            })));
        }
        else
        {
            s.AppendLine("World " + PlayerPrefs.GetInt("CurrentWorld") + " level " + PlayerPrefs.GetInt("CurrentLevel") + " | moves left " + game.move + " | board (value.quarter-turns):");
            for (int i = 0; i < game.board.transform.childCount; i++)
            {
                Transform tile = game.board.transform.GetChild(i);
                Sprite sprite = tile.GetComponent<Image>().sprite;
                // A tile prints the sprite name after its first four characters, then its z
                // rotation in quarter turns. So Type2 turned 180 degrees prints 2.2. A tile with
                // value 0 has no sprite and prints 0, and every eighth tile ends a row.
                s.Append((sprite == null ? "0" : sprite.name.Substring(4)) + "." + (int)(tile.eulerAngles.z / 90) + (i % 8 == 7 ? "\n" : " "));
            }
            // Win is checked before game over, so a board that shows both prints WIN.
            s.AppendLine(game.isWin ? "WIN [menu]" : game.isGameOver ? "GAME OVER [menu]" : "");
        }
        return s.ToString();
    }

    /// <summary>
    /// Scene 0: the level-select screen.
    /// </summary>
    private static void LevelSelect()
    {
        buttons.Clear();
        // Clearing game and buttons first leaves Act and Show seeing only this scene's objects.
        game = null;
        GameObject canvas = Make("Canvas");
        LevelManager lm = levels = Make("LevelManager").AddComponent<LevelManager>();
        HomeManager home = Make("HomeManager").AddComponent<HomeManager>();

        lm.worldObj = Make("World", canvas);
        for (int n = 1; n <= 4; n++)
        {
            int world = n;
            // Each iteration copies n into world so that each listener captures its own number.
            // Capturing n would give every button 5, the value n has after the loop.
            Click("world " + n, lm.worldObj, () => home.SelectWorld(world));
        }
        // The locks are children of the world buttons, so they can only be made after the loop has
        // registered those buttons.
        lm.world2Lock = Make("Lock", buttons["world 2"].gameObject);
        lm.world3Lock = Make("Lock", buttons["world 3"].gameObject);
        lm.world4Lock = Make("Lock", buttons["world 4"].gameObject);
        lm.poster = Make("Poster", canvas);
        lm.buttonBack = Make("Back", canvas);
        lm.coinMenu = Make("CoinMenu", canvas);
        lm.coinAddButton = Make("CoinAdd", lm.coinMenu);
        lm.levelSelect = Make("LevelSelect", canvas);
        lm.levelSelect1 = Make("LevelSelect1", canvas);
        lm.levelSelectPoster = Make("LevelSelectPoster", canvas);

        // One object is both the scrolled content and the parent of the level buttons, and it is
        // given a RectTransform.
        lm.contentScroll = lm.parentLevel = new GameObject("Content", typeof(RectTransform));
        lm.contentScroll.transform.SetParent(lm.levelSelect.transform);
        lm.levelList = new List<LevelManager.Level>();
        lm.buttonLevelList = new GameObject[100];
        lm.buttonPrefab = Make("LevelButton");
        // The prefab's Button starts disabled. Instantiate copies field values, so each clone
        // starts disabled too, with its own empty onClick.
        lm.buttonPrefab.AddComponent<Button>().interactable = false;
        LevelButton prefab = lm.buttonPrefab.AddComponent<LevelButton>();
        prefab.levelText = Make("Level", lm.buttonPrefab).AddComponent<Text>();
        prefab.coinLevelText = Make("Price", lm.buttonPrefab).AddComponent<Text>();
        prefab.levelUnLock = Make("Cleared", lm.buttonPrefab, false);
        prefab.levelCoin = Make("CoinIcon", lm.buttonPrefab, false);
        prefab.levelLock = Make("LockIcon", lm.buttonPrefab);

        // The menus start hidden, and Act's parent check keeps their buttons unclickable until
        // they are shown.
        lm.unlockLevelMenu = Make("UnlockMenu", canvas, false);
        lm.coinRequireText = Make("CoinRequire", lm.unlockLevelMenu).AddComponent<Text>();
        lm.buttonUnlock = Click("unlock", lm.unlockLevelMenu, lm.UnlockLevel);
        lm.buttonCancel = Click("cancel", lm.unlockLevelMenu, lm.CancelUnlockLevel);
        lm.adsCoinMenu = Make("AdsMenu", canvas, false);
        lm.buttonAds = Click("ads", lm.adsCoinMenu, lm.Freecoin);
        lm.buttonCancelAds = Click("cancelads", lm.adsCoinMenu, lm.CancelWatchAds);

        UpdatePopup popup = Make("UpdatePopup", canvas).AddComponent<UpdatePopup>();
        // The ?? keeps the address the component already had after AddComponent ran its Awake.
        popup.probeUrl = probe ?? popup.probeUrl;
        popup.versionUrl = versionUrl ?? popup.versionUrl;
        popup.panelupdate = Make("PanelUpdate", canvas, false);
        popup.title = Make("Title", popup.panelupdate).AddComponent<Text>();
        popup.content = Make("Content", popup.panelupdate).AddComponent<Text>();
        Click("later", popup.panelupdate, popup.OnClicLater);
        Click("skip", popup.panelupdate, popup.OnClicSkipVs);
        Click("update", popup.panelupdate, popup.OnClicUpDate);
    }

    /// <summary>
    /// Scene 1: the game, whose board GameController fills from the level file.
    /// </summary>
    private static void GameScene()
    {
        buttons.Clear();
        levels = null;
        // LoadTextFile comes before GameController in the object list. Its Awake and first-frame
        // Start therefore run ahead of GameController's, and GameController.Start reads
        // LoadTextFile.Instance.
        Make("LoadTextFile").AddComponent<LoadTextFile>();
        game = Make("GameController").AddComponent<GameController>();
        game.board = Make("Board");
        game.tilePrefab = Make("Tile");
        game.tilePrefab.AddComponent<Image>();
        game.tilePrefab.AddComponent<Button>();
        game.tilePrefab.AddComponent<TouchManager>();
        // Sprite i is named Type i, matching the map values GameController.Start uses as indices.
        // Show reads the digit back from the name.
        game.sprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = "Type" + i }).ToArray();
    }

    /// <summary>
    /// The GameObject constructor adds each new object to the live scene. An inactive object is
    /// skipped, along with its children, by Frame, FindObjectOfType and the click check in Act.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        if (parent != null)
            obj.transform.SetParent(parent.transform);
        obj.SetActive(active);
        return obj;
    }

    private static GameObject Click(string action, GameObject parent, UnityAction call)
    {
        // The button is stored under its action text, and a repeated text replaces the earlier
        // entry.
        Button button = buttons[action] = Make(action, parent).AddComponent<Button>();
        button.onClick.AddListener(call);
        return button.gameObject;
    }
}
