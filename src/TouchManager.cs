using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class touch manager
/// </summary>  
public class TouchManager : MonoBehaviour
{
    //Transform
    private Transform tf;

    //Rotate the tube
    private bool isTouch;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        tf = transform;
    }

    /// <summary>
    /// Rotates the image.
    /// </summary>
    public void RotateImage()
    {
        //If game not over
        if(!GameController.Instance.isWin && !GameController.Instance.isGameOver)
        {
            string name = string.Empty;

            if(GetComponent<Image>().sprite != null)
                name = GetComponent<Image>().sprite.name;

            // Only Type1 and Type2 tiles spend a move, and only when no rotation is already
            // running.
            if (name.Equals("Type1") || name.Equals("Type2"))
            {
                if (!isTouch)
                    GameController.Instance.Move();
            }

            //Start coroutine
            if (!isTouch)
                StartCoroutine(RotateImageCo());
        }      
    }

    /// <summary>
    /// Rotates the image co.
    /// </summary>
    /// <returns>The image co.</returns>
    private IEnumerator RotateImageCo()
    {
        if (!isTouch)
        {
            isTouch = true;

            // Six 15-degree steps give a 90-degree turn per tap, spread over at least six frames.
            for (int i = 0; i < 6; i++)
            {
                tf.Rotate(new Vector3(0, 0, 15));
                yield return new WaitForSeconds(0.01f);
            }

            // Rounds z to drop float drift, so later angle checks see whole degrees.
            tf.eulerAngles = new Vector3(tf.eulerAngles.x, tf.eulerAngles.y, Mathf.Round(tf.eulerAngles.z));
        }

        isTouch = false;

        GameController.Instance.beta = 270;

        // The win check runs after every completed rotation.
        GameController.Instance.CheckWin(1,0);

        yield return null;
    }
}
