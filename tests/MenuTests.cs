using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootsToTheMenu()
    {
        var screen = Show();
        foreach (var btn in new[] { "startGameBtn", "settingBtn", "equipmentBtn", "skinBtn", "supplyBtn", "iapCoinBtn", "adsBtn" })
            Assert.Contains("button " + btn, screen);
        Assert.Equal("0", Label("coinLabel"));
        Assert.Equal("no nosuchthing", Run("click nosuchthing"));
        Assert.Contains("button startGameBtn", RunHost("show\n"));
    }
}
