// One test a job, each run from the start with typed commands.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each method begins from GameTest's empty save and may write SaveData before Start so the scene
/// loads it. It then drives the game with Run and checks the printed screen, the save and live
/// components.
/// </summary>
public class JobTests : GameTest
{
    const string BallNode = "Canvas/BallPanel/BallNode(Clone)";

    [Fact]
    public void StartLoadsTheSaveAndBuildsTheLevel()
    {
        SaveData.Coin = 42;
        SaveData.Gem = 3;
        SaveData.Stock = 7;
        SaveData.Level = 3;

        var screen = Start();

        Assert.Contains("Canvas/Header/Level: 3", screen);
        Assert.Contains("Canvas/Header/Coin: 42", screen);
        Assert.Contains("Canvas/Header/Gem: 3", screen);
        Assert.Contains("Canvas/Header/GetStockButton/Stock: 7", screen);
        // Level 3 is a 2 by 2 grid in RuleTests, hence 4 bricks.
        Assert.Contains("4 of 4 bricks left", screen);
        Assert.Equal(-0.5f, GameObject.Find("Field/LeftWall").transform.position.x, 3);
        Assert.Equal(-0.56f, GameObject.Find("Field/Paddle").transform.position.y, 3);
    }

    [Fact]
    public void BuyingABallSpendsCoinsAndSavesTheCount()
    {
        Start();
        // The empty save's coins buy one Normal ball and leave 5. Its next price, 5.75, is 5 ×
        // 1.15, the growth RuleTests checks for Heavy, and 5 coins can't pay it, so the button is
        // disabled.
        var screen = Run("click Canvas/Tabs/tab2_ball", $"click {BallNode}[0]/UpgradeButton");

        Assert.Contains("Canvas/Header/Coin: 5", screen);
        Assert.Contains($"{BallNode}[0]/Quantity: x 1", screen);
        Assert.Contains($"{BallNode}[0]/UpgradeButton/Price: 5.75", screen);
        Assert.Contains($"{BallNode}[0]/UpgradeButton [button, disabled]", screen);
        Assert.Equal(1, SaveData.BallQty("Normal"));

        screen = Run($"click {BallNode}[1]/UpgradeButton");
        Assert.Contains($"{BallNode}[1]/Quantity: x 0", screen);
        Assert.Contains("Canvas/Header/Coin: 5", screen);
    }

    [Fact]
    public void OwnedBallsAreFiredAndHitBricksForStock()
    {
        SaveData.BallQty("Normal", 1);
        SaveData.Level = 4;
        Start();

        // Level 4 is a 3 by 2 grid, and the one owned ball is in flight by half a second.
        var screen = Run("wait 0.5");
        Assert.Contains("1 balls in flight", screen);

        Run("wait 8");
        var blocks = Engine.SceneObjects().Select(g => g.GetComponent<Block>()).Where(b => b != null).ToList();
        // Damage is life lost over full life, summed across the blocks still in the scene: 9 lost
        // out of 30 gives 0.3. It must sit between 10% and 90% and match the header slider, and
        // stock must have grown.
        var damage = blocks.Sum(b => b.MaxLife - b.Life) / blocks.Sum(b => b.MaxLife);
        Assert.InRange(damage, 0.1, 0.9);
        Assert.Equal(damage, Get<UnityEngine.UI.Slider>("Canvas/Header/DamageSlider").value, 4);
        Assert.True(Get<Wallet>("Managers/Wallet").Stock.Value > 0);
    }

    [Fact]
    public void ClearingGoesUpALevelAndTimeUpGoesDown()
    {
        SaveData.BallQty("Heavy", 1);
        Start();

        // A Heavy ball clears level 1 within 8 seconds, and the raised level is saved.
        var screen = Run("wait 8");
        Assert.Contains("Canvas/Header/Level: 2", screen);
        Assert.Equal(2, SaveData.Level);

        // At level 40 the saved Heavy ball does not clear in time. The level holds at 59 seconds
        // and drops by 62, matching the 60-second timer that RuleTests finds at half after 30
        // seconds.
        SaveData.Level = 40;
        Start();
        screen = Run("wait 59");
        Assert.Contains("Canvas/Header/Level: 40", screen);
        screen = Run("wait 3");
        Assert.Contains("Canvas/Header/Level: 39", screen);
        Assert.Equal(39, SaveData.Level);
    }

    [Fact]
    public void TouchDragsThePaddle()
    {
        Start();
        // A touch at 900 brings the paddle to x 0.36 within 0.1 seconds, and once released it is
        // back at 0.00 within 3 seconds.
        var screen = Run("touch 900", "wait 0.1");
        Assert.Contains("paddle at x 0.36", screen);

        screen = Run("release", "wait 3");
        Assert.Contains("paddle at x 0.00", screen);
    }

    [Fact]
    public void CollectingStockPaysCoinsOrOpensTheDialog()
    {
        SaveData.Stock = 20;
        Start();
        var screen = Run("click Canvas/Header/GetStockButton");
        // At the starting level, stock is paid straight in: the empty save's 10 coins plus 20
        // stock make 30.
        Assert.Contains("Canvas/Header/Coin: 30", screen);
        Assert.Contains("Canvas/Header/GetStockButton/Stock: 0", screen);

        // From level 5 the button opens a dialog with the stock and a Reward button, which pays
        // and closes the dialog.
        SaveData.Level = 5;
        SaveData.Stock = 20;
        Start();
        screen = Run("click Canvas/Header/GetStockButton");
        Assert.Contains("Canvas/StockDialog/Stock: 20", screen);
        Assert.Contains("Canvas/StockDialog/Reward [button]", screen);

        screen = Run("click Canvas/StockDialog/Reward", "wait 3.1");
        Assert.Contains("Canvas/Header/Coin: 130", screen);
        Assert.DoesNotContain("Canvas/StockDialog", screen);

        Run("click Canvas/Header/GetStockButton", "click Canvas/StockDialog/Close");
        Assert.DoesNotContain("Canvas/StockDialog", Program.ScreenText());
    }

    [Fact]
    public void AwayBonusCountsUpAndIsPaid()
    {
        SaveData.Level = 6;
        // LastUpdated, saved as DateTime text, is set a day and 30 seconds back, which is 86,430
        // seconds away.
        naichilab.EncryptedPlayerPrefs.SaveString("LastUpdated", DateTime.Now.AddDays(-1).AddSeconds(-30).ToString());

        // The away text shows at once, with Collect and no Close, and the bonus counts up to its
        // total within a second.
        var screen = Start();
        Assert.Contains("Canvas/StockDialog/AwayText: While you were away", screen);
        Assert.DoesNotContain("Canvas/StockDialog/Close", screen);
        Assert.DoesNotContain("Canvas/StockDialog/AwayBonus: 11.5K", screen);

        screen = Run("wait 1");
        // 11.5K fits about 8 coins a minute at level 6: 86,430 ÷ 60 × 8 ≈ 11,524.
        Assert.Contains("Canvas/StockDialog/AwayBonus: 11.5K", screen);
        screen = Run("click Canvas/StockDialog/Collect");
        Assert.Contains("Canvas/Header/Coin: 11.5K", screen);

        // After 60 seconds paused, the dialog returns on resume. Pausing with it open pays about 8
        // coins, with the extra half second waited allowing up to 8.2, and closes it.
        Run("pause");
        var coins = SaveData.Coin;
        naichilab.EncryptedPlayerPrefs.SaveString("LastUpdated", DateTime.Now.AddSeconds(-60).ToString());
        Assert.Contains("Canvas/StockDialog/AwayBonus", Run("resume", "wait 0.5"));
        screen = Run("pause");
        Assert.InRange(SaveData.Coin - coins, 8, 8.2);
        Assert.DoesNotContain("Canvas/StockDialog", screen);
    }

    [Fact]
    public void EachBoostRunsForThirtyMinutes()
    {
        Start();
        foreach (var boost in new[] { "Money", "Rapid", "Shield", "Speed", "Triple" })
            Run($"click Canvas/BoostPanel/{boost}/Button", "wait 3.1");

        var screen = Program.ScreenText();
        foreach (var boost in new[] { "Money", "Rapid", "Shield", "Speed", "Triple" })
        {
            // A running boost shows 29:5x or 30:00, depending on when the screen is read, and
            // keeps its button disabled.
            Assert.Matches($"Canvas/BoostPanel/{boost}/Button/Text: (29:5|30:00)", screen);
            Assert.Contains($"Canvas/BoostPanel/{boost}/Button [button, disabled]", screen);
        }
        // With all five boosts on, the paddle is 20 wide in x, and the Triple ad is reported
        // complete through AppLovin.
        Assert.Equal(20, GameObject.Find("Field/Paddle").transform.localScale.x);
        Assert.Contains("(analytics) AdComplete True AppLovin BoostTriple", Printed());
    }

    [Fact]
    public void PaddleUpgradesFollowThePriceTableAndAreSaved()
    {
        // 1500 coins less the first Wide level's 100 leave 1.40K, and the next level costs 1.00K,
        // following the table that RuleTests checks.
        SaveData.Coin = 1500;
        Start();
        var screen = Run("click Canvas/Tabs/tab3_paddle", "click Canvas/PaddlePanel/Wide/UpgradeButton");

        Assert.Contains("Canvas/PaddlePanel/Wide/Level: L1", screen);
        Assert.Contains("Canvas/PaddlePanel/Wide/UpgradeButton/Price: 1.00K", screen);
        Assert.Contains("Canvas/Header/Coin: 1.40K", screen);
        Assert.Equal(1, SaveData.PaddleLevel("Wide"));
        Assert.True(GameObject.Find("Field/Paddle").transform.localScale.x > 1);
    }

    [Fact]
    public void SoundAndVibrationCanBeSwitchedOff()
    {
        Start();
        Run("click Canvas/Tabs/tab4_settings");
        Assert.Contains("(sound) button", Printed());

        // Clicking the button named On turns that setting off, and clicking Off turns it back on.
        Run("click Canvas/SettingsPanel/Sound/On", "click Canvas/SettingsPanel/Vibration/On");
        Assert.False(SaveData.EnableSE);
        Assert.False(SaveData.EnableVibration);
        Printed();

        var screen = Run("click Canvas/Tabs/tab2_ball");
        Assert.Contains("Canvas/SettingsPanel", Run("click Canvas/Tabs/tab4_settings"));
        var printed = Printed();
        Assert.DoesNotContain("(sound)", printed);
        Assert.DoesNotContain("(haptic)", printed);

        Run("click Canvas/SettingsPanel/Sound/Off");
        Assert.True(SaveData.EnableSE);
        Assert.Contains("(sound) button", Printed());

        Run("click Canvas/SettingsPanel/Sound/On");
        // Sound is turned off again before the restart, so both settings load from the save
        // showing their Off buttons.
        Start();
        screen = Run("click Canvas/Tabs/tab4_settings");
        Assert.Contains("Canvas/SettingsPanel/Sound/Off [button]", screen);
        Assert.Contains("Canvas/SettingsPanel/Vibration/Off [button]", screen);
        Assert.DoesNotContain("/On [button]", screen);
    }

    [Fact]
    public void TabsSwitchPanelsAndTheHintsFollow()
    {
        var screen = Start();
        Assert.Contains("Canvas/BoostPanel", screen);
        Assert.Contains("Canvas/Tutorial/Hint1/Text", screen);

        screen = Run("click Canvas/Tabs/tab2_ball");
        Assert.Contains("Canvas/BallPanel", screen);
        Assert.DoesNotContain("Canvas/BoostPanel", screen);
        Assert.Contains("Canvas/Tutorial/Hint2/Text", screen);
        Assert.DoesNotContain("Canvas/Tutorial/Hint1", screen);
    }

    [Fact]
    public void FpsTextShowsTheFrameRate()
    {
        Assert.Contains("Canvas/FPS: 60.0", Start());
    }

    [Fact]
    public void OnIPhoneRewardedAdsRunThroughAppLovin()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        Start();
        // On iPhone the boost starts through an AppLovin rewarded ad whose events are printed, and
        // a rewarded ad is ready again afterwards.
        var screen = Run("click Canvas/BoostPanel/Speed/Button");

        Assert.Matches("Canvas/BoostPanel/Speed/Button/Text: (29:5|30:00)", screen);
        var printed = Printed();
        Assert.Contains("onAppLovinEventReceived : REWARDAPPROVEDINFO", printed);
        Assert.Contains("onAppLovinEventReceived : HIDDENREWARDED", printed);
        Assert.True(Get<AdsManager>("Managers/AdsManager").IsRewardedAdsReady);
    }

    [Fact]
    public void AppLovinSampleShowsAnInterstitial()
    {
        Start("AppLovinSample");
        var printed = Printed();
        Assert.Contains("onAppLovinEventReceived : LOADEDREWARDED", printed);
        Assert.Contains("onAppLovinEventReceived : DISPLAYEDINTER", printed);
    }

    [Fact]
    public void InspectorButtonsRunTheirMethods()
    {
        Start();
        // The button command runs an inspector button by its label. Shoot fires one ball,
        // GenerateRandom makes a 2-brick level, and Adjust puts a moved wall back at -0.5.
        Assert.Contains("1 balls in flight", Run("button Managers/BallManager Shoot"));
        Assert.Contains("2 of 2 bricks left", Run("button Managers/BlockManager GenerateRandom", "wait 0.1"));

        Run("click Canvas/Tabs/tab2_ball", "button Canvas/BallPanel Delete All Children");
        Assert.DoesNotContain("BallNode", Program.ScreenText());

        GameObject.Find("Field/LeftWall").transform.position = Vector3.zero;
        Run("button Managers/WallManager Adjust");
        Assert.Equal(-0.5f, GameObject.Find("Field/LeftWall").transform.position.x, 3);

        Assert.Contains("no inspector button", Run("button Canvas/Tabs Nothing"));
        Assert.DoesNotContain("no inspector button", Run("button Canvas/Tabs Get Child Tabs", "button Canvas/Tabs/tab1_boost Set Childs", "button Managers/Wallet GetBonus"));
    }
}
