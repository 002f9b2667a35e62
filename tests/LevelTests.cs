/*
 * Plays the first level (scene 2) by placing the ball and dropping short-lived colliders onto it,
 * then checks finishing, saving, targets, breakers, the ball's return, hit sounds, blocks and
 * OldBlock. Ball is read by reflection from TouchControl's private "ball" field, so it is
 * reachable even while inactive. ReleasedBall makes the ball solid and marks it released without a
 * shot, and HitBall produces one tagged contact.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    static GameObject Ball => (GameObject)Field(Get<TouchControl>("Touch Control"), "ball");

    /// <summary>Puts a solid collider with the tag onto the ball for one frame, then takes it away.</summary>
    static void HitBall(string tag)
    {
        var other = Scenes.Make("Other " + tag, tag: tag);
        other.transform.position = Ball.transform.position;
        other.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        EngineHost.Frame();
        other.SetActive(false);
        // The second frame, after the collider is switched off, ends the contact, so repeated
        // calls register as separate hits.
        EngineHost.Frame();
    }

    static GameObject ReleasedBall(bool free = false)
    {
        var ball = Ball;
        // freeBall is a private field of BallCollisionSound, set by name. The breaker test shows a
        // free ball being put back at its start after breaking.
        Scenes.Set(ball.GetComponent<BallCollisionSound>(), "freeBall", free);
        ball.SetActive(true);
        ball.GetComponent<CircleCollider2D>().isTrigger = false;
        TouchControl.ballReleased = true;
        return ball;
    }

    [Fact]
    public void WinningShot_FinishesTheLevel_SavesIt_AndTheFinishPanelLoadsTheNextLevel()
    {
        StartLevel();
        WinningShot();
        Assert.True(RunUntil(() => TargetScript.isGameFinished));
        Assert.Contains(Ball.GetComponent<AudioSource>().played, p => p.clip.name == "hit" && p.volume == 1);
        // A quick win earns 3 stars. The time is kept in LevelElapsedTime and saved as "Time0",
        // and "Level1" is saved as 0 for the next slot.
        Assert.Equal(3, LevelPrefs.LevelStatus[0]);
        Assert.InRange(LevelPrefs.LevelElapsedTime[0], 2, 10);
        Assert.Equal(LevelPrefs.LevelElapsedTime[0], PlayerPrefs.GetFloat("Time0"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level1"));
        Assert.True(Find("Finish").activeSelf);
        Assert.Equal("1", Get<Text>("Level").text);

        Click("Next");
        Assert.True(RunUntil(() => ActiveScene == 3));
    }

    [Fact]
    public void Finish_KeepsTheBestStarsAndTime()
    {
        // Each tuple is (seconds played, stars expected, best time expected). 25 s gives 1 star. 1
        // s gives 3 stars and a best of 1 s. The slower 35 s run keeps both.
        foreach (var (seconds, stars, best) in new[] { (25f, 1, 25f), (1f, 3, 1f), (35f, 3, 1f) })
        {
            Load(2);
            Run(seconds);
            Get<NextLevel>("Canvas").Finish();
            Assert.Equal(stars, LevelPrefs.LevelStatus[0]);
            Assert.Equal(best, LevelPrefs.LevelElapsedTime[0], 1);
        }
        // Reloading from PlayerPrefs shows that the best result was saved and that slot 1 reads 0.
        LevelPrefs.Load();
        Assert.Equal(3, LevelPrefs.LevelStatus[0]);
        Assert.Equal(0, LevelPrefs.LevelStatus[1]);
    }

    [Fact]
    public void TargetHitWithABlockUp_WarnsIt_AndATwoInputTargetFinishesOnTheSecond()
    {
        StartLevel();
        var ball = ReleasedBall();
        var target = Find("Target");
        var block = Get<Block>("Block");
        ball.transform.position = target.transform.position;
        // Reaching the target while a required block is up only warns. Once the block is disabled
        // and requiredTargetInput is 2, the level needs two separate entries.
        Run(0.05f);
        Assert.False(TargetScript.isGameFinished);
        Assert.True(block.GetComponent<Animation>().IsPlaying("BoxLeft"));

        block.enabled = false;
        TargetScript.requiredTargetInput = 2;
        // Moving the ball back to the origin between visits ends the contact, so each return
        // counts as a new entry.
        ball.transform.position = Vector3.zero;
        Run(0.05f);
        ball.transform.position = target.transform.position;
        Run(0.05f);
        Assert.False(TargetScript.isGameFinished);
        ball.transform.position = Vector3.zero;
        Run(0.05f);
        ball.transform.position = target.transform.position;
        Run(0.05f);
        Assert.True(TargetScript.isGameFinished);
        Assert.True(Find("Finish").activeSelf);
    }

    [Fact]
    public void BallBreaksOnTheFourthBreakerHitInARow_AndAFreeBallComesBack()
    {
        StartLevel();
        var ball = ReleasedBall(free: true);
        Run(0.3f);
        var start = ball.transform.position;
        ball.transform.position = new Vector3(0, 2, 0);
        // The Block hit between the two runs of three breaker hits resets the run, so six breaker
        // hits in all leave the ball whole.
        for (int i = 0; i < 3; i++) HitBall("Breaker");
        HitBall("Block");
        for (int i = 0; i < 3; i++) HitBall("Breaker");
        Assert.True(ball.activeSelf);
        // The block is disabled first so that its re-enabling by the break can be seen.
        Get<Block>("Block").enabled = false;
        HitBall("Breaker");
        Assert.False(ball.activeSelf);
        var effect = Find("Effect");
        // On breaking, the effect is detached from the ball. 0.7 s later the free ball is active
        // again at its start position and the effect is hidden.
        Assert.Null(effect.transform.parent);
        Assert.True(Get<Block>("Block").enabled);
        Run(0.7f);
        Assert.True(ball.activeSelf);
        Assert.Equal(start, ball.transform.position);
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void SlowBallComesBack_UnlessTheGameIsFinished()
    {
        StartLevel();
        var ball = ReleasedBall();
        Run(0.3f);
        var start = ball.transform.position;
        ball.transform.position = new Vector3(0, 2, 0);
        HitBall("Player");
        // A ball left at (0, 2) after a touch is returned to its start within 1.2 s, but stays put
        // once isGameFinished is set.
        Run(1.2f);
        Assert.Equal(start, ball.transform.position);

        ball.transform.position = new Vector3(0, 2, 0);
        HitBall("Player");
        TargetScript.isGameFinished = true;
        Run(1.2f);
        Assert.Equal(new Vector3(0, 2, 0), ball.transform.position);
    }

    [Fact]
    public void BallHits_PlayAtTheSoundVolume_AndAreIgnoredBeforeRelease()
    {
        // Loading the menu and running 0.2 s applies the saved "Sound" value of -1 (off) before
        // the level starts.
        PlayerPrefs.SetInt("Sound", -1);
        Load(0);
        Run(0.2f);
        StartLevel();
        var ball = ReleasedBall();
        // While ballReleased is false a hit plays nothing. Afterwards the hit plays at volume 0,
        // and the child source is also at 0.
        TouchControl.ballReleased = false;
        HitBall("Block");
        Assert.Empty(ball.GetComponent<AudioSource>().played);
        TouchControl.ballReleased = true;
        Run(0.05f);
        HitBall("Block");
        Assert.Equal(("hit", 0f), (ball.GetComponent<AudioSource>().played[0].clip.name, ball.GetComponent<AudioSource>().played[0].volume));
        Assert.Equal(0, ball.transform.GetChild(0).GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void Blocks_AppearInTurn_AndARequiredBlockHitShakesTheCameraAndGoesDown()
    {
        // Scene 2 is rebuilt with a copy of Block, named Block2, under "Required", giving the
        // level two required blocks.
        EngineHost.Scenes[2] = () =>
        {
            Scenes.Level();
            Object.Instantiate(GameObject.Find("Block"), GameObject.Find("Required").transform).name = "Block2";
        };
        Load(2);
        EngineHost.Frame();
        Assert.True(Get<Block>("Block").enabled);
        Assert.False(Get<Block>("Block2").enabled);
        // Block is up on the first frame, and Block2 only comes up between 0.1 and 0.2 s later.
        Run(0.1f);
        Assert.False(Get<Block>("Block2").enabled);
        Run(0.1f);
        Assert.True(Get<Block>("Block2").enabled);

        var ball = ReleasedBall();
        var cameraAt = Camera.main.transform.position;
        ball.transform.position = Find("Block").transform.position;
        EngineHost.Frame();
        Assert.True(Get<Animation>("Block").IsPlaying("BoxHit"));
        EngineHost.Frame();
        // The camera is displaced the frame after the hit and is back 0.3 s later. By then the
        // block and its collider are off.
        Assert.NotEqual(cameraAt, Camera.main.transform.position);
        Run(0.3f);
        Assert.Equal(cameraAt, Camera.main.transform.position);
        var block = Find("Block").GetComponent<Block>();
        Assert.False(block.enabled);
        Assert.False(block.GetComponent<BoxCollider2D>().enabled);

        Load(3);
        EngineHost.Frame();
        Assert.True(Get<Block>("Block").enabled);
    }

    [Fact]
    public void OldBlock_FadesAndHides_ComesBack_AndPulsesOnWarn()
    {
        StartLevel();
        // The object is created inactive so that requiredTag can be set before OldBlock is first
        // enabled.
        var old = Scenes.Make("Old", x: 0, y: 1, active: false);
        var sprite = old.AddComponent<SpriteRenderer>();
        old.AddComponent<BoxCollider2D>();
        var oldBlock = old.AddComponent<OldBlock>();
        Scenes.Set(oldBlock, "requiredTag", "");
        old.SetActive(true);
        Run(0.1f);

        var ball = ReleasedBall();
        ball.transform.position = old.transform.position;
        Run(0.05f);
        // The hit starts a fade and a grow, and 0.3 s later the object is deactivated. After
        // reactivation, 1.6 s returns it to white and scale one.
        Assert.True(sprite.color.a < 1);
        Assert.True(old.transform.localScale.x > 1);
        Run(0.3f);
        Assert.False(old.activeSelf);

        ball.transform.position = Vector3.zero;
        old.SetActive(true);
        Run(1.6f);
        Assert.Equal(Color.white, sprite.color);
        Assert.Equal(Vector3.one, old.transform.localScale);

        var block = Get<Block>("Block");
        block.enabled = false;
        // Warn, with Block disabled, grows the old block and turns its collider off. 2 s later it
        // is back to scale one and Block is enabled again.
        oldBlock.Warn();
        Run(0.1f);
        Assert.True(old.transform.localScale.x > 1);
        Assert.False(old.GetComponent<BoxCollider2D>().enabled);
        Run(2);
        Assert.Equal(Vector3.one, old.transform.localScale);
        Assert.True(block.enabled);
    }
}
