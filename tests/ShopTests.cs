/*
 * Checks when repeated quick runs from Main open the shop, and what buying in it saves.
 * RunUntilShop counts runs until the buy button shows.
 */
using Purchasing;

/// <summary>
/// The shop the quick run opens, and the store's purchase button in it.
/// </summary>
public class ShopTests
{
    const string BUY = "button BuyButton: 購入";

    // Quick runs until the shop opens; returns how many it took.
    static int RunUntilShop()
    {
        // At most ten runs; 0 means the shop never opened.
        for (int runs = 1; runs <= 10; runs++)
        {
            Game.Click("HighSpeedBattleModeButton");
            if (Game.Shows(BUY)) return runs;
        }
        return 0;
    }

    [Fact]
    public void ShopOpensAfterTheSavedNumberOfRunsWhichHalvesDownToTwo()
    {
        Game.ToMain();
        Assert.NotEqual(0, RunUntilShop());
        Assert.Equal(5, User.GetInstance().GetHighSpeedMaxCount());
        Game.Click("CloseButton");
        Assert.False(Game.Shows(BUY));

        // The next opening takes 5 runs and lowers the count to 2, where it stays.
        Assert.Equal(5, RunUntilShop());
        Assert.Equal(2, User.GetInstance().GetHighSpeedMaxCount());
        Game.Click("CloseButton");
        Assert.Equal(2, RunUntilShop());
        Assert.Equal(2, User.GetInstance().GetHighSpeedMaxCount());
    }

    [Fact]
    public void BuyingSavesOnlyWhatTheStorePaidAndThenTheShopStaysShut()
    {
        Game.ToMain();
        User user = User.GetInstance();
        // A count of 2 makes the shop open within two runs.
        user.SetHighSpeedMaxCount(2);
        RunUntilShop();
        Game.Click("BuyButton");
        // A press on an unpaid store saves no purchase.
        Assert.False(user.IsPurchaseSupprtCompleted());

        Store.AnswersPaid = true;
        try
        {
            Game.Click("BuyButton");
        }
        finally
        {
            // Reset in finally, so later tests see an unpaid store again.
            Store.AnswersPaid = false;
        }
        Assert.True(user.IsPurchaseSupprtCompleted());
        Game.Click("CloseButton");
        // After a purchase, ten runs never open the shop.
        Assert.Equal(0, RunUntilShop());
    }
}
