/*
 * End-to-end tests that start a level through the shared GameTest helpers, drive the player with
 * held inputs and waits, and then check state, animation, sounds, particles, HUD text, saved JSON
 * and scene changes. The static helpers read the player's current Spine animation name, count how
 * often a sound clip or a particle system has played, and hold input until a condition turns true.
 * Each test ends by asserting that EngineHost.errors is empty, so any entry there fails the test
 * even when every other check passes.
 */
using System.IO;
using System.Linq;
using Example;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    /// <summary>
    /// Reads track 0 of the skeleton's animation state; if that track has no entry, GetCurrent
    /// gives null and this throws rather than returning an empty name.
    /// </summary>
    static string Animation => Player.GetComponentInChildren<SkeletonAnimation>().state.GetCurrent(0).Animation.Name;

    /// <summary>
    /// Counts every matching entry in playedClips, so it is a running total rather than a per-step
    /// count; this is why the double jump checks 1 and then 2.
    /// </summary>
    static int Played(string clip) => Player.GetComponent<PlayerSounds>().soundSource.playedClips.Count(c => c.name == clip);

    /// <summary>
    /// Transform.Find returns null for a missing child name, and the GetComponent call then throws.
    /// </summary>
    static int Dust(string name) => Player.transform.Find(name).GetComponent<ParticleSystem>().playCount;

    /// <summary>
    /// Checks done before each one-step hold and stops after max holds without failing. For
    /// example, with max 300 and a condition that never comes true, it simply returns after 300
    /// holds, and the asserts that follow report the failure.
    /// </summary>
    static void HoldUntil(string buttons, System.Func<bool> done, int max = 300)
    {
        for (int i = 0; i < max && !done(); i++)
            Device.Hold(buttons, 1);
    }

    [Fact]
    public void ThePlayerRunsJumpsTwiceSlidesDownAWallAndJumpsOffItWhileAnimationSoundsParticlesAndCameraFollow()
    {
        Play("T", "#          #", "#          #", "#          #", "#          #", "#          #", "# P        #", "############");
        var start = Player.transform.position;
        Device.Hold("Right", 20);
        Assert.Equal(PlayerState.Running, Player.state);
        Assert.Equal("Run", Animation);
        Assert.True(Played("step") > 0);
        Assert.True(Player.transform.position.x > start.x + 1);
        // Holding Left long enough to turn around must flip localScale.x to -1; the 20-step wait
        // afterwards lets the run stop before the Standing check.
        Device.Hold("Left", 25);
        Assert.Equal(-1f, Player.transform.localScale.x);
        Device.Wait(20);
        Assert.Equal(PlayerState.Standing, Player.state);
        Device.Hold("Jump", 1);
        Assert.Equal("Jump", Animation);
        Assert.Equal(1, Played("jump"));
        Assert.Equal(1, Dust("AirDust"));
        Device.Wait(15);
        Device.Hold("Jump", 1);
        Assert.Equal(2, Played("jump"));
        Assert.Equal(2, Dust("AirDust"));
        // Height is sampled for 60 steps after the second jump and the maximum is kept, so the
        // check is on the peak rather than on any single step.
        var top = 0f;
        for (int i = 0; i < 60; i++, Device.Wait(1))
            top = Mathf.Max(top, Player.transform.position.y);
        Assert.True(top > start.y + 4.5f);
        // Reaching x 8.5 first puts the combined Right+Jump press near the right side, and Right
        // is then held until the state becomes Sliding.
        HoldUntil("Right", () => Player.transform.position.x > 8.5f);
        Device.Hold("Right+Jump", 1);
        HoldUntil("Right", () => Player.state == PlayerState.Sliding);
        Assert.Equal("Slide", Animation);
        Assert.Equal(1, Played("slide"));
        Device.Wait(10);
        Assert.Equal(PlayerState.Sliding, Player.state);
        // The vertical velocity must sit in the band -4.2 to -3 after 10 steps of sliding.
        Assert.InRange(Player.GetComponent<Rigidbody2D>().velocity.y, -4.2f, -3f);
        Device.Hold("Jump", 1);
        Assert.Equal(PlayerState.WallJumping, Player.state);
        Assert.Equal("WallJump", Animation);
        Assert.Equal(1, Dust("WallDust"));
        // A negative x velocity shows that the wall jump sends the player left, away from the side
        // it was holding toward.
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.x < 0);
        Device.Wait(100);
        var camera = Camera.main.transform;
        // After 100 steps the camera must be within 0.1 horizontally of the player; the shake is
        // then measured as a move of more than 0.01 from that settled position.
        Assert.InRange(camera.position.x - Player.transform.position.x, -0.1f, 0.1f);
        var still = camera.position;
        CameraFollow.sceneInstance.Shake(1);
        Device.Wait(5);
        Assert.True(Vector3.Distance(still, camera.position) > 0.01f);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void TouchedCoinsAreCollectedCountedAndAddedToTheTotalShownOnTheHud()
    {
        Play("T", "#          #", "#P c c   E #", "############");
        HoldUntil("Right", () => Player.transform.position.x > 6.5f);
        Assert.Empty(Object.FindObjectsOfType<Coin>());
        Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "CoinSparks(Clone)"));
        Assert.Equal(2, Compose.Get(Find<LevelManager>(), "coins"));
        // The HUD still reads 0 mid-level even though the level's counter is already 2; the 2
        // shows only on PostLevel and then on Home.
        Assert.Equal("0", Device.Find<Text>("Coins").text);
        HoldUntil("Right", () => Scene == "PostLevel");
        Assert.Equal(2, GameManager.Data.main.coins);
        Device.Wait(120);
        Assert.Equal("2", Device.Find<Text>("CoinsCount").text);
        Device.Click("Home");
        Device.Wait(150);
        Assert.Equal("Home", Scene);
        Assert.Equal("2", Device.Find<Text>("Coins").text);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void AHazardKillsThePlayerWhoRespawnsAtTheStartInTheCurrentSkinOnlyAfterTheDelay()
    {
        // Setting skinId 2 before Play is what the green colour check after respawn depends on.
        GameManager.Data.main.skinId = 2;
        Play("T", "#        #", "#P  ^    #", "##########");
        var start = Player.transform.position;
        HoldUntil("Right", () => Player == null, 100);
        Assert.True(GameObject.Find("Blood").GetComponent<ParticleSystem>().playCount > 0);
        Assert.Equal(1, Compose.Get(Find<LevelManager>(), "deaths"));
        Device.Wait(20);
        // The first Jump, 20 steps after death, must leave Player null; the second, 5 steps later,
        // must respawn within 0.05 of the original start.
        Device.Hold("Jump", 1);
        Assert.Null(Player);
        Device.Wait(5);
        Device.Hold("Jump", 1);
        Assert.True(Vector3.Distance(start, Player.transform.position) < 0.05f);
        Assert.Equal(Color.green, Player.GetComponent<SpriteRenderer>().color);
        // In the networking API, OnSerialize returns true when it has written data, so the
        // respawner must report data even for a non-initial update.
        Assert.True(Find<Respawner>().OnSerialize(new UnityEngine.Networking.NetworkWriter(), false));
        Device.Wait(1);
        Assert.Equal(100, Health);
        Assert.Empty(EngineHost.errors);
    }

    [Theory]
    [InlineData(1, "Continue", "L2")]
    [InlineData(3, "Continue", "Home")]
    [InlineData(1, "Home", "Home")]
    public void TheExitShowsTheTalliesUnlocksAndSavesTheNextLevelAndPostLevelLeads(int level, string button, string next)
    {
        GameManager.Instance.currentLevelId = level;
        Play("T", "#       #", "#P    E #", "#########");
        HoldUntil("Right", () => Scene == "PostLevel");
        Device.Wait(120);
        Assert.Equal("0", Device.Find<Text>("Deaths").text);
        Assert.Equal("0", Device.Find<Text>("Enemies").text);
        // The pattern allows only 00:00:0 followed by one digit, so this short run must show under
        // ten seconds.
        Assert.Matches(@"^00:00:0\d$", Device.Find<Text>("Time").text);
        // For level 1 the saved unlocked list gains id 2 after id 1; for level 3 it stays with id
        // 1 alone, and Continue from there leads Home.
        Assert.Equal(level == 1 ? "[{\"id\":1},{\"id\":2}]" : "[{\"id\":1}]",
            Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dataPath, "data.bin")))["main"]["unlocked_levels"].ToString(Newtonsoft.Json.Formatting.None));
        Device.Click(button);
        Device.Wait(150);
        Assert.Equal(next, Scene);
        Assert.NotNull(Player);
        Assert.Empty(EngineHost.errors);
    }

    /// <summary>
    /// Shared by the chest tests so the opening test and the no-chest cases use the same layout.
    /// </summary>
    static readonly string[] ChestMap = { "#       #", "#P   C  #", "#########" };

    [Fact]
    public void AChestUnlocksASkinNotYetOwnedSavesItAndStaysGone()
    {
        Play("T", ChestMap);
        HoldUntil("Right", () => Open<ChestDialog>() != null, 100);
        Assert.Equal(0f, Time.timeScale);
        // The last owned skin is taken as the one the chest just granted; it must be 1 or 2 and
        // must follow skin 0 in the saved unlocked_skins.
        var skin = GameManager.Instance.FindSkinViewDataById(GameManager.Data.main.skins.Last().id);
        Assert.True(skin.id is 1 or 2);
        Assert.Equal(skin.name, Device.Find<Text>("ChestTitle").text);
        Assert.Contains("\"unlocked_skins\":[{\"id\":0},{\"id\":" + skin.id + "}]", File.ReadAllText(Path.Combine(dataPath, "data.bin")));
        Device.Click("Ok");
        Device.Wait(20);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find<Chest>());
        // Reloading the same level must still produce no chest after it has been opened.
        Load("T");
        Assert.Null(Find<Chest>());
        Assert.Empty(EngineHost.errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NoChestWhenEveryChestSkinIsOwnedOrWhenHosting(bool hosting)
    {
        // In the offline case, owning skins 1 and 2 covers the same ids the chest test accepts,
        // which leaves the chest nothing new to give.
        if (hosting)
            MyNetworkManager.instance.StartMyHost(4);
        else
            GameManager.Data.main.skins.AddRange(new[] { new SkinData { id = 1 }, new SkinData { id = 2 } });
        Device.Wait(10);
        Play("T", ChestMap);
        Assert.Null(Find<Chest>());
        Assert.NotNull(Player);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void PauseFreezesTimeAndGameSoundsOfflineAndLeadsToSettingsAndHome()
    {
        Load("L1");
        // A looping sound is started on purpose, so that the pause can be seen to stop it and
        // Resume to start it again.
        var blood = GameObject.Find("BloodSound").GetComponent<AudioSource>();
        blood.loop = true;
        blood.Play();
        var x = Player.transform.position.x;
        Device.Click("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(blood.isPlaying);
        // Input held during the pause must not move the player at all; the check is exact equality
        // of x.
        Device.Hold("Right", 10);
        Assert.Equal(x, Player.transform.position.x);
        Device.Click("Resume");
        Device.Wait(10);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(blood.isPlaying);
        Assert.Null(Open<PauseDialog>());
        Device.Click("Pause");
        Device.Click("Settings");
        Assert.NotNull(Open<SettingsDialog>());
        // Going Home from the pause menu must also leave timeScale back at 1.
        Device.Click("Home");
        Device.Wait(30);
        Assert.Equal("Home", Scene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void AClientsPauseKeepsTimeRunningAndAsksToDisconnectBeforeHome()
    {
        Load("L1");
        // With the client enabled, pause leaves timeScale at 1, and Home keeps the scene at L1
        // until Yes is clicked, which turns clientEnabled off.
        MyNetworkManager.instance.clientEnabled = true;
        Device.Click("Pause");
        Assert.Equal(1f, Time.timeScale);
        Device.Click("Home");
        Device.Wait(30);
        Assert.Equal("L1", Scene);
        Assert.NotNull(Open<DisconnectDialog>());
        Device.Click("Yes");
        Device.Wait(10);
        Assert.False(MyNetworkManager.instance.clientEnabled);
        Assert.Empty(EngineHost.errors);
    }
}
