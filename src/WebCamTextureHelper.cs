/*
 * Opens a device camera as a WebCamTexture and reports the result through UnityEvents. Init stores
 * the request and starts the init coroutine. That coroutine picks a device, plays it and checks
 * every frame until the first camera frame arrives or the frame budget runs out, then raises
 * OnInitedEvent or OnErrorOccurredEvent. The flags initWaiting and initDone gate the rest: Play,
 * Pause, Stop and the queries do nothing or return defaults until initDone is set. Update restarts
 * initialization whenever the screen orientation differs from the one recorded at the last
 * successful start, and each restart first disposes the old texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// WebCamTexture helper.
/// </summary>
public class WebCamTextureHelper : MonoBehaviour
{
    /// <summary>
    /// Set the name of the device to use.
    /// </summary>
    public string requestDeviceName;

    /// <summary>
    /// Set the width of WebCamTexture.
    /// </summary>
    public int requestWidth = 640;

    /// <summary>
    /// Set the height of WebCamTexture.
    /// </summary>
    public int requestHeight = 480;

    /// <summary>
    /// Set whether to use the front facing camera.
    /// </summary>
    public bool requestIsFrontFacing;

    /// <summary>
    /// Set the timeout frame count using when you still can not get the device camera pixels.
    /// </summary>
    public int timeoutFrameCount = 300;

    /// <summary>
    /// The on inited event.
    /// </summary>
    public UnityEvent OnInitedEvent;

    /// <summary>
    /// The on disposed event.
    /// </summary>
    public UnityEvent OnDisposedEvent;

    /// <summary>
    /// The on error occurred event.
    /// </summary>
    public ErrorUnityEvent OnErrorOccurredEvent;

    /// <summary>
    /// Indicates whether this instance is waiting for initialization to complete.
    /// </summary>
    private bool initWaiting = false;
    
    /// <summary>
    /// Indicates whether this instance has been initialized.
    /// </summary>
    private bool initDone = false;

    /// <summary>
    /// The screen orientation.
    /// </summary>
    private ScreenOrientation screenOrientation;

    /// <summary>
    /// The WebCamTexture.
    /// </summary>
    private WebCamTexture webCamTexture;

    /// <summary>
    /// The device cam.
    /// </summary>
    private WebCamDevice webCamDevice;

    /// <summary>
    /// The cached required rotation of frame.
    /// </summary>
    private int cachedRequiredRotation;

    /// <summary>
    /// The colors.
    /// </summary>
    private Color32[] colors;

    /// <summary>
    /// Reinitializes the camera when the screen orientation changes.
    /// </summary>
    void Update()
    {
        // The orientation is compared only after a successful start. init disposes the running
        // texture first because initDone is still true, so listeners get OnDisposedEvent and then
        // OnInitedEvent again.
        if (initDone && screenOrientation != Screen.orientation)
        {
            StartCoroutine(init());
        }
    }

    /// <summary>
    /// Initializes WebCamTexture.
    /// </summary>
    public void Init()
    {
        // While a start is in progress a second call is ignored, so this entry point never runs
        // two init coroutines at once.
        if (initWaiting)
            return;

        // Listeners set in the Inspector are kept; an event is only created when none exists, so
        // later Invoke calls have a target.
        if (OnInitedEvent == null)
            OnInitedEvent = new UnityEvent();
        if (OnDisposedEvent == null)
            OnDisposedEvent = new UnityEvent();
        if (OnErrorOccurredEvent == null)
            OnErrorOccurredEvent = new ErrorUnityEvent();

        StartCoroutine(init());
    }

    /// <summary>
    /// Initializes WebCamTexture.
    /// </summary>
    /// <param name="deviceName">Device name.</param>
    /// <param name="requestWidth">Request width.</param>
    /// <param name="requestHeight">Request height.</param>
    public void Init(string deviceName, int requestWidth, int requestHeight, bool requestIsFrontFacing)
    {
        if (initWaiting)
            return;

        // The arguments overwrite the request fields, so later restarts triggered from Update
        // reuse these values.
        this.requestDeviceName = deviceName;
        this.requestWidth = requestWidth;
        this.requestHeight = requestHeight;
        this.requestIsFrontFacing = requestIsFrontFacing;

        if (OnInitedEvent == null)
            OnInitedEvent = new UnityEvent();
        if (OnDisposedEvent == null)
            OnDisposedEvent = new UnityEvent();
        if (OnErrorOccurredEvent == null)
            OnErrorOccurredEvent = new ErrorUnityEvent();

        StartCoroutine(init());
    }

    /// <summary>
    /// Initializes WebCamTexture.
    /// </summary>
    private IEnumerator init()
    {
        // Restarting a running camera stops and drops the old texture before a new one is created.
        if (initDone)
            dispose();

        initWaiting = true;


        // A named device takes priority over the facing preference. In this branch webCamDevice is
        // left unchanged, so GetWebCamDevice and the logged facing keep their previous value.
        if (!String.IsNullOrEmpty(requestDeviceName))
        {
            // Creates the camera

            webCamTexture = new WebCamTexture(requestDeviceName, requestWidth, requestHeight);
        }
        else
        {

            // Without a name, the first device whose facing equals requestIsFrontFacing is used.
            // With devices [front, back] and a back-camera request, index 1 is chosen.
            for (int cameraIndex = 0; cameraIndex < WebCamTexture.devices.Length; cameraIndex++)
            {
                if (WebCamTexture.devices[cameraIndex].isFrontFacing == requestIsFrontFacing)
                {
                    Debug.Log(cameraIndex + " name " + WebCamTexture.devices[cameraIndex].name + " isFrontFacing " + WebCamTexture.devices[cameraIndex].isFrontFacing + " width " + requestWidth + "  height " + requestHeight);
                    webCamDevice = WebCamTexture.devices[cameraIndex];
                    webCamTexture = new WebCamTexture(webCamDevice.name, requestWidth, requestHeight);
                    break;
                }
            }
        }

        // If no device matches the facing, the first device is used whatever its facing. With no
        // devices at all, initWaiting is cleared so Init can be called again, and the coroutine
        // ends with CAMERA_DEVICE_NOT_EXIST.
        if (webCamTexture == null)
        {
            if (WebCamTexture.devices.Length > 0)
            {
                webCamDevice = WebCamTexture.devices[0];
                webCamTexture = new WebCamTexture(webCamDevice.name, requestWidth, requestHeight);
            }
            else
            {
                initWaiting = false;
                if (OnErrorOccurredEvent != null)
                    OnErrorOccurredEvent.Invoke(ErrorCode.CAMERA_DEVICE_NOT_EXIST);
                yield break;
            }
        }

        // Starts the camera

        webCamTexture.Play();


        // Frames are counted only while no camera frame has arrived. With timeoutFrameCount 300,
        // the count reaches 301 after 301 waited frames, and 301 > 300 ends the wait as a timeout.
        int initFrameCount = 0;
        bool isTimeout = false;

        while (true)
        {
            if (initFrameCount > timeoutFrameCount)
            {
                isTimeout = true;
                break;
            }
            else if (webCamTexture.didUpdateThisFrame)
            {

                Log.d("name " + webCamTexture.name + " width " + webCamTexture.width + " height " + webCamTexture.height + " fps " + webCamTexture.requestedFPS);
                Log.d("videoRotationAngle " + webCamTexture.videoRotationAngle + " videoVerticallyMirrored " + webCamTexture.videoVerticallyMirrored + " isFrongFacing " + webCamDevice.isFrontFacing);

                // The buffer is sized from the texture's actual width and height, which can differ
                // from the request. At 640 by 480 it holds 307200 entries, and it is reallocated
                // only when that product changes.
                if (colors == null || colors.Length != webCamTexture.width * webCamTexture.height)
                    colors = new Color32[webCamTexture.width * webCamTexture.height];


                // Update compares against this recorded orientation to decide when to restart.
                screenOrientation = Screen.orientation;
                initWaiting = false;
                initDone = true;

                if (OnInitedEvent != null)
                    OnInitedEvent.Invoke();

                break;
            }
            else
            {
                initFrameCount++;
                yield return 0;
            }
        }

        // On timeout the texture is stopped and dropped, initDone stays false and listeners
        // receive TIMEOUT.
        if (isTimeout)
        {
            webCamTexture.Stop();
            webCamTexture = null;

            initWaiting = false;

            if (OnErrorOccurredEvent != null)
                OnErrorOccurredEvent.Invoke(ErrorCode.TIMEOUT);
        }
    }

    /// <summary>
    /// Determines if is inited.
    /// </summary>
    /// <returns><c>true</c> if this instance is inited; otherwise, <c>false</c>.</returns>
    public bool IsInited()
    {
        return initDone;
    }



    /// <summary>
    /// Plays this instance.
    /// </summary>
    public void Play()
    {
        // Play, Pause and Stop touch the texture only after a successful start; otherwise they
        // silently do nothing.
        if (initDone)
            webCamTexture.Play();
    }

    /// <summary>
    /// Pauses this instance.
    /// </summary>
    public void Pause()
    {
        if (initDone)
            webCamTexture.Pause();
    }

    /// <summary>
    /// Stops this instance.
    /// </summary>
    public void Stop()
    {
        if (initDone)
            webCamTexture.Stop();
    }

    /// <summary>
    /// Determines whether this instance is playing.
    /// </summary>
    /// <returns><c>true</c> if this instance is playing; otherwise, <c>false</c>.</returns>
    public bool IsPlaying()
    {
        if (!initDone)
            return false;
        return webCamTexture.isPlaying;
    }

    /// <summary>
    /// Gets the WebCamTexture.
    /// </summary>
    /// <returns>The WebCamTexture.</returns>
    public WebCamTexture GetWebCamTexture()
    {
        // Returns null until initialization succeeds, so callers wait for OnInitedEvent or check
        // IsInited.
        return initDone ? webCamTexture : null;
    }

    /// <summary>
    /// Gets the WebCamDevice.
    /// </summary>
    /// <returns>The WebCamDevice.</returns>
    public WebCamDevice GetWebCamDevice()
    {
        return webCamDevice;
    }


    /// <summary>
    /// Determines whether this instance did update this frame.
    /// </summary>
    /// <returns><c>true</c> if this instance did update this frame; otherwise, <c>false</c>.</returns>
    public bool DidUpdateThisFrame()
    {
        if (!initDone)
            return false;
        return webCamTexture.didUpdateThisFrame;
    }

    /// <summary>
    /// Gets the buffer colors.
    /// </summary>
    /// <returns>The buffer colors.</returns>
    public Color32[] GetBufferColors()
    {
        // Returns the buffer allocated during initialization. It is null before the first start
        // and after Dispose, and its length is the camera frame's width times height.
        return colors;
    }

    /// <summary>
    /// To release all resource.
    /// </summary>
    private void dispose()
    {
        // Both flags are cleared first, so Play, Stop and the queries become no-ops before the
        // texture is released.
        initWaiting = false;
        initDone = false;

        if (webCamTexture != null)
        {
            webCamTexture.Stop();
            webCamTexture = null;
        }

        if (OnDisposedEvent != null)
            OnDisposedEvent.Invoke();
    }

    /// <summary>
    /// Releases all resources.
    /// </summary>
    public void Dispose()
    {
        // The texture is released if a start had completed or is still waiting for its first frame,
        // whose coroutine is stopped; the color buffer is dropped in every case. The private
        // dispose keeps the buffer for reuse across restarts.
        if (initDone || initWaiting)
        {
            StopAllCoroutines();
            dispose();
        }

        colors = null;
    }
    /// <summary>
    /// Gets the flip code.
    /// </summary>
    /// <value>The flip code.</value>
    public int FlipCode
    {
        get
        {
            // Computed on every read from the live texture, so it reflects the current rotation
            // and mirroring and needs a started camera.
            return flipMat();
        }
    }

    /// <summary>
    /// Builds a signed code. It is positive when requestIsFrontFacing is true and negative
    /// otherwise. Its magnitude is 1 to 4 for rotations of 0, 90, 180 and 270, plus 4 when the
    /// video is vertically mirrored. For example, a mirrored back camera at 90 degrees gives -6,
    /// and any other angle leaves 0. The facing comes from the request flag, not from webCamDevice.
    /// </summary>
    private int flipMat()
    {

        int FlipCode = 0;
        int rotationAngle = webCamTexture.videoRotationAngle;
        bool videoVerticallyMirrored = webCamTexture.videoVerticallyMirrored;

        if (videoVerticallyMirrored)
        {
            if (requestIsFrontFacing)
            {
                if (rotationAngle == 0)
                    FlipCode = 5;
                else if (rotationAngle == 90)
                    FlipCode = 6;
                if (rotationAngle == 180)
                    FlipCode = 7;
                else if (rotationAngle == 270)
                    FlipCode = 8;
            }
            else
            {
                if (rotationAngle == 0)
                    FlipCode = -5;
                else if (rotationAngle == 90)
                    FlipCode = -6;
                if (rotationAngle == 180)
                    FlipCode = -7;
                else if (rotationAngle == 270)
                    FlipCode = -8;
            }
        }
        else
        {
            if (requestIsFrontFacing)
            {

                if (rotationAngle == 0)
                    FlipCode = 1;
                else if (rotationAngle == 90)
                    FlipCode = 2;
                if (rotationAngle == 180)
                    FlipCode = 3;
                else if (rotationAngle == 270)
                    FlipCode = 4;
            }
            else
            {
                if (rotationAngle == 0)
                    FlipCode = -1;
                else if (rotationAngle == 90)
                    FlipCode = -2;
                if (rotationAngle == 180)
                    FlipCode = -3;
                else if (rotationAngle == 270)
                    FlipCode = -4;
            }
        }
        Debug.Log("FLIPCODE:  " + FlipCode + "    " + webCamTexture.videoRotationAngle + "    " + videoVerticallyMirrored + "    " + requestIsFrontFacing);

        return FlipCode;
    }

    /// <summary>
    /// ErrorCode
    /// </summary>
    [Serializable]
    public enum ErrorCode
    {
        /// <summary>
        /// Passed to OnErrorOccurredEvent: either no camera exists, or no frame arrived within the
        /// frame budget.
        /// </summary>
        CAMERA_DEVICE_NOT_EXIST = 0,
        TIMEOUT = 1,
    }

    /// <summary>
    /// ErrorUnityEvent
    /// </summary>
    [Serializable]
    public class ErrorUnityEvent : UnityEvent<ErrorCode>
    {

    }


}
