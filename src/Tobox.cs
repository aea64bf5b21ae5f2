/*
 * Shows the serve or eat choice when the static flag IsDisPlaySave is raised, consuming the flag
 * in Update so the UI appears once per raise. Serving detaches the food and keeps it across scene
 * loads for CharacterSceneScript.
 */
using UnityEngine;

public class Tobox : FoodSceneBaseScript
{
    public static bool IsDisPlaySave = false;
    public Transform food;
    public Transform save,eat;
    void Update() {
        if (IsDisPlaySave)
        {
            IsDisPlaySave = false;
            SetServeEatAction();
        }
    }

    protected void SetServeEatAction()
    {
        ShowServeEatUI();

        serveEatUI.SetAction(OnClickEat, OnClickServe);
    }

    protected override void OnClickEat()
    {
        base.OnClickEat();
    }
    protected override void OnClickServe()
    {
        // The food is unparented and marked DontDestroyOnLoad before the base serve runs, so it
        // survives the scene change and can be used as CurrentFood.
        food.transform.parent = null;
        DontDestroyOnLoad(food.gameObject);
        CharacterSceneScript.CurrentFood = food.transform;

        base.OnClickServe();
    }



    public void HideSave()
    {
        eat.gameObject.SetActive(true);
        save.gameObject.SetActive(false);
    }
}
