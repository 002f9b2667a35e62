/*
 * Feeds touches to the level's touch area and checks how the two-finger and one-finger controls
 * launch the ball, swap finger roles, restore blocks, switch modes, show tutorials and pause. Ball
 * returns the active "Player"-tagged object, and falls back to TouchControl's private "ball" field
 * when none is active, since FindWithTag skips inactive objects. Touches are given in world units
 * through Scenes.ScreenPoint, and a launch velocity is three times the aim point minus the pull
 * point.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShotTests : GameTest
{
    static GameObject Ball => GameObject.FindWithTag("Player") ?? (GameObject)Field(Get<TouchControl>("Touch Control"), "ball");
    static Vector2 World(float x, float y) => new Vector2(x, y);
    /// <summary>
    /// Each two-finger expected velocity component includes one Pixel. The one-finger shot has no
    /// such term.
    /// </summary>
    const float Pixel = 10f / 1920;

    [Fact]
    public void TwoFingerShot_FiresTheBallWithTheImpulseOfAimMinusPull()
    {
        StartLevel();
        TwoFingerShot(World(0, -2.5f), World(-0.5f, -3.5f), liftAim: false);
        Run(0.02f);
        var rb = Ball.GetComponent<Rigidbody2D>();
        Assert.False(rb.isKinematic);
        // Aim (0, -2.5) minus pull (-0.5, -3.5) is (0.5, 1). Adding Pixel and multiplying by 3
        // gives the checked x and y.
        Assert.Equal((0.5f + Pixel) * 3, rb.velocity.x, 3);
        Assert.Equal((1 + Pixel) * 3, rb.velocity.y, 3);
        Assert.Contains(Get<AudioSource>("Touch Control").played, p => p.clip.name == "release" && p.volume == 1);
        // ballReleased turns true between 0.02 and 0.12 s after the shot. The collider stays a
        // trigger until somewhere between 0.12 and 0.37 s.
        Assert.False(TouchControl.ballReleased);
        Run(0.1f);
        Assert.True(TouchControl.ballReleased);
        Assert.True(Ball.GetComponent<CircleCollider2D>().isTrigger);
        Run(0.25f);
        Assert.False(Ball.GetComponent<CircleCollider2D>().isTrigger);
    }

    [Fact]
    public void AimFingerOffTheTouchArea_FiresNothingAndWarnsOnTheOtherHalf()
    {
        StartLevel();
        var control = Get<TouchControl>("Touch Control");
        // A first touch at y 2 lies outside the touch area, so the dotted line turns red and the
        // warning is shown at x 217.
        EngineHost.TouchDown(0, Scenes.ScreenPoint(-1, 2));
        Run(0.1f);
        Assert.Equal(new Color(255, 0, 0, 255), control.dottedLine.color);
        Assert.True(control.touchAreaWarning.activeSelf);
        Assert.Equal(217, control.touchAreaWarning.transform.localPosition.x);

        // A pull with the second finger then fires nothing, because no aim finger landed in the
        // area.
        EngineHost.TouchDown(1, Scenes.ScreenPoint(0, -3));
        Run(0.05f);
        EngineHost.TouchMove(1, Scenes.ScreenPoint(0, -4));
        Run(0.05f);
        EngineHost.TouchUp(1);
        Run(0.1f);
        Assert.False(Ball.activeSelf);
        Assert.Equal(Vector2.zero, Ball.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void PullFingerLandingSoonAndHigher_SwapsTheRoles()
    {
        StartLevel();
        // Finger 0 lands first but lower. Finger 1 arrives a frame later and higher, so it becomes
        // the aim and finger 0 the pull.
        EngineHost.TouchDown(0, Scenes.ScreenPoint(0, -4));
        EngineHost.Frame();
        EngineHost.TouchDown(1, Scenes.ScreenPoint(0, -2.5f));
        EngineHost.Frame();
        // Finger 1 now aims and finger 0 pulls.
        EngineHost.TouchMove(1, Scenes.ScreenPoint(0, -2.5f) + new Vector2(1, 1));
        Run(0.05f);
        EngineHost.TouchMove(0, Scenes.ScreenPoint(-0.5f, -3.5f));
        Run(0.05f);
        EngineHost.TouchUp(0);
        Run(0.02f);
        var rb = Ball.GetComponent<Rigidbody2D>();
        Assert.Equal((0.5f + Pixel) * 3, rb.velocity.x, 3);
        Assert.Equal((1 + Pixel) * 3, rb.velocity.y, 3);
    }

    [Fact]
    public void EachPull_BringsTheRequiredBlocksBack()
    {
        StartLevel();
        var block = Get<Block>("Block");
        // Disabling the block also turns off its collider. A second finger's touch brings both
        // back and plays "BoxHitReverse".
        block.enabled = false;
        Assert.False(block.GetComponent<BoxCollider2D>().enabled);
        EngineHost.TouchDown(0, Scenes.ScreenPoint(0, -2.5f));
        EngineHost.Frame();
        EngineHost.TouchDown(1, Scenes.ScreenPoint(0, -3.5f));
        EngineHost.Frame();
        Assert.True(block.enabled);
        Assert.True(block.GetComponent<BoxCollider2D>().enabled);
        Assert.True(block.GetComponent<Animation>().IsPlaying("BoxHitReverse"));
    }

    [Fact]
    public void OneFingerShot_FiresFromTheTouchStart_AndATapFiresNothing()
    {
        LevelPrefs.OneFingerEnable();
        StartLevel();
        Assert.False(Get<TouchControl>("Touch Control").enabled);
        Assert.True(Get<OneFingerTouchControl>("Touch Control").enabled);

        EngineHost.TouchDown(0, Scenes.ScreenPoint(0, -2.5f));
        Run(0.05f);
        // A touch lifted without moving is a tap and leaves the ball's velocity at zero.
        EngineHost.TouchUp(0);
        Run(0.05f);
        Assert.Equal(Vector2.zero, Ball.GetComponent<Rigidbody2D>().velocity);

        EngineHost.TouchDown(0, Scenes.ScreenPoint(0, -2.5f));
        Run(0.05f);
        EngineHost.TouchMove(0, Scenes.ScreenPoint(-0.5f, -3.5f));
        Run(0.05f);
        EngineHost.TouchUp(0);
        EngineHost.Frame();
        var rb = Ball.GetComponent<Rigidbody2D>();
        // The touch start (0, -2.5) is the aim and the lift point (-0.5, -3.5) is the pull, so 3 ×
        // (0.5, 1) = (1.5, 3).
        Assert.Equal(new Vector2(1.5f, 3), rb.velocity);
        Assert.Contains(Get<AudioSource>("Touch Control").played, p => p.clip.name == "release" && p.volume == 1);
    }

    [Fact]
    public void OneFingerTouchBegunOffTheArea_HidesABallNotYetLaunched()
    {
        LevelPrefs.OneFingerEnable();
        StartLevel();
        var ball = Ball;
        ball.SetActive(true);
        // A touch at y 2, off the area, deactivates a ball that is shown but not yet launched.
        EngineHost.TouchDown(0, Scenes.ScreenPoint(0, 2));
        EngineHost.Frame();
        Assert.False(ball.activeSelf);
    }

    [Fact]
    public void FingerMode_SwitchesTheTouchComponents_AfterTheFirstCallIsSkipped()
    {
        StartLevel();
        var toggle = Get<Toggle>("OneFingerToggle");
        var touch = Find("Touch Control");
        Assert.True(touch.GetComponent<TouchControl>().enabled);
        Assert.False(toggle.isOn);
        // Setting isOn runs the toggle's handler at once. It saves "OneFinger" as 1 and swaps
        // which touch component is enabled.
        toggle.isOn = true;
        Assert.True(LevelPrefs.OneFingerEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("OneFinger"));
        Assert.False(touch.GetComponent<TouchControl>().enabled);
        Assert.True(touch.GetComponent<OneFingerTouchControl>().enabled);

        // At the next start the saved mode holds, and the toggle's initial value is not a choice.
        EngineHost.Log.Clear();
        Load(2);
        Run(0.5f);
        Assert.DoesNotContain("analytics event: One_Finger_Selection_Android", EngineHost.Log);
        Assert.True(Get<Toggle>("OneFingerToggle").isOn);
        Assert.True(LevelPrefs.OneFingerEnabled);
        Assert.True(Find("Touch Control").GetComponent<OneFingerTouchControl>().enabled);
    }

    [Fact]
    public void FingerChange_ShowsTheModesTutorialOnce_AndTheMenuToggleSetsOneFinger()
    {
        StartLevel();
        var one = Scenes.Make("OneTutorial", active: false);
        var two = Scenes.Make("TwoTutorial", active: false);
        var enabler = Scenes.Add<OneFingerEnabler>(Scenes.Make("Enabler"), "oneFingTutorial", one, "twoFingTutorial", two);
        Run(0.3f);
        // Passing false shows the one-finger tutorial within 0.35 s, sets LevelPrefs.Shown and
        // logs the selection. Once Shown is set, switching back leaves both tutorials hidden.
        enabler.FingerChange(false);
        Run(0.35f);
        Assert.True(one.activeSelf);
        Assert.True(LevelPrefs.Shown);
        Assert.Contains("analytics event: One_Finger_Selection_Android", EngineHost.Log);
        enabler.FingerChange(true);
        Run(0.35f);
        Assert.False(two.activeSelf);
        Assert.False(one.activeSelf);

        Load(0);
        Get<Toggle>("OneFingerToggle").isOn = true;
        Assert.True(LevelPrefs.OneFingerEnabled);
        Get<Toggle>("OneFingerToggle").isOn = false;
        Assert.False(LevelPrefs.OneFingerEnabled);
    }

    [Fact]
    public void FingerSelectionScene_LoadsBuildIndexSeven_AndTwoFingerRecommendShowsInOneFingerMode()
    {
        // Scene 0 is replaced with only a fade image and a FingerSelection object.
        EngineHost.Scenes[0] = () => { Scenes.Add<Image>(Scenes.Make("Fade")); Scenes.Add<LevelFade>(Find("Fade")); Scenes.Add<FingerSelection>(Scenes.Make("Selection")); };
        Load(0);
        Run(0.1f);
        Get<FingerSelection>("Selection").OneFingerEnable();
        Assert.True(LevelPrefs.OneFingerEnabled);
        var recommend = Scenes.Make("Recommend");
        recommend.AddComponent<TwoFingerRecommend>();
        // A TwoFingerRecommend added in one-finger mode stays visible. One added in two-finger
        // mode is inactive 0.05 s later.
        Run(0.05f);
        Assert.True(recommend.activeSelf);
        Get<FingerSelection>("Selection").TwoFingerEnable();
        Assert.False(LevelPrefs.OneFingerEnabled);
        var hidden = Scenes.Make("Recommend2");
        hidden.AddComponent<TwoFingerRecommend>();
        Run(0.05f);
        Assert.False(hidden.activeSelf);

        Get<FingerSelection>("Selection").Continue();
        Assert.True(RunUntil(() => ActiveScene != 0));
        Assert.Equal(7, ActiveScene);
    }

    static void SwipeDownOffTheArea()
    {
        EngineHost.TouchDown(0, Scenes.ScreenPoint(0, 2));
        EngineHost.Frame();
        // The move is 2 right and 40 down in screen units, a downward swipe that starts off the
        // touch area.
        EngineHost.TouchMove(0, Scenes.ScreenPoint(0, 2) + new Vector2(2, -40));
        EngineHost.Frame();
        EngineHost.TouchUp(0);
        EngineHost.Frame();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DownwardSwipeOffTheArea_Pauses_AndAnUpwardSwipeContinues(bool oneFinger)
    {
        if (oneFinger) LevelPrefs.OneFingerEnable();
        StartLevel();
        var hide = Scenes.Make("Lv7Tutorial");
        hide.AddComponent<Lv7TutorialHide>();
        SwipeDownOffTheArea();
        // The swipe pauses the game: time scale is 0, the Pause panel is up and the banner view is
        // shown. The Lv7Tutorial object is active 0.1 s later.
        Assert.True(NextLevel.gamePaused);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("Pause").activeSelf);
        Assert.True(LevelPrefs.bannView.shown);
        Run(0.1f);
        Assert.True(hide.activeSelf);

        EngineHost.TouchDown(0, Scenes.ScreenPoint(0, 0));
        EngineHost.Frame();
        // A 20-unit upward swipe from the centre resumes at time scale 1 and hides the banner. The
        // tutorial object is hidden one frame later.
        EngineHost.TouchMove(0, Scenes.ScreenPoint(0, 0) + new Vector2(1, 20));
        EngineHost.Frame();
        EngineHost.TouchUp(0);
        EngineHost.Frame();
        Assert.False(NextLevel.gamePaused);
        Assert.Equal(1, Time.timeScale);
        Assert.False(LevelPrefs.bannView.shown);
        EngineHost.Frame();
        Assert.False(hide.activeSelf);
    }
}
