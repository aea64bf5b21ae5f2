/*
 * Plays a voice prompt on start when no food is chosen, and on play stores a PlayerPrefs flag and
 * clears the chosen food.
 */
using UnityEngine;
using DG.Tweening;

public class Char_Next : GameUIController
{
    public RectTransform AlbumPreview, canvas;

    void Start()
    {
        if (CharacterSceneScript.CurrentFood == null)
        {
            AudioManager.Instance.PlaySoundEffect("VO/Which student do you want to be");

        }


    }

    // Update is called once per frame
    void Update()
    {



    }

    public void Playbutton()
    {
        PlayerPrefs.SetInt("IsCharTomap", 1);
        // Save writes the flag out immediately instead of waiting for PlayerPrefs to save on quit.
        PlayerPrefs.Save();
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");

        CharacterSceneScript.CurrentFood = null;
    }
}
