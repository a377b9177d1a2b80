using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh scene as the player builds it, with PlayerPrefs and GameData's progress files cleared.
public abstract class GameTest
{
    static GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId);
    }

    protected GameTest()
    {
        Host.Clear();
        PlayerPrefs.DeleteAll();
        GameData.ClearGameProgress();
        Random.InitState(1);
        TJSDK.RewardReady = true;
        TJSDK.LastMessage = null;
        Box.Booming = false;
        Scene.Start();
    }

    protected static T Current<T>() where T : BaseView
    {
        return MyCanvas.Main.CurrentView as T;
    }
}
