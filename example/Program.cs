using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game as a new player would: the menu, a tap to begin, level 1 with one two-finger shot,
/// and the finish panel's button to level 2. The engine's part is EngineHost; the rest is the game's.
/// </summary>
public static class Program
{
    static int scene = -1;
    static Vector2 velocity;
    static bool blockUp;

    public static int Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Run(0.2f);
        Console.WriteLine("tap during the intro");
        Tap();
        Run(0.5f);
        Console.WriteLine("tap to begin");
        Tap();
        if (!RunUntil(() => scene == 2, 5)) return 1;
        Run(1);

        Console.WriteLine("two-finger shot: aim finger on the Touch area, pull finger dragged and released");
        Vector2 aim = Scenes.ScreenPoint(0, -2.5f), pull = Scenes.ScreenPoint(-0.5f, -3.5f);
        EngineHost.TouchDown(0, aim);
        Run(0.05f);
        EngineHost.TouchMove(0, aim + new Vector2(2, 2));
        Run(0.05f);
        EngineHost.TouchDown(1, Scenes.ScreenPoint(0, -2.9f));
        Run(0.1f);
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.TouchMove(1, Vector3.Lerp(Scenes.ScreenPoint(0, -2.9f), pull, i / 10f));
            Run(1 / 60f);
        }
        EngineHost.TouchUp(1);
        Run(0.1f);
        EngineHost.TouchUp(0);
        if (!RunUntil(() => TargetScript.isGameFinished, 5)) return 1;
        Console.WriteLine($"level 1 saved: {LevelPrefs.LevelStatus[0]} stars in {LevelPrefs.LevelElapsedTime[0]:0.00} s; level 2 status {LevelPrefs.LevelStatus[1]}");
        Console.WriteLine("finish panel shows level " + GameObject.Find("Level").GetComponent<Text>().text);
        Run(0.5f);
        Console.WriteLine("finish panel's button");
        GameObject.Find("Next").GetComponent<Button>().onClick.Invoke();
        return RunUntil(() => scene == 3, 5) ? 0 : 1;
    }

    static void Tap() => GameObject.Find("Tap").GetComponent<Button>().onClick.Invoke();

    static void Run(float seconds) => RunUntil(() => false, seconds);

    static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += 1 / 60f)
        {
            EngineHost.Frame();
            Watch();
            if (done()) return true;
        }
        if (seconds > 1) Console.WriteLine("timed out");
        return false;
    }

    /// <summary>Prints what happens, as it happens.</summary>
    static void Watch()
    {
        if (SceneManager.GetActiveScene().buildIndex != scene)
        {
            scene = SceneManager.GetActiveScene().buildIndex;
            Console.WriteLine("scene loaded: " + scene);
            velocity = Vector2.zero;
        }
        var ball = GameObject.FindWithTag("Player");
        var rb = ball ? ball.GetComponent<Rigidbody2D>() : null;
        if (rb && !rb.isKinematic && velocity == Vector2.zero && rb.velocity != Vector2.zero)
        {
            Console.WriteLine("impulse given to the ball: " + rb.velocity * rb.mass);
        }
        velocity = rb ? rb.velocity : velocity;
        var block = GameObject.Find("Block");
        bool up = block && block.GetComponent<Block>().enabled;
        if (blockUp && !up) Console.WriteLine("required block knocked down");
        blockUp = up;
    }
}
