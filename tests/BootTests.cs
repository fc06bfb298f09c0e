/*
 * Checks where a fresh boot lands and that the save file round-trips. The first test expects the
 * Home scene, the offline host (server active while the network manager is not), the player at its
 * start, the red default skin, full music and the greeting toast. The second plays a small level
 * to PostLevel, boots again so the game reads back data.bin from the test's own folder, then
 * deletes it and boots to defaults.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootsIntoHomeWithThePlayerAtTheStartAndAGreeting()
    {
        Assert.Equal("Home", Scene);
        Assert.True(NetworkServer.active && !MyNetworkManager.instance.isActive);
        Assert.True(Player.isLocalPlayer);
        Assert.True(Vector3.Distance(new Vector3(3.5f, 1.6f, 0), Player.transform.position) < 0.01f);
        Assert.Equal(Color.red, Player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(1f, SoundManager.Instance.globalMusicVolume);
        Assert.Equal("Welcome!", Find<Toast>().toastText.text);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ASaveWrittenBySaveIsWhatTheNextStartLoadsAndDeleteRemovesIt()
    {
        WalkTo<SettingsDialog>();
        Device.Slide("Music", 0.3f);
        Device.Click("Close");
        Levels.RegisterLevel("T", new[] { "#        #", "#P c C E #", "##########" });
        Load("T");
        // The walk stops as soon as the chest dialog is open, so the Ok click below lands on it.
        for (int i = 0; i < 100 && Open<ChestDialog>() == null; i++)
            Device.Hold("Right", 1);
        Device.Click("Ok");
        for (int i = 0; i < 100 && Scene != "PostLevel"; i++)
            Device.Hold("Right", 1);
        Assert.Equal("PostLevel", Scene);
        var data = GameManager.Data;
        Assert.True(data.statistic.totalPlaytime > System.TimeSpan.Zero);
        // A second boot reads the save anew, so loaded is compared field by field with data taken
        // before it.
        World.Boot();
        var loaded = GameManager.Data;
        Assert.Equal(1, loaded.main.coins);
        Assert.True(loaded.main.tutorial);
        Assert.Equal(new[] { 1, 2 }, loaded.main.levels.Select(l => l.id));
        Assert.Equal(data.main.skins.Select(s => s.id), loaded.main.skins.Select(s => s.id));
        Assert.Equal(2, loaded.main.skins.Count);
        Assert.Equal(data.main.chests, loaded.main.chests);
        Assert.Equal(data.statistic.totalPlaytime, loaded.statistic.totalPlaytime);
        // The music volume set in Settings before the level survives the boot and also reaches the
        // Music audio source.
        Assert.Equal(0.3f, SoundManager.Instance.globalMusicVolume);
        Assert.Equal(0.3f, GameObject.Find("Music").GetComponent<AudioSource>().volume);
        GameManager.Instance.Delete();
        Assert.False(File.Exists(Path.Combine(dataPath, "data.bin")));
        World.Boot();
        Assert.Equal(0, GameManager.Data.main.coins);
        Assert.Single(GameManager.Data.main.levels);
        Assert.Empty(EngineHost.errors);
    }
}
