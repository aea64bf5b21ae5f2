using System.Reflection;
using Bone2D;
using UnityEngine;
using Xunit;

public class SharedPartsTests : GameTest
{
    class Runner : MonoBehaviour { }

    static void NewGameManager()
        => typeof(GameManager).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    [Fact]
    public void HotSlotIsKeptInPrefsReadBackByANewManagerAndFilledIntoTheArmature()
    {
        NewGameManager();
        var girl = Make<Armature>("Girl");
        var face = Make<SpriteRenderer>("face", Make("slots", girl.transform).transform);
        GameManager.Instance.FillHotSlot("face", "char/face3.png", face.transform);
        Assert.Contains("char/face3.png", PlayerPrefs.GetString("face"));

        NewGameManager();
        var runner = Make<Runner>("Runner");
        runner.StartCoroutine(GameManager.Instance.FillTextures(girl));
        Player.Step(10);
        Assert.Equal("char/face3.png", face.sprite.texture.name);

        GameManager.Instance.ClearHotSlot("face");
        Assert.False(PlayerPrefs.HasKey("face"));
        NewGameManager();
        face.sprite = null;
        runner.StartCoroutine(GameManager.Instance.FillTextures(girl));
        Player.Step(10);
        Assert.Null(face.sprite);
        Assert.Empty(Player.Exceptions);
    }
}
