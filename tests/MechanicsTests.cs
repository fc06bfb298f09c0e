/*
 * Tests for level mechanics that build small levels, move the player and check how hazards,
 * carried items, water, ropes, rings and trigger zones change health, physics, audio and UI. Go,
 * Armed and Named are shared probes: Go walks the player to an x position, Armed reads whether a
 * signal sprite has turned red, and Named counts scene objects by exact name. Waits for events go
 * through the base class's Until, and its result is asserted, so a condition that never comes true
 * fails at that assert.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MechanicsTests : GameTest
{
    static float X => Player.transform.position.x;

    /// <summary>
    /// Holds one step at a time toward x, reading X again on each step, until within 0.2 or until
    /// 300 steps have passed. For example, from X 2 toward 5.5 it holds Right until X reaches 5.3;
    /// if a step carries it past 5.7, it turns back with Left. It never fails on its own.
    /// </summary>
    static void Go(float x)
    {
        for (int i = 0; i < 300 && Mathf.Abs(X - x) > 0.2f; i++)
            Device.Hold(X < x ? "Right" : "Left", 1);
    }

    /// <summary>
    /// Follows the object to its first Signal child and compares that sprite's colour exactly with
    /// red; a missing Signal makes GetComponentInChildren return null, and the call then throws.
    /// </summary>
    static bool Armed(Component mine) => mine.GetComponentInChildren<Signal>().GetComponent<SpriteRenderer>().color == Color.red;

    /// <summary>
    /// FindObjectsOfType returns only active objects, and instantiated copies get "(Clone)"
    /// appended to their names, which is why charges are counted as Charge(Clone).
    /// </summary>
    static int Named(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    // A static collider, with no rigidbody, on a layer that blasts push.
    static void Post(float x) => Compose.Box(Compose.Obj("Post", null, x, 1.5f, Compose.Enemy), 0.5f, 0.5f);

    [Fact]
    public void AMineArmsWhenThePlayerComesNearThenExplodesHurtingAndPushingIt()
    {
        Play("T", "#          #", "# P    o   #", "############");
        var mine = Find<ExplodingMine>();
        Post(8.5f);
        for (int i = 0; i < 100 && !Armed(mine); i++)
            Device.Hold("Right", 1);
        Assert.True(Armed(mine));
        // Thirty steps after arming, the mine must still exist and health must be full, so damage
        // comes only with the explosion and takes 100 down to 75.
        Device.Wait(30);
        Assert.True(mine != null);
        Assert.Equal(100, Health);
        // Unity's overloaded == treats a destroyed object as null, so this waits for the explosion
        // to remove the mine.
        Assert.True(Until(() => mine == null, 40));
        Assert.Equal(75, Health);
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.x < -1);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ABoxExplodesAfterItsDelayOnceItsHealthIsGoneHurtingWhatIsNear()
    {
        Play("T", "#        #", "# P x    #", "##########");
        var box = Find<ExplosionBox>();
        Post(6.5f);
        var health = box.GetComponent<BoxHealth>();
        var hitbox = box.transform.Find("Hitbox").GetComponent<BoxCollider2D>();
        // 10 damage alone does not set the box off: after 60 steps it remains with its hitbox on.
        // A further 20 switches the hitbox off at once, yet the box survives 20 more steps before
        // exploding and takes health from 100 to 70.
        health.ApplyDamage(10, default);
        Device.Wait(60);
        Assert.True(box != null && hitbox.enabled);
        health.ApplyDamage(20, default);
        Assert.False(hitbox.enabled);
        Device.Wait(20);
        Assert.True(box != null);
        Assert.True(Until(() => box == null, 20));
        Assert.Equal(70, Health);
    }

    [Fact]
    public void AStaticLaserSwitchesOnAndOffAndHurtsOnlyWhileOn()
    {
        Play("T", "#     #", "# P z##", "#######");
        var laser = Find<StaticLaser>();
        Assert.True(Until(() => laser.working));
        Assert.True(laser.GetComponent<AudioSource>().isPlaying);
        Device.Hold("Right", 60);
        Assert.True(Until(() => !laser.working));
        // h is taken while the laser is off, so the 30-step wait proves there is no damage then;
        // once it is back on, 2 steps must cost exactly 20.
        int h = Health;
        Device.Wait(30);
        Assert.Equal(h, Health);
        Assert.False(laser.GetComponent<LineRenderer>().enabled);
        Assert.True(Until(() => laser.working, 100));
        Device.Wait(2);
        Assert.Equal(h - 20, Health);
    }

    [Theory]
    [InlineData('l', 20)]
    [InlineData('e', 25)]
    public void ATripwireAndAnElectroMineHurtThePlayerPassing(char hazard, int damage)
    {
        // The hazard character is spliced into the row, so both cases share one walk, and the
        // total loss must equal one hit of 20 or 25.
        Play("T", "#       #", "# P  " + hazard + " ##", "#########");
        Device.Hold("Right", 90);
        Device.Wait(60);
        Assert.Equal(100 - damage, Health);
    }

    [Fact]
    public void BombsFireOnceTheDownsideOneLaunchingArmedMinesTheUpsideOneLinkingItsChargesWithLasers()
    {
        Play("T", "################", "#    u         #", "#              #", "#              #", "# P         d  #", "################");
        // A local function, so each call counts the live mines again.
        int Mines() => Object.FindObjectsOfType<ExplodingMine>().Length;
        Go(5.5f);
        // Reaching 5.5 sets off the charges, and all 16 must exist as soon as any appear.
        Assert.True(Until(() => Named("Charge(Clone)") > 0, 20));
        Assert.Equal(16, Named("Charge(Clone)"));
        for (int i = 0; i < 200 && Mines() == 0; i++)
            Device.Hold("Right", 1);
        Assert.Equal(8, Mines());
        Assert.Contains(Find<BombSounds>().GetComponent<AudioSource>().playedClips, c => c.name == "bomb");
        Go(8f);
        // When lasers appear, there must be 8 of them and no charges left; 30 steps later every
        // laser must be gone.
        Assert.True(Until(() => Object.FindObjectsOfType<Laser>().Length > 0, 150));
        Assert.Equal(8, Object.FindObjectsOfType<Laser>().Length);
        Assert.Equal(0, Named("Charge(Clone)"));
        Device.Wait(30);
        Assert.Empty(Object.FindObjectsOfType<Laser>());
        // left counts the mines remaining after the lasers, which must be fewer than 8; walking on
        // to 13.5 must add no more.
        int left = Mines();
        Assert.True(left < 8);
        Go(13.5f);
        Device.Wait(10);
        Assert.True(Mines() <= left);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void AnItemInReachIsCarriedAtTheHandAndThrownTowardTheFacing()
    {
        Play("T", "#          #", "# P  i     #", "############");
        var item = Find<ThrowableItem>();
        var hands = Player.GetComponent<Hands>();
        Go(4.8f);
        Device.Hold("Hands", 1);
        // After the pickup, holding Left turns the player, and the item must then sit at offset
        // (-0.65, 0.1), kinematic and with its collider off.
        Device.Hold("Left", 10);
        Assert.True(hands.hasItem);
        Assert.True(item.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(item.GetComponent<Collider2D>().enabled);
        Assert.True(Vector3.Distance(Player.transform.position + new Vector3(-0.65f, 0.1f), item.transform.position) < 0.01f);
        Device.Hold("Hands", 1);
        var v = item.GetComponent<Rigidbody2D>().velocity;
        Assert.False(hands.hasItem);
        // Read right after the throw press, the velocity must be up and to the left, x below -6
        // and y above 5; 60 steps later the item lies over one unit left of the player.
        Assert.True(v.x < -6 && v.y > 5, v.ToString());
        Device.Wait(60);
        Assert.True(item.transform.position.x < X - 1);
    }

    [Fact]
    public void ABombInHandArmsWhenThrownAndDetonatesWhileAMineTakenIsDisarmedAndTurnedOnEnemies()
    {
        Play("T", "#             #", "# P B     n   #", "###############");
        var bomb = Find<BombItem>();
        var detector = bomb.GetComponent<DetectorBase>();
        Go(4f);
        // The first Hands press picks up the bomb, and its detector stays off while it is carried;
        // the second throws it, and 30 steps later the detector is on and the signal is red.
        Device.Hold("Hands", 1);
        Device.Wait(60);
        Assert.False(detector.enabled);
        Device.Hold("Hands", 1);
        Device.Wait(30);
        Assert.True(detector.enabled && Armed(bomb));
        Device.Hold("Left", 30);
        Assert.True(Until(() => bomb == null, 150));
        var mine = Find<MineItem>();
        for (int i = 0; i < 200 && !Armed(mine); i++)
            Device.Hold("Right", 1);
        // The player stands 0.7 left of the now-armed mine before taking it.
        Go(mine.transform.position.x - 0.7f);
        Device.Hold("Hands", 1);
        Device.Wait(100);
        Assert.True(mine != null && !Armed(mine));
        // After 100 steps the taken mine stays unarmed, and its detector mask must have only the
        // Compose.Enemy bit set.
        Assert.Equal(1 << Compose.Enemy, (int)mine.GetComponentInChildren<DetectorBase>().targetMask);
    }

    [Fact]
    public void ACarriedShieldTakesTheBlastOfAMineInFront()
    {
        Play("T", "#           #", "# P h    o  #", "#############");
        var shield = Find<Shield>();
        Go(4f);
        Device.Hold("Hands", 1);
        // The hitbox is on while the shield is carried; the mine's blast then leaves health at
        // 100, and a second Hands press turns the hitbox off.
        Assert.True(shield.hitbox.enabled);
        var mine = Find<ExplodingMine>();
        for (int i = 0; i < 100 && !Armed(mine); i++)
            Device.Hold("Right", 1);
        Assert.True(Until(() => mine == null, 80));
        Assert.Equal(100, Health);
        Device.Hold("Hands", 1);
        Assert.False(shield.hitbox.enabled);
    }

    [Fact]
    public void ASwitchOpensItsDoorAndABodyFallingInWaterMakesAWave()
    {
        Play("T", "#            #", "#            #", "#            #", "# P w  D     #", "########~~~###", "##############");
        var water = Find<Water2D>();
        Go(9.5f);
        Assert.True(Find<Door>() == null);
        Assert.True(X > 8);
        var mesh = (Mesh)Compose.Get(water, "mesh");
        // Any vertex in the first half of the mesh's vertex array that sits below 0.45, less a
        // small tolerance, counts as a wave.
        Assert.Contains(mesh.vertices.Take(mesh.vertexCount / 2), v => v.y < 0.45f - 0.001f);
    }

    [Fact]
    public void ARopeBuildsSegmentsBetweenItsNodesAndItsLineFollowsThem()
    {
        Play("T", "#        #", "# P   r  #", "##########");
        var rope = Find<Rope2D>();
        var line = rope.GetComponent<LineRenderer>();
        // Ten children exist right after Play. After 30 steps child 0 stays level with the rope's
        // origin while child 5 hangs more than 0.5 below it, and the line has one point at each
        // child's exact position.
        Assert.Equal(10, rope.transform.childCount);
        Device.Wait(30);
        Assert.Equal(rope.transform.position.y, rope.transform.GetChild(0).position.y);
        Assert.True(rope.transform.GetChild(5).position.y < rope.transform.position.y - 0.5f);
        Assert.Equal(10, line.positionCount);
        for (int i = 0; i < 10; i++)
            Assert.Equal(rope.transform.GetChild(i).position, line.GetPosition(i));
    }

    [Fact]
    public void ARingCheersOnlyADropThroughIt()
    {
        Play("T", "#           #", "#           #", "#       O   #", "#           #", "# P  O      #", "#############");
        // Walking through at 7 must not show Goal!; the toast appears only after a jump at 8.5
        // followed by a 60-step wait.
        Go(7f);
        Assert.NotEqual("Goal!", Find<Toast>().toastText.text);
        Go(8.5f);
        Device.Wait(10);
        Device.Hold("Jump", 1);
        Device.Wait(60);
        Assert.Equal("Goal!", Find<Toast>().toastText.text);
    }

    [Fact]
    public void ZonesShowTheirPanelOrDialogWhileThePlayerIsInsideAndTheEasyButtonRunsAway()
    {
        Play("T", "#              #", "#      N       #", "#              #", "# P  F    L    #", "################");
        var panel = (FloatingPanel)Compose.Get(Find<FloatingPanelTrigger>(), "floatingPanel");
        var cam = Find<CameraFollow>();
        Go(5.5f);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(panel.transform, cam.target);
        Assert.Contains("Tip: The exit is just ahead!", Device.Screen());
        // The crate enters and leaves both zones, and this must not override the player: the panel
        // still closes when the player walks on, and the LevelsDialog stays open after the crate
        // leaves.
        var crate = Compose.Obj("Crate", null, 5.5f, 2f);
        Compose.Box(crate, 0.3f, 0.3f);
        Compose.Body(crate, 0, true);
        Device.Wait(3);
        crate.transform.position = new Vector3(5.5f, 8f);
        Device.Wait(3);
        Go(10.5f);
        Device.Wait(15);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(Player.transform, cam.target);
        Assert.NotNull(Open<LevelsDialog>());
        crate.transform.position = new Vector3(10.5f, 2f);
        Device.Wait(3);
        crate.transform.position = new Vector3(10.5f, 8f);
        Device.Wait(15);
        Assert.NotNull(Open<LevelsDialog>());
        Go(13f);
        Device.Wait(15);
        Assert.Null(Open<LevelsDialog>());
        var easy = Find<EntranceEasyButton>();
        var start = easy.transform.position;
        // Each pointer enter must leave the button between 0.001 and 3 units from where it
        // started, three times over; clicking it puts it back within 0.001 of the start.
        for (int i = 0; i < 3; i++)
        {
            easy.OnPointerEnter(null);
            Assert.InRange(Vector3.Distance(start, easy.transform.position), 0.001f, 3f);
        }
        Device.Click("Easy");
        Assert.True(Vector3.Distance(start, easy.transform.position) < 0.001f);
        Assert.Empty(EngineHost.errors);
    }
}
