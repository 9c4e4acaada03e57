using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsOnItsMainPageWithTheStartingCoins()
    {
        // Server picks a free loopback port. Its Base redirects every request the game makes to
        // that server, and disposing it kills the process.
        using (var server = new ExampleRun.Server())
        {
            string output = ExampleRun.Run("wait 6\nscreen", webBase: server.Base);
            Assert.Contains("UIGameMain/leftTopNode/img_gold_res_bg/Text_gold_num = 20k", output);
            Assert.Contains("UIGameMain/leftTopNode/img_diamond_res_bg/Text_diamond_num = 0", output);
            Assert.Contains("UIGameMain/leftTopNode/img_LvExp_res_bg/Level = 1", output);
            Assert.Contains("UIGameMain/bottomNode/btns/btnOneKeyBuy/content/text_price = 100", output);
        }
    }

    [Fact]
    public void TheGameStartsWithoutItsServer()
    {
        // With no webBase, Run points GAME_WEB_BASE at loopback port 9, where nothing is started
        // here, so the game's requests fail.
        string output = ExampleRun.Run("wait 6\nscreen");
        Assert.Contains("Text_gold_num = 20k", output);
    }
}
