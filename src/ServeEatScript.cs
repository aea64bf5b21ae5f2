using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The eat-or-serve buttons shown when a recipe is finished. SetAction gives each button its action.
/// </summary>
public class ServeEatScript : MonoBehaviour
{
    public Button EatBtn;
    public Button ServeBtn;

    public void SetAction(Action onEat, Action onServe)
    {
        EatBtn.onClick.RemoveAllListeners();
        EatBtn.onClick.AddListener(() => onEat());
        ServeBtn.onClick.RemoveAllListeners();
        ServeBtn.onClick.AddListener(() => onServe());
    }
}
