/*
 * Places decoration items from a prefab into a container. AddSticker places them at the pointer on
 * click; the public My_AddSticker places them at pos when set, with a small vertical jitter. Both
 * paths cap the list at maxCount by destroying the oldest item, set each image to resourcePath
 * plus displayIndex plus ".png", restack the container's depths and raise OnClick.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DrawItem : MonoBehaviour
{
	public int displayIndex;

	public string resourcePath;

	public string prefabName;

	public Transform container;

	public bool IsRotate;

	public float ItemScale;

	public int layer;

	public Transform pos;

	public int maxCount = 20;

	private List<Transform> dropItems = new List<Transform>();

	public event Action OnClick;

	private void Start()
	{
		// A scale left at 0 would tween items down to nothing, so 0 is replaced with 1.
		if (ItemScale == 0f)
		{
			ItemScale = 1f;
		}
	}

	public void My_AddSticker()
	{
		// Index 0 or below means nothing is selected.
		if (displayIndex <= 0)
		{
			return;
		}
		if (dropItems.Count >= maxCount)
		{
			removeFrontItem();
		}
		AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
		Transform item = UnityEngine.Object.Instantiate(Resources.Load<Transform>(prefabName));
		item.parent = container;
		item.localScale = Vector3.zero;
		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (pos != null)
		{
			position = pos.position;
		}
		position.z = container.position.z;
		// The jitter of up to 0.2 either way also applies when pos is unset and the pointer is
		// used.
		position.y += UnityEngine.Random.Range(-0.2f, 0.2f);
		item.position = position;
		item.DOScale(ItemScale, 0.5f);
		dropItems.Add(item);
		if (IsRotate)
		{
			item.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
		}
		// A layer of 0 keeps the prefab's own sorting order.
		if (layer != 0)
		{
			item.GetComponent<SpriteRenderer>().sortingOrder = layer;
		}
		// Example: resourcePath "items/a" with displayIndex 3 gives "items/a3.png", so the path
		// must carry its own trailing separator.
		item.GetComponent<DynamicAsset>().url = resourcePath + displayIndex + ".png";
		container.GetComponent<DecorationContainer>().RefreshChildZPosition();
		if (OnClick != null)
		{
			OnClick();
		}
	}

	public void OnMouseDown()
	{
		if (enabled && !InputUtil.CheckMouseOnUI())
		{
			AddSticker();
		}
	}

	private void AddSticker()
	{
		if (displayIndex <= 0)
		{
			return;
		}
		if (dropItems.Count >= maxCount)
		{
			removeFrontItem();
		}
		AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
		Transform item = UnityEngine.Object.Instantiate(Resources.Load<Transform>(prefabName));
		item.parent = container;
		item.localScale = Vector3.zero;
		// Unlike My_AddSticker, this path always uses the pointer with no jitter.
		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		position.z = container.position.z;
		item.position = position;
		item.DOScale(ItemScale, 0.5f);
		dropItems.Add(item);
		if (IsRotate)
		{
			item.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
		}
		if (layer != 0)
		{
			item.GetComponent<SpriteRenderer>().sortingOrder = layer;
		}
		item.GetComponent<DynamicAsset>().url = resourcePath + displayIndex + ".png";
		container.GetComponent<DecorationContainer>().RefreshChildZPosition();
		if (OnClick != null)
		{
			OnClick();
		}
	}

	private void removeFrontItem()
	{
		Transform frontItem = dropItems[0];
		dropItems.RemoveAt(0);
		UnityEngine.Object.Destroy(frontItem.gameObject);
	}

	public void ClearAll()
	{
		foreach (Transform dropItem in dropItems)
		{
			UnityEngine.Object.Destroy(dropItem.gameObject);
		}
		dropItems.RemoveAll((Transform item) => true);
	}
}
