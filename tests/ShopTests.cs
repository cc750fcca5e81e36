/*
 * Drives the menu's equipment, skin and supply shops through the command runner from GameTest, and
 * sets coin balances directly on UserData.current before each purchase. Each test opens its shop
 * with Enter. It then checks two things: the label and button lines returned by Show, and the
 * saved shop, skin, supply and inventory data. Several tests end by passing a fresh command script
 * to RunHost, whose shown output must still reflect the purchase or selection made earlier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    // Enters a shop from the menu; the menu blocks input for 0.5 s after its buttons.
    static void Enter(string btn)
    {
        Run("click " + btn);
        Run("wait 0.5");
    }

    /// <summary>
    /// Returns the text after "label name: " for every matching screen line, in screen order. The
    /// offset is the name's length plus 8, the length of "label " and ": " together, so for
    /// "nameLabel" it skips 17 characters.
    /// </summary>
    static List<string> Labels(string name) =>
        Show().Where(l => l.StartsWith("label " + name + ": ")).Select(l => l.Substring(name.Length + 8)).ToList();

    /// <summary>
    /// Refreshing MoneyNode after the assignment keeps the on-screen coin label in step with the
    /// balance that the following assertions read.
    /// </summary>
    static void Coins(int n)
    {
        UserData.current.coin = n;
        MoneyNode.refresh();
    }

    /// <summary>
    /// Counts exact matches only; for example, one "button onSaleContainer" line appears per item
    /// still for sale.
    /// </summary>
    static int Count(string line) => Show().Count(l => l == line);

    [Fact]
    public void EquipmentStockIsKeptAcrossVisits()
    {
        Enter("equipmentBtn");
        var names = Labels("nameLabel");
        // The screen lists twelve names: the eight stock items first, then the four worn items,
        // which start as the cloth set.
        Assert.Equal(12, names.Count);
        Assert.Equal(new[] { "Cloth Cap", "Cloth Shirt", "Cloth Gloves", "Cloth Shoes" }, names.Skip(8));
        var worn = Object.FindObjectOfType<EquipmentSceneController>().playerShoeEquip.GetComponent<PlayerEquipmentItem>();
        Assert.Equal("UI_ItemLevelGrey", worn.itemLevel.spriteName);
        Assert.Equal(EquipmentManager.sharedManager().getIcon(500003), worn.itemImg.spriteName);
        var stock = UserData.current.shopEquipmentList;
        // Stock holds two items per slot in slot order, so i / 2 maps indices 0 to 7 onto slots
        // 0,0,1,1,2,2,3,3.
        for (int i = 0; i < 8; i++)
            Assert.Equal(EquipmentManager.sharedManager().getEquipSlot(stock[i].equipmentId), (kEquipSlot)(i / 2));

        // Exactly the first item's price, so the purchase succeeds and leaves no coins.
        Coins(stock[0].price);
        Run("click onSaleContainer");
        Run("click buyBtn");
        Assert.Equal(7, Count("button onSaleContainer"));
        Run("click backBtn");
        Enter("equipmentBtn");
        Assert.Equal(7, Count("button onSaleContainer"));
        // The sold item's name moves to the eighth stock position, behind the seven still on sale,
        // and it stays there after leaving and re-entering the shop.
        Assert.Equal(names.Skip(1).Take(7).Append(names[0]), Labels("nameLabel").Take(8));
        // A separate script entering the same shop must also see seven items for sale, including
        // the second original item.
        var again = RunHost("click equipmentBtn\nwait 0.5\nshow\n");
        Assert.Equal(7, again.Split('\n').Count(l => l == "button onSaleContainer"));
        Assert.Contains("label nameLabel: " + names[1], again);
    }

    [Fact]
    public void BuyingEquipment()
    {
        Enter("equipmentBtn");
        var stock = UserData.current.shopEquipmentList;
        // By the slot order checked above, index 2 is a body-slot item, so buying it replaces the
        // worn Cloth Shirt.
        var item = stock[2];
        string name = Labels("nameLabel")[2];
        // Five over the price, so a successful purchase leaves exactly 5 coins.
        Coins(item.price + 5);
        Run("click onSaleContainer 3");
        // Selecting an item shows two names after the stock: the worn body item, then the selected
        // one; the last coin label shows the selected price.
        Assert.Equal(new[] { "Cloth Shirt", name }, Labels("nameLabel").Skip(8));
        Assert.Equal(item.price.ToString(), Labels("coinLabel").Last());

        Run("click buyBtn");
        Assert.Equal("5", Label("coinLabel"));
        Assert.Equal(item.equipmentId, UserData.current.bodyEquip);
        Assert.Equal(ShopEquipmentItemStatus.SoldOut, item.status);
        Assert.Equal(name, Labels("nameLabel")[8]);
        Assert.DoesNotContain("button buyBtn", Show());

        // Too few coins: the hint shows and nothing changes.
        var next = stock[3];
        // The sold item now sits eighth, so the third on-sale entry is a different item; with 5
        // coins, buying shows the okBtn hint and leaves the coins, the worn item and next.status
        // unchanged.
        Run("click onSaleContainer 3");
        Assert.Equal(name, Labels("nameLabel")[7]);
        Run("click buyBtn");
        Assert.Contains("button okBtn", Show());
        Assert.Equal("5", Label("coinLabel"));
        Assert.Equal(item.equipmentId, UserData.current.bodyEquip);
        Assert.Equal(ShopEquipmentItemStatus.OnSale, next.status);

        // The worn item counts in play.
        Run("click okBtn");
        Run("click backBtn");
        Run("click startGameBtn");
        Run("wait 1");
        var ch = Object.FindObjectOfType<Character>();
        // Maximum HP in play is 200 plus the worn body item's HP bonus from EquipmentManager.
        Assert.Equal(200 + EquipmentManager.sharedManager().getHp(item.equipmentId), ch.hpMax);
    }

    [Fact]
    public void RefreshingTheStock()
    {
        Enter("equipmentBtn");
        var stock = UserData.current.shopEquipmentList;
        // One coin short of the 50 that a refresh costs; a refused refresh keeps the same list
        // object, while a paid one assigns a new list, so Same and NotSame tell them apart.
        Coins(49);
        Run("click refreshBtn");
        Assert.Contains("button okBtn", Show());
        Assert.Same(stock, UserData.current.shopEquipmentList);
        Assert.Equal("49", Label("coinLabel"));

        Run("click okBtn");
        Coins(50);
        Run("click refreshBtn");
        Assert.Equal("0", Label("coinLabel"));
        Assert.NotSame(stock, UserData.current.shopEquipmentList);
        var names = UserData.current.shopEquipmentList.Select(e => Localization.Get(e.equipmentName));
        // The first eight name labels follow the new list's order, localized through
        // Localization.Get, and the four worn names still follow them.
        Assert.Equal(names, Labels("nameLabel").Take(8));
        Assert.Equal(12, Labels("nameLabel").Count);
    }

    [Fact]
    public void UnlockingASkin()
    {
        Enter("skinBtn");
        foreach (var skin in new[] { "Rookie", "Engineer", "Ranger" })
            Assert.Contains("button " + skin, Show());
        Assert.Equal("Rookie", Label("nameLabel"));
        Assert.Contains("button selectBtn", Show());

        Run("center Engineer");
        Assert.Equal("Engineer", Label("nameLabel"));
        Assert.Equal("3000", Label("coinUnlockPriceLabel"));
        Assert.NotNull(Label("iapUnlockPriceLabel"));
        // One coin below the 3000 price; skinList[1] is Engineer, the second skin in screen order.
        Coins(2999);
        Run("click coinUnlockBtn");
        Assert.Contains("button okBtn", Show());
        Assert.Equal("2999", Label("coinLabel"));
        Assert.False(UserData.current.skinList[1].unlock);

        Run("click okBtn");
        Coins(3000);
        Run("click coinUnlockBtn");
        Assert.Equal("0", Label("coinLabel"));
        Assert.True(UserData.current.skinList[1].unlock);
        Assert.Contains("button selectBtn", Show());
        Assert.DoesNotContain("button coinUnlockBtn", Show());
    }

    [Fact]
    public void SelectingASkin()
    {
        // Unlocks Ranger, the third skin, directly, so selectBtn is available without buying it.
        UserData.current.skinList[2].unlock = true;
        Enter("skinBtn");
        var old = MenuSceneController.current.characterModel;
        Run("center Ranger");
        Run("click selectBtn");
        Assert.Equal(100003, UserData.current.skinInUse);
        Assert.Equal(100003, MenuSceneController.current.characterModel.modelId);
        // Unity's overloaded == reports a destroyed object as null, so this passes once selecting
        // replaces the old character model.
        Assert.True(old == null);
        Assert.DoesNotContain("button selectBtn", Show());
        Assert.Contains("button startGameBtn", Show());
        Assert.Contains("label nameLabel: Ranger", RunHost("click skinBtn\nwait 0.5\nshow\n"));
    }

    [Fact]
    public void UpgradingASupplyUpToTheCap()
    {
        Enter("supplyBtn");
        // Substring(7) strips "button "; the buttons between Bomb and backBtn give the six
        // supplies in screen order.
        Assert.Equal(new[] { "Bomb", "Freeze", "Shield", "Heal", "Torpedo", "Gun Turret" }, // also what the rabbit drops
            Show().SkipWhile(l => l != "button Bomb").TakeWhile(l => l != "button backBtn").Select(l => l.Substring(7)));
        Assert.Equal("Bomb", Label("nameLabel"));
        Run("center Freeze");
        var freeze = UserData.current.supplyList[1];
        // One below the first upgrade cost of 200, so freeze stays at level 1 and the hint
        // appears.
        Coins(199);
        Run("click upgradeBtn");
        Assert.Contains("button okBtn", Show());
        Assert.Equal(1, freeze.level);
        Run("click okBtn");

        // 3000 pays exactly for four upgrades costing 200, 400, 800 and 1600. After each upgrade
        // the price label shows the next cost, and it reads MAX at level 5.
        Coins(200 + 400 + 800 + 1600);
        foreach (var price in new[] { "400", "800", "1600", "MAX" })
        {
            Run("click upgradeBtn");
            Assert.Equal(price, Label("upgradePriceLabel"));
        }
        Assert.Equal("Lv. 5", Label("levelLabel"));
        Assert.Equal("0", Label("coinLabel"));
        Assert.Equal(30, freeze.damage);
        Assert.Equal(5f, freeze.duration);
        // At the cap, a further click neither raises the level nor shows the hint.
        Run("click upgradeBtn");
        Assert.Equal(5, freeze.level);
        Assert.DoesNotContain("button okBtn", Show());
        Assert.Contains("label levelLabel: Lv. 5", RunHost("click supplyBtn\nwait 0.5\ncenter Freeze\nshow\n"));
    }

    [Fact]
    public void BuyingAProp()
    {
        Enter("supplyBtn");
        Run("center Shield");
        Assert.Equal("120", Label("buyPriceLabel"));
        // 150 buys one shield at 120, and the 30 left is too little for a second.
        Coins(150);
        Run("click buyBtn");
        Assert.Equal("1", Label("inventoryCntLabel"));
        Assert.Equal("30", Label("coinLabel"));
        Run("click buyBtn");
        Assert.Contains("button okBtn", Show());
        Assert.Equal("1", Label("inventoryCntLabel"));
        Run("click okBtn");
        Assert.Equal(1, UserData.current.inventoryList.Sum(p => p.cnt));
    }
}
