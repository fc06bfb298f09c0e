/*
 * Drives each Home dialog and a level's help screen through the Device as a player would, after
 * WalkTo opens the dialog. The checks read both game state (GameManager.Data, data.bin read as
 * text, Mail packages, network flags) and what is shown (named Text components and active
 * objects). Tests that reopen a dialog first walk left 30 frames to leave its zone. Purchases, ads
 * and network outcomes are steered through flags set before clicking, such as
 * PurchasingHost.PayNextPurchase, Advertisement.ready and Advertisement.nextResult.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HomeTests : GameTest
{
    /// <summary>
    /// Finds a Text by object name through the Device.
    /// </summary>
    static Text Text(string name) => Device.Find<Text>(name);

    /// <summary>
    /// True when FindObjectsOfType returns a Transform with that name.
    /// </summary>
    static bool Shown(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

    [Fact]
    public void LevelsDialogListsTheCatalogWithLocksAndOnlyAnUnlockedLevelLoads()
    {
        // Opening level 2 before the walk leaves levels 1 and 2 open and 3 locked, so only the
        // third item's locker is active.
        GameManager.Instance.OpenLevel(2);
        WalkTo<LevelsDialog>();
        var items = Object.FindObjectsOfType<LevelItem>().OrderBy(i => i.levelViewData.id).ToArray();
        Assert.Equal(new[] { false, false, true }, items.Select(i => ((Image)Compose.Get(i, "locker")).gameObject.activeSelf));
        Assert.Equal("2", ((Text)Compose.Get(items[1], "indexText")).text);
        // A locked level keeps the game in Home, while the open level 2 loads scene L2 and sets
        // currentLevelId.
        Device.Click("Level#3");
        Device.Wait(30);
        Assert.Equal("Home", Scene);
        Device.Click("Level#2");
        Device.Wait(30);
        Assert.Equal("L2", Scene);
        Assert.Equal(2, GameManager.Instance.currentLevelId);
        Assert.NotNull(Player);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void SkinsDialogBrowsesAndSelectingAnOwnedSkinRespawnsTheBodyInIt()
    {
        // Skin 1 (Blue) is owned before the dialog opens, so Select below can use it.
        GameManager.Instance.OpenSkin(1);
        WalkTo<SkinsDialog>();
        Assert.Equal("Red", Text("SkinName").text);
        Device.Click("Blue");
        Assert.Equal("Blue", Text("SkinName").text);
        // Clicking Blue scrolls the skins list so its content sits at x -2, to three decimal
        // places.
        Assert.Equal(-2f, Device.Find<SnapScrollRect>("Skins").content.anchoredPosition.x, 3);
        Device.Click("Select");
        Device.Wait(3);
        Assert.Equal(1, GameManager.Data.main.skinId);
        Assert.Equal(Color.blue, Player.GetComponent<SpriteRenderer>().color);
        // Selecting respawns the body in the new colour, leaving exactly one Player, and writes
        // current_skin 1 to the save.
        Assert.Single(Object.FindObjectsOfType<Player>());
        Assert.Contains("\"current_skin\":1", File.ReadAllText(Path.Combine(dataPath, "data.bin")));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void AChestBoughtWithTooFewCoinsChangesNothingWhileOneBoughtWithEnoughOpens()
    {
        // At 499 coins the chest costs too much: coins, skins and dialogs stay as they were. At
        // 500 the coins go to 0, a second skin that is neither premium nor hidden is added, and
        // the chest dialog replaces the skins dialog.
        GameManager.Data.main.coins = 499;
        WalkTo<SkinsDialog>();
        Device.Click("BuyChest");
        Device.Wait(10);
        Assert.Equal(499, GameManager.Data.main.coins);
        Assert.Single(GameManager.Data.main.skins);
        Assert.Null(Open<ChestDialog>());
        Assert.NotNull(Open<SkinsDialog>());
        GameManager.Data.main.coins = 500;
        Device.Click("BuyChest");
        Device.Wait(10);
        Assert.Equal(0, GameManager.Data.main.coins);
        var skin = GameManager.Instance.FindSkinViewDataById(GameManager.Data.main.skins[1].id);
        Assert.False(skin.premium || skin.hidden);
        Assert.NotNull(Open<ChestDialog>());
        Assert.Null(Open<SkinsDialog>());
        Assert.Equal(skin.name, Text("ChestTitle").text);
        Device.Click("Ok");
        // After Ok the time scale is back to 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ADeclinedPurchaseUnlocksNothingWhileAPaidOneUnlocksAndSelectsTheSkinAndRestoreSelectsItAgain()
    {
        WalkTo<SkinsDialog>();
        Device.Click("Gold");
        Assert.True(Shown("Premium"));
        Assert.Equal("0.99 USD", Text("Price").text);
        // A purchase is declined unless PayNextPurchase was called, so the first Buy leaves skin 3
        // unowned and unselected.
        Device.Click("Buy");
        Assert.Null(GameManager.Data.FindSkinDataById(3));
        Assert.Equal(0, GameManager.Data.main.skinId);
        PurchasingHost.PayNextPurchase();
        Device.Click("Buy");
        Device.Wait(3);
        Assert.NotNull(GameManager.Data.FindSkinDataById(3));
        Assert.Equal(3, GameManager.Data.main.skinId);
        Assert.Equal(Color.yellow, Player.GetComponent<SpriteRenderer>().color);
        // The paid purchase adds skin 3, selects it, recolours the player yellow and records the
        // product id skin_gold.
        Assert.Contains("skin_gold", MyIAPManager.Instance.iapData.purchases);
        // Red is selected before the reboot, so the boot starts with skin 0 and only Restore
        // brings back skin 3.
        Device.Click("Red");
        Device.Click("Select");
        World.Boot();
        WalkTo<SettingsDialog>();
        Assert.Equal(0, GameManager.Data.main.skinId);
        Device.Click("Restore");
        Device.Wait(3);
        Assert.Equal(3, GameManager.Data.main.skinId);
        Assert.Equal(Color.yellow, Player.GetComponent<SpriteRenderer>().color);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void SettingsReachSoundsHudEffectsAndTextsAndAreSavedOnClose()
    {
        WalkTo<SettingsDialog>();
        Device.Slide("Music", 0.5f);
        Device.Slide("Sound", 0.25f);
        Device.Slide("Controls", 8);
        Device.Toggle("Blood", false);
        Device.Toggle("Effects", false);
        Device.Toggle("Trail", false);
        Device.Click("Russian");
        // Each setting takes effect at once, before Close: music and sound volumes, MyInput scale
        // 1.5 for Controls 8, post effects and trail off, and the Russian greeting.
        Assert.Equal(0.5f, GameObject.Find("Music").GetComponent<AudioSource>().volume);
        Assert.Equal(0.25f, Player.GetComponentInChildren<PlayerSounds>().soundSource.volume);
        Assert.All(Object.FindObjectsOfType<MyInput>(), i => Assert.Equal(1.5f, i.transform.localScale.x));
        Assert.False(Find<PostEffects>().enabled);
        Assert.False(Player.transform.Find("Trail").gameObject.activeSelf);
        Assert.Equal("Добро пожаловать!", LocalizationService.Instance.GetTextByKey("text_greeting"));
        // With blood off, PlayBlood plays only the Limbs system, not Blood.
        SceneEffects.sceneInstance.PlayBlood(Vector3.zero);
        Assert.Equal(0, GameObject.Find("Blood").GetComponent<ParticleSystem>().playCount);
        Assert.Equal(1, GameObject.Find("Limbs").GetComponent<ParticleSystem>().playCount);
        // The save is written on Close and holds music 0.5 and enable_blood false.
        Device.Click("Close");
        Device.Wait(10);
        var save = File.ReadAllText(Path.Combine(dataPath, "data.bin"));
        Assert.Contains("\"music\":0.5", save);
        Assert.Contains("\"enable_blood\":false", save);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void TheAdsChestShowsWhileAVideoIsReadyAndTheRewardHasReloadedAndAFinishedVideoPays()
    {
        // World.Setup and a direct Home load let Advertisement.ready be false before Home loads,
        // so the ad chest's content starts hidden.
        World.Setup();
        Advertisement.ready = false;
        EngineHost.LoadScene("Home");
        Device.Wait(3);
        var content = ((Transform)Compose.Get(Find<AdsChest>(), "content")).gameObject;
        Assert.False(content.activeSelf);
        Advertisement.ready = true;
        WalkTo<AdsDialog>();
        Assert.True(content.activeSelf);
        Assert.Equal("100", Text("VideoPrice").text);
        // A finished video pays 100 coins, saves them at once, updates both the UI and mesh coin
        // counters and hides the chest again; 250 frames later it is still hidden, the reward not
        // yet reloaded.
        Device.Click("Watch");
        Assert.Equal(100, GameManager.Data.main.coins);
        Assert.Contains("\"coins\":100", File.ReadAllText(Path.Combine(dataPath, "data.bin")));
        Assert.Equal("100", Text("Coins").text);
        Assert.Equal("100", Find<MeshCoinUpdater>().GetComponent<TextMesh>().text);
        Assert.False(content.activeSelf);
        Device.Wait(250);
        Assert.False(content.activeSelf);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void InALevelHelpAfterAFinishedVideoShowsTheExitMarker()
    {
        Load("L1");
        var icon = ((GameObject)Compose.Get(Find<SceneUI>(), "exitIcon")).GetComponent<ExitIcon>();
        var sound = GameObject.Find("BloodSound").GetComponent<AudioSource>();
        sound.loop = true;
        sound.Play();
        // Help pauses time and the playing sound; a skipped video resumes both but does not show
        // the exit icon.
        Device.Click("Help");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(sound.isPlaying);
        Advertisement.nextResult = ShowResult.Skipped;
        Device.Click("Watch");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(sound.isPlaying);
        Assert.False(icon.gameObject.activeSelf);
        Device.Wait(10);
        Device.Click("Help");
        // A finished video on the second try shows the exit icon, removes Help and places the
        // marker more than 7 units right of the player.
        Device.Click("Watch");
        Device.Wait(2);
        Assert.True(icon.gameObject.activeSelf);
        Assert.False(Shown("Help"));
        Assert.True(icon.marker.position.x > Player.transform.position.x + 7);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void CloudSignsInSavesWithAPreviewAndLoadsBackReplacingLocalData()
    {
        GameManager.Data.main.coins = 7;
        WalkTo<CloudDialog>();
        // Before sign-in Save is disabled and LastSave shows the placeholder time.
        Assert.False(Device.Find<Button>("Save").interactable);
        Assert.EndsWith("--:-- --/--/--", Text("LastSave").text);
        Device.Toggle("SignIn", true);
        Assert.True(MyCloud.authenticated);
        Device.Click("Save");
        Device.Wait(10);
        // A cloud save writes one PNG preview under savedgames and sets cloudSaveTime within 5
        // seconds of now.
        Assert.Single(Directory.GetFiles(Path.Combine(dataPath, "savedgames"), "*.png"));
        Assert.Equal("Game saved", Find<Toast>().toastText.text);
        Assert.InRange((System.DateTime.Now - GameManager.Data.cloudSaveTime).TotalSeconds, 0, 5);
        bool? saved = null;
        // Saving under an unknown name reports false through the callback.
        GameManager.Instance.SaveToCloud("no such name", new byte[0], s => saved = s);
        Assert.False(saved);
        // Local coins are zeroed so the Load below shows the 7 coming back from the cloud save.
        GameManager.Data.main.coins = 0;
        Device.Hold("Left", 30);
        WalkTo<CloudDialog>();
        // LastSave ends with the save time as hh:mm dd/MM/yy, hh being the 12-hour clock.
        Assert.EndsWith(GameManager.Data.cloudSaveTime.ToString("hh:mm dd/MM/yy"), Text("LastSave").text);
        Device.Click("Load");
        Device.Wait(10);
        Assert.Equal(7, GameManager.Data.main.coins);
        Assert.Equal("Game loaded", Find<Toast>().toastText.text);
        Device.Hold("Left", 30);
        WalkTo<CloudDialog>();
        Device.Toggle("SignIn", false);
        Assert.False(MyCloud.authenticated);
        // Signing out disables Load again.
        Assert.False(Device.Find<Button>("Load").interactable);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void HostingShowsThisMachinesAddressAndLeavingReturnsToTheOfflineHost()
    {
        WalkTo<MultiplayerDialog>();
        Device.Click("HostPanel");
        Device.Wait(10);
        // Before hosting the address is shown as a placeholder; after hosting, this machine's
        // address.
        Assert.Equal("IP: -.-.-.-", Text("HostIp").text);
        Device.Toggle("Host", true);
        Device.Wait(10);
        var net = MyNetworkManager.instance;
        Assert.True(net.hostEnabled && NetworkServer.active);
        Assert.NotNull(Player);
        Device.Hold("Left", 30);
        WalkTo<HostDialog>();
        Assert.Equal("IP: " + Network.player.ipAddress, Text("HostIp").text);
        Device.Toggle("Host", false);
        Device.Wait(10);
        Assert.False(net.hostEnabled);
        // Turning hosting off leaves the server running as the offline host, with the player still
        // present.
        Assert.True(NetworkServer.active);
        Assert.NotNull(Player);
        // A network scene change goes through the SceneLoader scene first.
        net.LoadScene("L1");
        Device.Wait(2);
        Assert.Equal("SceneLoader", Scene);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ATextThatIsNotAnAddressStartsNoClientWhileAnAddressDoesAndFallsBackToTheOfflineHost()
    {
        WalkTo<MultiplayerDialog>();
        Device.Click("ClientPanel");
        Device.Wait(10);
        // Text that is no address starts no client, keeps the server and, 40 frames later, shows
        // no not-responding toast.
        Device.Type("Address", "not-an-ip");
        Device.Toggle("Connect", true);
        var net = MyNetworkManager.instance;
        Assert.False(net.clientEnabled);
        Assert.True(NetworkServer.active);
        Device.Wait(40);
        Assert.NotEqual("Host not responding...", Find<Toast>()?.toastText.text);
        // A real address starts the client and stops the server; with no host answering within 40
        // frames the client stops, the server returns and the not-responding toast appears.
        Device.Type("Address", Network.player.ipAddress);
        Device.Toggle("Connect");
        Assert.True(net.clientEnabled);
        Assert.False(NetworkServer.active);
        Device.Wait(40);
        Assert.False(net.clientEnabled);
        Assert.True(NetworkServer.active);
        Assert.Equal("Host not responding...", Find<Toast>().toastText.text);
        Assert.NotNull(Player);
        net.SyncSeed(2, 3);
        Assert.Equal(3, Mail.GetPackage("Generator", "Complexity", 0));
        net.LoadScene("L1");
        Device.Wait(2);
        Assert.Equal("SceneLoader", Scene);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void SeedAndSceneMessagesReachTheLocalClient()
    {
        // SyncSeed(2, 3) posts LevelNumber 2, Complexity 3 and a seed to Generator.
        MyNetworkManager.instance.SyncSeed(2, 3);
        Assert.Equal(2, Mail.GetPackage("Generator", "LevelNumber", 0));
        Assert.Equal(3, Mail.GetPackage("Generator", "Complexity", 0));
        Assert.True(Mail.HasPackage("Generator", "Seed"));
        MyNetworkManager.instance.LoadScene("L1");
        Device.Wait(2);
        Assert.Equal("SceneLoader", Scene);
        // A network scene load asks SceneLoader to use the network async path.
        Assert.True(Mail.GetPackage("SceneLoader", "UseNetworkAsync", false));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void TheExitDialogCancelsOrQuits()
    {
        WalkTo<ExitDialog>();
        // Cancel closes the dialog without asking to quit; Quit asks at once.
        Device.Click("Cancel");
        Device.Wait(10);
        Assert.Null(Open<ExitDialog>());
        Assert.False(EngineHost.quitRequested);
        Device.Hold("Left", 30);
        WalkTo<ExitDialog>();
        Device.Click("Quit");
        Assert.True(EngineHost.quitRequested);
        Assert.Empty(EngineHost.errors);
    }
}
