/*
 * Runs a six-category food picker menu: on start a first bar slides up into view. Clicking a
 * category slides that bar away and brings up the category's own bar. Picking an item there sets
 * that slot's image, slides back to the first bar, and counts the category once in the shared
 * static count. Once anything is counted, the next button slides in every frame. The Backfood
 * methods undo a slot's display, and OnClickMakefood hides the menus and loads the named scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class A_MyfoodChoose_Help : MonoBehaviour {
    /// <summary>
    /// Static, so these flags and count are shared by every instance and keep their values across
    /// scene loads; nothing in this class resets them.
    /// </summary>
    public static bool Yes1 = true;
    public static bool Yes2 = true;
    public static bool Yes3 = true;
    public static bool Yes4 = true;
    public static bool Yes5 = true;
    public static bool Yes6 = true;

    public RectTransform firstBar;
    public RectTransform food1Bar;
    public RectTransform food2Bar;
    public RectTransform food3Bar;
    public RectTransform food4Bar;
    public RectTransform food5Bar;
    public RectTransform food6Bar;
    public RectTransform mynext;
    public Transform food1;
    public Transform food2;
    public Transform food3;
    public Transform food4;
    public Transform food5;
    public Transform food6;
    public Transform over;
    /// <summary>
    /// Number of distinct categories picked so far; this class raises it at most once per category,
    /// so it stays between 0 and 6 here.
    /// </summary>
    public static int count=0;
    public Transform Allchose;
    public Transform G_UI;



    // Use this for initialization
    void Start () {

        firstBar.DOAnchorPosY(-500, 1);
    }
	
	// Update is called once per frame
	void Update () {

        // From the first pick onward, each frame starts a half-second tween of the next button to
        // x = -60. Because count is static, a value left from an earlier visit shows the button at
        // once.
        if(count >=1)
        {
            mynext.DOAnchorPosX(-60,0.5f);
        }

    }
    public void Back(GameObject obj)
    {
         obj.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// str is expected to be "1" to "6"; for example "4" lowers the first bar to y = -1007 and
    /// raises food4Bar to -500. Any other string lowers the first bar and raises nothing.
    /// </summary>
    public void OnClickfood(string str)
    {
        firstBar.DOAnchorPosY(-1007, 1);
        if (str == "1")
        {
            food1Bar.DOAnchorPosY(-500, 1);
        }
        if (str == "2")
        {
            food2Bar.DOAnchorPosY(-500, 1);
        }
        if (str == "3")
        {
            food3Bar.DOAnchorPosY(-500, 1);
        }
        if (str == "4")
        {
            food4Bar.DOAnchorPosY(-500, 1);
        }
        if (str == "5")
        {
            food5Bar.DOAnchorPosY(-500, 1);
        }
        if (str == "6")
        {
            food6Bar.DOAnchorPosY(-500, 1);
        }
    }
    public void OnClickfood1(string str)
    {
        AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
        // str picks the item variant inside the category, e.g. "2" gives
        // "box/food/hamburger2.png".
        food1.GetComponent<DynamicAsset>().url = "box/food/hamburger" + str + ".png";

        firstBar.DOAnchorPosY(-500, 1);
        food1Bar.DOAnchorPosY(-1007, 1);
        // The flag makes only the first pick in this category raise count, so changing the
        // hamburger again leaves count unchanged.
        if (Yes1)
        {
            Yes1 = false;
            count++;
        }



        // The slot's parent must have at least ten children; child 9 is shown while the slot is
        // empty and hidden once a food is placed.
        if (!food1.gameObject.activeSelf)
        {
            food1.gameObject.SetActive(true);
            food1.parent.GetChild(9).gameObject.SetActive(false);
        }

        print("!!!!!!!!!!!" + count + Yes1 + Yes2 + Yes3 + Yes4 + Yes5 + Yes6);
    }
    public void OnClickfood2(string str)
    {
        AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
        food2.GetComponent<DynamicAsset>().url = "box/food/soda" + str + ".png";

        firstBar.DOAnchorPosY(-500, 1);
        food2Bar.DOAnchorPosY(-1007, 1);

        if(Yes2)
        {
            Yes2 = false;
            count++;
        }

        if (!food2.gameObject.activeSelf)
        {
            food2.gameObject.SetActive(true);
            food2.parent.GetChild(9).gameObject.SetActive(false);
        }
        print("!!!!!!!!!!!" + count + Yes1 + Yes2 + Yes3 + Yes4 + Yes5 + Yes6);
    }
    public void OnClickfood3(string str)
    {
        AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
        food3.GetComponent<DynamicAsset>().url = "box/food/sandwich" + str + ".png";

        firstBar.DOAnchorPosY(-500, 1);
        food3Bar.DOAnchorPosY(-1007, 1);


        if (Yes3)
        {
            Yes3 = false;
            count++;
        }

        if (!food3.gameObject.activeSelf)
        {
            food3.gameObject.SetActive(true);
            food3.parent.GetChild(9).gameObject.SetActive(false);
        }
        print("!!!!!!!!!!!" + count + Yes1 + Yes2 + Yes3 + Yes4 + Yes5 + Yes6);
    }
    public void OnClickfood4(string str)
    {
        AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
        food4.GetComponent<DynamicAsset>().url = "box/food/pizzacone" + str + ".png";

        firstBar.DOAnchorPosY(-500, 1);
        food4Bar.DOAnchorPosY(-1007, 1);


        if (Yes4)
        {
            Yes4 = false;
            count++;
        }


        if (!food4.gameObject.activeSelf)
        {
            food4.gameObject.SetActive(true);
            food4.parent.GetChild(9).gameObject.SetActive(false);
        }
        print("!!!!!!!!!!!" + count + Yes1 + Yes2 + Yes3 + Yes4 + Yes5 + Yes6);
    }
    public void OnClickfood5(string str)
    {
        AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
        food5.GetComponent<DynamicAsset>().url = "box/food/chicken" + str + ".png";

        firstBar.DOAnchorPosY(-500, 1);
        food5Bar.DOAnchorPosY(-1007, 1);


        if (Yes5)
        {
            Yes5 = false;
            count++;
        }


        if (!food5.gameObject.activeSelf)
        {
            food5.gameObject.SetActive(true);
            food5.parent.GetChild(9).gameObject.SetActive(false);
        }
        print("!!!!!!!!!!!" + count + Yes1 + Yes2 + Yes3 + Yes4 + Yes5 + Yes6);
    }
    public void OnClickfood6(string str)
    {
        AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
        food6.GetComponent<DynamicAsset>().url = "box/food/other" + str + ".png";
        
        firstBar.DOAnchorPosY(-500, 1);
        food6Bar.DOAnchorPosY(-1007, 1);


        if (Yes6)
        {
            Yes6 = false;
            count++;
        }


        if (!food6.gameObject.activeSelf)
        {
            food6.gameObject.SetActive(true);
            food6.parent.GetChild(9).gameObject.SetActive(false);
        }
        print("!!!!!!!!!!!" + count + Yes1 + Yes2 + Yes3 + Yes4 + Yes5 + Yes6);
    }

    /// <summary>
    /// Reverses a pick's display: hides the food, shows the parent's child 9 again, and returns to
    /// the first bar. Yes1 and count are left as they are, so a later pick in this category is not
    /// counted again.
    /// </summary>
    public void Backfood1()
    {
        food1.gameObject.SetActive(false);
        food1.parent.GetChild(9).gameObject.SetActive(true);
        firstBar.DOAnchorPosY(-500, 1);
        food1Bar.DOAnchorPosY(-1007, 1);
    }
    public void Backfood2()
    {
        food2.gameObject.SetActive(false);
        food2.parent.GetChild(9).gameObject.SetActive(true);
        firstBar.DOAnchorPosY(-500, 1);
        food2Bar.DOAnchorPosY(-1007, 1);
    }
    public void Backfood3()
    {
        food3.gameObject.SetActive(false);
        food3.parent.GetChild(9).gameObject.SetActive(true);
        firstBar.DOAnchorPosY(-500, 1);
        food3Bar.DOAnchorPosY(-1007, 1);
    }
    public void Backfood4()
    {
        food4.gameObject.SetActive(false);
        food4.parent.GetChild(9).gameObject.SetActive(true);
        firstBar.DOAnchorPosY(-500, 1);
        food4Bar.DOAnchorPosY(-1007, 1);
    }
    public void Backfood5()
    {
        food5.gameObject.SetActive(false);
        food5.parent.GetChild(9).gameObject.SetActive(true);
        firstBar.DOAnchorPosY(-500, 1);
        food5Bar.DOAnchorPosY(-1007, 1);
    }


    void ToScene(string scene)
    {
        // A loader is spawned only when none exists, so repeated clicks during a load do not start
        // a second one.
        if (Loading.current == null)
        {
            var load = Object.Instantiate(Resources.Load<Loading>("Loading"));
            load.delay = 0;
            load.nextScene = scene;
        }
    }


    /// <summary>
    /// str is the scene name handed to ToScene; the menus are hidden and both sounds start before
    /// the loader is created.
    /// </summary>
    public void OnClickMakefood(string str)
    {
        Allchose.gameObject.SetActive(false);
        G_UI.gameObject.SetActive(false);

        AudioManager.Instance.PlaySoundEffect("Sounds/Magic zing", 1, 0);
        AudioManager.Instance.PlaySoundEffect("VO/Let's start to make some new foods");
        ToScene(str);
    }








}
