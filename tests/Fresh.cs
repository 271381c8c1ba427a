using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a clean save and a 16:9 screen, with the update check's probe refused on this machine.
/// </summary>
public abstract class Fresh
{
    protected Fresh()
    {
        PlayerPrefs.DeleteAll();
        Screen.width = 1280;
        Screen.height = 720;
        Game.probe = "http://127.0.0.1:1/";
    }

    protected static LevelManager Levels => Object.FindObjectOfType<LevelManager>();

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Host.Frame();
    }
}
