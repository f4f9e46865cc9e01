using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in holds static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, built by play/, and its own empty save folder; the
/// stand-ins' printed lines are captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected Scene scene;
    /// <summary>The canvas scale that a device's screen gives the canvas before the game starts.</summary>
    protected Vector3 canvasScale = Vector3.one;
    protected readonly StringWriter output = new StringWriter();
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable(Application.DataPathVariable, folder);
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
        Chartboost.RewardedVideo.NoFill = UnityAds.RewardedVideo.NoFill = false;
        AppLovin.Interstitial.NoFill = AdMob.Interstitial.NoFill = false;
    }

    public void Dispose()
    {
        UnityPlayer.Reset();
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    /// <summary>Saves the given key=value pairs, then launches the game and runs its first frame.</summary>
    protected void Open(params string[] saves)
    {
        UnityPlayer.Reset();
        foreach (var save in saves)
            PlayerPrefs.SetString(save.Split('=')[0], save.Split('=')[1]);
        PlayerPrefs.Save();
        scene = Scene.Load();
        scene.ui.main_Gui.mainCanvas.transform.localScale = canvasScale;
        UnityPlayer.Step();
    }

    /// <summary>A launch past loading; unless told otherwise, the tutorial was seen before.</summary>
    protected void Launch(params string[] saves)
    {
        Open(saves.Length > 0 ? saves : new[] { "StartTutorial=0" });
        Do("wait 1");
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.Null(scene.Do(command));
    }

    protected PlayerMovement Craft
    {
        get { return scene.ui.Players_Values.Select(v => v.player).First(p => p.activeSelf).GetComponent<PlayerMovement>(); }
    }

    protected static GameObject Active(Func<GameObject, bool> match)
    {
        return UnityPlayer.Objects.First(o => o.activeInHierarchy && match(o));
    }

    /// <summary>Starts a run: play, and the menu's fade.</summary>
    protected void Play()
    {
        Do("tap play", "wait 0.7");
    }

    /// <summary>Puts an obstacle in the craft's way; returns the chunk it belongs to.</summary>
    protected GameObject Hit()
    {
        var blade = Active(o => o.CompareTag("Obstacle"));
        blade.transform.position = Craft.transform.position;
        UnityPlayer.Step();
        return blade.transform.parent.parent.gameObject;
    }

    /// <summary>Loses the run and waits for the game-over screen.</summary>
    protected void Lose()
    {
        Hit();
        Do("wait 2");
    }

    /// <summary>Puts a score trigger on the craft, which passes through it, that many times.</summary>
    protected void Pass(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Active(o => o.CompareTag("IncreaseScore")).transform.position = Craft.transform.position;
            Do("wait 0.2");
        }
    }

    /// <summary>The angle in degrees between two rotations.</summary>
    protected static float Degrees(Quaternion from, Quaternion to)
    {
        float dot = Mathf.Min(1f, Mathf.Abs(Quaternion.Dot(from, to)));
        return (float)(2 * Math.Acos(dot) * 180 / Math.PI);
    }

    protected static int SavedCoins { get { return PlayerPrefs_Saves.LoadConsumables(); } }
}
