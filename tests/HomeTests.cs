using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    [Fact]
    public void CoinCounterShowsTheBalanceAndFollowsRewardsAndCosts()
    {
        Fresh.Install();
        Scene.Home();
        Host.Frame();
        var counter = GameObject.Find("Canvas/CoinText").GetComponent<Text>();
        Assert.Equal(GameRecord.HINT_COST.ToString(), counter.text);

        GameRecord.AddCoins(500);
        Assert.Equal((GameRecord.HINT_COST + 500).ToString(), counter.text);
        GameRecord.CostCoins(100);
        Assert.Equal((GameRecord.HINT_COST + 400).ToString(), counter.text);
    }
}
