using UnityEngine;

/// <summary>
/// Class home manager, the level-select screen's script
/// </summary>
public class HomeManager : MonoBehaviour
{
    /// <summary>
    /// Takes coin from the saved coin total.
    /// </summary>
    /// <param name="coin">Coin.</param>
    public void SubCoin(int coin)
    {
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - coin);
    }

    /// <summary>
    /// What a world button clicks: shows the world's levels where the world is unlocked.
    /// </summary>
    /// <param name="world">World.</param>
    public void SelectWorld(int world)
    {
        if (PlayerPrefs.GetInt("WorldPass" + world) == 1)
        {
            PlayerPrefs.SetInt("CurrentWorld", world);
            FindObjectOfType<LevelManager>().FillList();
        }
    }
}
