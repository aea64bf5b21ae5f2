/*
 * Drives the character scene through the test player. Each test registers and loads the scene,
 * then taps characters, presses the page's buttons and feeds touches frame by frame. It then
 * checks the portrait window, the face each character wears and the paths saved under
 * "photo_info". Enter must come first in every test, because it sets the page field that
 * everything after it reads. A finger gesture is a run of Fingers calls that ends with an empty
 * call, which lifts every finger.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CharacterTests : CharacterSceneTest
{
    /// <summary>
    /// The scene's script, set by the builder that Enter registers when the scene loads; it is null
    /// before Enter runs.
    /// </summary>
    CharacterSceneScript page;

    /// <summary>
    /// Registers a builder for the scene "Character", loads it, and runs one second so the scene's
    /// start-up has played before the test acts. With charactersHidden, the four characters are
    /// turned off straight after the scene is built, so a test can see which of them the scene
    /// itself turns back on.
    /// </summary>
    void Enter(bool charactersHidden = false)
    {
        Player.RegisterScene("Character", () =>
        {
            page = MakeCharacterScene();
            if (charactersHidden) foreach (var who in new[] { page.boy, page.girl1, page.girl2, page.girl3 }) who.gameObject.SetActive(false);
        });
        Player.LoadFirstScene("Character");
        Player.Run(1f);
    }

    // The fingers now on the screen (screen pixels), for one frame.
    static void Fingers(params Vector2[] at)
    {
        var touches = new Touch[at.Length];
        // Finger ids follow argument order, so a position at the same index in consecutive calls
        // is the same finger moving. A call with no arguments sets no touches, which ends the
        // gesture.
        for (int i = 0; i < at.Length; i++) touches[i] = new Touch { fingerId = i, position = at[i] };
        Input.SetTouches(touches);
        Player.Step();
    }

    /// <summary>
    /// The texture the character's face material shows; the tests expect null for a character
    /// wearing no photo.
    /// </summary>
    static Texture FaceOf(Bone2D.Armature who) => who.GetComponent<BodyParts>().Face.material.GetTexture("_FaceTex");
    /// <summary>
    /// Whether the first of the character's HideParts is active; the tests expect it off once a
    /// photo is worn and on otherwise.
    /// </summary>
    static bool HairOn(Bone2D.Armature who) => who.GetComponent<BodyParts>().HideParts[0].gameObject.activeSelf;

    [Fact]
    public void TappedCharacterSwapsInTakesAPhotoFittedByFingersAndWearsItSaved()
    {
        Enter();
        // Positions are read before the tap so the swap can be checked: after 1.7 s the boy stands
        // where girl3 stood and girl3 where the boy stood, to three decimals.
        float boyX = page.boy.transform.localPosition.x, girl3X = page.girl3.transform.localPosition.x;

        Tap(page.boy.transform.position);
        Player.Run(1.7f);
        Assert.Equal(girl3X, page.boy.transform.localPosition.x, 3);
        Assert.Equal(boyX, page.girl3.transform.localPosition.x, 3);
        Assert.True(page.portraitWindow.gameObject.activeSelf);
        Assert.IsType<WebCamTexture>(page.CameraPreview.texture);

        page.takeBtn.onClick.Invoke();
        Player.Step(3);
        var picture = page.AlbumOrCamearImage.rectTransform;
        Assert.Equal(640, page.AlbumOrCamearImage.texture.width);
        // Two fingers 300 px apart side by side, then 200 px apart one above the other, around the
        // same midpoint (350, 800). The pair turns a quarter turn and its spread shrinks from 300
        // to 200, and the asserts below expect a z rotation of 90 and the listed size.
        Fingers(new Vector2(200, 800), new Vector2(500, 800));
        Fingers(new Vector2(350, 700), new Vector2(350, 900));
        Fingers();
        // One finger then moves by (30, -20) and lifts, which the picture's anchored position is
        // expected to follow.
        Fingers(new Vector2(100, 900));
        Fingers(new Vector2(130, 880));
        Fingers();
        Assert.Equal(90f, picture.eulerAngles.z, 1);
        Assert.Equal(new Vector2(512, 1024 * 2 / 3f), picture.sizeDelta);
        Assert.Equal(new Vector2(30, -20), picture.anchoredPosition);

        // Closing the window puts the photo on the boy: his face is 300 px wide and the hidden
        // part and his MeshRenderer turn off, while girl3 still wears nothing.
        page.closeBtn.onClick.Invoke();
        Player.Step(3);
        Assert.Equal(300, FaceOf(page.boy).width);
        Assert.False(HairOn(page.boy));
        Assert.False(page.boy.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.Null(FaceOf(page.girl3));
        // "photo_info" holds four comma-separated slots, read in these tests as boy, girl1, girl2,
        // girl3. Only the boy's slot is filled here, with a .jpg under DataPath.
        string[] paths = PlayerPrefs.GetString("photo_info").Split(',');
        Assert.Equal(new[] { "", "", "" }, paths[1..]);
        Assert.True(File.Exists(paths[0]) && paths[0].StartsWith(DataPath) && paths[0].EndsWith(".jpg"));
        Assert.False(page.portraitWindow.gameObject.activeSelf);
        Assert.True(page.NextButton.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void RefusedCameraPermissionShowsAnAlertAndNoWindow()
    {
        PluginManager.TestPermissionRefused = true;
        Enter();
        // Console output is captured only around the tap and restored in finally even if the tap
        // throws, so the alert text can be searched afterwards.
        var log = new StringWriter();
        var old = Console.Out;
        Console.SetOut(log);
        try { Tap(page.girl3.transform.position); Player.Step(2); }
        finally { Console.SetOut(old); }

        Assert.Contains("no access to camera", log.ToString());
        Assert.False(page.portraitWindow.gameObject.activeSelf);
        // After the refusal, no permission callback is left registered on the plugin.
        Assert.Null(PluginManager.Instance.OnPermissionAction);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ClosingTheWindowBeforeTheFirstCameraFrameLeavesTheCameraOffUntilItIsOpenedAgain()
    {
        Enter();
        Tap(page.girl3.transform.position);
        // The window opens as the camera is asked for its first frame, and is closed at once.
        Assert.True(page.portraitWindow.gameObject.activeSelf);
        Assert.False(page.m_WebCameTexHelper.IsInited());

        page.closeBtn.onClick.Invoke();
        Player.Step(3);
        // Closing before the first frame must stop the camera start: three frames later it has
        // still not inited and the preview has no texture.
        Assert.False(page.m_WebCameTexHelper.IsInited());
        Assert.Null(page.CameraPreview.texture);
        // Opened again, the camera starts.
        Tap(page.girl3.transform.position);
        Player.Step(3);
        Assert.True(page.m_WebCameTexHelper.IsPlaying());
        Assert.IsType<WebCamTexture>(page.CameraPreview.texture);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void AlbumPictureInsteadOfCameraIsFittedAndWorn()
    {
        Enter();
        Tap(page.girl3.transform.position);
        Player.Step(3);

        // With no album picture set, the first press leaves the image empty. After
        // ImagePickerUtils.albumPicture is set, the second press shows that texture at its own
        // pixel size, 200 by 150.
        page.albumBtn.onClick.Invoke();
        Assert.Null(page.AlbumOrCamearImage.texture);
        var picture = new Texture2D(200, 150);
        ImagePickerUtils.albumPicture = picture;
        page.albumBtn.onClick.Invoke();
        Assert.Same(picture, page.AlbumOrCamearImage.texture);
        Assert.Equal(new Vector2(200, 150), page.AlbumOrCamearImage.rectTransform.sizeDelta);
        // A one-finger drag 50 px to the right moves the picture by (50, 0).
        Fingers(new Vector2(100, 900));
        Fingers(new Vector2(150, 900));
        Fingers();
        Assert.Equal(new Vector2(50, 0), page.AlbumOrCamearImage.rectTransform.anchoredPosition);

        page.closeBtn.onClick.Invoke();
        Player.Step(3);
        Assert.Equal(300, FaceOf(page.girl3).width);
        // Slot 3, girl3's, now holds a .jpg path.
        Assert.EndsWith(".jpg", PlayerPrefs.GetString("photo_info").Split(',')[3]);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ResetClearsThePictureAndStopsTheFingers()
    {
        Enter();
        Tap(page.girl3.transform.position);
        Player.Step(3);
        page.takeBtn.onClick.Invoke();
        Player.Step(3);
        // A pinch and a turn, as in the first test, so that the reset has a rotation and size to
        // clear.
        Fingers(new Vector2(200, 800), new Vector2(500, 800));
        Fingers(new Vector2(350, 650), new Vector2(350, 950));
        Fingers();

        page.resetBtn.onClick.Invoke();
        // After the reset and 0.4 s, the picture has no texture, is fully transparent and
        // unrotated, and the camera preview is on again.
        Player.Run(0.4f);
        var picture = page.AlbumOrCamearImage;
        Assert.Null(picture.texture);
        Assert.Equal(0f, picture.color.a);
        Assert.Equal(0f, picture.rectTransform.eulerAngles.z, 1);
        Assert.True(page.CameraPreview.gameObject.activeSelf);
        // A drag after the reset leaves the picture at the origin, so the fingers no longer move
        // it.
        Fingers(new Vector2(100, 900));
        Fingers(new Vector2(150, 900));
        Fingers();
        Assert.Equal(Vector2.zero, picture.rectTransform.anchoredPosition);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void SavedFaceIsBackOnTheNextVisitAndAMissingFileIsSkipped()
    {
        // One real JPG, face.jpg at 64 by 48, and a path to gone.jpg, which is never written. The
        // saved string puts them in slots 1 and 2, with slots 0 and 3 empty.
        Directory.CreateDirectory(DataPath);
        string saved = Path.Combine(DataPath, "face.jpg");
        File.WriteAllBytes(saved, new Texture2D(64, 48).EncodeToJPG());
        PlayerPrefs.SetString("photo_info", "," + saved + "," + Path.Combine(DataPath, "gone.jpg") + ",");

        Enter(charactersHidden: true);

        Assert.True(page.girl3.gameObject.activeSelf);
        Assert.False(page.Desk.gameObject.activeSelf);
        // girl1 wears the saved 64 by 48 face with its hidden part off. girl2's missing file gives
        // no face and leaves the part on, and the boy's empty slot gives no face.
        Assert.Equal(new Vector2(64, 48), new Vector2(FaceOf(page.girl1).width, FaceOf(page.girl1).height));
        Assert.False(HairOn(page.girl1));
        Assert.Null(FaceOf(page.girl2));
        Assert.True(HairOn(page.girl2));
        Assert.Null(FaceOf(page.boy));
        Assert.Empty(Player.Exceptions);
    }
}
