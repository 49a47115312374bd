using System.Linq;
using UnityEngine.UI;
using Xunit;

// The rules, branches and refusals that the jobs rest on.
public class RuleTests : GameTest {

    /// <summary>
    /// Codes match only in upper case, so the lower-case cash code keeps the starting 2000.
    /// </summary>
    [Theory]
    [InlineData("CASHMONEY", "CashText", "CASH: 6000")]
    [InlineData("CHEECH", "WeedPocketAmount", "100")]
    [InlineData("CHONG", "WeedPocketAmount", "100")]
    [InlineData("TONY MONTANA", "CocainePocketAmount", "5")]
    [InlineData("cashmoney", "CashText", "CASH: 2000")]
    public void NameCodesAddToTheStartingState(string name, string tag, string shown)
    {
        StartGame(name);

        Assert.Equal(shown, Text(tag));
    }

    [Fact]
    public void NameCodesForGunsAndTheBank()
    {
        StartGame("2PAC");
        Assert.Equal(2, game.guns);

        // The game is restarted so the second code starts from a fresh state.
        game.RestartGame();
        StartGame("TRUMP");
        game.ToggleBankPanel();
        Assert.Equal("500000", Text("BankBalanceText"));
    }

    [Theory]
    [InlineData("price above the cash")]
    [InlineData("pockets full")]
    [InlineData("no price")]
    public void BuyIsRefused(string reason)
    {
        StartGame("buyer");

        switch (reason)
        {
            case "price above the cash":
                // The cash is one pound short of a single unit.
                game.currentMoney = Number("WeedPriceText") - 1;
                break;
            case "pockets full":
                Set("pocketSpace", 0);
                break;
            default:
                // A zero price refuses the buy even with cash and room.
                Set("weedPrice", 0);
                break;
        }

        int cash = game.currentMoney;
        game.ToggleWeedBuy();
        Frame(0.25f);

        // Each refusal plays sfxNeg and leaves both cash and pockets unchanged.
        Assert.Equal("[sound] sfxNeg", LastSound());
        Assert.Equal(cash, game.currentMoney);
        Assert.Equal("0", Text("WeedPocketAmount"));
    }

    [Theory]
    [InlineData("none carried")]
    [InlineData("no price")]
    public void SellIsRefused(string reason)
    {
        // The weed name code gives 100 weed, so only the zero price can cause the refusal.
        StartGame(reason == "none carried" ? "seller" : "CHEECH");

        if (reason == "no price")
        {
            Set("weedPrice", 0);
        }

        game.ToggleWeedSell();
        Frame(0.25f);

        Assert.Equal("[sound] sfxNeg", LastSound());
        Assert.Equal(2000, game.currentMoney);
    }

    [Fact]
    public void CityButtonsWorkInLondonAlone()
    {
        StartGame("traveller");

        game.JetToNewCity("CITY: LIVERPOOL");
        // Outside London every button in Scene.buttonTags is disabled, and back in London all of
        // them are enabled.
        Assert.All(Scene.buttonTags, tag => Assert.False(scene[tag].GetComponent<Button>().interactable));

        game.JetToNewCity("CITY: LONDON");
        Assert.All(Scene.buttonTags, tag => Assert.True(scene[tag].GetComponent<Button>().interactable));
    }

    [Fact]
    public void JettingToTheCurrentCityDoesNothing()
    {
        StartGame("traveller");

        // Jetting to the current city passes no day and adds no interest.
        game.JetToNewCity("CITY: LONDON");

        Assert.Equal("DAYS LEFT: 30", Text("DaysLeftText"));
        Assert.Equal("DEBT: 5000", Text("DebtText"));
    }

    [Fact]
    public void RunningAwayEscapesOrCostsOneOrTwoHealthACop()
    {
        Set("chanceOfOfficerHardass", 1f);
        StartGame("runner");
        game.JetToNewCity("CITY: GLASGOW");
        // The cops are set after the encounter opens, so the jet cannot overwrite them.
        Set("copCount", 5);

        Set("chanceOfRunEscape", 0f);
        game.RunFromPigs();
        Assert.Equal("You've been hit! What's your next move?", Text("EventAlertText"));
        // A hit costs 1 or 2 health a cop: 5 cops take 5 to 10, which leaves 90 to 95. One cop is
        // then removed.
        Assert.InRange(Number("CurrentDamageText"), 90, 95);
        Assert.Equal("Total cops: 4", Text("CopCountText"));

        Set("chanceOfRunEscape", 1f);
        game.RunFromPigs();
        Assert.Equal(new[] { "MainScreen" }, OpenScreens());
    }

    [Fact]
    public void FightingWithoutGunsIsDeath()
    {
        Set("chanceOfOfficerHardass", 1f);
        StartGame("unarmed");
        game.JetToNewCity("CITY: GLASGOW");

        game.FightWithPigs();
        // The game over shows on the next frame.
        Frame(0.01f);

        Assert.Contains("GameOverPanel", OpenScreens());
        Assert.Equal("You died", Text("ReasonText"));
    }

    [Fact]
    public void MuggingWithNoDrugsTakesNothing()
    {
        Set("chanceOfMugging", 1f);
        StartGame("clean");

        game.JetToNewCity("CITY: GLASGOW");

        Assert.Equal("You had no drugs. Lucky!", Text("DrugLostText"));
        Assert.Equal("POCKETS SPACE: 100", Text("PocketsTitleText"));
    }

    [Fact]
    public void FoundStashNeedsPocketRoom()
    {
        Set("chanceOfFindingStash", 1f);
        StartGame("finder");
        Set("pocketSpace", 0);

        game.JetToNewCity("CITY: GLASGOW");

        // With no pocket space nothing is found, and the pockets stay empty.
        Assert.Equal("You didn't have pocket space. Unlucky!", Text("FoundDrugText"));
        Assert.Equal("POCKETS SPACE: 0", Text("PocketsTitleText"));
        Assert.All(TagsEndingWith("PocketAmount"), tag => Assert.Equal("0", Text(tag)));
    }

    [Fact]
    public void GunOfferStaysOpenWithoutTheCashUntilDeclined()
    {
        Set("chanceOfGunOffer", 1f);
        StartGame("shooter");
        game.JetToNewCity("CITY: GLASGOW");
        // The cash is one short of the 1000 gun price.
        game.currentMoney = 999;

        game.GunYesButton();
        Assert.Contains("GunOfferScreen", OpenScreens());
        Assert.Equal(0, game.guns);

        game.GunNoButton();
        Assert.DoesNotContain("GunOfferScreen", OpenScreens());
    }

    [Fact]
    public void BankRefusesMoreThanTheCashOrTheBalance()
    {
        StartGame("saver");
        game.ToggleBankPanel();

        // 2001 is one over the cash. The refusal keeps the panel open, but depositing all 2000 is
        // allowed.
        Type("InputFieldDeposit", "2001");
        game.DepositToBank();
        Assert.Equal("[sound] sfxNeg", LastSound());
        Assert.Contains("BankPanel", OpenScreens());

        Type("InputFieldDeposit", "2000");
        game.DepositToBank();
        Assert.Equal("CASH: 0", Text("CashText"));

        game.ToggleBankPanel();
        Type("InputFieldWithdraw", "2001");
        // The balance is 2000, so 2001 is refused and the cash stays 0.
        game.WithdrawFromBank();
        Assert.Equal("[sound] sfxNeg", LastSound());
        Assert.Equal(0, game.currentMoney);
    }

    [Fact]
    public void LoanSharkRefusesANegativeLoanOrPastTheLimitTheCashOrTheDebt()
    {
        StartGame("CASHMONEY");
        game.ToggleLoanSharkPanel();

        // 10001 is over the 10000 limit, and a negative loan is refused as well.
        Type("InputFieldBorrow", "10001");
        game.BorrowLoan();
        Assert.Equal("[sound] sfxNeg", LastSound());

        Type("InputFieldBorrow", "-1000");
        game.BorrowLoan();
        Assert.Equal("[sound] sfxNeg", LastSound());

        // 5001 is over the 5000 debt even though the cash is 6000. After that, 4001 is over the
        // 4000 cash.
        Type("InputFieldRepay", "5001");
        game.RepayLoan();
        Assert.Equal("[sound] sfxNeg", LastSound());

        game.currentMoney = 4000;
        Type("InputFieldRepay", "4001");
        game.RepayLoan();
        Assert.Equal("[sound] sfxNeg", LastSound());
        Assert.Equal("DEBT: 5000", Text("DebtText"));
    }

    [Fact]
    public void DoctorRefusesAtFullHealthOrWithoutTheFee()
    {
        StartGame("patient");

        game.ToggleDoctorPanel();
        game.UseDoctor();
        Assert.Equal("[sound] sfxNeg", LastSound());

        Set("health", 70);
        game.currentMoney = 599;
        // Toggled twice so the panel is open again after health is set to 70.
        game.ToggleDoctorPanel();
        game.ToggleDoctorPanel();
        game.UseDoctor();
        Assert.Equal("[sound] sfxNeg", LastSound());
        Assert.Equal(599, game.currentMoney);
    }

    [Fact]
    public void StashRefusesWhenThereIsNoneToMove()
    {
        StartGame("stasher");
        game.ToggleStashPanel();

        // There is no crack in the pockets or the stash, so both moves are refused.
        game.AddCrackToStash();
        Assert.Equal("[sound] sfxNeg", LastSound());
        game.TakeCrackFromStash();
        Assert.Equal("[sound] sfxNeg", LastSound());
        Assert.Equal("CRACK(0)", Text("CrackStashText"));
    }

    [Fact]
    public void LastDayWithoutDebtIsAWinScoredWithTheBank()
    {
        StartGame("TRUMP");
        Set("currentDebt", 0);
        Set("daysLeft", 0);

        Frame(0.01f);

        Assert.StartsWith("Well done!", Text("ReasonText"));
        // With no debt the score adds the bank: 2000 cash + 500000 = 502000.
        Assert.Equal("SCORE: 502000", Text("FinalScoreText"));
    }

    [Fact]
    public void ToggleMusicStopsAndStartsATrackThatDoesNotPlayTwice()
    {
        // Music plays from the start, so this first toggle stops it.
        game.ToggleMusic();
        Frame(10f);
        Assert.Equal("[music] stopped", TakeOutput().Last(line => line.StartsWith("[music]")));

        for (int round = 0; round < 40; round++)
        {
            game.ToggleMusic();
            Frame(6f);
            game.ToggleMusic();

            string[] music = TakeOutput().Where(line => line.StartsWith("[music]")).ToArray();
            // Each round writes exactly three music lines, and the first two never name the same
            // track.
            Assert.Equal(3, music.Length);
            Assert.NotEqual(music[0], music[1]);
        }
    }
}
