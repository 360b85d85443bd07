using Xunit;

public class SmokeTests
{
    [Fact]
    public void RegisterOpensTheGameList()
    {
        Harness h = new Harness();
        h.Register("Ann");
        Assert.Contains("Menu/UserName: Ann", h.Show());
        h.NoErrors();
    }
}
