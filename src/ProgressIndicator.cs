/*
 * Drives an Image fill bar through Messenger events. A show event registers a key and reveals the
 * bar, set events give a target fill, and Update animates the fill toward that target. Keys in
 * progressDic mark which progress sources are known, and setProgress only checks whether a key
 * exists. When the fill gets within 0.01 of full, the bar hides itself and its key is dropped.
 */
using UnityEngine;
using System;

public class ProgressIndicator : MonoBehaviour
{
    public const string EVENT_SHOW_PROGRESS = "event_show_progress_indicator";
    public const string EVENT_HIDE_PROGRESS = "event_hide_progress_indicator";
    public const string EVENT_SET_PROGRESS = "event_set_progress_indicator_progress";
    public const string EVENT_RESET_PROGRESS = "event_reset_progress_indicator_progress";
    public UnityEngine.UI.Image background;
    public UnityEngine.UI.Image progress;
    public UnityEngine.UI.Image mark;

    /// <summary>
    /// Fill that Update still has to add, used up in steps of m_speed per frame.
    /// </summary>
    float m_tempAddPercent = 0;

    /// <summary>
    /// Fill added per frame; a gap of 0.4 takes 0.4 / 0.008 = 50 frames.
    /// </summary>
    float m_speed = 0.008f;
    string m_currentProgressKey = string.Empty;

    System.Collections.Generic.Dictionary<string, float> progressDic = new System.Collections.Generic.Dictionary<string, float>();

    void resetProgress()
    {
        progress.fillAmount = 0;
        m_tempAddPercent = 0;
        m_currentProgressKey = string.Empty; ;
    }
    void resetProgress(string key)
    {
        removeProgressKey(key);
        resetProgress();
    }

    /// <summary>
    /// 显示指定progress对象的进度条
    /// </summary>
    /// <param name="key"></param>
    public void showProgress(string key)
    {
        float percent = 0;
        //判断是否存在此key的缓冲配置
        if (!progressDic.TryGetValue(key, out percent))
        {
            addProgressKey(key);
        }
        m_currentProgressKey = key;
        background.gameObject.SetActive(true);
    }

    /// <summary>
    /// 切换指定progress对象的进度条
    /// </summary>
    /// <param name="key"></param>
    void swithProgress(string key, float percent)
    {
        m_currentProgressKey = key;
        progress.fillAmount = percent;
    }

    /// <summary>
    /// 添加某个指定progress对象的进度缓冲key
    /// </summary>
    /// <param name="key"></param>
    void addProgressKey(string key)
    {
        // An empty key is not registered; showProgress then sets the current key to empty, so
        // Update does nothing.
        if (key == string.Empty)
        {
            return;
        }
        progressDic.Add(key, 0);
        m_currentProgressKey = key;
    }
    /// <summary>
    /// 移除某个指定progress对象的进度缓冲配置
    /// </summary>
    /// <param name="key"></param>
    void removeProgressKey(string key)
    {
        if (key == string.Empty)
        {
            Debug.Log("this was something wrong with the key: " + key);
            return;
        }

        progressDic.Remove(key);
    }

    public void hideProgress()
    {
        mark.gameObject.SetActive(false);
        background.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    /// <param name="key"></param>
    /// <param name="percent"></param>
    public void setProgress(string key, float percent)
    {
        float currentPercent = 0;//当前进度
        //判断是否存在此key的缓冲配置
        if (!progressDic.TryGetValue(key, out currentPercent))
        {
            return;
        }

        //set progress
        if (m_currentProgressKey != key)
        {
            // Changing to another source jumps the fill straight to the new value without
            // animating.
            swithProgress(key, percent);
        }
        else if (percent > progress.fillAmount)
        {
            m_tempAddPercent = percent - progress.fillAmount;
        }
    }


    private void OnEnable()
    {
        // Each listener is removed in OnDisable with the same signature, so a disabled indicator
        // stops reacting to events.
        Messenger.AddListener<string>(EVENT_SHOW_PROGRESS, showProgress);
        Messenger.AddListener(EVENT_HIDE_PROGRESS, hideProgress);
        Messenger.AddListener<string, float>(EVENT_SET_PROGRESS, setProgress);
        Messenger.AddListener<string>(EVENT_RESET_PROGRESS, resetProgress);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<string>(EVENT_SHOW_PROGRESS, showProgress);
        Messenger.RemoveListener(EVENT_HIDE_PROGRESS, hideProgress);
        Messenger.RemoveListener<string, float>(EVENT_SET_PROGRESS, setProgress);
        Messenger.RemoveListener<string>(EVENT_RESET_PROGRESS, resetProgress);
    }

    private void Update()
    {
        if (m_currentProgressKey == string.Empty)
        {
            return;
        }
        float hasAddPercent = m_tempAddPercent - m_speed;
        // A remainder smaller than m_speed is never applied, so the fill can stop slightly short
        // of its target.
        if (hasAddPercent >= 0)
        {
            m_tempAddPercent = hasAddPercent;
            progress.fillAmount += m_speed;
            // Being within 0.01 of 1 counts as done, which absorbs the float error from the 0.008
            // steps.
            if (Math.Abs(progress.fillAmount - 1) < 0.01f)
            {
                hideProgress();
                removeProgressKey(m_currentProgressKey);
                resetProgress();
            }
        }
    }
}
