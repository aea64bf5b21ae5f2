/*
 * Shakes sprinkles out at the pointer. When displayIndex is above 0 and this object's collider is
 * enabled, each click outside the UI spawns generateCount drop items into the container. Each item
 * gets this object's PolygonCollider2D as its trigger area. Each item also reports its destruction
 * through OnDestory, which takes it off the tracking list that ClearAll walks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrawSprinkle : MonoBehaviour
{
	public Transform dropSprinklePrefab;

	private SpriteRenderer renderDisplay;

	private PolygonCollider2D col;

	public Transform container;

	private int _displayIndex;

	public int generateCount = 10;

	private List<Transform> dropSprinkles = new List<Transform>();

	private List<Sprite> dropSprinkleSprites = new List<Sprite>();

	/// <summary>
	/// Number of sprite variants for each sprinkle type, indexed by displayIndex - 1. The 15
	/// entries allow displayIndex values 1 to 15.
	/// </summary>
	private int[] sprinkleCount = new int[15]
	{
		2, 2, 1, 2, 1, 2, 2, 1, 3, 2,
		2, 2, 3, 1, 3
	};

	public int displayIndex
	{
		get
		{
			return _displayIndex;
		}
		set
		{
			// Reloads only on a real change, so setting the same index again keeps the loaded
			// sprites.
			if (_displayIndex != value)
			{
				_displayIndex = value;
				loadSprinkleSprite();
			}
		}
	}

	public event Action OnClick;

	private void Start()
	{
		if (renderDisplay == null)
		{
			renderDisplay = GetComponent<SpriteRenderer>();
		}
		if (col == null)
		{
			col = GetComponent<PolygonCollider2D>();
		}
	}

	private string getSprinkleUrl()
	{
		return "dec/sprinkles/x/sprinkles" + _displayIndex + "_";
	}

	private void loadSprinkleSprite()
	{
		dropSprinkleSprites.RemoveAll((Sprite spr) => true);
		// Example: displayIndex 9 reads sprinkleCount[8] = 3 and loads sprinkles9_1 to
		// sprinkles9_3.
		for (int i = 0; i < sprinkleCount[_displayIndex - 1]; i++)
		{
			string path = getSprinkleUrl() + (i + 1);
			Sprite item = SpriteLoader.LoadSprite(path);
			dropSprinkleSprites.Add(item);
		}
	}

	private void generateDropItem()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Shake sprinkles");
		for (int i = 0; i < generateCount; i++)
		{
			Transform sprinkle = UnityEngine.Object.Instantiate(dropSprinklePrefab);
			sprinkle.parent = container;
			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			position.z = container.position.z;
			// Spreads each item up to 0.5 to either side of the pointer.
			position.x = UnityEngine.Random.Range(-0.5f, 0.5f) + position.x;
			sprinkle.position = position;
			DropItem dropItem = sprinkle.GetComponent<DropItem>();
			dropItem.triggerCollider = col;
			dropItem.OnDestory += onDropItemDestory;
			sprinkle.localScale = Vector3.one;
			// The image is assigned only when a sprite set has been loaded for the current index.
			if (dropSprinkleSprites.Count > 0)
			{
				sprinkle.GetComponent<DynamicAsset>().url = "chiken_nuggets/step10/sprinkles" + _displayIndex + ".png";
			}
			dropSprinkles.Add(sprinkle);
		}
		container.GetComponent<DecorationContainer>().RefreshChildZPosition();
		if (OnClick != null)
		{
			OnClick();
		}
	}

	private void onDropItemDestory(GameObject go)
	{
		dropSprinkles.Remove(go.transform);
	}

	public void ClearAll()
	{
		foreach (Transform dropSprinkle in dropSprinkles)
		{
			UnityEngine.Object.Destroy(dropSprinkle.gameObject);
		}
		dropSprinkles.RemoveAll((Transform sprinkle) => true);
	}

	private void Update()
	{
		if (_displayIndex <= 0 || InputUtil.CheckMouseOnUI())
		{
			return;
		}
		if (Input.GetMouseButtonDown(0) && GetComponent<Collider2D>().enabled)
		{
			generateDropItem();
		}
	}

	public void RefreshSprinkleArea()
	{
		if (col)
		{
			UnityEngine.Object.Destroy(col);
			col = null;
		}
		// A new collider replaces the old one, so its outline is built again from the current
		// sprite. It is left solid rather than set as a trigger.
		col = gameObject.AddComponent<PolygonCollider2D>();
		col.isTrigger = false;
	}
}
