/*
 * Checks that ink colours are bought in the bottle shop. OpenBottleShop builds the cell and dialog
 * prefabs, wires their fields by name, shows the dialog and returns the cells it created. Buy
 * clicks the Buy button of one colour's cell and runs a frame. The test reads coins, paid colours,
 * the current colour and the selected marks, then relaunches to check they persist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class InkColorTests
{
    static List<BottleShopItem> OpenBottleShop()
    {
        Scene.Kept();
        // The coin shop dialog is registered because a purchase without enough coins opens it.
        ShopTests.PutShopDialog();
        GameObject cell = Host.Prefab("Cells/BottleShopItem");
        BottleShopItem item = cell.AddComponent<BottleShopItem>();
        Set(item, "bottleImage", Child<Image>(cell, "Bottle"));
        Set(item, "bottleButton", Child<Button>(cell, "BottleButton"));
        // The cell's Buy child is wired as its video button, and that is the button Buy below
        // clicks.
        Set(item, "videoButton", Child<Button>(cell, "Buy"));
        Set(item, "costText", Child<Text>(cell, "Cost"));
        Set(item, "selectedMark", Child<Transform>(cell, "Selected").gameObject);

        GameObject root = Host.Prefab("Dialogs/InkBottlesShopDialog");
        InkBottlesShopDialog dialog = root.AddComponent<InkBottlesShopDialog>();
        Set(dialog, "scrollContent", Child<RectTransform>(root, "Content"));
        Set(dialog, "shopItemPrefab", item);
        DialogUtil.ShowDialog("InkBottlesShopDialog");
        Host.Frame();
        // One frame lets the dialog fill its content with cells before they are collected.
        return Object.FindObjectsOfType<BottleShopItem>().ToList();
    }

    static void Buy(List<BottleShopItem> cells, InkColorType color)
    {
        cells.Single(c => c.GetColorType() == color).transform.Find("Buy").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
    }

    [Fact]
    public void ColourIsBoughtWithCoinsOnlyWhenAffordableAndKeptAfterRelaunch()
    {
        Fresh.Install();
        List<BottleShopItem> cells = OpenBottleShop();
        Color black = InkColorManager.Instance.LineColor;
        int cost = cells.Single(c => c.GetColorType() == InkColorType.Red).BottleInfo.CostCoin;
        // A fresh install holds exactly the red colour's price, so buying it empties the balance.
        Assert.Equal(cost, GameRecord.CoinsVolume);

        Buy(cells, InkColorType.Red);
        Assert.Equal(0, GameRecord.CoinsVolume);
        Assert.True(InkColorManager.Instance.IsPaidForColor(InkColorType.Red));
        Assert.Equal(InkColorType.Red, InkColorManager.Instance.CurrentColorType);
        Assert.NotEqual(black, InkColorManager.Instance.LineColor);
        // Buying selects the colour, and only the red cell shows its selected mark.
        Assert.Equal(new[] { InkColorType.Red }, cells.Where(c => c.transform.Find("Selected").gameObject.activeSelf).Select(c => c.GetColorType()));

        // Without enough coins nothing is taken and the coin shop opens instead.
        Buy(cells, InkColorType.Blue);
        Assert.Equal(0, GameRecord.CoinsVolume);
        Assert.False(InkColorManager.Instance.IsPaidForColor(InkColorType.Blue));
        Assert.Equal(InkColorType.Red, InkColorManager.Instance.CurrentColorType);
        Assert.NotNull(Object.FindObjectOfType<ShopDialog>());

        Application.Quit();
        // After a relaunch, the colour, its paid state and the empty balance are read back from
        // storage.
        Fresh.Relaunch();
        Assert.Equal(InkColorType.Red, InkColorManager.Instance.CurrentColorType);
        Assert.True(InkColorManager.Instance.IsPaidForColor(InkColorType.Red));
        Assert.Equal(0, GameRecord.CoinsVolume);
    }
}
