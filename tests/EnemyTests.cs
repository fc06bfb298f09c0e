/*
 * Runs each kind of enemy in a small level built from grid rows by Play and checks its behaviour
 * through what can be observed: facing (localScale.x), the colour of its signal sprite, its state,
 * its velocity, the projectiles it makes, the player's health and fields read with Compose.Get.
 * Input comes only from Device holds and frame waits, and Until polls a condition frame by frame.
 * A test may call Play more than once; each call registers and loads a fresh level.
 */
using System;
using Example;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// The first Signal found under the enemy carries the colour the tests read: green goes with
    /// EnemyState.Passive and red with Active.
    /// </summary>
    static Color SignalOf(Component c) => c.GetComponentInChildren<Signal>().GetComponent<SpriteRenderer>().color;

    [Fact]
    public void ABadHeadTurnsAtAWallRunsAtThePlayerItSeesHurtsItInTheOpenAndDiesOnSpikesCounted()
    {
        // With no ^ in the floor the head reaches the player, so health must fall below 100.
        Play("T", "#                #", "#b      P        #", "##################");
        Assert.True(Until(() => Health < 100));
        Assert.True(Player.transform.position.x < 14);
        // Same layout with a ^ in the floor between head and player: the head is expected to die
        // before reaching the player, leaving health at 100 and LevelManager's enemies count at 1.
        Play("T", "#          #", "#b      P  #", "####^#######", "############");
        var head = Find<BadHead>();
        Assert.Equal(1, head.transform.localScale.x);
        Assert.Equal(Color.green, SignalOf(head));
        Assert.Equal(EnemyState.Passive, head.currentState);
        Assert.True(Until(() => SignalOf(head) == Color.red));
        Assert.Equal(EnemyState.Active, head.currentState);
        // Eight frames after turning active the head must already run right faster than 3 units
        // per second.
        Device.Wait(8);
        Assert.True(head.GetComponent<Rigidbody2D>().velocity.x > 3);
        Assert.True(Until(() => head == null, 100));
        Assert.Equal(1, Compose.Get(Find<LevelManager>(), "enemies"));
        Assert.Equal(100, Health);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ALauncherTurretAimsAtThePlayerFiresAHomingRocketThatHurtsAndVanishesAndReloads()
    {
        Play("T", "#           #", "#  P     t  #", "#############");
        var turret = Find<LauncherTurret>();
        var gun = (Transform)Compose.Get(turret, "gun");
        var launcher = turret.GetComponentInChildren<BulletLauncher>();
        Assert.True(Vector2.Angle(gun.up, Vector2.up) < 1);
        // The turret starts with its gun pointing up within 1 degree; ten frames of walking right
        // bring the player where it fires.
        Device.Hold("Right", 10);
        Assert.True(Until(() => Find<Rocket>() != null, 150));
        var rocket = Find<Rocket>();
        // Launch time is kept so the reload check below measures from it, however many frames the
        // rocket takes to hit.
        var launched = Time.time;
        Assert.True(Vector2.Angle(gun.up, Player.transform.position - gun.position) < 15);
        Assert.Equal(Player.transform, rocket.target);
        Assert.False(launcher.isReady);
        Assert.Null(launcher.Launch());
        Assert.True(Until(() => rocket == null, 100));
        // One rocket hit costs 40: 100 goes to 60.
        Assert.Equal(60, Health);
        // The clock is advanced to 2.9 s after launch (not ready) and then to 3.1 s (ready), so
        // the reload lies between those two times.
        EngineHost.Seconds(launched + 2.9f - Time.time);
        Assert.False(launcher.isReady);
        EngineHost.Seconds(0.2f);
        Assert.True(launcher.isReady);
        Assert.True(Until(() => Find<Rocket>() != null, 150));
        // Moving the player to x 1.5, at the far left of the room, must set the turret's gunLocked
        // field.
        Player.transform.position = new Vector3(1.5f, Player.transform.position.y);
        Device.Wait(5);
        Assert.True((bool)Compose.Get(turret, "gunLocked"));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ADetectorRaisesDetectedAndMissedOnceEach()
    {
        Play("T", "#             #", "#P       p    #", "###############");
        var detector = Find<ParticleTurret>().GetComponent<DetectorBase>();
        int detected = 0, missed = 0;
        detector.OnTargetDetected += o => detected++;
        detector.OnTargetMissed += o => missed++;
        // Twenty frames with the player far away raise nothing; walking right then brings exactly
        // one OnTargetDetected, and walking back left exactly one OnTargetMissed.
        Device.Wait(20);
        Assert.Equal((0, 0), (detected, missed));
        Device.Hold("Right", 15);
        Device.Wait(30);
        Assert.Equal((1, 0), (detected, missed));
        Assert.Equal(Player.gameObject, detector.target);
        Device.Hold("Left", 40);
        Device.Wait(30);
        Assert.Equal((1, 1), (detected, missed));
        Assert.False(detector.detected);
    }

    [Theory]
    [InlineData('s')]
    [InlineData('f')]
    [InlineData('m')]
    public void WalkersTurnAtTheEdgesOfTheirPlatform(char enemy)
    {
        // The enemy stands on a four-tile platform above the floor, with the player far off at the
        // bottom right.
        Play("T", "#                 #", "#     " + enemy + "           #", "#    ####         #", "#                 #", "#                P#", "###################");
        var body = Find<EnemyBase>().transform;
        int turns = 0;
        for (int i = 0; i < 250; i++)
        {
            var facing = body.localScale.x;
            Device.Wait(1);
            turns += facing != body.localScale.x ? 1 : 0;
            // Every frame the body must stay inside the box x 5..9, y above 4, which the test
            // takes as the platform's top, so it never walks off.
            Assert.True(body.position.y > 4 && body.position.x > 5 && body.position.x < 9);
        }
        // Two or more facing changes in 250 frames means it turned at both edges.
        Assert.True(turns >= 2);
    }

    [Fact]
    public void AFrogLeapsAtAndAMissileSliderFiresAtAPlayerInView()
    {
        Play("TF", "#            #", "#            #", "#P   f       #", "##############");
        var frog = Find<Frog>();
        // A vertical speed above 5 within 100 frames counts as a leap.
        Assert.True(Until(() => frog.GetComponent<Rigidbody2D>().velocity.y > 5, 100));
        Assert.Equal(Color.red, SignalOf(frog));
        Play("TM", "#            #", "#            #", "#P   m       #", "##############");
        Assert.True(Until(() => Find<Rocket>() != null, 100));
        Assert.Equal(Player.transform, Find<Rocket>().target);
        Assert.Equal(Color.red, SignalOf(Find<MissileSlider>()));
        // With the player moved to x 12.5 at the right end, the slider's canMove field must turn
        // false.
        Player.transform.position = new Vector3(12.5f, Player.transform.position.y);
        Device.Wait(5);
        Assert.False((bool)Compose.Get(Find<MissileSlider>(), "canMove"));
    }

    [Fact]
    public void ShotsFallOnAPlayerBelowHurtItAndVanishOnWhatTheyHit()
    {
        Play("TS", "#########", "#   q   #", "#       #", "#       #", "#       #", "#       #", "#   P   #", "#########");
        Assert.True(Until(() => Find<Shot>() != null, 50));
        // Stepping right out from under the shooter: after 30 more frames every shot is gone and
        // health is untouched.
        Device.Hold("Right", 15);
        Device.Wait(30);
        Assert.Null(Find<Shot>());
        Assert.Equal(100, Health);
        Device.Hold("Left", 15);
        Assert.True(Until(() => Health < 100, 80));
        // One shot costs 25: 100 goes to 75.
        Assert.Equal(75, Health);
        // One frame after the hit the shot that struck must already be destroyed.
        Device.Wait(1);
        Assert.Null(Find<Shot>());
        Assert.Empty(EngineHost.errors);
    }
}
