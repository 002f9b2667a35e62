using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, empty saves and the example's scenes.
/// </summary>
[Collection("Game")]
public abstract class GameTest : System.IDisposable
{
    /// <summary>A script's exception is caught by the engine as Unity would; here it fails the test.</summary>
    public void Dispose() => Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("exception"));

    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        LevelPrefs.Load();
        // Statics that a new process starts with.
        SoundStartsOn();
        TouchControl.ballReleased = false;
        Scenes.Register();
    }

    /// <summary>Sound's static choice as a new process has it: on.</summary>
    protected static void SoundStartsOn()
    {
        foreach (var name in new[] { "soundOn", "musicOn" }) typeof(Sound).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
    }

    protected static int ActiveScene => SceneManager.GetActiveScene().buildIndex;

    protected static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Frame();
    }

    protected static void Run(float seconds) => EngineHost.Run(seconds);

    protected static bool RunUntil(System.Func<bool> done, float seconds = 5)
    {
        for (float t = 0; t < seconds; t += 1 / 60f)
        {
            EngineHost.Frame();
            if (done()) return true;
        }
        return false;
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static object Field(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return field.GetValue(target);
        }
        return null;
    }

    /// <summary>Seeds Random so that its next Range(0, 3) is zero or not.</summary>
    protected static void NextRangeIsZero(bool zero)
    {
        UnityEngine.Random.InitState(System.Linq.Enumerable.First(System.Linq.Enumerable.Range(0, 100), s => (new System.Random(s).Next(0, 3) == 0) == zero));
    }

    protected static void Click(string name) => Get<Button>(name).onClick.Invoke();
    protected static void AssertColor(Color32 expected, Color actual) => Assert.Equal(expected.ToString(), ((Color32)actual).ToString());

    /// <summary>Starts a level scene and lets its blocks appear.</summary>
    protected static void StartLevel(int scene = 2)
    {
        Load(scene);
        Run(1);
    }

    /// <summary>
    /// Two-finger shot in world units: the aim finger lands and moves a little, the pull finger lands
    /// near it, is dragged to pull and lifted while the aim finger is held.
    /// </summary>
    protected static void TwoFingerShot(Vector2 aim, Vector2 pull, bool liftAim = true)
    {
        EngineHost.TouchDown(0, Scenes.ScreenPoint(aim.x, aim.y));
        Run(0.05f);
        EngineHost.TouchMove(0, Scenes.ScreenPoint(aim.x, aim.y) + new Vector2(1, 1));
        Run(0.05f);
        EngineHost.TouchDown(1, Scenes.ScreenPoint(aim.x, aim.y - 0.4f));
        Run(0.05f);
        EngineHost.TouchMove(1, Scenes.ScreenPoint(pull.x, pull.y));
        Run(0.05f);
        EngineHost.TouchUp(1);
        EngineHost.Frame();
        if (liftAim) EngineHost.TouchUp(0);
    }

    /// <summary>The example's shot: it knocks the required block down and then hits the Target.</summary>
    protected static void WinningShot() => TwoFingerShot(new Vector2(0, -2.5f), new Vector2(-0.5f, -3.5f), false);
}
