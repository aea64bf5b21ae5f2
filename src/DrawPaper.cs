/*
 * Connects draggable pen and eraser tools to a RenderTexturePainter. While a tool is held, Update
 * draws each frame at its point, and the pick-up and put-down handlers switch the painter between
 * drawing and erasing. When SetPenAsEraser has chosen erasing, picking up the pen draws for as
 * long as it is held, and putting it down returns to erasing.
 */
using UnityEngine;

public class DrawPaper : MonoBehaviour
{
	public RenderTexturePainter painter;

	private SpriteDrag pen;

	private SpriteDrag eraser;

	public SpriteRenderer paperDisplay;

	public DrawSticker drawSticker;

	private bool isShowNext;

	private bool isEraser;

	/// <summary>
	/// Twelve colours, so SetPenColor accepts indexes 0 to 11.
	/// </summary>
	private Color32[] penColors = new Color32[]
	{
		new Color32(115, 45, 35, 255),
		new Color32(137, 49, 32, 255),
		new Color32(255, 141, 191, 255),
		new Color32(142, 255, 121, 255),
		new Color32(175, 255, 115, 255),
		new Color32(241, 127, 255, 255),
		new Color32(211, 127, 255, 255),
		new Color32(255, 232, 51, 255),
		new Color32(255, 249, 180, 255),
		new Color32(255, 136, 65, 255),
		new Color32(108, 193, 255, 255),
		new Color32(111, 255, 246, 255)
	};

	private void Start()
	{
	}

	public void SetPenColor(int index)
	{
		painter.penColor = penColors[index];
	}

	public void SetPenAsEraser(bool eraser)
	{
		isEraser = eraser;
		painter.isErase = eraser;
		// Eraser strokes use brush scale 2, and pen strokes use 0.6.
		painter.brushScale = (eraser ? 2f : 0.6f);
	}

	public void OnMoveInPaper(GameObject tool, GameObject target)
	{
		if (!isShowNext)
		{
			isShowNext = true;
		}
	}

	private void Update()
	{
		// A held pen wins over a held eraser. The pen paints at its triggerPos projected to screen
		// space, and the eraser at the raw pointer position.
		if (pen)
		{
			painter.Drawing(Camera.main.WorldToScreenPoint(pen.triggerPos.position), null, false);
		}
		else if (eraser)
		{
			painter.Drawing(Input.mousePosition, null, false);
		}
	}

	public void OnPenPutDone(GameObject tool)
	{
		pen = null;
		painter.EndDraw();
		if (isEraser)
		{
			painter.isErase = true;
			painter.brushScale = 2f;
		}
	}

	public void OnPenPickUp(GameObject tool)
	{
		if (isEraser)
		{
			painter.isErase = false;
			painter.brushScale = 0.6f;
		}
		if (pen == null)
		{
			pen = tool.GetComponent<SpriteDrag>();
		}
	}

	public void OnEraserPutDone(GameObject tool)
	{
		eraser = null;
		painter.EndDraw();
		// Putting the eraser down always returns to pen mode, whatever SetPenAsEraser chose.
		painter.isErase = false;
		painter.brushScale = 0.6f;
	}

	public void OnEraserPickUp(GameObject tool)
	{
		painter.isErase = true;
		painter.brushScale = 2f;
		if (eraser == null)
		{
			eraser = tool.GetComponent<SpriteDrag>();
		}
	}

	public void ChangePaperDisplayWithIndex(int index)
	{
		// The index is zero-based while sprite names start at 1, so index 0 loads paper/paper1.
		paperDisplay.sprite = SpriteLoader.LoadSprite("paper/paper" + (index + 1));
	}
}
