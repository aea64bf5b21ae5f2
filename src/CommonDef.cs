/*
 * Keeps one lazily created instance that maps indexes 0 to 4 to scene names, and shows or hides
 * objects by scale.
 */
using UnityEngine;
using DG.Tweening;
public class CommonDef
{
    private static CommonDef _instance = null;
    private string[] _sceneName;
    public CommonDef()
	{
        _sceneName = new string[5];
        _sceneName[0] = "BurgerScene";
        _sceneName[1] = "SodaScene";
        _sceneName[2] = "SandWich";
        _sceneName[3] = "PizzaCone";
        _sceneName[4] = "Chicken";

    }
    public static CommonDef Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CommonDef();
            }
            return _instance;
        }
    }

    public string getSceneNameByIndex(int index)
    {
        // Indexes outside 0 to 4 throw IndexOutOfRangeException.
        return _sceneName[index];
    }

    public void ShowObjByScale(Transform obj)
    {
        obj.gameObject.SetActive(true);
        // Grows to unit scale over half a second, starting from the current scale.
        obj.DOScale(1.0f, 0.5f);
    }

    public void HideObjByScale(Transform obj)
    {
        obj.gameObject.SetActive(false);
        // Zeroing the scale makes the next show grow from nothing.
        obj.localScale = Vector3.zero;
    }
}
