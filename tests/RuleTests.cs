// The rules the jobs rest on, and the error paths the code has.
using System;
using System.IO;
using System.Linq;
using DG.Tweening.Core.Easing;
using naichilab;
using naichilab.Scripts.Extensions;
using Shop.Paddle;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    static (int, int) Grid(int level) => (new BlockLayout(level).ColCount, new BlockLayout(level).RowCount);

    /// <summary>
    /// Single throws unless exactly one BallStatus on BallStock has the id.
    /// </summary>
    static BallStatus Status(string id) =>
        GameObject.Find("Managers/BallStock").GetComponents<BallStatus>().Single(s => s._ballMaster.Id == id);

    [Fact]
    public void BlockLayoutHasHandSetFirstLevelsThenHundredLevelGroups()
    {
        // Levels 1 to 4 are hand-set. Level 101 already has 7 columns against level 100's 5, and
        // level 9999 reaches 15 by 7.
        Assert.Equal(new[] { (1, 1), (2, 1), (2, 2), (3, 2) }, Enumerable.Range(1, 4).Select(Grid));
        Assert.Equal((5, 3), Grid(100));
        Assert.Equal((7, 3), Grid(101));
        Assert.Equal((5, 4), Grid(401));
        Assert.Equal((15, 7), Grid(9999));
        Assert.True(new BlockLayout(4).FixedLevel && new BlockLayout(20).FixedLevel);
        Assert.False(new BlockLayout(5).FixedLevel || new BlockLayout(21).FixedLevel);
    }

    [Fact]
    public void BlockLifeGrowsByTierAndIsCached()
    {
        Assert.Equal(5, BlockLife.Get(0));
        Assert.Equal(5, BlockLife.Get(3));
        Assert.Equal(20, BlockLife.Get(5));
        Assert.Equal(80 * 1.5, BlockLife.Get(8), 6);
        // Printed is emptied first, so the log holds only the two Get(777) calls, one of which is
        // logged as [CACHED].
        Printed();
        Assert.Equal(BlockLife.Get(777), BlockLife.Get(777));
        var log = Printed();
        Assert.Contains("Level=777 BlockLife=", log);
        Assert.Contains("[CACHED]", log);
    }

    [Fact]
    public void BallPriceCompoundsAndPowerGrowsWithCount()
    {
        SaveData.BallQty("Heavy", 2);
        Start();

        // Owning two Heavy balls makes the next one cost 100 × 1.15² = 132.25. The stock's maximum
        // power is Heavy's 20, not Normal's 1.
        Assert.Equal(100 * 1.15 * 1.15, Status("Heavy").NextPrice.Value, 6);
        Assert.Equal(20, Status("Heavy").Power.Value);
        Assert.Equal(1, Status("Normal").Power.Value);
        Assert.Equal(20, Get<BallStock>("Managers/BallStock").GetMaxPower());
    }

    [Fact]
    public void PaddlePricesFollowTheTable()
    {
        SaveData.Coin = 1e12;
        Start();
        Run("click Canvas/Tabs/tab3_paddle");
        var option = Get<WidePaddleOption>("Canvas/PaddlePanel/Wide");
        var prices = new double[7];
        // The price is read before each Buy, so prices lists the seven costs paid, in order.
        for (var i = 0; i < prices.Length; i++)
        {
            prices[i] = option.Price.Value;
            option.Buy();
        }

        Assert.Equal(new[] { 100, 1000, 30e3, 900e3, 27e6, 3e9, 3e11 }, prices);
        // Their sum is 303,027,931,100, which leaves 696,972,068,900 coins.
        Assert.Equal(1e12 - prices.Sum(), Get<Wallet>("Managers/Wallet").Coin.Value);
    }

    [Fact]
    public void EaseCurvesRunFromBToBPlusCAndClamp()
    {
        // An ease goes from b (8) at time 0 to b + c (0.2) at the duration of 30 and stays there.
        // As an ease-out, it is already under the midpoint of 4.1 halfway through.
        var shot = new EaseOutCircular(8f, -7.8f, 30f);
        Assert.Equal(8f, shot.Get(0), 4);
        Assert.Equal(0.2f, shot.Get(30), 4);
        Assert.Equal(0.2f, shot.Get(99), 4);
        Assert.True(shot.Get(15) < 8f - 7.8f / 2);

        // The ease-in clamps before 0 to b = 1, reaches 3 at 10, and is still under the midpoint
        // of 2 halfway through.
        var easeIn = new EaseInCircular(1f, 2f, 10f);
        Assert.Equal(1f, easeIn.Get(-5), 4);
        Assert.Equal(3f, easeIn.Get(10), 4);
        Assert.True(easeIn.Get(5) < 2f);

        var cached = new CachedEase(easeIn);
        Assert.Equal(easeIn.Get(5), cached.Get(5));
        Assert.Equal(easeIn.Get(7), cached.Get(7));
    }

    [Fact]
    public void StockToCoinPaysStockTimesMultiplierAndEmptiesIt()
    {
        SaveData.Stock = 40;
        Start();
        // 40 stock × 2 = 80 on top of an empty save's 10 coins makes 90, and the stock is emptied.
        Get<Wallet>("Managers/Wallet").StockToCoin(multi: 2);

        Assert.Equal(90, SaveData.Coin);
        Assert.Equal(0, SaveData.Stock);
    }

    [Fact]
    public void LevelNeverDropsBelowOneAndTheTimerWaitsForABall()
    {
        Start();
        var levels = Get<LevelManager>("Managers/LevelManager");
        levels.PrevLevel();
        Assert.Equal(1, levels.Level.Value);
        Assert.Equal(1, SaveData.Level);

        // With no ball owned, the timer slider stays full after 70 seconds. With a ball at level
        // 40 it is at half 30 seconds in (Start's 0.1 + 29.9), which means a 60-second limit.
        Assert.Contains("TimeSlider: 1.00", Run("wait 70"));
        SaveData.BallQty("Normal", 1);
        SaveData.Level = 40;
        Start();
        Assert.Contains("TimeSlider: 0.50", Run("wait 29.9"));
    }

    [Fact]
    public void SavedTimesOnlyMoveForward()
    {
        var later = DateTime.Now.AddHours(1);
        // The earlier time is ignored. Times are compared as text because they are saved as text,
        // which drops the sub-second part.
        SaveData.LastUpdated = later;
        SaveData.LastUpdated = later.AddHours(-3);
        Assert.Equal(later.ToString(), SaveData.LastUpdated.ToString());

        SaveData.ClearLastUpdated();
        Assert.True((DateTime.Now - SaveData.LastUpdated).Duration() < TimeSpan.FromSeconds(2));

        SaveData.LastBoostTime("Money", later);
        SaveData.LastBoostTime("Money", later.AddDays(-1));
        Assert.Equal(later.ToString(), SaveData.LastBoostTime("Money").ToString());
        Assert.Equal(DateTime.MinValue, SaveData.LastBoostTime("Speed"));
    }

    [Fact]
    public void SaveFileHoldsNoPlainKeyOrValue()
    {
        SaveData.Coin = 123456;
        SaveData.BallQty("Normal", 7);
        // Neither the key names nor the number appear plainly in the file, yet both values read
        // back, and a missing key gives the default that was passed.
        var file = File.ReadAllText(PlayerPrefs.FilePath);

        Assert.DoesNotContain("Coin", file);
        Assert.DoesNotContain("123456", file);
        Assert.DoesNotContain("BallQty", file);
        Assert.Equal(123456, SaveData.Coin);
        Assert.Equal(7, SaveData.BallQty("Normal"));
        Assert.Equal(3, EncryptedPlayerPrefs.LoadInt("Missing", 3));
    }

    [Fact]
    public void ReadableNumbersUseUnits()
    {
        // Below 1000 there is no unit, and 12.3456 is rounded to two decimals. Above that come
        // three significant digits with K, M, B or T, and 1.5e15 is shown in E notation.
        Assert.Equal("12.35", 12.3456.ToReadableString());
        Assert.Equal("999", 999d.ToReadableString());
        Assert.Equal("1.23K", 1234d.ToReadableString());
        Assert.Equal("12.3M", 12345678d.ToReadableString());
        Assert.Equal("123B", 123456789012d.ToReadableString());
        Assert.Equal("1.00T", 1e12.ToReadableString());
        Assert.Equal("1.50E+15", 1.5e15.ToReadableString());
    }

    [Fact]
    public void TheThirdHintShowsWhenCoinsAndStockCanBuyTheNextBall()
    {
        // With one Normal ball the next costs 5.75, so 5 coins plus 1 stock reach it and Hint3
        // shows. 5 coins alone don't reach it, and no hint shows. With two balls owned, the
        // tutorial is gone.
        SaveData.BallQty("Normal", 1);
        SaveData.Coin = 5;
        SaveData.Stock = 1;
        Assert.Contains("Hint3", Start());

        SaveData.Stock = 0;
        Assert.DoesNotContain("Canvas/Tutorial/Hint", Start());

        SaveData.BallQty("Normal", 2);
        Start();
        Assert.Null(GameObject.Find("Canvas/Tutorial"));
    }

    [Fact]
    public void BoostsTripleShotsSpeedUpBallsAndShotsAndTripleStock()
    {
        SaveData.Coin = 20;
        SaveData.Level = 30;
        Start();
        // Four boosts start, then two Normal balls are bought from 20 coins (5 + 5.75).
        Run("click Canvas/BoostPanel/Triple/Button", "click Canvas/BoostPanel/Money/Button", "click Canvas/BoostPanel/Rapid/Button",
            "click Canvas/BoostPanel/Speed/Button", "wait 3.1", "click Canvas/Tabs/tab2_ball");
        var screen = Run("click Canvas/BallPanel/BallNode(Clone)[0]/UpgradeButton", "click Canvas/BallPanel/BallNode(Clone)[0]/UpgradeButton", "wait 0.1");

        // Triple fires each shot as three balls at speed 0.7. After 3 more seconds both bought
        // balls are used this level, and 7 more seconds leave stock at a positive multiple of 3.
        Assert.Contains("3 balls in flight", screen);
        Assert.All(Engine.SceneObjects().Where(g => g.GetComponent<Ball>() != null),
            b => Assert.Equal(0.7f, b.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
        Run("wait 3");
        Assert.Equal(2, Status("Normal").UsedInLevel.Value);

        Run("wait 7");
        var stock = Get<Wallet>("Managers/Wallet").Stock.Value;
        Assert.True(stock > 0 && stock % 3 == 0);
    }

    [Fact]
    public void EachOwnedBallIsFiredOncePerLevelLaterMastersFirst()
    {
        SaveData.BallQty("Normal", 1);
        SaveData.BallQty("Heavy", 1);
        SaveData.Level = 40;
        Start();
        // With Normal and Heavy owned, Heavy goes first. By 9 seconds Normal has gone once too,
        // and NextBall has nothing left.
        Run("wait 1");
        Assert.Equal((0, 1), (Status("Normal").UsedInLevel.Value, Status("Heavy").UsedInLevel.Value));

        Run("wait 8");
        Assert.Equal(1, Status("Normal").UsedInLevel.Value);
        Assert.Null(Get<BallStock>("Managers/BallStock").NextBall());
    }

    [Fact]
    public void ErrorPathsChangeNothing()
    {
        Start();
        var normal = Status("Normal")._ballMaster;
        SaveData.Coin = 1;
        var stock = Get<BallStock>("Managers/BallStock");
        // The wallet rereads the save, so it holds 1 coin, too few for a Normal ball; quantity and
        // coins stay the same.
        Get<Wallet>("Managers/Wallet").LoadFromSave();
        stock.Buy(normal);
        Assert.Equal(0, stock.GetBallStatus(normal).Quantity.Value);
        Assert.Equal(1, SaveData.Coin);

        var ads = GameObject.Find("Managers/AdsManager").GetComponent<NullAdsManager>();
        // With _dummyAds off, the Money button shows no countdown after 4 seconds.
        typeof(NullAdsManager).GetField("_dummyAds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ads, false);
        var screen = Run("click Canvas/BoostPanel/Money/Button", "wait 4");
        Assert.Contains("Canvas/BoostPanel/Money/Button [button, disabled]", screen);
        Assert.DoesNotContain("/Button/Text:", screen);

        Printed();
        // A Tab made without a panel logs Panel is null.
        new GameObject("Broken", typeof(Tab));
        Assert.Contains("Panel is null", Printed());
    }
}
