/*
 * Checks the store screen, purchases and restores in two ways. Store runs a fresh Play with a
 * given user.json, opens the store from the menu, and prints the screen and prefs after the test's
 * lines, so those tests only read text. The tests on the InStore fixture call into the game
 * running in this process instead. PayFor presses a product's button and completes that purchase
 * through the purchasing module, and Saved rereads user.json to see what was written. xUnit builds
 * one fixture for the class, so these tests share one game and its cash and read state before
 * acting.
 */
using System.IO;
using System.Linq;
using LANTAVAN.DataStore.Public;
using UnityEngine;
using Xunit;

public class StoreTests : IClassFixture<StoreTests.InStore>
{
    const string Cash500 = "{\"CareerCash\": 500}";
    /// <summary>
    /// The saved JSON of a store visit that granted nothing: cash 500, multiplier 1 and no unlocks.
    /// </summary>
    const string Unchanged = "\"CareerCash\":500,\"WinningsMultiplier\":1,\"UnlockCars\":0,\"UnlockQuickRace\":0,\"AllTheThings\":0";

    // The game run in this process with the store open: only here may a test make the billing stand-in pay.
    public class InStore : System.IDisposable
    {
        /// <summary>
        /// Each fixture gets its own temp folder, so its saves stay apart from other runs; Dispose
        /// deletes the folder with its contents.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
        public InStore()
        {
            // The data path is set before Engine.Start so the game saves into that folder; the
            // waits let the menu and then the store load.
            Application.persistentDataPath = data;
            Engine.Start();
            Engine.RunSeconds(5);
            Object.FindObjectOfType<MainMenuState>().Store();
            Engine.RunSeconds(2);
        }
        public void Dispose() { Directory.Delete(data, true); }
        public User Saved { get { return System.Text.Json.JsonSerializer.Deserialize<User>(File.ReadAllText(Path.Combine(data, "user.json"))); } }
    }

    readonly InStore game;
    public StoreTests(InStore game) { this.game = game; }

    static void PayFor(Product product)
    {
        // First throws if no button carries the product, so the store must be on screen when
        // PayFor is called.
        Object.FindObjectsOfType<ProductBtn>().First(b => b.GetData().type == product).Purchase();
        UnityEngine.Purchasing.StandardPurchasingModule.TestCompletePurchase(ProductList.GetProductId(product));
    }

    static string Store(string user, params string[] lines)
    {
        using (var play = new Play())
        {
            File.WriteAllText(Path.Combine(play.Data, "user.json"), user);
            return play.Run(new[] { "wait 5", "tap MainMenuState.Store", "wait 2" }.Concat(lines).Concat(new[] { "show", "prefs", "quit" }).ToArray());
        }
    }

    [Fact]
    public void ShowsEachProductWithItsPriceWhatIsOwnedAndTheCareerCash()
    {
        string o = Store("{\"CareerCash\": 500, \"WinningsMultiplier\": 2}");
        Assert.Contains("state: StoreState", o);
        Assert.Equal(11, o.Split('\n').Count(l => l.Contains("/ProductBtn") && l.Contains("/Name: ")));
        Assert.Equal(9, o.Split('\n').Count(l => l.Contains("/Buy/Price: -")));
        Assert.Contains("ProductBtn/Owned: Owned", o);
        Assert.Contains("(Clone)/Name: All Access", o);
        Assert.Contains("Cash/CashAmount: $500", o);
    }

    [Fact]
    public void UnpaidPurchaseFailsGrantsNothingAndCanBeTriedAgain()
    {
        // Two taps on the first button both fail unpaid, giving two "doubleprize not paid" lines.
        // The three StoreState commands have no button, so each prints a "! no button" line and
        // none changes the saved cash or unlocks.
        string o = Store(Cash500, "tap ProductBtn.Purchase", "tap ProductBtn.Purchase", "tap StoreState.FakePurchase", "wait 3",
            "tap StoreState.AddCash 1000000", "tap StoreState.UnlockCars true");
        Assert.Equal(2, o.Split('\n').Count(l => l == "Purchasing: doubleprize not paid"));
        Assert.Contains("Feedback: Purchase Failed - PaymentDeclined", o);
        Assert.Equal(3, o.Split('\n').Count(l => l.StartsWith("! no button for StoreState.")));
        Assert.Contains(Unchanged, o);
    }

    [Fact]
    public void MissingProductAnswersInsteadOfLeavingTheStoreWaiting()
    {
        string error = null;
        PurchaseHandler.Instance.PurchaseProduct("nothing", e => error = e);
        Assert.Equal("Product not available", error);
    }

    [Fact]
    public void PaidDoublePrizeSavesTheMultiplier()
    {
        // The multiplier is reset first because another test on the same fixture may already have
        // doubled it.
        UserAssistant.User.WinningsMultiplier = 1;
        PayFor(Product.DoubleWinnings);
        Assert.Equal(2f, game.Saved.WinningsMultiplier);
    }

    [Fact]
    public void PaidAllAccessGrantsEverythingAndRestoreNeverPaysCashAgain()
    {
        // Cash is read before paying because fixture tests share it. All Access must add 1500000
        // exactly once, and the restore afterwards must leave that total unchanged.
        int cash = UserAssistant.User.CareerCash;
        PayFor(Product.AllAccess);
        User u = game.Saved;
        Assert.Equal((cash + 1500000, 2f, 1, 1, 1), (u.CareerCash, u.WinningsMultiplier, u.UnlockCars, u.UnlockQuickRace, u.AllTheThings));
        Assert.True(u.Cars["Sports_unlocked"] && !u.Cars["Roadster_unlocked"]);
        Object.FindObjectOfType<StoreState>().RestorePurchases();
        Assert.Equal(cash + 1500000, game.Saved.CareerCash);
        Assert.Equal("Products Restored", Object.FindObjectOfType<StoreState>().feedbackText.text);
    }

    [Fact]
    public void RestoreWithNothingPaidSaysSoAndGrantsNothing()
    {
        string o = Store(Cash500, "tap ProductBtn.Purchase Restore Purchases");
        Assert.Contains("Feedback: No Products To Restore", o);
        Assert.Contains(Unchanged, o);
    }

    [Fact]
    public void BackReturnsToWhereTheStoreWasOpened()
    {
        string o = Store(Cash500, "key Escape", "wait 1", "show", "tap MainMenuState.Career", "wait 3", "tap TutorialState.TapOkay", "wait 1",
            "tap CareerCarSelectState.TapCash", "wait 1", "tap StoreState.Back", "wait 1", "show",
            "tap CareerCarSelectState.TapNext", "wait 4", "tap ExtendedAdState.TapStore", "wait 1", "tap StoreState.Back", "wait 1");
        // The three state lines come from the two typed shows and the final show that Store
        // appends. Escape from the store opened on the menu gives MainMenuState, Back after the
        // car screen's cash button gives CareerCarSelectState, and Back after the ad's store
        // button gives ExtendedAdState.
        Assert.Equal(new[] { "state: MainMenuState", "state: CareerCarSelectState", "state: ExtendedAdState" }, o.Split('\n').Where(l => l.StartsWith("state: ")));
    }
}
