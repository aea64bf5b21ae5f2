/*
 * Lets a dragged tool erase one or two RenderTexturePainter canvases and tracks how much of a set
 * of check zones the tool has passed over. Start copies each ScribbleCheckData's points into
 * mutable lists. Each drag begin sets up the canvases for erasing and spawns one temporary
 * scribble painter per canvas. Each drag move draws on every canvas and temp painter, removes the
 * zone points the tool reaches, recomputes Progress and fires onAddComplete on the move that takes
 * it to 1. Drag end stamps each temp painter's render texture onto its canvas and destroys the
 * temp painter, so begin, drag and end must come in that order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卸妆类玩法公用工具1
/// </summary>
public class MakeupTool : BaseTool
{
    /// <summary>
    /// painterCanvas is the main canvas; sourceTex wins over sourceTexPath, which is looked up in
    /// BasePageManager.cacheTexture2D.
    /// </summary>
    [Header("Makeup Tool"), Space]

    public RenderTexturePainter painterCanvas;
    public Texture2D penTex;
    public Texture2D sourceTex;
    public string sourceTexPath;

    /// <summary>
    /// The real canvases get 0.9 × penScale while the temp painters get the full value, e.g.
    /// penScale 2 gives brush scales 1.8 and 2.
    /// </summary>
    public float penScale = 1f;

    /// <summary>
    /// The second canvas is optional; when painterCanvas2 is null no second temp painter is made,
    /// and drawing and drag end skip it.
    /// </summary>
    [Header("第二个")]
    public RenderTexturePainter painterCanvas2;
    public Texture2D sourceTex2;
    public string sourceTexPath2;

    /// <summary>
    /// checkDatas and containers are parallel: containers[i] gives the local space in which
    /// checkDatas[i]'s points are compared, so containers needs at least as many entries.
    /// </summary>
    public ScribbleCheckData[] checkDatas;
    public Transform[] containers;

    /// <summary>
    /// onAddComplete fires on the move where Progress first reaches 1; onUsing fires on every drag
    /// move.
    /// </summary>
    public UnityEvent onAddComplete;
    public UnityEvent onUsing;

    /// <summary>
    /// Fraction of all check points that must be removed for Progress to reach 1.
    /// </summary>
    public float addFoamCompleteRate = 0.75f;
    /// <summary>
    /// Recomputed on every drag move; it ends true only if every zone reached addFoamCompleteRate
    /// on that move.
    /// </summary>
    bool m_isComplete = false;

    protected RenderTexturePainter m_tempPainterCanvas;
    protected RenderTexturePainter m_tempPainterCanvas2;

    /// <summary>
    /// Per zone, the points the tool has not reached yet; entries are only ever removed in this
    /// class.
    /// </summary>
    List<List<Vector2>> targetZonePointsList;

    protected override void Start()
    {
        base.Start();

        // Builds new lists so removals leave checkDatas[i].checkPoints intact, whose Count still
        // serves as the zone total.
        targetZonePointsList = new List<List<Vector2>>();
        for(int i=0; i<checkDatas.Length; i++)
        { 
            var pList = checkDatas[i].checkPoints;
            List<Vector2> v2List = new List<Vector2>();
            for(int j=0;j<pList.Count; j++)
            {
                // Only x and y are kept, so hit tests happen in the container's local XY plane.
                Vector2 v2 = new Vector2(pList[j].x, pList[j].y);
                v2List.Add(v2);
            }

            targetZonePointsList.Add(v2List);
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        BaseTool.currentTool = this;

        // On first use, pick the source texture; in Copy mode it is then replaced by a new ARGB32
        // texture of the same size with repeat wrap before Init.
        if (!painterCanvas.isInited)
        {
            if (sourceTex)
            {
                painterCanvas.sourceTexture = sourceTex;
            }
            else
            {
                painterCanvas.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath];
            }

            if (painterCanvas.paintType == RenderTexturePainter.PaintType.Copy)
            {
                Texture2D tempTex = new Texture2D(painterCanvas.sourceTexture.width, painterCanvas.sourceTexture.height, TextureFormat.ARGB32, false);
                tempTex.wrapMode = TextureWrapMode.Repeat;
                painterCanvas.sourceTexture = tempTex;
            }

            painterCanvas.Init();
        }
        else
        {
            if (sourceTex)
            {
                painterCanvas.sourceTexture = sourceTex;
            }
            else if (!string.IsNullOrEmpty(sourceTexPath))
            {
                painterCanvas.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath];
            }
        }

        // Brush settings are reapplied on every drag begin because the previous drag end turned
        // isErase off.
        painterCanvas.penColor = Color.white;
        painterCanvas.canvasColor = Color.white;
        painterCanvas.isErase = true;
        painterCanvas.penTex = penTex;
        painterCanvas.brushScale = penScale * 0.9f;
        painterCanvas.penMat.SetFloat("_Cutoff", 0.99f);

        if (painterCanvas2)
        {
            if (!painterCanvas2.isInited)
            {
                if (sourceTex2)
                {
                    painterCanvas2.sourceTexture = sourceTex2;
                }
                else
                {
                    painterCanvas2.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath2];
                }

                if (painterCanvas2.paintType == RenderTexturePainter.PaintType.Copy)
                {
                    Texture2D tempTex = new Texture2D(painterCanvas2.sourceTexture.width, painterCanvas2.sourceTexture.height, TextureFormat.ARGB32, false);
                    tempTex.wrapMode = TextureWrapMode.Repeat;
                    painterCanvas2.sourceTexture = tempTex;
                }

                painterCanvas2.Init();
            }
            else
            {
                if (sourceTex2)
                {
                    painterCanvas2.sourceTexture = sourceTex2;
                }
                else if (!string.IsNullOrEmpty(sourceTexPath2))
                {
                    painterCanvas2.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath2];
                }
            }

            painterCanvas2.penColor = Color.white;
            painterCanvas2.canvasColor = Color.white;
            painterCanvas2.isErase = true;
            painterCanvas2.penTex = penTex;
            painterCanvas2.brushScale = penScale * 0.9f;
            painterCanvas2.penMat.SetFloat("_Cutoff", 0.99f);
        }

        // Runs after the canvases are set up because the temp painters copy their size, shaders,
        // mask, sorting and transform.
        CreateTempPainter();
        m_OnToolStart.Invoke();
    }

    /// <summary>
    /// Builds a Scribble-mode painter on a new GameObject for each real canvas, placed under the
    /// same parent with the same scale and rotation, and shares its mesh.
    /// </summary>
    protected virtual void CreateTempPainter()
    {
        GameObject tempGO = new GameObject("temp paint canvas");
        m_tempPainterCanvas = tempGO.AddComponent<RenderTexturePainter>();
        m_tempPainterCanvas.sortingLayerName = painterCanvas.sortingLayerName;
        m_tempPainterCanvas.sortingOrder = painterCanvas.sortingOrder;
        // With useSourceTexSize off, the temp canvas takes its size from the real canvas's
        // canvasWidth and canvasHeight.
        m_tempPainterCanvas.useSourceTexSize = false;
        m_tempPainterCanvas.canvasWidth = painterCanvas.canvasWidth;
        m_tempPainterCanvas.canvasHeight = painterCanvas.canvasHeight;
        m_tempPainterCanvas.paintShader = painterCanvas.paintShader;
        m_tempPainterCanvas.scribbleShader = painterCanvas.scribbleShader;
        m_tempPainterCanvas.paintType = RenderTexturePainter.PaintType.Scribble;

        if (sourceTex)
        {
            m_tempPainterCanvas.sourceTexture = sourceTex;
        }
        else
        {
            m_tempPainterCanvas.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath];
        }

        // Falls back to the real canvas's pen texture when no penTex is assigned.
        m_tempPainterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
        m_tempPainterCanvas.maskTexture = painterCanvas.maskTexture;
        m_tempPainterCanvas.brushScale = penScale;
        // Auto init is turned off because Init is called below after the transform has been
        // placed.
        m_tempPainterCanvas.isAutoInit = false;
        m_tempPainterCanvas.isAutoDestroy = true;

        /// 缩放比例
        tempGO.transform.parent = painterCanvas.transform.parent;
        // Offset by -0.0001 on local z so the temp canvas does not sit exactly on the real one.
        tempGO.transform.localPosition = painterCanvas.transform.localPosition + new Vector3(0, 0, -0.0001f);
        tempGO.transform.localScale = painterCanvas.transform.localScale;
        tempGO.transform.localRotation = painterCanvas.transform.localRotation;

        m_tempPainterCanvas.Init();
        m_tempPainterCanvas.penMat.SetFloat("_Cutoff", 0.99f);
        // Sharing the real canvas's mesh makes the temp painter cover the same shape.
        tempGO.GetComponent<MeshFilter>().sharedMesh = painterCanvas.GetComponent<MeshFilter>().sharedMesh;

        // Same setup for the second canvas, using sourceTex2 or sourceTexPath2.
        if (painterCanvas2)
        {
            GameObject tempGO2 = new GameObject("temp paint canvas");
            m_tempPainterCanvas2 = tempGO2.AddComponent<RenderTexturePainter>();
            m_tempPainterCanvas2.sortingLayerName = painterCanvas2.sortingLayerName;
            m_tempPainterCanvas2.sortingOrder = painterCanvas2.sortingOrder;
            m_tempPainterCanvas2.useSourceTexSize = false;
            m_tempPainterCanvas2.canvasWidth = painterCanvas2.canvasWidth;
            m_tempPainterCanvas2.canvasHeight = painterCanvas2.canvasHeight;
            m_tempPainterCanvas2.paintShader = painterCanvas2.paintShader;
            m_tempPainterCanvas2.scribbleShader = painterCanvas2.scribbleShader;
            m_tempPainterCanvas2.paintType = RenderTexturePainter.PaintType.Scribble;

            if (sourceTex2)
            {
                m_tempPainterCanvas2.sourceTexture = sourceTex2;
            }
            else
            {
                m_tempPainterCanvas2.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath2];
            }

            m_tempPainterCanvas2.penTex = penTex != null ? penTex : painterCanvas2.penTex;
            m_tempPainterCanvas2.maskTexture = painterCanvas2.maskTexture;
            m_tempPainterCanvas2.brushScale = penScale;
            m_tempPainterCanvas2.isAutoInit = false;
            m_tempPainterCanvas2.isAutoDestroy = true;

            /// 缩放比例
            tempGO2.transform.parent =painterCanvas2.transform.parent;
            tempGO2.transform.localPosition = painterCanvas2.transform.localPosition + new Vector3(0, 0, -0.0001f);
            tempGO2.transform.localScale = painterCanvas2.transform.localScale;
            tempGO2.transform.localRotation = painterCanvas2.transform.localRotation;

            m_tempPainterCanvas2.Init();
            m_tempPainterCanvas2.penMat.SetFloat("_Cutoff", 0.99f);
            tempGO2.GetComponent<MeshFilter>().sharedMesh =painterCanvas2.GetComponent<MeshFilter>().sharedMesh;
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // The paint point is triggerPos when set, otherwise the dragged object, projected to
        // screen space with Camera.main.
        Transform trsf = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        Vector3 trsfScreenPos = Camera.main.WorldToScreenPoint(trsf.position);
        painterCanvas.Drawing(trsfScreenPos, null, false);
        m_tempPainterCanvas.Drawing(trsfScreenPos, null, false);
        // m_tempPainterCanvas2 only exists when painterCanvas2 was set at drag begin.
        if (m_tempPainterCanvas2)
        {
            painterCanvas2.Drawing(trsfScreenPos, null, false);
            m_tempPainterCanvas2.Drawing(trsfScreenPos, null, false);
        }

        m_isComplete = true;
        float remainingCount = 0;
        float totalCount = 0;

        for (int i = 0; i < checkDatas.Length; i++)
        {
            Transform rtsf = containers[i];
            Vector2 trsfLocalPos = rtsf.InverseTransformPoint(trsf.position);

            List<Vector2> pointList = targetZonePointsList[i];
            // Loops backwards so removing a point does not skip the entries that have not been
            // visited yet.
            for (int j = pointList.Count - 1; j >= 0; --j)
            {
                Vector2 p = pointList[j];
                // Hit radius is gridSize.x × 0.01 in container local units, e.g. gridSize.x 20
                // gives 0.2.
                if (Vector2.Distance(trsfLocalPos, p) < checkDatas[i].gridSize.x * 0.01f)
                {
                    targetZonePointsList[i].Remove(p);
                }
            }

            int total = checkDatas[i].checkPoints.Count;
            // E.g. total 50 with 10 points left gives 0.8, which meets the default rate of 0.75.
            float curProgress = 1 - targetZonePointsList[i].Count * 1f / total;
            m_isComplete = m_isComplete && (curProgress >= addFoamCompleteRate);

            remainingCount += targetZonePointsList[i].Count;
            totalCount += total;
        }

        // wasComplete is read before Progress is updated, so onAddComplete fires only on the move
        // that crosses 1.
        bool wasComplete = Progress >= 1.0f;
        // Removed points divided by the number needed, e.g. 100 points at rate 0.75: 60 removed
        // gives 0.8, 75 gives 1.0, 90 gives 1.2; it is not clamped.
        Progress = (totalCount - remainingCount) / (totalCount * addFoamCompleteRate);
        onUsing.Invoke();
        if (Progress >= 1.0f && !wasComplete)
        {
            onAddComplete.Invoke();
        }
    }

    /// <summary>
    /// Ends the stroke by blending each temp painter's result into its real canvas, then removes
    /// the temp painter.
    /// </summary>
    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        painterCanvas.isErase = false;
        // The temp canvas material gets blend values 1 and 0 before it is used to stamp the temp
        // render texture onto painterCanvas.
        m_tempPainterCanvas.canvasMat.SetFloat("_BlendSrc", 1);
        m_tempPainterCanvas.canvasMat.SetFloat("_BlendDst", 0);
        // Must run before the destroy below because it reads the temp painter's renderTexture and
        // canvasMat.
        painterCanvas.ClickDraw(Camera.main.WorldToScreenPoint(m_tempPainterCanvas.transform.position), Camera.main, m_tempPainterCanvas.renderTexture, 1, m_tempPainterCanvas.canvasMat);
        painterCanvas.EndDraw();
        m_tempPainterCanvas.EndDraw();
        DestroyImmediate(m_tempPainterCanvas.gameObject);
        // Cleared so the next drag begin creates a fresh temp painter.
        m_tempPainterCanvas = null;

        if (m_tempPainterCanvas2)
        {
            painterCanvas2.isErase = false;
            m_tempPainterCanvas2.canvasMat.SetFloat("_BlendSrc", 1);
            m_tempPainterCanvas2.canvasMat.SetFloat("_BlendDst", 0);
            painterCanvas2.ClickDraw(Camera.main.WorldToScreenPoint(m_tempPainterCanvas2.transform.position), Camera.main, m_tempPainterCanvas2.renderTexture, 1, m_tempPainterCanvas2.canvasMat);
            painterCanvas2.EndDraw();
            m_tempPainterCanvas2.EndDraw();
            DestroyImmediate(m_tempPainterCanvas2.gameObject);
            m_tempPainterCanvas2 = null;
        }

        m_OnToolEnd.Invoke();
    }
}
