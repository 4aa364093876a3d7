/*
 * Checks the home screen's coin counter and the lucky spin. Scene.Home builds the screen, and one
 * Host.Frame lets it appear. The counter is read after each coin change. The spin test builds the
 * dialog and coin popup prefabs before clicking, then steps the clock and compares the balance.
 */
using System.Linq;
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
        // A fresh install holds exactly HINT_COST coins. The counter follows changes with no extra
        // frame: +500 gives HINT_COST + 500, then −100 gives HINT_COST + 400.
        Assert.Equal(GameRecord.HINT_COST.ToString(), counter.text);

        GameRecord.AddCoins(500);
        Assert.Equal((GameRecord.HINT_COST + 500).ToString(), counter.text);
        GameRecord.CostCoins(100);
        Assert.Equal((GameRecord.HINT_COST + 400).ToString(), counter.text);
    }

    /// <summary>The lucky spin's prefab: four items with their highlight and pointers, the spin button; and the coin popup it plays.</summary>
    private static void SpinPrefabs()
    {
        // Builds the prefabs under their resource paths and wires their fields by name, so the
        // dialog finds its items, pointers and button when it is shown.
        var dialog = Host.Prefab("Dialogs/SpinRewardDialog").AddComponent<SpinRewardDialog>();
        var items = new SpinRewardItem[4];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Scene.Child<SpinRewardItem>(dialog.gameObject, "Item" + i);
            foreach (var part in new[] { "highlightImage", "topPointer", "bottomPointer" })
            {
                Scene.Set(items[i], part, Scene.Child<Image>(items[i].gameObject, part));
            }
        }
        Scene.Set(dialog, "items", items);
        Scene.Set(dialog, "spinButton", Scene.Child<Button>(dialog.gameObject, "SpinButton"));
        var anim = Host.Prefab("Dialogs/AddCoinsAnim").AddComponent<AddCoinAnimation>();
        Scene.Set(anim, "countText", Scene.Child<Text>(anim.gameObject, "Count"));
    }

    [Fact]
    public void LuckySpinOpensTheWheelAndPaysTheItemItStopsOnOnce()
    {
        Fresh.Install();
        var home = Scene.Home();
        Host.Frame();
        SpinPrefabs();
        int coins = GameRecord.CoinsVolume;

        home.OnLuckySpinClicked();
        var dialog = Object.FindObjectOfType<SpinRewardDialog>();
        Assert.NotNull(dialog);
        dialog.OnSpinClicked();
        // The spin button is disabled while the wheel turns.
        Assert.False(dialog.transform.Find("SpinButton").GetComponent<Button>().interactable);
        Host.Run(5f);
        // The one item whose highlight is on is the item the wheel stopped at. The rewards by
        // index are 1000, 2000, 0 and 3000.
        int stopped = Enumerable.Range(0, 4).Single(i => dialog.transform.Find("Item" + i + "/highlightImage").gameObject.activeSelf);
        int reward = new[] { 1000, 2000, 0, 3000 }[stopped];
        Assert.Equal(coins + reward, GameRecord.CoinsVolume);
        Host.Run(3f);
        // Three more seconds pay nothing more, and by then the coin popup has gone.
        Assert.Equal(coins + reward, GameRecord.CoinsVolume);
        Assert.Null(Object.FindObjectOfType<AddCoinAnimation>());
    }
}
