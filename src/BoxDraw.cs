/*
 * Runs a three-note drawing step: each note holds a painter that draws while the left mouse button
 * is held and the painter is enabled, and clicking a note enlarges it, hides the other two and
 * opens the tool bars. The openNote field records which note was opened, so PainterHelp can put
 * that note back, show the other two again and slide the bars away. The colour, size and eraser
 * buttons write the same pen setting into all three painters, so a choice made on one note carries
 * over to the others.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.U2D;
using UnityEngine.UI;

public class BoxDraw : StepBase
{
    /// <summary>
    /// Painters on the three notes. Each painter's parent holds the BoxCollider2D, DOTweenAnimation
    /// and SpriteRenderer that OnClick and PainterHelp work on.
    /// </summary>
    public RenderTexturePainter note1,note2,note3;

    /// <summary>
    /// Tool bars are moved by anchored Y: 0 shows a bar, -500 hides FirstBar, Color and size, and
    /// firstBarComeback sends the food bars to -1007.
    /// </summary>
    public RectTransform FirstBar, Color, size,foodBar,food1Bar, food2Bar, food3Bar, food4Bar, food5Bar;
   

    /// <summary>
    /// Last eraser choice. Only clear sets it true; the colour and size buttons and PainterHelp set
    /// it back to false.
    /// </summary>
    bool m_isEraser;
    public GameUIController UI;
    /// <summary>
    /// Holds "1", "2" or "3" for the note opened by OnClick. It stays null until the first open,
    /// and until then PainterHelp only disables the painters and hides the right panel.
    /// </summary>
    string openNote;

    /// <summary>
    /// Panel shown while a note is open and hidden again by PainterHelp.
    /// </summary>
    public RectTransform right;

    void Start()
    {
        // Each painter is initialised before any pen setting is written to it.
        note1.Init();
        note2.Init();
        note3.Init();
        
        // Channels are written as 0–255 and divided by 255f because Color takes floats from 0 to
        // 1; for example 70 / 255f ≈ 0.275. All three notes start with the same colour.
        note1.penColor = new Color(255 / 255f, 70 / 255f, 54 / 255f, 255 / 255f);
        note2.penColor = new Color(255 / 255f, 70 / 255f, 54 / 255f, 255 / 255f);
        note3.penColor = new Color(255 / 255f, 70 / 255f, 54 / 255f, 255 / 255f);
    }
    
    /// <summary>
    /// Only enabled painters draw, and OnClick leaves only the opened note enabled, so the strokes
    /// go to that note while the button is held.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0) && note1.enabled == true)
        {
            note1.Drawing(Input.mousePosition);
        }
        if (Input.GetMouseButton(0) && note2.enabled == true)
        {
            note2.Drawing(Input.mousePosition);
        }
        if (Input.GetMouseButton(0) && note3.enabled == true)
        {
            note3.Drawing(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            note1.EndDraw();
            note2.EndDraw();
            note3.EndDraw();
            
        }
    }


    /// <summary>
    /// Switches all three painters to erasing. The comparisons only skip writing a flag that
    /// already matches. The mode lasts until a colour or size button or PainterHelp clears it.
    /// </summary>
    public void clear()
    {

        m_isEraser = true;
        if (m_isEraser != note1.isErase)
            note1.isErase = m_isEraser;
        if (m_isEraser != note2.isErase)
            note2.isErase = m_isEraser;
        if (m_isEraser != note3.isErase)
            note3.isErase = m_isEraser;
    }


    /// <summary>
    /// Opens the note whose sprite was pressed. The three branches differ only in which painter
    /// they enable and which two notes they hide.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject.name == "box_note1")
        {
            // The collider is disabled so the enlarged note cannot be pressed again until
            // PainterHelp turns it back on. The idle tween is paused before the scale and move
            // tweens take the transform.
            note1.transform.parent.GetComponent<BoxCollider2D>().enabled = false;
            evt.pressObject.transform.GetComponent<DOTweenAnimation>().DOPause();
            right.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Window pop up");
            evt.pressObject.transform.GetComponentInChildren<RenderTexturePainter>().enabled = true;
            // The note grows to scale 4 and moves to local (0, 1, 0) over one second. PainterHelp
            // later tweens the scale back to 1 and the note to its resting position.
            evt.pressObject.transform.DOScale(4, 1);
            evt.pressObject.transform.DOLocalMove(new Vector3(0, 1, 0), 1);
            FirstBar.DOAnchorPosY(0, 1);
            openNote = "1";
            note2.transform.parent.gameObject.SetActive(false);
            note3.transform.parent.gameObject.SetActive(false);
            note2.enabled = false;
            note3.enabled = false;
            // The food bars leave to -1007 while FirstBar rises to 0, so the first tool bar is the
            // one in view.
            firstBarComeback();
            // The sprite and its painter are both raised by 2, which keeps their order relative to
            // each other. PainterHelp subtracts the same 2 when the shrink tween completes.
            evt.pressObject.transform.GetComponent<SpriteRenderer>().sortingOrder += 2;
            note1.transform.GetComponent<RenderTexturePainter>().sortingOrder += 2;
            _nextButtonClick += delegate ()
            {
            };


        }
        if (evt.pressObject.name == "box_note2")
        {
            note2.transform.parent.GetComponent<BoxCollider2D>().enabled = false;
            evt.pressObject.transform.GetComponent<DOTweenAnimation>().DOPause();
            right.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Window pop up");
            evt.pressObject.transform.GetComponentInChildren<RenderTexturePainter>().enabled = true;
            evt.pressObject.transform.DOScale(4, 1);
            evt.pressObject.transform.DOLocalMove(new Vector3(0, 1, 0), 1);
            FirstBar.DOAnchorPosY(0, 1);
            openNote = "2";
            note1.transform.parent.gameObject.SetActive(false);
            note3.transform.parent.gameObject.SetActive(false);
            note1.enabled = false;
            note3.enabled = false;
            firstBarComeback();
            evt.pressObject.transform.GetComponent<SpriteRenderer>().sortingOrder += 2;
            note2.transform.GetComponent<RenderTexturePainter>().sortingOrder += 2;
            _nextButtonClick += delegate ()
            {
            };


        }
        if (evt.pressObject.name == "box_note3")
        {
            note3.transform.parent.GetComponent<BoxCollider2D>().enabled = false;
            evt.pressObject.transform.GetComponent<DOTweenAnimation>().DOPause();
            right.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Window pop up");
            evt.pressObject.transform.GetComponentInChildren<RenderTexturePainter>().enabled = true;
            evt.pressObject.transform.DOScale(4, 1);
            evt.pressObject.transform.DOLocalMove(new Vector3(0, 1, 0), 1);
            FirstBar.DOAnchorPosY(0, 1);
            openNote = "3";
            note2.transform.parent.gameObject.SetActive(false);
            note1.transform.parent.gameObject.SetActive(false);
            note2.enabled = false;
            note1.enabled = false;
            firstBarComeback();
            evt.pressObject.transform.GetComponent<SpriteRenderer>().sortingOrder += 2;
            note3.transform.GetComponent<RenderTexturePainter>().sortingOrder += 2;
            _nextButtonClick += delegate ()
            {
            };


        }
        

    }


    /// <summary>
    /// Closes whichever note openNote names. All painters are disabled first, so nothing draws
    /// during the close tweens. The named note then gets its collider back, the bars slide to -500,
    /// and the note shrinks to scale 1 and returns to its own position. Meanwhile the other two
    /// notes reappear and eraser mode is cleared.
    /// </summary>
    public void PainterHelp()
    {
        note3.enabled = false;
        note2.enabled = false;
        note1.enabled = false;
        right.gameObject.SetActive(false);

        if (openNote == "1")
        {
            note1.transform.parent.GetComponent<BoxCollider2D>().enabled = true;

            AudioManager.Instance.PlaySoundEffect(C.GetRandomNoteOver());
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            foodBar.DOAnchorPosY(-500, 1);
            FirstBar.DOAnchorPosY(-500, 1);
            Color.DOAnchorPosY(-500, 1);
            size.DOAnchorPosY(-500, 1);
            // Sorting orders are lowered only after the one-second shrink finishes, so the note
            // stays drawn on top while it scales down. The 2 matches the raise in OnClick.
            note1.transform.parent.DOScale(1, 1).OnComplete(delegate () {

                note1.transform.parent.transform.GetComponent<SpriteRenderer>().sortingOrder -=2;
                note1.transform.GetComponent<RenderTexturePainter>().sortingOrder -= 2;
            });
            // Each note has its own resting position: note1 at (-1.45, 1.63), note2 at (1.74,
            // 2.43), note3 at (0.27, 1.58).
            note1.transform.parent.DOLocalMove(new Vector3(-1.45f, 1.63f, 0), 1);
            note2.transform.parent.gameObject.SetActive(true);
            note3.transform.parent.gameObject.SetActive(true);
            m_isEraser = false;
            note1.isErase = false;
            note2.isErase = false;
            note3.isErase = false;
            note1.transform.parent.GetComponent<DOTweenAnimation>().DOPlay();
            print("@@@@@@@11111111111");
            note1.transform.parent.GetComponent<DOTweenAnimation>().DOKill();

        }
        if (openNote == "2")
        {
            note2.transform.parent.GetComponent<BoxCollider2D>().enabled = true;

            AudioManager.Instance.PlaySoundEffect(C.GetRandomNoteOver());
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            foodBar.DOAnchorPosY(-500, 1);
            FirstBar.DOAnchorPosY(-500, 1);
            Color.DOAnchorPosY(-500, 1);
            size.DOAnchorPosY(-500, 1);
            note2.transform.parent.DOScale(1, 1).OnComplete(delegate () {

                note2.transform.parent.transform.GetComponent<SpriteRenderer>().sortingOrder -= 2;
                note2.transform.GetComponent<RenderTexturePainter>().sortingOrder -= 2;
            });
            note2.transform.parent.DOLocalMove(new Vector3(1.74f, 2.43f, 0), 1);
            note1.transform.parent.gameObject.SetActive(true);
            note3.transform.parent.gameObject.SetActive(true);
            m_isEraser = false;
            note1.isErase = false;
            note2.isErase = false;
            note3.isErase = false;
            note2.transform.parent.GetComponent<DOTweenAnimation>().DOPlay();
            print("@@@@@@@222222222222");
            note2.transform.parent.GetComponent<DOTweenAnimation>().DOKill();

        }
        if (openNote == "3")
        {
            note3.transform.parent.GetComponent<BoxCollider2D>().enabled = true;

            AudioManager.Instance.PlaySoundEffect(C.GetRandomNoteOver());
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            foodBar.DOAnchorPosY(-500, 1);
            FirstBar.DOAnchorPosY(-500, 1);
            Color.DOAnchorPosY(-500, 1);
            size.DOAnchorPosY(-500, 1);

            note3.transform.parent.DOScale(1, 1).OnComplete(delegate () {

                note3.transform.parent.transform.GetComponent<SpriteRenderer>().sortingOrder -= 2;
                note3.transform.GetComponent<RenderTexturePainter>().sortingOrder -= 2;
            });
            note3.transform.parent.DOLocalMove(new Vector3(0.27f, 1.58f, 0), 1);
            note2.transform.parent.gameObject.SetActive(true);
            note1.transform.parent.gameObject.SetActive(true);
            m_isEraser = false;
            note1.isErase = false;
            note2.isErase = false;
            note3.isErase = false;
            note3.transform.parent.GetComponent<DOTweenAnimation>().DOPlay();
            print("@@@@@@@44444444444444");
            note3.transform.parent.GetComponent<DOTweenAnimation>().DOKill();

        }

    }

    /// <summary>
    /// Swaps FirstBar for the colour bar and leaves eraser mode, so the next stroke paints.
    /// OnClickColorIndex swaps the bars back.
    /// </summary>
    public void OnClickColorBar()
    {
      
        m_isEraser = false;
        note1.isErase = false;
        FirstBar.DOAnchorPosY(-500, 1);
        Color.DOAnchorPosY(0, 1);
        note1.isErase = false;
        note2.isErase = false;
        note3.isErase = false;
    }

    /// <summary>
    /// Swaps FirstBar for the size bar and leaves eraser mode. OnClicSizeBar swaps the bars back.
    /// </summary>
    public void OnClicksizeBar()
    {
        m_isEraser = false;
        note1.isErase = false;
        FirstBar.DOAnchorPosY(-500, 1);
        size.DOAnchorPosY(0, 1);
        note1.isErase = false;
        note2.isErase = false;
        note3.isErase = false;
    }

    /// <summary>
    /// Sets one pen colour on all three painters for index "1" to "6". Any other string keeps the
    /// current colour but still brings FirstBar back and hides the colour bar. For example, "6"
    /// gives (0, 158, 150) divided by 255, about (0, 0.62, 0.59).
    /// </summary>
    public void OnClickColorIndex(string index)
    {
        if (index == "1")
        {
            note1.penColor = new Color(100 / 255f, 43 / 255f, 148 / 255f, 255 / 255f);
            note2.penColor = new Color(100 / 255f, 43 / 255f, 148 / 255f, 255 / 255f);
            note3.penColor = new Color(100 / 255f, 43 / 255f, 148 / 255f, 255 / 255f);
        }
        if (index == "2")
        {
            note1.penColor = new Color(126 / 255f, 0 / 255f, 67 / 255f, 255 / 255f);
            note2.penColor = new Color(126 / 255f, 0 / 255f, 67 / 255f, 255 / 255f);
            note3.penColor = new Color(126 / 255f, 0 / 255f, 67 / 255f, 255 / 255f);
        }
        if (index == "3")
        {
            note1.penColor = new Color(125 / 255f, 125 / 255f, 125 / 255f, 255 / 255f);
            note2.penColor = new Color(125 / 255f, 125 / 255f, 125 / 255f, 255 / 255f);
            note3.penColor = new Color(125 / 255f, 125 / 255f, 125 / 255f, 255 / 255f);
        }
        if (index == "4")
        {
            note1.penColor = new Color(234 / 255f, 104 / 255f, 162 / 255f, 255 / 255f);
            note2.penColor = new Color(234 / 255f, 104 / 255f, 162 / 255f, 255 / 255f);
            note3.penColor = new Color(234 / 255f, 104 / 255f, 162 / 255f, 255 / 255f);
        }
        if (index == "5")
        {
            note1.penColor = new Color(146 / 255f, 7 / 255f, 131 / 255f, 255 / 255f);
            note2.penColor = new Color(146 / 255f, 7 / 255f, 131 / 255f, 255 / 255f);
            note3.penColor = new Color(146 / 255f, 7 / 255f, 131 / 255f, 255 / 255f);
        }
        if (index == "6")
        {
            note1.penColor = new Color(0 / 255f, 158 / 255f, 150 / 255f, 255 / 255f);
            note2.penColor = new Color(0 / 255f, 158 / 255f, 150 / 255f, 255 / 255f);
            note3.penColor = new Color(0 / 255f, 158 / 255f, 150 / 255f, 255 / 255f);
        }
        FirstBar.DOAnchorPosY(0, 1);
        Color.DOAnchorPosY(-500, 1);
    }
    /// <summary>
    /// Sets the brush scale on all three painters: "1" gives 0.1, "2" gives 0.15 and "3" gives 0.2.
    /// Any other string leaves the scale unchanged and only swaps the size bar for FirstBar.
    /// </summary>
    public void OnClicSizeBar(string index)
    {

        if (index == "1")
        {
            note1.brushScale = 0.1f;
            note2.brushScale = 0.1f;
            note3.brushScale = 0.1f;
        }
        if (index == "2")
        {
            note1.brushScale = 0.15f;
            note2.brushScale = 0.15f;
            note3.brushScale = 0.15f;

        }
        if (index == "3")
        {
            note1.brushScale = 0.2f;
            note2.brushScale = 0.2f;
            note3.brushScale = 0.2f;
        }
            FirstBar.DOAnchorPosY(0, 1);
            size.DOAnchorPosY(-500, 1);

    }

    /// <summary>
    /// Slides the food bar and the five numbered food bars to anchored Y -1007 over one second.
    /// OnClick calls it each time a note is opened.
    /// </summary>
    public void firstBarComeback()
    {
        foodBar.DOAnchorPosY(-1007, 1);
        food1Bar.DOAnchorPosY(-1007, 1);
        food2Bar.DOAnchorPosY(-1007, 1);
        food3Bar.DOAnchorPosY(-1007f, 1);
        food4Bar.DOAnchorPosY(-1007, 1);
        food5Bar.DOAnchorPosY(-1007, 1);
       
    }



}
