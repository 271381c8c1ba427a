/*
 * Unity component with no behaviour, holding public references to a level button's text labels and
 * three state objects, plus an integer `unLock`.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton:MonoBehaviour
{
	public Text levelText, coinLevelText;

	public int unLock;
	public GameObject levelUnLock, levelCoin, levelLock;

}
