using System; using System.IO; using Xunit;
public class ZScratch
{
    [Fact]
    public void Dbg()
    {
        string bob = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs");
        Harness h = new Harness(prefs: bob);
        h.Register("Bob");
        int bobId = SceneBuilder.Api.userId;
        h = new Harness();
        h.Register("Ann");
        APIManager.Instance.CreateGame("1", "1", "standard", bobId.ToString(), null);
        APIManager.Instance.CreateGame("2", "1", "standard", bobId.ToString(), null);
        h.D.RunUntilIdle();
        h = new Harness(prefs: bob);
        File.WriteAllText("/tmp/t1dbg.txt", bobId + "\n" + File.ReadAllText(bob) + "\n" + h.Show() + string.Join("\n", UnityEngine.Host.Errors));
    }
}
