using UnityEngine;

/// <summary>
/// Base of the finished-food screen. When a recipe ends the eat-or-serve buttons (serveEatUI) appear; Eat leaves
/// the player with the eat step under them, Serve opens the character scene in its serve mode, where customers come
/// for the food. Subclasses override OnClickEat/OnClickServe and call base. No Update here: Tobox declares its own.
/// </summary>
public class FoodSceneBaseScript : MonoBehaviour
{
    public ServeEatScript serveEatUI;

    protected void ShowServeEatUI()
    {
        serveEatUI.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect(C.AUDIO_VO_EAT_OR_SERVE);
    }

    protected virtual void OnClickEat()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        AudioManager.Instance.PlaySoundEffect(C.AUDIO_VO_TAP_TO_EAT);
        serveEatUI.gameObject.SetActive(false);
    }

    protected virtual void OnClickServe()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        serveEatUI.gameObject.SetActive(false);
        CharacterSceneScript.Mode = CharacterSceneScript.SceneMode.ServeFood;
        if (Loading.current == null)
        {
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.delay = 0;
            loading.nextScene = C.MODLUE_CHARACTER_SCENE_NAME;
        }
    }
}
