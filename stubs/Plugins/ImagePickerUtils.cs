// Stand-in for the gallery picker plugin (ImagePickerUtils): hands back the picture the host put in the album, or none.
using System;
using UnityEngine;

public class ImagePickerUtils
{
    // Set by the host or a test: the picture the player picks. Cleared by Player.Reset().
    public static Texture2D albumPicture;

    static ImagePickerUtils() => Player.OnReset += () => albumPicture = null;

    public Action<Texture2D> OnImagePick;

    public void PickOneImage()
    {
        if (albumPicture != null) OnImagePick?.Invoke(albumPicture);
    }
}
