/*
 * Lets the player spread foam by dragging over zones and lets other tools remove it. Only the
 * FoamTool held in the static currentTool reacts. Its Update waits until the pointer has moved
 * more than 10 pixels from the press, then moves the hand and calls AddFoam each held frame,
 * spawning a prefab at each empty check point near the pointer. checkDatas, foamZonePointsList,
 * foamsDictionaries and foamAddContainers are matched by index. RemoveFoam, GetFoamCount and
 * Progress all read the same per-zone dictionaries of spawned foam.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class FoamTool : BaseTool
{
    [Space]
    [Header("Foam Tool Setting")]
    public ScribbleCheckData[] checkDatas;
    public Image hand;
    public Transform foamPrefab;
    public Transform[] foamAddContainers;

    [Header("Sound Effect")]
    public AudioClip addFoamSound;
    public AudioClip removeFoamSound;
    public string addFoamSoundPath;
    public string removeFoamSoundPath;

    [Header("Random Offset/Scale")]
    public float randomOffset = 0.25f;
    public float randomScale = 0.15f;

    public float addFoamCompleteRate = 0.95f;

    public UnityEvent onAddComplete;
    public UnityEvent onUsing;

    /// <summary>
    /// Set in AddFoam to true only when every zone has reached addFoamCompleteRate of its check
    /// points.
    /// </summary>
    private bool m_isComplete;

    private List<List<Vector2>> foamZonePointsList;
    /// <summary>
    /// One dictionary per zone, keyed by the x-y text of a check point, so each point holds at most
    /// one foam.
    /// </summary>
    private Dictionary<string, Transform>[] foamsDictionaries;

    /// <summary>
    /// The hand's local position, captured in Start and restored each time the tool is selected.
    /// </summary>
    private Vector3 m_cacheHandPos;

    /// <summary>
    /// Becomes true once a held pointer has moved more than 10 pixels from m_mousePressPos; until
    /// then no foam is added.
    /// </summary>
    private bool m_isMouseMoved;
    private Vector3 m_mousePressPos;

    /// <summary>
    /// Builds a point list and an empty dictionary for each checkData. AddFoam and RemoveFoam index
    /// these by container index, so foamAddContainers must not be longer than checkDatas.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (hand)
        {
            m_cacheHandPos = hand.transform.localPosition;
        }

        foamZonePointsList = new List<List<Vector2>>();

        foamsDictionaries = new Dictionary<string, Transform>[checkDatas.Length];
        for (int i = 0; i < checkDatas.Length; i++)
        {
            var checkData = checkDatas[i];
            var list = checkData.checkPoints;
            foamZonePointsList.Add(list);
            foamsDictionaries[i] = new Dictionary<string, Transform>();
        }
    }

    /// <summary>
    /// Clicking the selected tool deselects it. Clicking another tool first deselects the current
    /// foam tool and then selects this one.
    /// </summary>
    protected override void OnClickTool()
    {
        base.OnClickTool();

        if (this != currentTool)
        {
            DisableCurrentFoamTool();

            PlayRotateAnim();

            currentTool = this;

            if (hand)
            {
                hand.gameObject.SetActive(true);
                // Moving the hand to the last sibling matters, because Update only moves it and
                // adds foam while it stays last.
                hand.transform.SetAsLastSibling();

                hand.DOKill();
                hand.transform.localPosition = m_cacheHandPos;
                hand.color = new Color(1, 1, 1, 0);
                hand.DOFade(1f, 0.5f);
            }

            if (tool_used_sprite != null)
            {
                tool_default_Image.sprite = tool_used_sprite;
            }
        }
        else
        {
            DisableCurrentFoamTool();
        }
    }

    /// <summary>
    /// Static, acting on whichever FoamTool is selected. It fades that tool's hand out and
    /// deactivates it after 0.5 s, and clears currentTool at once.
    /// </summary>
    public static void DisableCurrentFoamTool()
    {
        if (currentTool != null && (currentTool is FoamTool))
        {
            currentTool.ResetAnim();

            var tmpCurrentFoamTool = currentTool as FoamTool;
            tmpCurrentFoamTool.hand.DOKill();
            tmpCurrentFoamTool.hand.DOFade(0f, 0.5f).OnComplete
            (() => { tmpCurrentFoamTool.hand.gameObject.SetActive(false); });

            currentTool = null;

            // The default sprite is restored only when a used sprite was set, matching the swap in
            // OnClickTool.
            if (tmpCurrentFoamTool.tool_used_sprite != null)
            {
                tmpCurrentFoamTool.tool_default_Image.sprite = tmpCurrentFoamTool.m_tool_default_sprite;
            }
        }
    }

    /// <summary>
    /// Stops the looping drag sound by path and by id. Unless keepStatus is set, it also animates
    /// all foam out, hides the hand, clears a FoamTool selection and empties the dictionaries.
    /// </summary>
    public override void ResetStatus()
    {
        ResetAnim();
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        if (dragingToolSound && !string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
        }
        m_dragingToolSoundId = null;
        m_isMouseMoved = false;
        tool_default_Image.sprite = m_tool_default_sprite;
        if (!keepStatus)
        {
            for (int i = 0; i < foamAddContainers.Length; i++)
            {
                var container = foamAddContainers[i];
                // RemoveFoarmAnim destroys each foam only after its tween, so children stay in
                // place and indexing up to childCount reaches all of them.
                for (int j = 0; j < container.childCount; j++)
                {
                    RemoveFoarmAnim(container.GetChild(j));
                }
            }

            hand.DOKill();
            hand.DOFade(0f, 0.5f).OnComplete(() =>
            {
                hand.gameObject.SetActive(false);
            });

            if (currentTool != null && (currentTool is FoamTool))
            {
                currentTool = null;
            }

            // The dictionaries are emptied at once while the foam objects are still shrinking.
            ClearFoamData();
        }
    }

    public override void InitStatus()
    {

    }

    /// <summary>
    /// Progress is computed before this call spawns anything, so it reflects earlier frames.
    /// Example: zones of 40 and 60 points with rate 0.95 and 57 foams give 57 / 95 = 0.6. At 95
    /// foams Progress reaches 1, onAddComplete fires if the previous Progress was below 1, and no
    /// more foam is spawned.
    /// </summary>
    public void AddFoam(Vector3 worldPos)
    {
        m_isComplete = true;

        float nowFoam = 0;
        float allFoam = 0;
        for (int i = 0; i < checkDatas.Length; i++)
        {
            var data = checkDatas[i];
            var checkRate = foamsDictionaries[i].Count * 1f / data.checkPoints.Count;

            nowFoam += foamsDictionaries[i].Count;
            allFoam += data.checkPoints.Count;
            m_isComplete = m_isComplete && checkRate >= addFoamCompleteRate;
        }

        bool wasComplete = Progress >= 1;
        Progress = nowFoam / (allFoam * addFoamCompleteRate);
        onUsing.Invoke();
        if (Progress>=1)
        {
           if (!wasComplete) onAddComplete.Invoke(); 
           return;
        }

        for (int i = 0; i < foamAddContainers.Length; i++)
        {
            var container = foamAddContainers[i];
            // Check points are in container local space, so the pointer is converted into it.
            var pos = container.InverseTransformPoint(worldPos);
            var list = foamZonePointsList[i];
            for (int j = 0; j < list.Count; j++)
            {
                var point = list[j];
                string key = point.x + "-" + point.y;
                var hasNoFoam = !foamsDictionaries[i].ContainsKey(key);

                // Example: a gridSize.x of 50 gives a reach of 0.5 local units around each point.
                var isNear = Vector2.Distance(pos, point) < (checkDatas[i].gridSize.x * 0.01f);
                if (hasNoFoam && isNear)
                {
                    var foamInstance = Instantiate(foamPrefab);
                    foamInstance.parent = container;

                    foamInstance.localScale = Vector3.zero;

                    // Example: a prefab scale of 1 gives tmpOffset 0.1, a random scale between 0.9
                    // and 1 + randomScale, and a tween target of 60% of that.
                    var tmpOffset = foamPrefab.localScale.x/ 10f;
                    var tmpScale = foamPrefab.localScale.x + Random.Range(-tmpOffset, randomScale);

                    // Each new foam gets a more negative local z from the container's child count,
                    // giving each one a distinct depth.
                    foamInstance.localPosition =
                        new Vector3(point.x + Random.Range(-randomOffset, randomOffset),
                            point.y + Random.Range(-randomOffset, randomOffset),
                            -container.childCount * 0.01f);
                    foamInstance.DOScale(tmpScale * 0.6f, 0.3f);

                    // Registering the key stops later calls from spawning on this point again.
                    foamsDictionaries[i][key] = foamInstance;


                    if (addFoamSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSound);
                    }
                    else if (!string.IsNullOrEmpty(addFoamSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unlike AddFoam, the radius is compared directly in container local units. The callback gets
    /// the remaining count across this tool's zones and runs even when nothing was removed.
    /// </summary>
    public void RemoveFoam(Vector3 worldPos, float radius, System.Action<int> onRemoveFoam = null)
    {
        for (int i = 0; i < foamAddContainers.Length; i++)
        {
            var container = foamAddContainers[i];
            var list = foamZonePointsList[i];
            var pos = container.InverseTransformPoint(worldPos);
            for (int j = 0; j < list.Count; j++)
            {
                var point = list[j];
                string key = point.x + "-" + point.y;
                if (foamsDictionaries[i].ContainsKey(key) && Vector2.Distance(pos, point) < radius)
                {
                    RemoveFoarmAnim(foamsDictionaries[i][key]);
                    foamsDictionaries[i].Remove(key);
                }
            }
        }

        onRemoveFoam?.Invoke(foamsDictionaries.Sum(t => t.Count));
    }
    public int GetFoamCount()
    {
        return foamsDictionaries.Sum(t => t.Count);
    }

    /// <summary>
    /// Plays the removal sound for each foam, shrinks it to zero over 0.25 s, then destroys its
    /// GameObject.
    /// </summary>
    private void RemoveFoarmAnim(Transform foam)
    {
        if (removeFoamSound)
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSound);
        }
        else if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }
        foam.DOScale(0, 0.25f).OnComplete(() => { Destroy(foam.gameObject); });
    }

    /// <summary>
    /// Clears only the tracking; spawned foam objects are left in the scene.
    /// </summary>
    public void ClearFoamData()
    {
        for (int i = 0; i < foamsDictionaries.Length; i++)
        {
            foamsDictionaries[i].Clear();
        }
    }


    /// <summary>
    /// Dragging the tool also selects it, so Update starts spreading foam.
    /// </summary>
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        currentTool = this;
    }

    private void Update()
    {
        if (currentTool == this)
        {
            // The press position is kept only while not already moving, so each stroke's 10-pixel
            // threshold is measured from its own press. m_OnToolStart fires on every press.
            if (Input.GetMouseButtonDown(0))
            {
                if (!m_isMouseMoved)
                {
                    m_mousePressPos = Input.mousePosition;
                }
                m_OnToolStart.Invoke();
                if (startDragSound)
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSound);
                }
                else if (!string.IsNullOrEmpty(startDragSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (!m_isMouseMoved && Vector3.Distance(Input.mousePosition,m_mousePressPos)>10)
                {
                    m_isMouseMoved = true;
                    
                    // The looping drag sound starts once per stroke, and its id is kept so it can
                    // be stopped.
                    if (string.IsNullOrEmpty(m_dragingToolSoundId))
                    {
                        if (dragingToolSound)
                        {
                            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1f, true, false);
                        }
                        else if (!string.IsNullOrEmpty(dragingToolSoundPath))
                        {
                            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1f, true, false);
                        }
                    }
                }

                if (m_isMouseMoved)
                {
                    // The pointer is mapped into the hand's parent rect with the main camera. Foam
                    // is added at the hand's world position only while the hand is the last
                    // sibling.
                    if (hand && RectTransformUtility.ScreenPointToLocalPointInRectangle(hand.transform.parent as RectTransform, Input.mousePosition, Camera.main, out Vector2 handPos))
                    {
                        if (hand.transform.GetSiblingIndex() == hand.transform.parent.childCount - 1)
                        {
                            hand.rectTransform.anchoredPosition = handPos;
                            AddFoam(hand.transform.position);
                        }
                    }
                    else
                    {
                        // With no hand, or when the point cannot be mapped, foam is added straight
                        // under the pointer.
                        AddFoam(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    }
                }
            }

            // Release is handled only after movement, so a press without a drag raises
            // m_OnToolStart but not m_OnToolEnd.
            if (Input.GetMouseButtonUp(0)&& m_isMouseMoved)
            {
                if (endDragSound)
                {
                    AudioManager.Instance.PlaySoundEffect(endDragSound);
                }
                else if (!string.IsNullOrEmpty(endDragSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
                }
                if (!string.IsNullOrEmpty(m_dragingToolSoundId))
                {
                    AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
                    m_dragingToolSoundId = null;
                }
                m_isMouseMoved = false;
                m_OnToolEnd.Invoke();
            }
        }
    }
}
