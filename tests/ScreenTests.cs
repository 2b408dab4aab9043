/*
 * Checks the game-over, help and shop screens through their labels, images and saved prefs, plus
 * what the game prints to the console. The constructor swaps standard output for a StringWriter so
 * sound and ad markers can be searched. Dispose restores the saved writer and turns off the
 * store's paying flag so neither carries into later tests.
 */
using System;
using System.IO;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    readonly StringWriter console = new StringWriter();
    readonly TextWriter standardOut = Console.Out;

    public ScreenTests() => Console.SetOut(console);

    public override void Dispose()
    {
        Console.SetOut(standardOut);
        OpenIAB.SetStorePaysForTests(false);
        base.Dispose();
    }

    /// <summary>
    /// Maps a counter key to the profile field it tracks; any key other than "2Wins" or "4Wins",
    /// such as "TotalPlaying", reads the total games count.
    /// </summary>
    static int Count(string key) =>
        key == "2Wins" ? ProfileManager._Wins1vs1 : key == "4Wins" ? ProfileManager._Wins4 : ProfileManager._totalGameplaying;

    [Theory]
    [InlineData(GameInfo.GameMode.PvPMode, true, 400, "2Wins")]
    [InlineData(GameInfo.GameMode.Player4Mode, true, 200, "4Wins")]
    [InlineData(GameInfo.GameMode.classicOfflineMode, true, 0, "TotalPlaying")]
    [InlineData(GameInfo.GameMode.PvPMode, false, 0, "2Wins")]
    public void GameOverPaysAndCountsALocalWin(GameInfo.GameMode mode, bool localWin, int coins, string counter)
    {
        GameInfo.gGameMode = mode;
        // Any name other than the local player's counts as a loss, so that case expects no coins
        // and an unchanged counter.
        GameOverManager.WinnerName = localWin ? GameInfo.GetPlayerName() : "Tobin";
        int before = Count(counter);
        Load("GameOver");
        Assert.Equal("Win: " + GameOverManager.WinnerName, GameObject.Find("Winner").GetComponent<UILabel>().text);
        Assert.Equal(coins.ToString(), GameObject.Find("Coins").GetComponent<UILabel>().text);
        Assert.Equal(localWin ? before + 1 : before, Count(counter));
        // On a win the saved pref equals the in-memory count; otherwise the key reads as zero.
        Assert.Equal(localWin ? Count(counter) : 0, PlayerPrefs.GetInt(counter));
        Assert.Contains("(sound: Ping)", console.ToString());
        Assert.Contains("(ad: interstitial shown)", console.ToString());
        Tap("GameOverManager", "OnClickHomeButton");
        Assert.Equal("SelectMode", Application.loadedLevelName);
    }

    [Fact]
    public void HelpShowsOnlyTheChosenModesTexts()
    {
        Load("Help");
        Tap("HelpManager", "OnClickQuickMode");
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(new[] { "ClassicText1", "QuickText2", "MasterText1" }, n => GameObject.Find(n).GetComponent<Text>().enabled));
        // The unchosen mode is dimmed to 0.2 alpha while the chosen one reads 255.
        Assert.Equal(0.2f, GameObject.Find("Classic").GetComponent<Image>().color.a);
        Assert.Equal(255f, GameObject.Find("Quick").GetComponent<Image>().color.a);
        Tap("HelpManager", "OnClickMasterMode");
        Assert.True(GameObject.Find("MasterText2").GetComponent<Text>().enabled);
        Assert.False(GameObject.Find("QuickText1").GetComponent<Text>().enabled);
        Assert.Contains("(sound: Button)", console.ToString());
    }

    [Fact]
    public void APurchaseIsRefusedUnpaidAndCreditedOncePaid()
    {
        Load("Shop");
        // The store does not pay by default, so this purchase credits nothing.
        OpenIABTest.instance.mPurchaseProduct(OpenIABTest.PRODUCT_1_ID);
        Assert.Equal(0, GameInfo.CoinAmount);
        Assert.Contains("Purchase Failed", Host.Screen());

        OpenIAB.SetStorePaysForTests(true);
        OpenIABTest.instance.mPurchaseProduct(OpenIABTest.PRODUCT_1_ID);
        OpenIABTest.instance.mPurchaseProduct(OpenIABTest.PRODUCT_8_ID);
        // Both paid purchases together bring the balance to 4500 coins and save 1000 diamonds.
        Assert.Equal(4500, GameInfo.CoinAmount);
        Assert.Equal(1000, PlayerPrefs.GetInt("Diamonds"));
    }
}
