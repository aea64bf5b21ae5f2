/*
 * Each click on this object places a sticker at the pointer and keeps it as a child. That child
 * list serves as a capped history of placed stickers. Every sticker grows in from zero scale
 * through a DOTween scale and gets a random spin. Clear destroys all of them.
 */
using UnityEngine;
using DG.Tweening;

public class DrawSticker : MonoBehaviour
{
    public int displayIndex = 0;
    public string resourcePath;

    public string prefabName;
    public int maxCount = 20;
    public bool drawEnable = true;

    private void Start()
    {
    }

    public void OnMouseDown()
    {
        // Clicks over UI, or while drawEnable is off, are ignored, so the tap hint is hidden only
        // when a sticker is actually placed.
        if (enabled && !InputUtil.CheckMouseOnUI() && drawEnable == true)
        {
            AddSticker();
            Messenger.DispatchEvent(GameIndicatior.EVENT_HIDE_TAP);
        }
    }

    private void AddSticker()
    {
        if (displayIndex < 0)
            return; //未初始化之前不产生新的item


        // Keeps at most maxCount stickers by dropping the oldest child, index 0, before the new
        // one is parented.
        if (transform.childCount >= maxCount)
        {
            //如果当前的孩子数目大于maxCount，删除第一个
            Destroy(transform.GetChild(0).gameObject);
        }
        Transform prefab = Resources.Load<Transform>(prefabName);
        Transform go = Instantiate(prefab);
        go.parent = transform;
        go.localScale = Vector3.zero;
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Overrides the depth that ScreenToWorldPoint returns from the camera with a fixed z of
        // -1.
        pos.z = -1;
        go.position = pos;
        go.DOScale(Vector3.one, 0.5f);
        go.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));

        //初始化贴纸

        go.GetComponent<SpriteRenderer>().sprite =
            SpriteLoader.LoadSprite(resourcePath + displayIndex);
    }

    public void Clear()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            Destroy(child.gameObject);
        }
    }
}
