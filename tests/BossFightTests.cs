using Xunit;

public class BossFightTests : GameTest
{
    [Fact]
    public void LostScreenGoesHomeOrToLevelUp()
    {
        Open("bossfight/bossfightlost");
        Click("bossfightlost/ButtonBeStrong");
        Assert.Equal(1, SceneController.CurrentScene);
        Assert.Equal("ui_home > ui_CharacterLevelUp", Screens);

        Open("bossfight/bossfightlost");
        Click("bossfightlost/BackHome");
        Assert.Equal("ui_home", Screens);
    }
}
