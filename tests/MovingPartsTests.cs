/*
 * Builds small rigidbody setups inside a loaded level and checks Portal, RotatingBlock,
 * HittingBlock, TrackObject and BallMovement frame by frame. Body makes a named object with a
 * Rigidbody2D at a given position. Scenes.Add attaches components with their private fields set,
 * mostly on inactive objects, so the fields are in place before the component starts.
 */
using UnityEngine;
using Xunit;

public class MovingPartsTests : GameTest
{
    static Rigidbody2D Body(string name, float x, float y, bool kinematic = false)
    {
        var g = Scenes.Make(name, x: x, y: y);
        var rb = g.AddComponent<Rigidbody2D>();
        rb.isKinematic = kinematic;
        return rb;
    }

    [Fact]
    public void Portal_SendsTheBallToItsExit_TurnedByThePortalsAngle()
    {
        StartLevel();
        var ball = (GameObject)Field(Get<TouchControl>("Touch Control"), "ball");
        ball.SetActive(true);
        var exit = Scenes.Make("Exit", x: 3);
        exit.transform.eulerAngles = new Vector3(0, 0, 90);
        Scenes.Make("Point", Scenes.Make("Pivot", exit.transform).transform);
        var portal = Scenes.Make("Portal", active: false);
        portal.AddComponent<AudioSource>();
        portal.AddComponent<BoxCollider2D>().isTrigger = true;
        Scenes.Add<Portal>(portal, "portalOut", exit.transform);
        portal.SetActive(true);
        EngineHost.Frame();

        var rb = ball.GetComponent<Rigidbody2D>();
        rb.isKinematic = false;
        rb.velocity = new Vector2(1, 0);
        // The extra 1/60 is one frame of travel at speed 1 if a frame lasts 1/60 s, so the ball
        // enters at x = -0.1.
        ball.transform.position = new Vector3(-0.1f - 1 / 60f, 0.2f, 0);
        EngineHost.Frame();
        // The offset (-0.1, 0.2) mirrored to (0.1, 0.2) and turned by the exit's 90 degrees.
        Assert.Equal(2.8f, ball.transform.position.x, 3);
        Assert.Equal(0.1f, ball.transform.position.y, 3);
        // The velocity (1, 0) leaves the exit as (0, -1). Simulation is off right after the jump
        // and back on within 0.12 s.
        Assert.Equal(0, rb.velocity.x, 3);
        Assert.Equal(-1, rb.velocity.y, 3);
        Assert.False(rb.simulated);
        Assert.True(portal.GetComponent<AudioSource>().isPlaying);
        Run(0.12f);
        Assert.True(rb.simulated);
    }

    [Fact]
    public void RotatingBlock_TurnsAtItsSpeed_AndFollowsItsConnectedObjectWhileInactive()
    {
        Load(2);
        var main = Body("Main", 0, 0);
        var connected = Scenes.Make("Connected");
        connected.transform.eulerAngles = new Vector3(0, 0, 30);
        var rotator = Scenes.Make("Rotator", active: false);
        Scenes.Add<RotatingBlock>(rotator, "rotateSpeed", 90f, "mainObject", main.transform, "connectedObject", connected.transform);
        rotator.SetActive(true);
        // Enabling the rotator makes the main body kinematic, and at 90 degrees per second it has
        // turned 90 degrees after one second.
        Assert.True(main.isKinematic);
        Run(1);
        Assert.Equal(90, main.rotation, 0);

        main.gameObject.SetActive(false);
        connected.transform.eulerAngles = new Vector3(0, 0, 100);
        EngineHost.Frame();
        // While the main object is inactive, it follows the connected object's turn from 30 to 100
        // degrees, which is 70, plus 1.5, which is 90 degrees per second over a 1/60 s frame.
        Assert.Equal(100 - 30 + 1.5f, main.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void HittingBlock_KicksEveryPeriod_AndSwingsBackPastItsAngle()
    {
        Load(2);
        // The second block turns backward, across the 0/360 wrap.
        var bodies = new[] { Body("Hitter", 0, 0), Body("BackwardHitter", 2, 0) };
        float[] most = { 0, 0 };
        // Each block gets hitSpeed +3000 or -3000, hitAngle 10 and nextHitTime 1, so at 0.9 s it
        // has not moved.
        for (int b = 0; b < 2; b++) Scenes.Add<HittingBlock>(bodies[b].gameObject, "hitSpeed", b == 0 ? 3000f : -3000f, "hitAngle", 10f, "nextHitTime", 1f);
        Run(0.9f);
        Assert.Equal(0, bodies[0].rotation);
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Frame();
            // DeltaAngle turns the backward block's angles near 360 into small negatives, so both
            // maxima are measured the same way.
            for (int b = 0; b < 2; b++) most[b] = System.Math.Max(most[b], Mathf.Abs(Mathf.DeltaAngle(0, bodies[b].transform.eulerAngles.z)));
        }
        foreach (var rb in bodies)
        {
            Assert.Equal(0, rb.angularVelocity);
            Assert.Equal(0, rb.transform.eulerAngles.z, 1);
        }
        // Over those 60 frames each block swings past 10 degrees but stays under 20, then rests at
        // angle 0 with its position unchanged.
        Assert.InRange(most[0], 10, 20);
        Assert.InRange(most[1], 10, 20);
        Assert.Equal(Vector2.zero, bodies[0].position);
    }

    [Fact]
    public void TrackObject_KeepsItsOffset_AndBallMovementReflectsOnACollision()
    {
        Load(2);
        var target = Body("Followed", 1, 1, kinematic: true);
        var follower = Body("Follower", 0, 0);
        follower.gameObject.AddComponent<TrackObject>();
        Scenes.Set(follower.GetComponent<TrackObject>(), "target", target);
        EngineHost.Frame();
        target.position = new Vector2(3, 2);
        EngineHost.Frame();
        // The follower keeps its starting offset of (-1, -1) from the target, so target (3, 2)
        // puts it at (2, 1).
        Assert.Equal(new Vector2(2, 1), follower.position);

        BallMovement.movementDirection = new Vector3(0.05f, 0, 0);
        var mover = Body("Mover", 0, -2);
        mover.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        mover.gameObject.AddComponent<BallMovement>();
        // The wall's left face is at x 0.9 and the mover's radius is 0.1, so contact comes at x
        // 0.8. After contact the direction's x flips to -0.05 and the mover heads back.
        Scenes.Make("Wall", x: 1, y: -2).AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 2);
        Run(0.2f);
        Assert.True(mover.position.x > 0.4f);
        Run(0.5f);
        Assert.Equal(-0.05f, BallMovement.movementDirection.x, 3);
        Assert.True(mover.position.x < 0.8f);
    }
}
