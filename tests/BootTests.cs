using Example;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootsIntoHomeWithThePlayerAtTheStartAndAGreeting()
    {
        Assert.Equal("Home", Scene);
        Assert.NotNull(Player);
        Assert.True(Vector3.Distance(new Vector3(3.5f, 1.6f, 0), Player.transform.position) < 0.01f);
        Assert.Equal(1f, SoundManager.Instance.globalMusicVolume);
        Assert.Equal("Welcome!", Find<Toast>().toastText.text);
        Assert.Empty(EngineHost.errors);
    }
}
