using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void J1_LaunchShowsTheNicknameFromTheServer()
    {
        Assert.StartsWith("游客", Screen("Canvas/UIMgr/Index/Nickname"));
        Assert.Equal(PlayerManager.Inst.NickName, Screen("Canvas/UIMgr/Index/Nickname"));
    }
}
