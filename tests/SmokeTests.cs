using Xunit;

public class SmokeTests : Play
{
    [Fact]
    public void Smoke()
    {
        ToBattle();
        Wait(4);
        var hp = Find<MonsterBase>();
        SwapMatch();
        Assert.Equal("game", Scene);
    }
}
