/*
 * Exercises the tutorial, HUD and native capture-capabilities code through a simulated engine
 * host: each test loads a scene by index, drives touches and frames through EngineHost, and checks
 * which objects are active, which components are enabled, the active scene index or returned
 * values. The touch helpers turn world coordinates into screen points before passing them to
 * EngineHost. The tests that need TutorialLevel register it as scene 2, and building it fills the
 * static fields that later assertions read. So each test must load scene 2 before it touches those
 * fields. LevelPrefs calls come before Load in each test that picks a tutorial mode.
 */
using System;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Filled by TutorialLevel each time scene 2 is built; they are static because the builder
    /// takes no arguments and must hand its objects back to the tests.
    /// </summary>
    static GameObject[] steps;
    static GameObject tutor1, tutor2, touchArea;

    /// <summary>A small level scene holding what the tutorial scripts look up.</summary>
    static void TutorialLevel()
    {
        var cam = Scenes.Make("Main Camera", tag: "MainCamera");
        cam.transform.position = new Vector3(0, 0, -10);
        Scenes.Add<Camera>(cam);
        // The touch area is centred at y -3.25 with height 3.5, so it spans y -5 to -1.5; the
        // touches at y -1.6, -3, -4 and -4.8 all fall inside it.
        touchArea = Scenes.Make("Touch Area", y: -3.25f, tag: "Touch");
        Scenes.Add<BoxCollider2D>(touchArea, "size", new Vector2(5.625f, 3.5f));
        Scenes.Add<BoxCollider2D>(Scenes.Make("Background", y: 2), "size", new Vector2(5.625f, 6));
        var canvas = Scenes.Make("Canvas", ui: true);
        // The Tutorial parent and its four steps start inactive; the two-finger assertions read
        // which step has been switched on.
        var tutorial = Scenes.Make("Tutorial", canvas.transform, active: false, ui: true);
        steps = new GameObject[4];
        for (int i = 0; i < 4; i++) steps[i] = Scenes.Make("Step" + i, tutorial.transform, active: false, ui: true);
        var oneFinger = Scenes.Make("TutorialOneFing", canvas.transform, active: false, ui: true);
        tutor1 = Scenes.Make("Tutor1", oneFinger.transform, active: false, ui: true);
        tutor2 = Scenes.Make("Tutor2", oneFinger.transform, active: false, ui: true);
        Scenes.Clip(Scenes.Add<Animation>(tutor2), "FadeAndHide");
        var arrow = Scenes.Add<Animation>(Scenes.Make("Arrow", tutor2.transform, ui: true));
        // The looping one-second arrow clip is started here so the one-finger test can later check
        // that it stops near the end of a loop.
        arrow.clip = Scenes.Clip(arrow, "Lv1Arrow", 1, WrapMode.Loop);
        arrow.Play();
        Scenes.Add<OneFingerTutorial>(oneFinger, "touchObj", touchArea, "tutor1", tutor1, "tutor2", tutor2);
        // The two-finger tutorial starts disabled; the tests turn it on through Lv21Enabler, by
        // setting enabled, or through the one-finger tutorial's hand-over.
        Scenes.Add<TwoFingerTutorial>(canvas, "tutos", steps, "touchObj", touchArea).enabled = false;
    }

    /// <summary>
    /// Each touch carries a finger id so that two touches can be moved and lifted separately;
    /// TouchUp is called directly because it needs no position.
    /// </summary>
    static void Tap(int finger, float x, float y) => EngineHost.TouchDown(finger, Scenes.ScreenPoint(x, y));
    static void Move(int finger, float x, float y) => EngineHost.TouchMove(finger, Scenes.ScreenPoint(x, y));

    [Fact]
    public void TutorialScene_WaitsForMakeReady_ThenATouchLoadsTheNextSceneWrappingToTheMenu()
    {
        // While MakeReady has not been called, a touch held for a second leaves scene 10 active.
        // After the finger is released and MakeReady is called, the Tap text shows and a new touch
        // changes the scene to 0.
        Load(10);
        Tap(0, 0, 0);
        Run(1);
        Assert.Equal(10, ActiveScene);
        EngineHost.TouchUp(0);
        Run(0.1f);
        Get<TutorialScene>("Tutorial").MakeReady();
        Assert.True(Get<Text>("Tap").enabled);
        Tap(0, 0, 0);
        Assert.True(RunUntil(() => ActiveScene != 10));
        Assert.Equal(0, ActiveScene);
    }

    [Fact]
    public void OneFingerTutorial_ShowsItsStepsAndEnds_OrHandsOverToTheTwoFingerTutorial()
    {
        LevelPrefs.OneFingerEnable();
        EngineHost.Scenes[2] = TutorialLevel;
        Load(2);
        Find("Canvas").transform.Find("TutorialOneFing").gameObject.SetActive(true);
        Assert.True(tutor1.activeSelf);
        Assert.True(LevelPrefs.Shown);
        // A drag from y -1.6 to -3 leaves tutor2 hidden, and moving on to -4.8 shows it. Lifting
        // the finger then disables the component and sets FadeAndHide to speed 3.
        Tap(0, 0, -1.6f);
        EngineHost.Frame();
        Move(0, 0, -3);
        EngineHost.Frame();
        Assert.False(tutor2.activeSelf);
        Move(0, 0, -4.8f);
        EngineHost.Frame();
        Assert.True(tutor2.activeSelf);
        EngineHost.TouchUp(0);
        EngineHost.Frame();
        Assert.False(Get<OneFingerTutorial>("TutorialOneFing").enabled);
        Assert.Equal(3, tutor2.GetComponent<Animation>()["FadeAndHide"].speed);
        var arrow = tutor2.transform.GetChild(0).GetComponent<Animation>();
        // The wait is capped at 3 seconds; the arrow must stop within that time at the end of a
        // loop, so its time mod 1 is at least 0.95.
        Assert.True(RunUntil(() => !arrow.isPlaying, 3));
        Assert.True(arrow["Lv1Arrow"].time % 1 >= 0.95f);

        // Without a second step, lifting the finger just ends the tutorial.
        Load(2);
        var single = Find("Canvas").transform.Find("TutorialOneFing");
        // With tutor2 cleared there is no second step, so lifting the finger alone disables the
        // component.
        Scenes.Set(single.GetComponent<OneFingerTutorial>(), "tutor2", null);
        single.gameObject.SetActive(true);
        Tap(0, 0, -1.6f);
        EngineHost.Frame();
        EngineHost.TouchUp(0);
        Run(1);
        Assert.False(single.GetComponent<OneFingerTutorial>().enabled);

        // In two-finger mode, activating the one-finger object means it is no longer found, and
        // the two-finger tutorial becomes enabled with its Tutorial parent shown.
        LevelPrefs.TwoFingerEnable();
        Load(2);
        Find("Canvas").transform.Find("TutorialOneFing").gameObject.SetActive(true);
        Assert.Null(Find("TutorialOneFing"));
        Assert.True(Get<TwoFingerTutorial>("Canvas").enabled);
        Assert.True(Find("Tutorial").activeSelf);
    }

    [Fact]
    public void TwoFingerTutorial_FollowsBothFingers_AndEndsWhenThePullFingerLiftsFirst()
    {
        EngineHost.Scenes[2] = TutorialLevel;
        Load(2);
        // One frame after Lv21Enabler is added the tutorial is enabled, and a second frame is
        // needed before step 0 shows.
        Scenes.Make("Lv21", Find("Canvas").transform).AddComponent<Lv21Enabler>();
        EngineHost.Frame();
        var tutorial = Get<TwoFingerTutorial>("Canvas");
        Assert.True(tutorial.enabled);
        EngineHost.Frame();
        Assert.True(steps[0].activeSelf);
        // Finger 0 placed at y -3 and moved sideways by 0.1 gives step 1, a second finger at y -4
        // gives step 2, and holding both for 2.1 seconds gives step 3.
        Tap(0, 0, -3);
        EngineHost.Frame();
        Move(0, 0.1f, -3);
        EngineHost.Frame();
        Assert.True(steps[1].activeSelf);
        Tap(1, 0, -4);
        EngineHost.Frame();
        Assert.True(steps[2].activeSelf);
        Run(2.1f);
        Assert.True(steps[3].activeSelf);

        // The aim finger lifts first: the tutorial starts over.
        EngineHost.TouchUp(0);
        // After the 0.2-second gap, both fingers are up, step 0 shows again and the component
        // stays enabled.
        Run(0.2f);
        EngineHost.TouchUp(1);
        EngineHost.Frame();
        Assert.True(steps[0].activeSelf);
        Assert.True(tutorial.enabled);

        Tap(0, 0, -3);
        EngineHost.Frame();
        Move(0, 0.1f, -3);
        EngineHost.Frame();
        Tap(1, 0, -4);
        EngineHost.Frame();
        // This time finger 1 lifts while finger 0 is still down, which ends the tutorial: the
        // component is disabled and step 2 is hidden.
        EngineHost.TouchUp(1);
        EngineHost.Frame();
        Assert.False(tutorial.enabled);
        Assert.False(steps[2].activeSelf);

        // In one-finger mode, forcing the two-finger tutorial on shows the one-finger object and
        // disables the two-finger tutorial again, with no frame run in between.
        LevelPrefs.OneFingerEnable();
        Load(2);
        Get<TwoFingerTutorial>("Canvas").enabled = true;
        Assert.True(Find("TutorialOneFing").activeSelf);
        Assert.False(Get<TwoFingerTutorial>("Canvas").enabled);
    }

    [Fact]
    public void PauseTutorial_HidesOnADownwardSwipeOffTheArea_AndChainsTheNextInOneFingerMode()
    {
        LevelPrefs.OneFingerEnable();
        EngineHost.Scenes[2] = TutorialLevel;
        Load(2);
        var hint = Scenes.Make("PauseHint", active: false);
        var next = Scenes.Make("NextHint", active: false);
        var holder = Scenes.Make("PauseTutorial", active: false);
        // The hint shows as soon as the holder activates. A touch starting at y 2, above the touch
        // area, and moved down to y 1 hides the hint, and disabling the holder then shows
        // nextTutor.
        Scenes.Add<PauseTutorial>(holder, "tutor", hint, "nextTutor", next);
        holder.SetActive(true);
        Assert.True(hint.activeSelf);
        Tap(0, 0, 2);
        EngineHost.Frame();
        Move(0, 0, 1);
        EngineHost.Frame();
        Assert.False(hint.activeSelf);
        holder.SetActive(false);
        Assert.True(next.activeSelf);

        var other = Scenes.Make("OtherHint", active: false);
        // OtherTutorialCodes shows its object within a frame and hides it again once 2.1 seconds
        // have run; with useForDisablingTutorial set, it hides its object instead.
        Scenes.Add<OtherTutorialCodes>(Scenes.Make("Other"), "tut", other);
        EngineHost.Frame();
        Assert.True(other.activeSelf);
        Run(2.1f);
        Assert.False(other.activeSelf);
        var hidden = Scenes.Make("HiddenHint");
        Scenes.Add<OtherTutorialCodes>(Scenes.Make("Other2"), "tut", hidden, "useForDisablingTutorial", true);
        EngineHost.Frame();
        Assert.False(hidden.activeSelf);

        hint.SetActive(true);
        var finished = Scenes.Make("PauseTutorial2", active: false);
        Scenes.Add<PauseTutorial>(finished, "tutor", hint);
        finished.SetActive(true);
        // With no nextTutor given, the finished-game flag on its own hides the hint by the next
        // frame.
        TargetScript.isGameFinished = true;
        EngineHost.Frame();
        Assert.False(hint.activeSelf);
    }

    [Fact]
    public void Hud_ShowsTheLevelNumber_TheFrameTime_AndHidesTheGameCenterIcon()
    {
        Load(4);
        Find("Canvas").transform.Find("Finish").gameObject.SetActive(true);
        Assert.Equal("3", Get<Text>("Level").text);

        Scenes.Make("Fps").AddComponent<FPSDisplay>();
        Run(2);
        // The expected label is 1000/60 = 16.67 ms, rounded to one decimal, beside the 60 fps
        // rate.
        Assert.Equal("16.7 ms (60 fps)", GUI.lastLabel);

        var icon = Scenes.Make("GameCenter");
        // The selector gets its field while its object is inactive, and activating the object
        // hides gameCenterIcon by the next frame.
        Scenes.Add<PlayGamesSelector>(Scenes.Make("PlayGames", active: false), "gameCenterIcon", icon).gameObject.SetActive(true);
        EngineHost.Frame();
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void CaptureCapabilitiesResponse_ReadsTheNativeAnswer_AndReleasesIt()
    {
        // A zero pointer yields null rather than a wrapper.
        Assert.Null(GetCaptureCapabilitiesResponse.FromPointer(IntPtr.Zero));

        // The handle passed in must come back unchanged through GetData().SelfPtr().Handle, and
        // Dispose must release the native response exactly once.
        var capabilities = new IntPtr(0x77);
        var pointer = VideoManager.MakeCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus.VALID, capabilities);
        var response = GetCaptureCapabilitiesResponse.FromPointer(pointer);
        Assert.True(response.RequestSucceeded());
        Assert.Equal(capabilities, response.GetData().SelfPtr().Handle);
        response.Dispose();
        Assert.Equal(1, VideoManager.DisposeCount(pointer));

        // A timeout status makes RequestSucceeded false, and GetStatus returns the same status.
        var failed = GetCaptureCapabilitiesResponse.FromPointer(VideoManager.MakeCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus.ERROR_TIMEOUT, IntPtr.Zero));
        Assert.False(failed.RequestSucceeded());
        Assert.Equal(CommonErrorStatus.ResponseStatus.ERROR_TIMEOUT, failed.GetStatus());
    }
}
