/*
 * Drops a candy sprite at the pointer each time this object is clicked, keeps at most maxCount
 * candies and raises OnClick after each one.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DrawCandy : MonoBehaviour
{
	public int candyIndex;

	public Transform container;

	public int maxCount = 20;

	private List<Transform> dropItems = new List<Transform>();

	public event Action OnClick;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnMouseDown()
	{
		if (enabled && !InputUtil.CheckMouseOnUI())
		{
			AddCandy();
		}
	}

	private void AddCandy()
	{
		// An index of 0 or less means no candy type is chosen, so clicks do nothing.
		if (candyIndex <= 0)
		{
			return;
		}
		// At the limit the oldest candy is destroyed first. With maxCount 20, the 21st click
		// removes the first candy and the count stays at 20.
		if (dropItems.Count >= maxCount)
		{
			removeFrontItem();
		}
		Transform candy = UnityEngine.Object.Instantiate(Resources.Load<Transform>("Candy"));
		candy.parent = container;
		candy.localScale = Vector3.zero;
		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		position.z = container.position.z;
		candy.position = position;
		candy.DOScale(Vector3.one, 0.5f);
		dropItems.Add(candy);
		candy.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
		candy.GetComponent<SpriteRenderer>().sprite = SpriteLoader.LoadSprite("dec/candy/candy_" + candyIndex);
		// Restacks depths so the newest candy gets the lowest z.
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
