/*
 * Runs one scene in two modes, chosen through the static Mode before the scene loads. In add-photo
 * mode, tapping a character swaps it into the chosen spot and asks for camera permission. A
 * portrait window then shows a live feed or a gallery image that can be moved, rotated and zoomed;
 * on close, that screen area is read into a texture, applied as the face and saved as a JPG listed
 * in PlayerPrefs. Awake reloads those saved faces on every visit. In serve mode, Start waits on
 * Serve, which boxes a clone of the static CurrentFood and brings characters one by one to take
 * it, leave gems and walk off. This repeats until the Next button stops the loop, and ToScene
 * always sets Mode back to AddPhoto.
 */
using Bone2D;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CharacterSceneScript : GamePageManager
{
    /// <summary>
    /// Other scenes pick a value through the static Mode before this scene loads, and Awake, Start
    /// and Update each branch on it.
    /// </summary>
    public enum SceneMode
    {
        AddPhoto,
        ServeFood
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads; ToScene resets it to AddPhoto, so serve
    /// mode lasts for one visit unless something sets it again.
    /// </summary>
    public static SceneMode Mode = SceneMode.AddPhoto;
    public FingerScript finger;
    public Button NextButton;
    public Button HomeButton;
    /// <summary>
    /// 拍摄的视频对应的纹理
    /// </summary>
    public RawImage CameraPreview;
    public RawImage portraitImage;
    public RawImage AlbumOrCamearImage;
    //所有UI层
    public RectTransform[] uiLayer;
    public RectTransform portraitWindow;
    public RectTransform cavans;

    public WebCamTextureHelper m_WebCameTexHelper;
    public Button closeBtn;
    public Button turnBtn;
    public Button resetBtn;
    public Button takeBtn;
    public Button albumBtn;
    public ClickableSlot[] ClickSlots;

    /// <summary>
    /// Index into chileren of the character currently chosen for a photo; it starts at 3, the last
    /// entry, before any tap.
    /// </summary>
    private int m_Current = 3;

    public Armature boy;
    public Armature girl1;
    public Armature girl2;
    public Armature girl3;
    public SpriteRenderer Desk;
    public RectTransform starBox;
    public Transform[] PersonHead_P;
    /// <summary>
    /// Filled in Awake in the fixed order boy, girl1, girl2, girl3; the same index picks the
    /// matching mPaths slot and the serve order through m_ServeInx.
    /// </summary>
    Armature[] chileren;

    /// <summary>
    /// PlayerPrefs key whose value is four file paths joined by commas, one per character index,
    /// where an empty entry means no saved face.
    /// </summary>
    const string key = "photo_info";
    /// <summary>
    /// Always four entries after Awake, so SaveTexture can write any character index without
    /// growing the array.
    /// </summary>
    string[] mPaths;

    public Transform Bgpictrue;
    public RectTransform C1;
    public RectTransform C2;
    public RectTransform C3;
    public RectTransform C4;
    public RectTransform C5;

    /// <summary>
    /// Set by SetPortraitPreview whenever any picture is placed and cleared only by
    /// OpenPortraitWindow; OnClickClose captures and saves only while it is true.
    /// </summary>
    bool isSetContent = false;

    /// <summary>
    /// True only until the first box is built in Serve; that first box is created hidden and
    /// MyDisPlayBox shows it later.
    /// </summary>
    private bool IsDisPlayBox = true;

    public RectTransform toolItem;
    public RectTransform coloritem;
    public RectTransform bigorsmallitem;
    public RectTransform UIfooditem;
    public RectTransform food1item;
    public RectTransform food2item;
    public RectTransform food3item;
    public RectTransform food4item;
    public RectTransform food5item;
    public RectTransform food6item;
    /// <summary>
    /// Static, so the count of served customers carries across scene loads; Serve and MyDisPlayBox
    /// take it modulo 4, so after five customers the sixth is chileren[5 % 4], girl1.
    /// </summary>
    private static int m_ServeInx = 0;
    /// <summary>
    /// Set outside this class; Serve returns at once when it is null, and otherwise clones it for
    /// every customer.
    /// </summary>
    public static Transform CurrentFood;
    /// <summary>
    /// Set only by the box's click callback and polled once per frame by Serve, which clears it
    /// after each customer leaves.
    /// </summary>
    private bool isServed = false;
    /// <summary>
    /// Box handed to the current customer; null means the next pass of the Serve loop must build a
    /// new one.
    /// </summary>
    private GameObject backupFood;
    private GameObject MybackFood;
    /// <summary>
    /// Set by the Next button and checked only at the top of each Serve loop pass.
    /// </summary>
    private bool isStopServe;
    public static Transform MyFood1;
    public static Transform MyFood2;
    public static Transform MyFood3;
    public static Transform MyFood4;
    public static Transform MyFood5;
    /// <summary>
    /// The first food branch that runs in Serve destroys the other four backdrop holders and clears
    /// this flag, so the destruction happens once per scene instance.
    /// </summary>
    public bool foodDestory = true;
    public Transform MyBox;
    public Transform MyBoxUp;
    public Transform MyBoxDown;
    public Transform MyNext;
    public Transform food1;
    public Transform food2;
    public Transform food3;
    public Transform food4;
    public Transform food5;
    public RectTransform ownNext;
    public RectTransform foodChoose;
    /// <summary>
    /// Stays false until MyDisPlayBox sets it; before that, Serve does not walk the guest in
    /// itself, because MyDisPlayBox has already started that walk.
    /// </summary>
    private bool Isrun = false;
    public Transform Myfinger;
    /// <summary>
    /// Buger and ISsushi2 are set outside this class and only change how Serve places the food1
    /// copy inside food1back.
    /// </summary>
    public static bool Buger = false;
    public static bool ISsushi2 = false;
    public RectTransform food1back;
    public RectTransform food2back;
    public RectTransform food3back;
    public RectTransform food4back;
    public RectTransform food5back;
    /// <summary>
    /// Each flag turns true when Serve puts a copy into the matching holder; Update only toggles
    /// that holder's first child after its flag is set.
    /// </summary>
    public bool food1back_M = false;
    public bool food2back_M = false;
    public bool food3back_M = false;
    public bool food4back_M = false;
    public bool food5back_M = false;
    public Material UnitySprite_D;
    public Material food1mask1;
    public Material food1mask2;
    public Material food1mask3;
    public Material food1mask4;
    public Material food1mask5;
    public Material food1mask6;
    /// <summary>
    /// Capture calls this so the UI layers are missing from the pixels it reads, and ToScene calls
    /// it before a load.
    /// </summary>
    private void HideUI()
    {
        for (int i = 0; i < uiLayer.Length; i++)
        {
            uiLayer[i].gameObject.SetActive(false);
        }
    }

    private void ShowUI()
    {
        for (int i = 0; i < uiLayer.Length; i++)
        {
            uiLayer[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Wires buttons, restores saved faces and lays the scene out for the current Mode; all of this
    /// runs before the Start coroutine shows the characters.
    /// </summary>
    private void Awake()
    {
        // 测试用，放在Awake方法确保StartModule时加载完成
        Bgpictrue.GetComponent<DynamicAsset>().LoadSprite();

        // Clearing first means repeat wiring never stacks a second handler on the same button.
        HomeButton.onClick.RemoveAllListeners();
        HomeButton.onClick.AddListener(() => 
        {
            HomeButton.gameObject.SetActive(false);
            NextButton.gameObject.SetActive(false);
            ToScene("Home");
        });

        NextButton.onClick.RemoveAllListeners();
        NextButton.onClick.AddListener(() =>
        {
            NextButton.gameObject.SetActive(false);
            HomeButton.gameObject.SetActive(false);
            // Makes Serve leave its loop at the next check instead of starting another customer.
            isStopServe = true;
            ToScene("MapScene");
            print("down!!!~~~~");
        });

        chileren = new Armature[] { boy, girl1, girl2, girl3 };

        // Four empty slots by default, so indexing by character works even when nothing was ever
        // saved.
        mPaths = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
        if (PlayerPrefs.HasKey(key))
        {
            string str = PlayerPrefs.GetString(key);
            Debug.Log("Path: " + str);
            // The split must yield exactly four parts or the whole list is reset; for example
            // "a.jpg,,," gives four parts with three empty, while a path that itself holds a comma
            // gives five parts and all saved faces are dropped.
            mPaths = str.Split(',');
            if (mPaths.Length != 4)
            {
                mPaths = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
            }
        }


        for (int i = 0; i < mPaths.Length; i++)
        {
            var path = mPaths[i];
            // Empty slots are skipped; LoadTexture returns null for a file that no longer exists,
            // and that result is passed to ChangeFace as is.
            if (!string.IsNullOrEmpty(path))
            {
                Texture2D tex = LoadTexture(path);
                chileren[i].GetComponent<BodyParts>().ChangeFace(tex);
            }
        }

        switch (Mode)
        {
            // The photo-window buttons get listeners only in AddPhoto mode, and the desk is shown
            // only when serving.
            case SceneMode.AddPhoto:
                closeBtn.onClick.AddListener(OnClickClose);
                turnBtn.onClick.AddListener(OnChangeCameraButton);
                resetBtn.onClick.AddListener(OnClickReset);
                takeBtn.onClick.AddListener(OnTakePhoto);
                albumBtn.onClick.AddListener(OnClickAlbum);
                Desk.gameObject.SetActive(false);
                break;
            case SceneMode.ServeFood:
                // Hides the slot meshes in serve mode, since the slots are only for picking a
                // photo target.
                for (int i = 0; i < ClickSlots.Length; i++)
                {
                    ClickSlots[i].GetComponent<MeshRenderer>().enabled = false;
                }
                // Puts every character at x = 10, the same offstage start that Serve and
                // MyDisPlayBox use before walking a guest to x = 0.
                for (int i = 0; i < chileren.Length; i++)
                {
                    chileren[i].transform.localPosition = new Vector3(10, -1.97f);
                    chileren[i].transform.localScale = Vector3.one;
                }
                Desk.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, and base.Start is called as a plain method
    /// first. Characters appear one at a time, 0.2 s apart. In serve mode the whole Serve loop is
    /// awaited, so ShowNextButton runs only after Serve ends, either at once when CurrentFood is
    /// null or after its final ToScene.
    /// </summary>
    private IEnumerator Start()
    {
        base.Start();
        for (int i = 0; i< chileren.Length; i++)
        {
            chileren[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
        
        if (Mode == SceneMode.AddPhoto)
        {
            AudioManager.Instance.PlaySoundEffect("VO/Which customer do you want to be", 1f, 0);
            foreach (var head in PersonHead_P)
            {
                head.gameObject.SetActive(true);
            }
        }
        else if (Mode == SceneMode.ServeFood)
        {
            yield return new WaitForSeconds(0.5f);
            yield return Serve();
        }

        ShowNextButton();
    }

    /// <summary>
    /// The 2x2 size is only a placeholder, because LoadImage resizes the texture to the decoded
    /// image. A path with no file yields null.
    /// </summary>
    Texture2D LoadTexture(string path)
    {
        Debug.Log(path);
        if (File.Exists(path))
        {
            var bytes = File.ReadAllBytes(path);
            var tex = new Texture2D(2, 2);
            tex.LoadImage(bytes);
            tex.Apply();
            return tex;
        }
        return null;
    }

    /// <summary>
    /// Each save writes a new file under a fresh GUID name, deletes the slot's old file and then
    /// replaces the slot's path. Any
    /// exception is logged, and because mPaths is only updated after the write succeeds, a failed
    /// write leaves both mPaths and PlayerPrefs unchanged.
    /// </summary>
    void SaveTexture(Texture2D tex, int inx)
    {
        try
        {
            var bytes = tex.EncodeToJPG();
            var path = Path.Combine(Application.persistentDataPath, Guid.NewGuid() + ".jpg");
            File.WriteAllBytes(path, bytes);
            if (File.Exists(mPaths[inx])) File.Delete(mPaths[inx]);
            mPaths[inx] = path;
            string apath = string.Join(",", mPaths);
            Debug.Log("path set:" + apath);
            PlayerPrefs.SetString(key, apath);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// The picker callback is replaced on every call. The chosen texture goes into
    /// AlbumOrCamearImage, and touch gestures are turned on so the player can fit the image.
    /// </summary>
    public void OnClickAlbum()
    {
        Singleton<ImagePickerUtils>.Instance.OnImagePick = (t) =>
        {
            SetPortraitPreview(t, AlbumOrCamearImage);
            GlobalTouch.Instance.SetEnable(true);
        };

        Singleton<ImagePickerUtils>.Instance.PickOneImage();
    }

    /// <summary>
    /// OnClickReset runs first to clear both images and turn gestures off; the camera helper is
    /// then disposed before the window is hidden.
    /// </summary>
    public void ClosePortraitWindow()
    {
        OnClickReset();
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        m_WebCameTexHelper.Dispose();
        CameraPreview.gameObject.SetActive(false);
        portraitWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears any earlier picture and starts the camera. GlobalTouch's callbacks are static and are
    /// replaced on each open, so all gestures act only on AlbumOrCamearImage. Gestures stay off
    /// (OnInit and OnClickReset disable them) until a photo or album image turns them on.
    /// </summary>
    public void OpenPortraitWindow()
    {
        isSetContent = false;
        CameraPreview.gameObject.SetActive(true);
        portraitImage.texture = null;
        portraitImage.color = Color.clear;
        AlbumOrCamearImage.texture = null;
        AlbumOrCamearImage.DOColor(Color.clear, 0.3f);

        portraitWindow.gameObject.SetActive(true);
        m_WebCameTexHelper.gameObject.SetActive(true);
        m_WebCameTexHelper.Init();

        GlobalTouch.OnRotate = (f) =>
        {
            if (AlbumOrCamearImage)
            {
                // Rotates by the negative of the gesture angle around Vector3.back in world space.
                AlbumOrCamearImage.transform.Rotate(Vector3.back, -f, Space.World);
            }
        };
        GlobalTouch.OnZoom = (f) =>
        {
            if (AlbumOrCamearImage)
            {
                // Scales the current size by 1 + f; for example 400x300 with f = 0.1 becomes
                // 440x330. Once either side reaches the canvas size, both sides snap to the canvas
                // size.
                var rect = AlbumOrCamearImage.GetComponent<RectTransform>().rect;
                var size = new Vector2(rect.width, rect.height);
                var result = size * (1 + f);
                AlbumOrCamearImage.GetComponent<RectTransform>().sizeDelta = result;
                if (AlbumOrCamearImage.GetComponent<RectTransform>().sizeDelta.x >= cavans.sizeDelta.x || AlbumOrCamearImage.GetComponent<RectTransform>().sizeDelta.y >= cavans.sizeDelta.y)
                {
                    AlbumOrCamearImage.GetComponent<RectTransform>().sizeDelta = cavans.sizeDelta;
                }
            }
        };
        GlobalTouch.OnMove = (f) =>
        {
            if (AlbumOrCamearImage)
            {
                // Adds the drag delta to the anchored position with no bounds, so the image can be
                // dragged anywhere.
                AlbumOrCamearImage.GetComponent<RectTransform>().anchoredPosition3D += new Vector3(f.x, f.y);
            }
        };

        // Empty handler that overwrites any single-touch-up callback left over from elsewhere.
        GlobalTouch.OnSingleTouchUp = () =>
        {
        };
    }

    public void OnChangeCameraButton()
    {
        // Restarts the camera with the same requested size and the facing direction flipped.
        m_WebCameTexHelper.Init(null, m_WebCameTexHelper.requestWidth, m_WebCameTexHelper.requestHeight, !m_WebCameTexHelper.requestIsFrontFacing);
    }

    /// <summary>
    /// Reads the screen rectangle under the live preview, so the still image that lands in
    /// AlbumOrCamearImage covers exactly the area of the feed.
    /// </summary>
    public void OnTakePhoto()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Camera",1f,0);
        var rect = Extension.RectTransformToScreenSpace(CameraPreview.rectTransform, Camera.main);
        Debug.Log("!!!!!!!~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~"+rect);
        StartCoroutine(Capture(rect, AlbumOrCamearImage));
        GlobalTouch.Instance.SetEnable(true);
    }

    /// <summary>
    /// Binds the camera texture to the preview and its material, and fades the preview in. For the
    /// aspect ratio, a 1280x720 feed gives s ≈ 1.78; an even FlipCode sets 1/s ≈ 0.56, and an odd
    /// one keeps 1.78. Gestures are turned off until a picture is placed.
    /// </summary>
    public void OnInit()
    {
        WebCamTexture tex = m_WebCameTexHelper.GetWebCamTexture();

        CameraPreview.material.mainTexture = tex;
        CameraPreview.material.SetFloat("_FlipStyle", m_WebCameTexHelper.FlipCode);
        CameraPreview.texture = tex;
        CameraPreview.DOColor(Color.white, 0.5f);

        // The rect of this object is read here only for logging.
        RectTransform rt = GetComponent<RectTransform>();
        Rect rect = rt.rect;
        Debug.Log(tex.width + " * " + tex.height + "     rect: " + rect);

        var s = tex.width * 1f / tex.height;
        if (m_WebCameTexHelper.FlipCode % 2 == 0)
            CameraPreview.GetComponent<AspectRatioFitter>().aspectRatio = 1 / s;
        else
            CameraPreview.GetComponent<AspectRatioFitter>().aspectRatio = s;

        CameraPreview.SetNativeSize();

        Debug.Log(tex.width + " * " + tex.height + "     rect: " + CameraPreview.rectTransform.rect);
        GlobalTouch.Instance.SetEnable(false);
    }

    /// <summary>
    /// Every frame in serve mode, each of C1 to C5 drives its holder's first child: hidden when its
    /// local x is below -40 and shown when it is above. At exactly -40 neither branch runs. Holders
    /// destroyed by Serve compare equal to null through Unity's overloaded equality, so they are
    /// skipped.
    /// </summary>
    void Update()
    {


        if (Mode == SceneMode.ServeFood)
        {
            if (C1.localPosition.x < -40 && food1back != null && food1back_M)
            {
                food1back.GetChild(0).gameObject.SetActive(false);
            }

            if (C1.localPosition.x > -40 && food1back != null && food1back_M)
            {
                food1back.GetChild(0).gameObject.SetActive(true);
            }
            if (C2.localPosition.x < -40 && food2back != null && food2back_M)
            {
                food2back.GetChild(0).gameObject.SetActive(false);
            }

            if (C2.localPosition.x > -40 && food2back != null && food2back_M)
            {
                food2back.GetChild(0).gameObject.SetActive(true);
            }
            if (C3.localPosition.x < -40 && food3back != null && food3back_M)
            {
                food3back.GetChild(0).gameObject.SetActive(false);
            }

            if (C3.localPosition.x > -40 && food3back != null && food3back_M)
            {
                food3back.GetChild(0).gameObject.SetActive(true);
            }
            if (C4.localPosition.x < -40 && food4back != null && food4back_M)
            {
                food4back.GetChild(0).gameObject.SetActive(false);
            }

            if (C4.localPosition.x > -40 && food4back != null && food4back_M)
            {
                food4back.GetChild(0).gameObject.SetActive(true);
            }
            if (C5.localPosition.x < -40 && food5back != null && food5back_M)
            {
                food5back.GetChild(0).gameObject.SetActive(false);
            }

            if (C5.localPosition.x > -40 && food5back != null && food5back_M)
            {
                food5back.GetChild(0).gameObject.SetActive(true);
            }
        }

        // Whenever a new camera frame arrives, this keeps the shader's _FlipStyle value in step
        // with the helper's FlipCode.
        if (CameraPreview && m_WebCameTexHelper && m_WebCameTexHelper.GetWebCamTexture() && m_WebCameTexHelper.GetWebCamTexture().didUpdateThisFrame)
        {
            CameraPreview.material.SetFloat("_FlipStyle", m_WebCameTexHelper.FlipCode);
        }
    }

    /// <summary>
    /// Tapping a character other than the current one swaps the two characters' positions over 1.5
    /// s. For example, with m_Current at 3 and a tap on 0, boy moves to girl3's spot and girl3 to
    /// boy's. Tapping the current character asks for the permission at once.
    /// </summary>
    public void OnClickAddPhoto(int inx)
    {
        print("$$$$$" + inx+m_Current);
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        if (m_Current != inx)
        {
            Armature next = chileren[inx];
            Armature prev = chileren[m_Current];

            next.animator.Play("run");
            prev.animator.Play("run");

            Vector3 s1 = next.transform.localScale;
            Vector3 s2 = prev.transform.localScale;
            next.transform.DOScale(s2, 1.5f);
            prev.transform.DOScale(s1, 1.5f);

            Vector3 pos1 = next.transform.localPosition;
            Vector3 pos2 = prev.transform.localPosition;
            next.transform.DOLocalMove(pos2, 1.5f).OnUpdate(() =>
            {
                var p = next.transform.localPosition;
                // Setting z equal to y on every tween step keeps depth tied to height while the
                // two characters cross.
                p.z = p.y;
                next.transform.localPosition = p;
            });
            prev.transform.DOLocalMove(pos1, 1.5f).OnUpdate(() =>
            {
                var p = prev.transform.localPosition;
                p.z = p.y;
                prev.transform.localPosition = p;
            }).OnComplete(() =>
            {
                next.animator.Play("stand by");
                prev.animator.Play("stand by");
                // The permission request, and so the portrait window, waits until the swap
                // finishes.
                RequestPermission();
            });

            // Updated as soon as the swap starts, so a second tap during the tween already swaps
            // from the new index.
            m_Current = inx;

        }
        else
        {
            RequestPermission();
        }
    }

    /// <summary>
    /// 请求相机权限
    /// </summary>
    private void RequestPermission()
    {
        // The handler is stored on PluginManager and clears itself after the first result, so a
        // later permission result cannot reopen the window. If access is granted, the portrait
        // window opens; if not, an alert is shown.
        Action<bool> OnRequestResult = (isOk) =>
        {
            if (isOk)
            {
                OpenPortraitWindow();
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("This app has no access to camera, please check in settings");
            }
            PluginManager.Instance.OnPermissionAction = null;
        };
        PluginManager.Instance.OnPermissionAction = OnRequestResult;
        PluginManager.Instance.permissiom.requestRuntimePermissions(101, 0x0000000000000004L);
    }


    IEnumerator RequestPermission(Action<bool> onResult)
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            onResult(true);
        }
        else
        {
            onResult(false);
        }
    }

    /// <summary>
    /// Returns the window to the live feed: both images lose their texture, the portrait becomes
    /// clear, the album image fades out and turns back to zero rotation, and gestures are turned
    /// off.
    /// </summary>
    public void OnClickReset()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        CameraPreview.gameObject.SetActive(true);
        portraitImage.texture = null;
        portraitImage.color = Color.clear;
        AlbumOrCamearImage.texture = null;
        AlbumOrCamearImage.DOColor(Color.clear, 0.3f);
        AlbumOrCamearImage.rectTransform.DOLocalRotate(new Vector3(0,0,0), 0.1f);
        GlobalTouch.Instance.SetEnable(false);
    }

    /// <summary>
    /// When a picture has been placed, the portrait frame's screen area is captured into
    /// portraitImage, then applied to the current character's face and saved. Because Capture is a
    /// coroutine, closing happens inside its callback, whereas the rotation reset at the end of
    /// this method starts at once.
    /// </summary>
    public void OnClickClose()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        if (isSetContent)
        {
            var rect = Extension.RectTransformToScreenSpace(portraitImage.rectTransform, Camera.main);
            Debug.Log(rect);
            StartCoroutine(Capture(rect, portraitImage, () =>
            {
                // A capture always sets a texture, but the check still guards the face change and
                // the save.
                if (portraitImage.texture)
                {
                    Texture2D tex = portraitImage.texture as Texture2D;
                    chileren[m_Current].GetComponent<BodyParts>().ChangeFace(tex);
                    SaveTexture(tex, m_Current);
                }

                ClosePortraitWindow();
                ShowNextButton();
            }));
        }
        else
        {
            ClosePortraitWindow();
            ShowNextButton();
        }

        AlbumOrCamearImage.rectTransform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f);
    }

    public void BackToStopPhoto()
    {
        ClosePortraitWindow();
    }

    /// <summary>
    /// Hides the UI, then waits for two end-of-frame points so a rendered frame without the UI is
    /// in the buffer. ReadPixels then copies the screen rect into an RGB24 texture whose size is
    /// the rect truncated to integers, for example 300.7 becoming 300. Afterwards it restores the
    /// UI, resets AlbumOrCamearImage to the canvas size and calls onFinish.
    /// </summary>
    IEnumerator Capture(Rect rect, RawImage target, Action onFinish = null)
    {
        HideUI();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect , 0, 0, false);
        tex.Apply();

        SetPortraitPreview(tex, target);

        target.DOColor(Color.white, 0.2f).SetEase(Ease.Flash);

        ShowUI();

        // The clip name comes from C.GetRangdomForTakePhoto.
        AudioManager.Instance.PlaySoundEffect(C.GetRangdomForTakePhoto(), 1f, 0);
        AlbumOrCamearImage.GetComponent<RectTransform>().sizeDelta = cavans.sizeDelta;
        Debug.Log("!!!!!!!~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~" + AlbumOrCamearImage.GetComponent<RectTransform>().sizeDelta);
        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// Marks that content exists, so OnClickClose will capture it. The portrait is cleared here,
    /// and for any other target the image takes its native size and fades in. For the portrait
    /// itself, Capture's own fade makes it visible.
    /// </summary>
    private void SetPortraitPreview(Texture2D tex, RawImage image)
    {
        isSetContent = true;
        portraitImage.color = Color.clear;
        image.texture = tex;

        if (image != portraitImage)
        {
            image.SetNativeSize();
            image.DOColor(Color.white, 0.2f).SetEase(Ease.Flash);
        }
    }

    protected override void Init()
    {
        
    }

    protected override void OnLoadingRemoved()
    {
        // Runs once the loading screen is removed and enters the module by its fixed name.
        ModuleManager.Instance.EnterModule("food1.0_character", false);
    }

    /// <summary>
    /// Unlocks every ToolIconButton under all ten groups; passing true includes buttons on inactive
    /// children.
    /// </summary>
    protected override void OnUnlockContents()
    {
        foreach (var item in toolItem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in coloritem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in bigorsmallitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in UIfooditem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in food1item.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in food2item.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in food3item.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in food4item.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in food5item.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in food6item.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
    }

    protected override void OnUnlockLevels()
    {

    }

    /// <summary>
    /// Resets A_MyfoodChoose_Help's count and its six flags, which Serve clears one per placed
    /// dish, then shows the finger, star box and boxed food and slides MyNext and foodChoose into
    /// place. It walks the current guest from x = 10 to 0 over 3 s. This needs backupFood, which
    /// only exists after Serve has built the first box. It also sets Isrun, so later Serve passes
    /// bring in guests themselves.
    /// </summary>
    public void MyDisPlayBox()
    {

        A_MyfoodChoose_Help.count = 0;
        A_MyfoodChoose_Help.Yes1 = true;
        A_MyfoodChoose_Help.Yes2 = true;
        A_MyfoodChoose_Help.Yes3 = true;
        A_MyfoodChoose_Help.Yes4 = true;
        A_MyfoodChoose_Help.Yes5 = true;
         A_MyfoodChoose_Help.Yes6 = true;
        Myfinger.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Open and close door", 1f, 0);
        starBox.gameObject.SetActive(true);
        MyBoxDown.gameObject.SetActive(false);
        MyBoxUp.gameObject.SetActive(false);
        backupFood.gameObject.SetActive(true);
        MyNext.GetComponent<RectTransform>().DOAnchorPosX(-60, 1f);
        ownNext.gameObject.SetActive(false);
        foodChoose.DOAnchorPosY(100, 1f);
        Armature MyGuest = chileren[m_ServeInx % chileren.Length];
        MyGuest.transform.localPosition = new Vector3(10, -1.97f);
        MyGuest.animator.Play("run");
        MyGuest.transform.DOLocalMoveX(0, 3f).OnComplete(() =>
        {
            MyGuest.animator.Play("stand by");
        });
        Isrun = true;
    }

    /// <summary>
    /// Hides the photo heads and the Next button and turns off slot colliders, so characters cannot
    /// be tapped for photos while serving.
    /// </summary>
    public IEnumerator Serve()
    {
        foreach (var head in PersonHead_P)
        {
            head.gameObject.SetActive(false);
        }
        NextButton.gameObject.SetActive(false);
        foreach (var slot in ClickSlots)
        {
            slot.transform.GetComponent<BoxCollider2D>().enabled = false;
        }
        if (CurrentFood == null)
        {
            yield break;
        }
        // One pass per customer: build a box if needed, bring in the guest, wait for a tap on the
        // box, hand it over, give gems, walk the guest off.
        while (!isStopServe)
        {

            if (backupFood == null)
            {
                //CurrentFood,当前菜单中的食物如果加菜的话
                CurrentFood.position = new Vector3(0, 0, 0);
                MybackFood = Instantiate(CurrentFood.gameObject);
                // backupFood is a clone of MyBox, the object handed to the guest, while
                // MybackFood keeps the dish copy that is placed inside the box.
                backupFood = Instantiate(MyBox.gameObject);
                CurrentFood.gameObject.SetActive(false);
                backupFood.gameObject.SetActive(true);
                // On the very first pass the box stays hidden until MyDisPlayBox shows it.
                if (IsDisPlayBox)
                {
                    IsDisPlayBox = false;
                    backupFood.gameObject.SetActive(false);
                }
                // Instantiate appends "(Clone)" to the name, so a branch runs only when
                // CurrentFood is named food1 to food5. Each branch clears that food's helper flag,
                // hides the scene original and sets the dish into MyBoxDown at its own offset and
                // scale. It then builds a UI copy in the matching holder with masks off, the
                // UnitySprite_D material, the "UI" sorting layer and Unity's built-in layer 5.
                if (MybackFood.name == "food3(Clone)")
                {

                    A_MyfoodChoose_Help.Yes3 = false;
                    food3.gameObject.SetActive(false);
                    MybackFood.SetActive(true);
                    MybackFood.transform.SetParent(MyBoxDown);
                    MybackFood.transform.localPosition = new Vector3(1.78f, -1.2f, 0f);
                    MybackFood.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    MybackFood.transform.GetChild(1).GetChild(1).GetChild(0).gameObject.SetActive(false);
                    foreach (var sp in MybackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        // Raises sorting order by 6 so the dish draws above the box parts.
                        sp.sortingOrder = sp.sortingOrder+6;
                    }
                    foreach (var sp in MybackFood.GetComponentsInChildren<DynamicAsset>())
                    {
                        sp.LoadSprite();
                    }
                    GameObject copyBackFood = Instantiate(MybackFood);
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteMask>())
                    {
                        sp.enabled = false;
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.material = UnitySprite_D;
                        sp.sortingLayerName = "UI";
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<Transform>())
                    {
                        sp.gameObject.layer = 5;
                    }
                    copyBackFood.transform.SetParent(food3back);
                    food3back_M = true;
                    copyBackFood.transform.localScale = new Vector3(22f, 22f, 22f);
                    copyBackFood.transform.localPosition = new Vector3(27, -5f, 0f);
                    // The first branch to run anywhere destroys the other four holders, and the
                    // flag stays false after that.
                    if (foodDestory)
                    {
                        foodDestory = false;
                        Destroy(food1back.gameObject);
                        Destroy(food2back.gameObject);
                        Destroy(food4back.gameObject);
                        Destroy(food5back.gameObject);
                    }
                }
                // The food1 branch raises sorting by 8, turns on child 1 and scales its copy to
                // 28. Buger shrinks the copy to 25 and nudges it to y = -2. ISsushi2 keeps the
                // masks on and gives each renderer and mask under children 3 and 4 of child 1 its
                // own material; these lookups rely on the prefab's exact child order.
                if (MybackFood.name == "food1(Clone)")
                {
                    A_MyfoodChoose_Help.Yes1 = false;
                    food1.gameObject.SetActive(false);
                    MybackFood.SetActive(true);
                    MybackFood.transform.SetParent(MyBoxDown);
                    MybackFood.transform.localPosition = new Vector3(-1.46f, -1.41f, 0f);
                    MybackFood.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    MybackFood.transform.GetChild(1).gameObject.SetActive(true);
                    foreach (var sp in MybackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.sortingOrder = sp.sortingOrder + 8;
                    }
                    foreach (var sp in MybackFood.GetComponentsInChildren<DynamicAsset>())
                    {
                        sp.LoadSprite();
                    }
                    GameObject copyBackFood = Instantiate(MybackFood);
                    copyBackFood.transform.SetParent(food1back);
                    food1back_M = true;
                    copyBackFood.transform.localScale = new Vector3(28f, 28f, 28f);
                    copyBackFood.transform.localPosition = new Vector3(0f, -5f, 0f);
                    print("123321");
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.material = UnitySprite_D;
                        sp.sortingLayerName = "UI";
                    }
                    if (Buger)
                    {
                        copyBackFood.transform.localScale = new Vector3(25f, 25f, 25f);
                        copyBackFood.transform.DOLocalMove(new Vector3(0, -2f, 0), 0.1f);
                    }
                    if (ISsushi2)
                    {
                        print("123321111111111111111111");
                        copyBackFood.transform.GetChild(1).GetChild(3).GetComponent<SpriteRenderer>().material = food1mask1;
                        copyBackFood.transform.GetChild(1).GetChild(3).GetComponent<SpriteMask>().maskMaterials[0] = food1mask1;
                        copyBackFood.transform.GetChild(1).GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().material = food1mask2;
                        copyBackFood.transform.GetChild(1).GetChild(3).GetChild(0).GetComponent<SpriteMask>().maskMaterials[0] = food1mask2;
                        copyBackFood.transform.GetChild(1).GetChild(3).GetChild(1).GetComponent<SpriteRenderer>().material = food1mask3;
                        copyBackFood.transform.GetChild(1).GetChild(3).GetChild(1).GetComponent<SpriteMask>().maskMaterials[0] = food1mask3;
                        copyBackFood.transform.GetChild(1).GetChild(4).GetComponent<SpriteRenderer>().material = food1mask4;
                        copyBackFood.transform.GetChild(1).GetChild(4).GetComponent<SpriteMask>().maskMaterials[0] = food1mask4;
                        copyBackFood.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<SpriteRenderer>().material = food1mask5;
                        copyBackFood.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<SpriteMask>().maskMaterials[0] = food1mask5;
                        copyBackFood.transform.GetChild(1).GetChild(4).GetChild(1).GetComponent<SpriteRenderer>().material = food1mask6;
                        copyBackFood.transform.GetChild(1).GetChild(4).GetChild(1).GetComponent<SpriteMask>().maskMaterials[0] = food1mask6;
                        copyBackFood.transform.SetParent(food1back);
                        copyBackFood.transform.DOLocalMove(new Vector3(0, 5.6f, 0), 0.1f);
                    }
                    if (!ISsushi2)
                    {
                        foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteMask>())
                        {
                            sp.enabled = false;
                        }
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<Transform>())
                    {
                        sp.gameObject.layer = 5;
                    }
                    if (foodDestory)
                    {
                        foodDestory = false;
                        Destroy(food2back.gameObject);
                        Destroy(food3back.gameObject);
                        Destroy(food4back.gameObject);
                        Destroy(food5back.gameObject);
                    }

                }
                // The food2 branch follows the food3 pattern with its own offset and a copy scale
                // of 20.
                if (MybackFood.name == "food2(Clone)")
                {
                    A_MyfoodChoose_Help.Yes2 = false;
                    food2.gameObject.SetActive(false);
                    MybackFood.SetActive(true);
                    MybackFood.transform.SetParent(MyBoxDown);
                    MybackFood.transform.localPosition = new Vector3(1.52f, 0.4f, 0f);
                    MybackFood.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    foreach (var sp in MybackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.sortingOrder = sp.sortingOrder + 6;
                    }
                    foreach (var sp in MybackFood.GetComponentsInChildren<DynamicAsset>())
                    {
                        sp.LoadSprite();
                    }
                    GameObject copyBackFood = Instantiate(MybackFood);
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteMask>())
                    {
                        sp.enabled = false;
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.material = UnitySprite_D;
                        sp.sortingLayerName = "UI";
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<Transform>())
                    {
                        sp.gameObject.layer = 5;
                    }
                    copyBackFood.transform.SetParent(food2back);
                    food2back_M = true;
                    copyBackFood.transform.localScale = new Vector3(20f, 20f, 20f);
                    copyBackFood.transform.localPosition = new Vector3(0f, -5f, 0f);
                    if (foodDestory)
                    {
                        foodDestory = false;
                        Destroy(food1back.gameObject);
                        Destroy(food3back.gameObject);
                        Destroy(food4back.gameObject);
                        Destroy(food5back.gameObject);
                    }
                }
                // The food4 branch leaves the dish's sorting order as it was, while its UI copy
                // moves one step up and is scaled to 12.
                if (MybackFood.name == "food4(Clone)")
                {
                    A_MyfoodChoose_Help.Yes4 = false;
                    food4.gameObject.SetActive(false);
                    MybackFood.SetActive(true);
                    MybackFood.transform.SetParent(MyBoxDown);
                    MybackFood.transform.localPosition = new Vector3(-1.94f, -0.71f, 0f);
                    MybackFood.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    foreach (var sp in MybackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.sortingOrder = sp.sortingOrder;
                    }
                    foreach (var sp in MybackFood.GetComponentsInChildren<DynamicAsset>())
                    {
                        sp.LoadSprite();
                    }
                    GameObject copyBackFood = Instantiate(MybackFood);
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteMask>())
                    {
                        sp.enabled = false;
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.material = UnitySprite_D;
                        sp.sortingLayerName = "UI";
                        sp.sortingOrder++;
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<Transform>())
                    {
                        sp.gameObject.layer = 5;
                    }
                    copyBackFood.transform.SetParent(food4back);
                    food4back_M = true;
                    copyBackFood.transform.localScale = new Vector3(12f, 12f, 12f);
                    copyBackFood.transform.localPosition = new Vector3(0f, -5f, 0f);
                    if (foodDestory)
                    {
                        foodDestory = false;
                        Destroy(food1back.gameObject);
                        Destroy(food2back.gameObject);
                        Destroy(food3back.gameObject);
                        Destroy(food5back.gameObject);
                    }
                }
                // The food5 branch makes no sorting change on the dish; its copy moves up three
                // steps and sits 75 units lower in its holder.
                if (MybackFood.name == "food5(Clone)")
                {
                    A_MyfoodChoose_Help.Yes5 = false;
                    food5.gameObject.SetActive(false);
                    MybackFood.SetActive(true);
                    MybackFood.transform.SetParent(MyBoxDown);
                    MybackFood.transform.localPosition = new Vector3(-1.22f, -1.96f, 0f);
                    MybackFood.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    foreach (var sp in MybackFood.GetComponentsInChildren<DynamicAsset>())
                    {
                        sp.LoadSprite();
                    }
                    GameObject copyBackFood = Instantiate(MybackFood);
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteMask>())
                    {
                        sp.enabled = false;
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<SpriteRenderer>())
                    {
                        sp.material = UnitySprite_D;
                        sp.sortingLayerName = "UI";
                        sp.sortingOrder = sp.sortingOrder+3;
                    }
                    foreach (var sp in copyBackFood.GetComponentsInChildren<Transform>())
                    {
                        sp.gameObject.layer = 5;
                    }
                    copyBackFood.transform.SetParent(food5back);
                    food5back_M = true;
                    copyBackFood.transform.localScale = new Vector3(23f, 23f, 23f);
                    copyBackFood.transform.localPosition = new Vector3(0f, -75f, 0f);
                    if (foodDestory)
                    {
                        foodDestory = false;
                        Destroy(food1back.gameObject);
                        Destroy(food2back.gameObject);
                        Destroy(food4back.gameObject);
                        Destroy(food3back.gameObject);
                    }
                }
            }
            // Guests rotate through the four characters, for example m_ServeInx = 6 picks
            // chileren[2], girl2.
            Armature MyGuest = chileren[m_ServeInx % chileren.Length];
            // When MyDisPlayBox has not started the walk, the guest is brought from x = 10 to 0
            // here, and the loop waits for it.
            if (Isrun)
            {
                MyGuest.transform.localPosition = new Vector3(10, -1.97f);
                MyGuest.animator.Play("run");
                yield return MyGuest.transform.DOLocalMoveX(0, 3f).WaitForCompletion();
                MyGuest.animator.Play("stand by");
            }
            yield return new WaitForSeconds(1f);

            // The collider turns on only after a 1 s pause, so the box cannot be tapped while the
            // guest is still arriving.
            backupFood.GetComponent<Collider2D>().enabled = true;
            ClickWrapper clickWrapper = backupFood.GetComponent<ClickWrapper>();
            // ClickWrapper is added only if missing, and OnClick is reassigned on each pass so a
            // single handler is active.
            if (!clickWrapper)
            {
                clickWrapper = backupFood.gameObject.AddComponent<ClickWrapper>();
            }
            clickWrapper.OnClick = (pos) =>
            {
                FingerScript.HideFinger();
                isServed = true;
            };
            // The finger bounces 0.65 units below the box to show where to tap.
            FingerScript.doUpdownFinger(finger.transform, backupFood.transform.position + Vector3.down * 0.65f);
            // Waits frame by frame until the click callback sets isServed.
            while (!isServed)
            {
                yield return null;
            }

            // The box is parented to the guest's hand and moved to (0, 0.5) local over 1 s, then
            // shrinks to 0.3 while the guest plays "na" and the thank-you voice.
            backupFood.transform.SetParent(MyGuest.GetComponent<BodyParts>().Hand);
            yield return backupFood.transform.DOLocalMove(new Vector3(0, 0.5f, 0f), 1f).WaitForCompletion();
            backupFood.transform.DOScale(Vector3.one * 0.3f, 1f);
            MyGuest.animator.Play("na");
            AudioManager.Instance.PlaySoundEffect("VO/Thank you", 1f, 0);
            yield return GenerateGem();
            yield return new WaitForSeconds(2f);
            MyGuest.animator.Play("food");
            // After the gems and a 2 s pause the guest walks off to x = -10. The box is then
            // destroyed and the state reset, so the next pass builds a new box for the next
            // character.
            yield return MyGuest.transform.DOLocalMoveX(-10, 3f).WaitForCompletion();
            Destroy(backupFood.gameObject);
            backupFood = null;
            isServed = false;
            m_ServeInx++;
        }
        // Reached only once isStopServe is set.
        ToScene("MapScene");
    }


    /// <summary>
    /// Random.Range with ints excludes the upper bound, so 1 to 3 gems appear. Each pops in turn
    /// from the prefab position to a point from Extension.RandomRectArea; then each in turn jumps
    /// to starBox, is destroyed, and starBox shakes. NextButton is shown at the start, so the
    /// player can leave while gems are still flying.
    /// </summary>
    IEnumerator GenerateGem()
    {
        int count = Random.Range(1, 4);
        NextButton.gameObject.SetActive(true);
        GameObject prefab = Resources.Load<GameObject>("gem");
        List<GameObject> goes = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(prefab);
            goes.Add(go);
            var p = Extension.RandomRectArea(go.transform.position, -1, 1, -0.5f, 0.5f);
            yield return go.transform.DOMove(p, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
        }

        for (int i = 0; i < count; i++)
        {
            var go = goes[i];
            AudioManager.Instance.PlaySoundEffect("Sounds/Coin toss into piggy bank", 1f, 0);
            yield return go.transform.DOJump(starBox.transform.position, 1, 1, 0.5f).WaitForCompletion();
            Destroy(go);
            yield return starBox.transform.DOShakeScale(0.2f, 1, 10, 90, true).WaitForCompletion();
        }
    }

    private void ShowNextButton()
    {
        // Takes NextButton's y, places this object's own RectTransform at x = 800 at that height,
        // then slides it to x = -99 over 0.5 s with pixel snapping.
        var pos = NextButton.GetComponent<RectTransform>().anchoredPosition;
        GetComponent<RectTransform>().anchoredPosition = new Vector2(800, pos.y);
        NextButton.gameObject.SetActive(true);
        GetComponent<RectTransform>().DOAnchorPosX(-99, 0.5f, true);
    }

    /// <summary>
    /// A Loading prefab is created only when none is current, so the later of two calls, such as
    /// the Next button and the end of Serve, does not start a second load.
    /// </summary>
    void ToScene(string scene)
    {
        HideUI();
        if (Loading.current == null)
        {
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.delay = 0;
            loading.nextScene = scene;
        }
        Mode = SceneMode.AddPhoto;
    }
}
