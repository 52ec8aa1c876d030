using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartupTests
{
    [Fact]
    public void GameStartsOnTheMenu()
    {
        PlayerPrefs.DeleteAll();
        Engine.Clear();
        Scenes.Game();
        Engine.Step(1);
        Assert.True(GameObject.Find("Canvas/MenuGUI") != null);
    }
}
