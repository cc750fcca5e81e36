/*
 * Checks the settings screen: the sound, music and fixed-joystick toggles take effect at once and
 * survive GameHost.Boot, and the language list applies a language both now and at the next start.
 * The auto choice follows Application.systemLanguage, which the tests change.
 */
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
        // Defaults for a new player: sound and music on, joystick not fixed.
        Assert.Equal(new[] { "toggle soundToggle: on", "toggle musicToggle: on", "toggle joyStickToggle: off" }, Toggles());
        Run("toggle soundToggle");
        Assert.True(AudioPlayer.current.soundPlayer.mute);
        // Muting sound also sets NGUI's volume to 0.
        Assert.Equal(0, NGUITools.soundVolume);
        Run("toggle musicToggle");
        Assert.True(AudioPlayer.current.musicPlayer.mute);
        Run("toggle musicToggle");
        Assert.False(AudioPlayer.current.musicPlayer.mute);
        Run("toggle joyStickToggle");
        Run("click backBtn");

        // After a reboot the saved toggles apply again: sound muted, music on, joystick fixed.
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
        // The list has 11 entries, with English fourth.
        Assert.Equal(11, names.Count);
        Assert.Equal("label nameLabel: English", names[3]);
        var items = Object.FindObjectOfType<LangPanel>().container.GetComponentsInChildren<LangItem>();
        // The current choice, auto, is the only item drawn in black.
        Assert.True(items.Single(i => i.nameLabel.color == Color.black).langId == kLangId.auto);
        // Choosing an item applies its language at once and closes the panel.
        Run("click selectBtn 2");
        Assert.Equal("Simplified Chinese", Localization.language);
        Assert.Null(Object.FindObjectOfType<LangPanel>());
        Run("click langBtn");
        // The list's own labels now show in the chosen language.
        Assert.Equal("自动", Label("nameLabel"));
        Run("click selectBtn 2");
        Run("click backBtn");

        GameHost.Boot();
        Assert.Equal("Simplified Chinese", Localization.language);
        // With the system set to Japanese, choosing the first item, auto, gives Japanese.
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

    [Fact]
    public void EachLanguageShowsTheShopsInItsOwnTexts()
    {
        var titles = new[] { "My Equipment", "我的装备", "我的裝備", "My Equipment", "Mi equipo", "Meu equipamento",
            "Mon équipement", "Meine Ausrüstung", "Il mio equipaggiamento", "マイ装備", "내 장비" }; // auto is the system's English
        for (int i = 0; i < titles.Length; i++)
        {
            Run("click settingBtn");
            Run("wait 0.5");
            Run("click langBtn");
            // Item i + 1 of the list gives titles[i].
            Run("click selectBtn " + (i + 1));
            Run("click backBtn");
            Run("wait 0.5");
            Run("click equipmentBtn");
            Run("wait 0.5");
            Assert.Equal(titles[i], Label("myEquipmentLabel"));
            Run("click backBtn");
            Run("wait 0.5");
        }
        // The first process picks the seventh language and quits; the second starts with it saved
        // and shows the supply shop in French.
        string french = RunHost("click settingBtn\nwait 0.5\nclick langBtn\nclick selectBtn 7\nclick backBtn\nwait 0.5\nquit\n")
            + RunHost("click supplyBtn\nwait 0.5\nshow\n");
        Assert.Contains("label nameLabel: Bombe", french);
        Assert.Contains("label descriptionLabel: Fait exploser tous les ennemis proches.", french);
    }
}
