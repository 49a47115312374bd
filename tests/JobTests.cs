/*
 * Plays the game by calling the controller's public button methods, as the host's typed lines
 * would, and runs frames by hand with chosen lengths so that timed effects land on exact seconds.
 * Each check reads back what the scene holds afterwards: the open screens, the texts, the
 * controller's fields, and the lines printed for music, sounds, adverts and addresses. Random
 * events stay off unless a test raises one chance to 1 before the travel that rolls it, so that
 * event fires on that travel. Tests that skip StartGame act on the name input screen where every
 * game begins.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job that the game offers, in the order of the jobs' list.
public class JobTests : GameTest {

    [Fact]
    public void StartOpensOnlyTheNameEntryAndPlaysMusic()
    {
        Assert.Equal(new[] { "NameInputScreen" }, OpenScreens());
        // Building the scene wakes the controller, which starts one track, so Single fails if
        // anything else was printed at the start.
        Assert.Matches(@"^\[music\] (menace|closer2|sweetSensation|trumpton|yazoo)$", TakeOutput().Single());
    }

    [Fact]
    public void NameEntryOpensTheMainScreenWithTheStartingState()
    {
        StartGame("Scarface");

        Assert.Equal(new[] { "MainScreen" }, OpenScreens());
        // A mixed-case name is shown upper-cased.
        Assert.Equal("SCARFACE", Text("NameText"));
        Assert.Equal("CASH: 2000", Text("CashText"));
        Assert.Equal("DEBT: 5000", Text("DebtText"));
        Assert.Equal("DAYS LEFT: 30", Text("DaysLeftText"));
        Assert.Equal("CITY: LONDON", Text("CityText"));
        // Each of the twelve price texts must be a capitalised drug name, a colon and a whole
        // price in pounds.
        Assert.Equal(12, TagsEndingWith("PriceText").Count(tag => Regex.IsMatch(Text(tag), "^[A-Z]+: £[0-9]+$")));
        Assert.Equal("POCKETS SPACE: 100", Text("PocketsTitleText"));
        Assert.All(TagsEndingWith("PocketAmount"), tag => Assert.Equal("0", Text(tag)));
    }

    [Fact]
    public void HoldingBuyTradesOneUnitEveryQuarterSecond()
    {
        StartGame("buyer");
        int price = Number("WeedPriceText");
        // Cash for exactly two units: frames of 0.25, 0.125 and 0.125 seconds add to half a
        // second, two quarter-second steps, so two buys leave CASH: 0 and 100 - 2 = 98 spaces.
        game.currentMoney = 2 * price;

        game.ToggleWeedBuy();
        Frame(0.25f);
        Frame(0.125f);
        Frame(0.125f);
        // Releasing the hold and running another quarter second must still leave two units.
        game.ToggleWeedBuy();
        Frame(0.25f);

        Assert.Equal("2", Text("WeedPocketAmount"));
        Assert.Equal("CASH: 0", Text("CashText"));
        Assert.Equal("POCKETS SPACE: 98", Text("PocketsTitleText"));
    }

    [Fact]
    public void HoldingSellTradesOneUnit()
    {
        StartGame("CHEECH");
        int price = Number("WeedPriceText");

        game.ToggleWeedSell();
        Frame(0.25f);
        game.ToggleWeedSell();
        Frame(0.25f);

        // One quarter-second frame sells one unit, so by these checks this name starts with 100
        // weed, while the main-screen test's name starts with empty pockets.
        Assert.Equal("99", Text("WeedPocketAmount"));
        Assert.Equal("CASH: " + (2000 + price), Text("CashText"));
        Assert.Equal("[sound] sfxPos", LastSound());
    }

    [Fact]
    public void TravelPassesADayWithInterestAndNewPrices()
    {
        StartGame("traveller");
        // Planted texts prove that travel rewrote the news and the weed price.
        scene["NewsText"].GetComponent<Text>().text = "old news";
        scene["WeedPriceText"].GetComponent<Text>().text = "old price";

        game.OpenCitySelectScreen();
        Assert.Contains("CitySelectPanel", OpenScreens());
        // The argument is the whole city text as it is shown, label included.
        game.JetToNewCity("CITY: GLASGOW");
        game.CloseCitySelectScreen();

        Assert.Equal(new[] { "MainScreen" }, OpenScreens());
        Assert.Equal("CITY: GLASGOW", Text("CityText"));
        Assert.Equal("DAYS LEFT: 29", Text("DaysLeftText"));
        // One day's travel raises the debt from 5000 to 5500, a tenth more.
        Assert.Equal("DEBT: 5500", Text("DebtText"));
        Assert.NotEqual("old news", Text("NewsText"));
        Assert.StartsWith("WEED: £", Text("WeedPriceText"));
    }

    // a price above its range is doubled or tripled, one below it halved or thirded
    [Theory]
    [InlineData("chanceOfDrugBust", StringsAndStuff.recentDrugBust, 1)]
    [InlineData("chanceOfAddictCraze", StringsAndStuff.recentAddictCraze, 1)]
    [InlineData("chanceOfExpressMarket", StringsAndStuff.recentExpressMarket, -1)]
    [InlineData(null, null, 0)]
    public void CityNewsTellsOfTheOnePriceThatChanged(string chance, string headline, int change)
    {
        // The null row is the control case: every chance stays zero, so the news is fake and every
        // price stays in range.
        if (chance != null)
        {
            Set(chance, 1f);
        }

        StartGame("reader");
        game.JetToNewCity("CITY: GLASGOW");

        // Each tag leads to its drug's Min and Max fields in DrugPrices by reflection, e.g.
        // WeedPriceText gives weedMin and weedMax; a price is then -1 below its range, 1 above it
        // and 0 inside.
        int[] changes = TagsEndingWith("PriceText").Select(tag =>
        {
            string drug = tag.Replace("PriceText", string.Empty).ToLower();
            int min = (int)typeof(DrugPrices).GetField(drug + "Min").GetValue(null);
            int max = (int)typeof(DrugPrices).GetField(drug + "Max").GetValue(null);
            return Number(tag) < min ? -1 : Number(tag) > max ? 1 : 0;
        }).ToArray();

        if (headline == null)
        {
            Assert.Contains(Text("NewsText"), new[] { StringsAndStuff.fakeNews1, StringsAndStuff.fakeNews2, StringsAndStuff.fakeNews3, StringsAndStuff.fakeNews4 });
            Assert.All(changes, side => Assert.Equal(0, side));
        }
        else
        {
            Assert.Equal(headline, Text("NewsText"));
            // Exactly one of the twelve prices leaves its range, on the side the event names.
            Assert.Equal(11, changes.Count(side => side == 0));
            Assert.Equal(1, changes.Count(side => side == change));
        }
    }

    [Fact]
    public void OfficerHardassIsFoughtOffForTheRewardAndTheBonus()
    {
        Set("chanceOfOfficerHardass", 1f);
        StartGame("fighter");
        game.guns = 3;

        game.JetToNewCity("CITY: GLASGOW");
        Assert.Contains("OfficerHardassScreen", OpenScreens());
        Assert.Equal("Guns: 3", Text("GunsCarriedText"));
        TakeOutput();

        // Fights repeat at most nine times until the wounded screen opens; the assertion after the
        // loop fails if it never did.
        for (int fight = 0; fight < 9 && !scene["HardassWoundedScreen"].activeInHierarchy; fight++)
        {
            game.FightWithPigs();
        }

        Assert.True(scene["HardassWoundedScreen"].activeInHierarchy);
        // The wounded screen opens over the officer screen without closing it.
        Assert.Contains("OfficerHardassScreen", OpenScreens());
        Assert.Equal("Total cops: 1", Text("CopCountText"));
        Assert.DoesNotContain("[sound] SIREN", TakeOutput());
        // The reward is already in cash, 1000 to 7999 above the starting 2000, and health is still
        // the starting 100.
        Assert.InRange(game.currentMoney, 2000 + 1000, 2000 + 7999);
        Assert.Equal("Current health: 100", Text("CurrentDamageText"));

        int reward = game.currentMoney - 2000;
        game.HardassContinueButton();

        Assert.Equal(new[] { "MainScreen" }, OpenScreens());
        // Continuing adds 5000 on top of the reward, e.g. a reward of 3000 shows CASH: 10000.
        Assert.Equal("CASH: " + (2000 + reward + 5000), Text("CashText"));
    }

    [Fact]
    public void MuggingTakesTheCarriedDrug()
    {
        Set("chanceOfMugging", 1f);
        StartGame("TONY MONTANA");

        game.JetToNewCity("CITY: GLASGOW");
        Assert.Contains("MuggingScreen", OpenScreens());
        // This name starts with cocaine, five of them as the stash test shows, and the mugging
        // names it and empties that pocket.
        Assert.Equal(StringsAndStuff.cocaine, Text("DrugLostText"));

        game.BasicContinueDayButton();
        Assert.Equal(new[] { "MainScreen" }, OpenScreens());
        Assert.Equal("0", Text("CocainePocketAmount"));
    }

    [Fact]
    public void FoundStashFillsThePockets()
    {
        Set("chanceOfFindingStash", 1f);

        // Pockets with exactly 5 spaces hold any find, so the games go on until a find of 5 fills
        // them.
        for (int round = 1; Text("PocketsTitleText") != "POCKETS SPACE: 0"; round++)
        {
            // Caps the retries at 100 games, so a find that never fills the pockets fails instead
            // of looping forever.
            Assert.True(round <= 100);
            game.RestartGame();
            StartGame("finder");
            Set("pocketSpace", 5);

            game.JetToNewCity("CITY: GLASGOW");
            Assert.Contains("FoundStashScreen", OpenScreens());

            // Upper-casing each pocket tag and matching the found drug plus POCKETAMOUNT picks
            // exactly one tag, e.g. HASH gives HashPocketAmount.
            string amountTag = TagsEndingWith("PocketAmount").Single(tag => tag.ToUpper() == Text("FoundDrugText") + "POCKETAMOUNT");
            Assert.InRange(Number(amountTag), 1, 5);
            // The find is the only drug held, and the space left is 5 less the find, e.g. a find
            // of 3 shows POCKETS SPACE: 2.
            Assert.Equal(Number(amountTag), TagsEndingWith("PocketAmount").Sum(Number));
            Assert.Equal("POCKETS SPACE: " + (5 - Number(amountTag)), Text("PocketsTitleText"));
        }

        game.BasicContinueDayButton();
        Assert.Equal(new[] { "MainScreen" }, OpenScreens());
    }

    [Fact]
    public void GunOfferSellsAGun()
    {
        Set("chanceOfGunOffer", 1f);
        StartGame("shooter");
        Assert.Equal(new[] { "MainScreen" }, OpenScreens());

        game.JetToNewCity("CITY: GLASGOW");
        Assert.Contains("GunOfferScreen", OpenScreens());
        // Accepting buys one gun, taking cash from 2000 to 1000.
        game.GunYesButton();

        Assert.Equal(new[] { "MainScreen" }, OpenScreens());
        Assert.Equal(1, game.guns);
        Assert.Equal("CASH: 1000", Text("CashText"));

        // With no days left, the next frame opens the game over panel while the main screen stays
        // open.
        Set("daysLeft", 0);
        Frame(0.01f);
        Assert.Equal(new[] { "MainScreen", "GameOverPanel" }, OpenScreens());
    }

    [Fact]
    public void BankTakesDepositsAndPaysWithdrawals()
    {
        StartGame("saver");

        game.ToggleBankPanel();
        Assert.Contains("BankPanel", OpenScreens());
        Assert.Equal("0", Text("BankBalanceText"));
        Type("InputFieldDeposit", "500");
        game.DepositToBank();
        // A deposit closes the panel, so it is opened again to read the balance of 500.
        Assert.DoesNotContain("BankPanel", OpenScreens());
        Assert.Equal("CASH: 1500", Text("CashText"));

        game.ToggleBankPanel();
        Assert.Equal("500", Text("BankBalanceText"));
        Type("InputFieldWithdraw", "200");
        game.WithdrawFromBank();
        // Withdrawing 200 brings cash from 1500 to 1700.
        Assert.Equal("CASH: 1700", Text("CashText"));
    }

    [Fact]
    public void LoanSharkLendsAndTakesRepayments()
    {
        StartGame("borrower");

        game.ToggleLoanSharkPanel();
        Assert.Contains("LoanSharkPanel", OpenScreens());
        // The limit starts at the whole-game maximum of 10000; borrowing 1000 raises cash to 3000
        // and debt to 6000 and leaves 9000 to borrow.
        Assert.Equal("10000", Text("MaxBorrowText"));
        Type("InputFieldBorrow", "1000");
        game.BorrowLoan();
        Assert.DoesNotContain("LoanSharkPanel", OpenScreens());
        Assert.Equal("CASH: 3000", Text("CashText"));
        Assert.Equal("DEBT: 6000", Text("DebtText"));

        game.ToggleLoanSharkPanel();
        Assert.Equal("9000", Text("MaxBorrowText"));
        Type("InputFieldRepay", "500");
        // A repayment of 500 comes off both cash and debt, 2500 and 5500.
        game.RepayLoan();
        Assert.Equal("CASH: 2500", Text("CashText"));
        Assert.Equal("DEBT: 5500", Text("DebtText"));
    }

    [Fact]
    public void DoctorHealsForTwentyAPoint()
    {
        StartGame("patient");
        Set("health", 70);

        game.ToggleDoctorPanel();
        Assert.Contains("DoctorPanel", OpenScreens());
        // At health 70 the fee is 30 missing points at 20 each, 600; after treatment the fee is 0.
        Assert.Equal("600", Text("DoctorFeeText"));
        game.UseDoctor();

        Assert.DoesNotContain("DoctorPanel", OpenScreens());
        Assert.Equal("CASH: 1400", Text("CashText"));
        game.ToggleDoctorPanel();
        Assert.Equal("0", Text("DoctorFeeText"));
    }

    [Fact]
    public void StashKeepsDrugsAtHome()
    {
        StartGame("TONY MONTANA");

        game.ToggleStashPanel();
        Assert.Contains("StashPanel", OpenScreens());
        Assert.Equal("COCAINE(0)", Text("CocaineStashText"));
        game.AddCocaineToStash();
        Assert.Equal("COCAINE(1)", Text("CocaineStashText"));
        // This name starts with five cocaine, so storing one leaves four in the pocket.
        Assert.Equal("4", Text("CocainePocketAmount"));

        game.TakeCocaineFromStash();
        Assert.Equal("COCAINE(0)", Text("CocaineStashText"));
        Assert.Equal("5", Text("CocainePocketAmount"));
    }

    [Fact]
    public void LastDayWithDebtEndsTheGameAndRestartStartsAgain()
    {
        StartGame("debtor");
        // One day left means a single travel uses it up with the debt unpaid, and the frame after
        // it ends the game.
        Set("daysLeft", 1);

        game.JetToNewCity("CITY: GLASGOW");
        Frame(0.01f);

        Assert.Contains("GameOverPanel", OpenScreens());
        Assert.Equal("You failed to pay your debt in time", Text("ReasonText"));
        // The score expected here is 2000 cash less twice the 5500 debt, -9000.
        Assert.Equal("SCORE: " + (2000 - 2 * 5500), Text("FinalScoreText"));

        // The game over runs on its first frame alone, so the frames after it leave the music be.
        AudioSource music = game.GetComponent<AudioSource>();
        AudioClip clip = music.clip;
        for (int frame = 0; frame < 10; frame++)
        {
            Frame(0.01f);
            Assert.Same(clip, music.clip);
        }

        // Restart and one frame bring back the name input screen, and the next game starts from
        // the starting values again.
        game.RestartGame();
        Frame(0.01f);
        Assert.Equal(new[] { "NameInputScreen" }, OpenScreens());
        StartGame("again");
        Assert.Equal("CITY: LONDON", Text("CityText"));
        Assert.Equal("DAYS LEFT: 30", Text("DaysLeftText"));
        Assert.Equal("DEBT: 5000", Text("DebtText"));
    }

    [Fact]
    public void AnotherTrackStartsWhenOneEnds()
    {
        for (int second = 0; second < 300; second++)
        {
            // Three hundred one-second frames must start more than fifty tracks.
            Frame(1f);
        }

        string[] tracks = TakeOutput().Where(line => line.StartsWith("[music]")).ToArray();
        Assert.True(tracks.Length > 50);
        // Skip(1) zipped with the whole list pairs each track line with the one before it, so no
        // track may follow itself.
        Assert.All(tracks.Skip(1).Zip(tracks), pair => Assert.NotEqual(pair.First, pair.Second));
    }

    [Fact]
    public void InstructionsOpenAndClose()
    {
        // Works from the name input screen, with no game started.
        game.OpenInstructionsPanel();
        Assert.Contains("InstructionsPanel", OpenScreens());
        game.CloseInstructionsPanel();
        Assert.DoesNotContain("InstructionsPanel", OpenScreens());
    }

    [Fact]
    public void AdvertShowsEachTimeTheGapPasses()
    {
        StartGame("viewer");
        // 89 + 1 seconds reach the 90-second gap, then a further 90 pass, and one advert is
        // expected for each gap; a shown advert stays unloaded until requested again, so a second
        // show needs a new request.
        Frame(Constants.advertTimeGap - 1);
        Frame(1);
        Frame(Constants.advertTimeGap);

        Assert.Equal(2, TakeOutput().Count(line => line == "[advert] full-screen advert"));
    }

    [Fact]
    public void PremiumVersionOpensTheStorePage()
    {
        game.OpenPremiumVersionURL();

        // OpenURL only prints the address, so the test looks for that printed line.
        Assert.Contains("[open] https://play.google.com/store/apps/details?id=com.example.premium", TakeOutput());
    }
}
