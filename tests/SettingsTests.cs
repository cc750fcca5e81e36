using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SettingsTests : GameTest
{
    static string[] Toggles() => Show().Where(l => l.StartsWith("toggle ")).ToArray();

    [Fact]
    public void TogglesAreKeptAndAppliedAtTheNextStart()
    {
        Run("click settingBtn");
        Run("wait 0.5");
        Assert.Equal(new[] { "toggle soundToggle: on", "toggle musicToggle: on", "toggle joyStickToggle: off" }, Toggles());
        Run("toggle soundToggle");
        Assert.True(AudioPlayer.current.soundPlayer.mute);
        Assert.Equal(0, NGUITools.soundVolume);
        Run("toggle musicToggle");
        Assert.True(AudioPlayer.current.musicPlayer.mute);
        Run("toggle musicToggle");
        Assert.False(AudioPlayer.current.musicPlayer.mute);
        Run("toggle joyStickToggle");
        Run("click backBtn");

        GameHost.Boot();
        Assert.True(AudioPlayer.current.soundPlayer.mute);
        Assert.False(AudioPlayer.current.musicPlayer.mute);
        Assert.Equal(0, NGUITools.soundVolume);
        Assert.True(Setting.isJoyStickFixed());
        Run("click settingBtn");
        Run("wait 0.5");
        Assert.Equal(new[] { "toggle soundToggle: off", "toggle musicToggle: on", "toggle joyStickToggle: on" }, Toggles());
    }

    [Fact]
    public void ALanguageIsChosenAndAppliedAtTheNextStart()
    {
        Run("click settingBtn");
        Run("wait 0.5");
        Run("click langBtn");
        var names = Show().Where(l => l.StartsWith("label nameLabel: ")).ToList();
        Assert.Equal(11, names.Count);
        Assert.Equal("label nameLabel: English", names[3]);
        var items = Object.FindObjectOfType<LangPanel>().container.GetComponentsInChildren<LangItem>();
        Assert.True(items.Single(i => i.nameLabel.color == Color.black).langId == kLangId.auto);
        Run("click selectBtn 2");
        Assert.Equal("Simplified Chinese", Localization.language);
        Assert.Null(Object.FindObjectOfType<LangPanel>());
        Run("click langBtn");
        Assert.Equal("自动", Label("nameLabel"));
        Run("click selectBtn 2");
        Run("click backBtn");

        GameHost.Boot();
        Assert.Equal("Simplified Chinese", Localization.language);
        Application.systemLanguage = SystemLanguage.Japanese;
        Run("click settingBtn");
        Run("wait 0.5");
        Run("click langBtn");
        Run("click selectBtn");
        Assert.Equal("Japanese", Localization.language);
        Run("click backBtn");
        GameHost.Boot(); // auto again, with the system's English
        Assert.Equal("English", Localization.language);
    }
}
