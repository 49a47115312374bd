/*
 * Runs a single-scene trading game from one persistent MonoBehaviour that holds all player state,
 * finds its UI by tag in Awake, and drives every screen from button callbacks plus a per-frame
 * Update. A session starts on the name screen, and each jet to another city advances one day:
 * prices are re-rolled, a news line or price event is chosen, debt grows by interest, and a
 * police, mugging or found-stash event and a gun offer may open. Buy and sell buttons flip flags
 * that Update turns into one trade per click delay, while only London enables the loan, bank,
 * doctor and stash panels. Update also keeps music playing, shows timed adverts and ends the game
 * when health reaches zero or the days run out, and RestartGame resets the state for another
 * round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All game state and every UI handler live in this one component; buttons call its public methods
/// directly, and other scripts reach it through the static instance.
/// </summary>
public class GameController : MonoBehaviour {
    
    /// <summary>
    /// Set in Awake to the first controller created; any later copy destroys itself there, so this
    /// keeps pointing at the surviving one.
    /// </summary>
    public static GameController instance;

    /// <summary>
    /// Applied once per day in AdvanceToNextDay with integer arithmetic, so the added interest is
    /// the debt times 10 divided by 100, rounded down: a debt of 5500 grows by 550 to 6050, while
    /// any debt below 10 grows by nothing.
    /// </summary>
    private const int INTEREST_PERCENT_RATE = 10; // monetary interest added onto the deficit each turn
    
    /// <summary>
    /// Starts null and is set by UpdatePlayerNameString, or to empty by RestartGame;
    /// RefreshTopBarTextsAndButtonPermissions calls ToUpper on it, so a name must be entered before
    /// the main screen is refreshed.
    /// </summary>
    private string playerName;
    [HideInInspector]
    public int currentMoney = Constants.startMoney; // player's money
    private int currentDebt = Constants.startDebt; // player's debt
    private int daysLeft = Constants.startDaysLeft; // days until game over (player either failed or passed)
    /// <summary>
    /// Free carrying slots: each bought or found unit takes one, each sold unit gives one back, and
    /// a mugging gives back every unit of the drug that was lost.
    /// </summary>
    private int pocketSpace = Constants.startPocketSpace; // avail spot in user's pockets to carry drugs
    /// <summary>
    /// Lowered only by the police event and restored only by the doctor; Update ends the game once
    /// it is 0 or less, and the doctor charges per point below Constants.startHealth.
    /// </summary>
    private int health = Constants.startHealth; // player health. any time they are attacked this gets displaced!
    private List<string> drugs = new List<string>(); // names of every drug
    
    /// <summary>
    /// Units carried per drug: buying and finding stashes add, while selling, stashing and muggings
    /// subtract, and RandomlyMakeOneDrugZero treats any nonzero count as something that can be
    /// taken.
    /// </summary>
    private int totalCocaine;
    private int totalCrack;
    private int totalHash;
    private int totalHeroin;
    private int totalLSD;
    private int totalLudes;
    private int totalMDMA;
    private int totalPCP;
    private int totalPeyote;
    private int totalShrooms;
    private int totalSpeed;
    private int totalWeed; // amount of each drug that the player is carrying at the moment (their kush)
    
    // drug stash sums
    private int stashedCocaine;
    /// <summary>
    /// Each stash count changes only one unit at a time through the Add...ToStash and
    /// Take...FromStash handlers and is zeroed by RestartGame; no random event touches it.
    /// </summary>
    private int stashedCrack;
    private int stashedHash;
    private int stashedHeroin;
    private int stashedLSD;
    private int stashedLudes;
    private int stashedMDMA;
    private int stashedPCP;
    private int stashedPeyote;
    private int stashedShrooms;
    private int stashedSpeed;
    private int stashedWeed; // amount of each drug that the player has stashed at their home in "London"
    
    /// <summary>
    /// Guns carried: GunYesButton adds one per purchase, a name code adds two, and FightWithPigs
    /// turns the count into a round-winning chance of 0.5 per gun minus 0.2.
    /// </summary>
    [HideInInspector]
    public int guns;

    /// <summary>
    /// Changed only through the bank panel and a name code; it counts fully in the final score and,
    /// unlike the debt, never gains interest.
    /// </summary>
    private int bankedMoney; // players money stored in the bank
    
    /// <summary>
    /// Their interactable state is set from the current city on every top-bar refresh, which is how
    /// the loan shark, bank, doctor and stash panels are limited to London.
    /// </summary>
    private Button loanSharkButton;
    private Button bankButton;
    private Button doctorButton;
    private Button stashButton;
    
    // game canvases
    private GameObject nameInputScreen;
    /// <summary>
    /// These screens are found by tag in InitializeObjects while still active, then only switched
    /// with SetActive; CloseAllScreens hides every one of them.
    /// </summary>
    private GameObject mainScreen;
    private GameObject citySelectPanel; // the panel which opens up when the jet-trip button is pressed
    private GameObject officerHardassScreen; // the initial random event screen, which pops up a question...
    private GameObject hardassWoundedScreen; // ...shown when the player successfully fends off the attack
    private GameObject gunOfferScreen; // ...after a cash transaction for a gun is offered, with a chance of the game initiating the panel on each new city travel.
    private GameObject muggingScreen;
    private GameObject foundStashScreen;
    private GameObject gameOverScreen;
    private GameObject instructionsPanel;

    // citymart canvases
    private GameObject loanSharkPanel;
    /// <summary>
    /// Each citymart panel opens and closes through its own Toggle method, which also rewrites the
    /// figures the panel shows.
    /// </summary>
    private GameObject bankPanel;
    private GameObject doctorPanel;
    private GameObject stashPanel;
    

    // main canvas text boards
    private Text nameText; // name display for player
    private Text cashText; // shows player's money they have
    private Text debtText; // shows the player's total debt
    private Text cityText; // shows the current city
    private Text daysLeftText; // shows the days left
    
    // price display for each drug
    private Text cocainePriceText;
    private Text crackPriceText;
    private Text hashPriceText;
    private Text heroinPriceText;
    private Text lsdPriceText;
    private Text ludesPriceText;
    private Text mdmaPriceText;
    private Text pcpPriceText;
    private Text peyotePriceText;
    private Text shroomsPriceText;
    private Text speedPriceText;
    private Text weedPriceText;

    // user stored drugs amount and pockets information
    private Text pocketsTitleText; // says how many spaces the user has in their pockets
    private Text cocaineAmount; // displays total of each drug the player has at the moment
    private Text crackAmount;
    private Text hashAmount;
    private Text heroinAmount;
    private Text lsdAmount;
    private Text ludesAmount;
    private Text mdmaAmount;
    private Text pcpAmount;
    private Text peyoteAmount;
    private Text shroomsAmount;
    private Text speedAmount;
    private Text weedAmount;
    
    // news letter for the player, a running slideshow of news/false news
    private Text newsText;
    
    // random event screens
    private Text copCountText;
    private Text currentHealthText;
    private Text gunsCarriedText;
    private Text eventAlertText;
    /// <summary>
    /// Shows the remaining loan allowance; it is rewritten each time the loan shark panel is
    /// toggled, not after each loan.
    /// </summary>
    private Text maxBorrowText;
    private Text drugLostText;
    private Text foundDrugText;
    
    /// <summary>
    /// Set by the three game-over methods to say why the game ended, next to the score text.
    /// </summary>
    private Text reasonText;
    private Text finalScoreText;
    
    // citymart information panel texts
    private Text bankBalanceText;
    private Text doctorFeeText;
    private Text cocaineStashText;
    private Text crackStashText;
    private Text hashStashText;
    private Text heroinStashText;
    private Text lsdStashText;
    private Text ludesStashText;
    private Text mdmaStashText;
    private Text pcpStashText;
    private Text peyoteStashText;
    private Text shroomsStashText;
    private Text speedStashText;
    private Text weedStashText;

    // cities the player can travel to
    enum CityNames {
        LONDON, BIRMINGHAM, MANCHESTER, GLASGOW, PLYMOUTH, LIVERPOOL
    }

    /// <summary>
    /// Starts as LONDON because that is the enum's first and default value, so a new game begins in
    /// the only city with citymart services; JetToNewCity and RestartGame are the only places that
    /// change it.
    /// </summary>
    private CityNames currentCityName;

    // prices for drugs. a value of zero indicates that the player cannot access the specified drug.
    private int cocainePrice;
    private int crackPrice;
    private int hashPrice;
    private int heroinPrice;
    private int lsdPrice;
    private int ludesPrice;
    private int mdmaPrice;
    private int pcpPrice;
    private int peyotePrice;
    private int shroomsPrice;
    private int speedPrice;
    private int weedPrice;

    /// <summary>
    /// Flipped by the Toggle...Buy handlers; while a flag is true, Update buys one unit of that
    /// drug each time the click delay has passed.
    /// </summary>
    private bool isCocaineBuyPressed;
    private bool isCrackBuyPressed;
    private bool isHashBuyPressed;
    private bool isHeroinBuyPressed;
    private bool isLsdBuyPressed;
    private bool isLudesBuyPressed;
    private bool isMdmaBuyPressed;
    private bool isPcpBuyPressed;
    private bool isPeyoteBuyPressed;
    private bool isShroomsBuyPressed;
    private bool isSpeedBuyPressed;
    private bool isWeedBuyPressed;
    
    /// <summary>
    /// Flipped by the Toggle...Sell handlers and read by Update the same way as the buy flags, one
    /// sale per interval while set.
    /// </summary>
    private bool isCocaineSellPressed;
    private bool isCrackSellPressed;
    private bool isHashSellPressed;
    private bool isHeroinSellPressed;
    private bool isLsdSellPressed;
    private bool isLudesSellPressed;
    private bool isMdmaSellPressed;
    private bool isPcpSellPressed;
    private bool isPeyoteSellPressed;
    private bool isShroomsSellPressed;
    private bool isSpeedSellPressed;
    private bool isWeedSellPressed;

    /// <summary>
    /// Shared by all twenty-four buy and sell flags, so it paces trading as a whole: with the 0.25
    /// second delay one held button trades about four units a second, and two held buttons each
    /// trade once per interval.
    /// </summary>
    private float buttonClickTimer; // time that has passed since the last buy or sell button was clicked

    /// <summary>
    /// Rolled from 1 to 9 when the police event opens; lost rounds and kills lower it but never
    /// below 1, and a fight ends in the player's favour once it is 1 or less.
    /// </summary>
    private int copCount; // total number of cops running at the player during the hardass attack

    /// <summary>
    /// Paid once by HardassContinueButton, on top of the 1000 to 7999 already added when the
    /// wounded screen opened.
    /// </summary>
    private const int hardassKillMoney = 5000; // amount of money dished out to the player for each hardass "killed" during the random hardass attack event
    /// <summary>
    /// Also serves as the lower bound of the reward roll in OpenHardassWoundedScreen.
    /// </summary>
    private const int gunPrice = 1000; // price of each gun

    /// <summary>
    /// The three market events are rolled in sequence, each only if the earlier ones failed, so
    /// their real daily odds are 10%, 0.9 × 0.1 = 9% and 0.9 × 0.9 × 0.05 = about 4%.
    /// </summary>
    private float chanceOfDrugBust = 0.1f; // random chance to start a "drug bust!" city event
    private float chanceOfAddictCraze = 0.1f; // random chance to start an "addict craze!" city event
    private float chanceOfExpressMarket = 0.05f; // random chance to start an "express market" city event

    /// <summary>
    /// Also chained in AdvanceToNextDay: police 30%, mugging 0.7 × 0.2 = 14%, found stash 0.7 × 0.8
    /// × 0.2 = 11.2%, leaving 44.8% of days with none of them; the gun offer is rolled separately
    /// afterwards.
    /// </summary>
    private float chanceOfOfficerHardass = 0.3f; // chance of an enemy attack when moving between cities
    private float chanceOfMugging = 0.2f; // chance of random mugging
    private float chanceOfFindingStash = 0.2f;
    private float chanceOfRunEscape = 0.4f; // chance to run away from a cop as opposed to getting hit) when in an attack.
    private float chanceOfGunOffer = 0.15f; // chance to get offered a gun each move of a city
    private float buttonClickDelay = 0.25f; // amount of seconds the player must wait between each input on a buy or sell button. this is just to stop spam clicks
    
    /// <summary>
    /// Each field's text is parsed when its transaction button is pressed; the bank and loan
    /// toggles reset their pair to 0 on every open and close.
    /// </summary>
    private InputField inputFieldRepay;
    private InputField inputFieldBorrow;
    private InputField inputFieldWithdraw;
    private InputField inputFieldDeposit;
    
    int maxBorrow = Constants.startMaxBorrow;
    /// <summary>
    /// Computed when the doctor panel is toggled and read later by UseDoctor, so it reflects health
    /// at the moment the panel was last toggled.
    /// </summary>
    private int doctorFee;
    
    /// <summary>
    /// One AudioSource plays both the music clip and the sound effects; PlayOneShot layers an
    /// effect over the music without replacing the clip.
    /// </summary>
    private AudioSource audioSource;
    private AudioClip soundPos; // positive ui sound
    private AudioClip soundNeg; // negative ui sound
    private AudioClip soundPop; // music control button sound
    /// <summary>
    /// Played as a one-shot each time the police event opens.
    /// </summary>
    private AudioClip siren; // random event music
    
    // track info
    private int currentTrackIndex;
    /// <summary>
    /// Sets the size of musicClips, which must match the five clips InitializeObjects loads into
    /// indexes 0 to 4.
    /// </summary>
    private int totalClips = 5;
    private AudioClip[] musicClips;
    /// <summary>
    /// Set by StopMusic and cleared by StartMusic; Update uses it to tell a track that ended on its
    /// own, which should be followed by another, from music the player turned off.
    /// </summary>
    private bool musicOff;

    /// <summary>
    /// Counts down in Update; at 0 or below an advert is shown and the countdown restarts from
    /// Constants.advertTimeGap.
    /// </summary>
    private float advertTimeGap = Constants.advertTimeGap; // seconds to wait before launching next ad

    /// <summary>
    /// Keeps a single controller across scene loads: a second copy destroys its own GameObject and
    /// returns before touching any UI, so the first one's state survives.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        instance = this;
        
        DontDestroyOnLoad(gameObject);
        
        Application.runInBackground = true; // to stop the player button pressing causing audio interruption
        
        // InitializeObjects must run before CloseAllScreens, because
        // GameObject.FindGameObjectWithTag only finds active objects and the screens are all
        // switched off right after.
        InitializeObjects();
        CloseAllScreens();
        // Only the name screen is left open, so every session starts there.
        OpenNameInputScreen();
        
        // first music track randomly picked
        currentTrackIndex = Random.Range(0, musicClips.Length);
        // Random.Range with ints excludes its upper bound, so the index is 0 to 4; the track is
        // not looped, which lets Update move on to a different track when it ends.
        StartMusic(musicClips[currentTrackIndex], false);
    }

    /// <summary>
    /// Looks up every button, screen, text and input field by tag and loads the audio from a
    /// Resources folder; each tag must be on an active object in the scene, or the lookup gives no
    /// object and the GetComponent call after it fails.
    /// </summary>
    private void InitializeObjects()
    {
        // The array must exist before the clip slots at the end of this method are filled; its
        // length comes from totalClips.
        musicClips = new AudioClip[totalClips];
        
        // initializes all objects and game components before the game starts
        // all of these are initialized as individual variables as opposed to a list with a for loop so it looks cool
        loanSharkButton = GameObject.FindGameObjectWithTag("LoanSharkButton").GetComponent<Button>();
        bankButton = GameObject.FindGameObjectWithTag("BankButton").GetComponent<Button>();
        doctorButton = GameObject.FindGameObjectWithTag("DoctorButton").GetComponent<Button>();
        stashButton = GameObject.FindGameObjectWithTag("StashButton").GetComponent<Button>();
        nameInputScreen = GameObject.FindGameObjectWithTag("NameInputScreen");
        mainScreen = GameObject.FindGameObjectWithTag("MainScreen");
        citySelectPanel = GameObject.FindGameObjectWithTag("CitySelectPanel");
        officerHardassScreen = GameObject.FindGameObjectWithTag("OfficerHardassScreen");
        hardassWoundedScreen = GameObject.FindGameObjectWithTag("HardassWoundedScreen");
        gunOfferScreen = GameObject.FindGameObjectWithTag("GunOfferScreen");
        muggingScreen = GameObject.FindGameObjectWithTag("MuggingScreen");
        foundStashScreen = GameObject.FindGameObjectWithTag("FoundStashScreen");
        gameOverScreen = GameObject.FindGameObjectWithTag("GameOverPanel");
        stashPanel = GameObject.FindGameObjectWithTag("StashPanel");
        instructionsPanel = GameObject.FindGameObjectWithTag("InstructionsPanel");
        loanSharkPanel = GameObject.FindGameObjectWithTag("LoanSharkPanel");
        bankPanel = GameObject.FindGameObjectWithTag("BankPanel");
        doctorPanel = GameObject.FindGameObjectWithTag("DoctorPanel");
        nameText = GameObject.FindGameObjectWithTag("NameText").GetComponent<Text>();
        cashText = GameObject.FindGameObjectWithTag("CashText").GetComponent<Text>();
        debtText = GameObject.FindGameObjectWithTag("DebtText").GetComponent<Text>();
        cityText = GameObject.FindGameObjectWithTag("CityText").GetComponent<Text>();
        daysLeftText = GameObject.FindGameObjectWithTag("DaysLeftText").GetComponent<Text>();
        
        cocainePriceText = GameObject.FindGameObjectWithTag("CocainePriceText").GetComponent<Text>();
        crackPriceText = GameObject.FindGameObjectWithTag("CrackPriceText").GetComponent<Text>();
        hashPriceText = GameObject.FindGameObjectWithTag("HashPriceText").GetComponent<Text>();
        heroinPriceText = GameObject.FindGameObjectWithTag("HeroinPriceText").GetComponent<Text>();
        lsdPriceText = GameObject.FindGameObjectWithTag("LSDPriceText").GetComponent<Text>();
        ludesPriceText = GameObject.FindGameObjectWithTag("LudesPriceText").GetComponent<Text>();
        mdmaPriceText = GameObject.FindGameObjectWithTag("MDMAPriceText").GetComponent<Text>();
        pcpPriceText = GameObject.FindGameObjectWithTag("PCPPriceText").GetComponent<Text>();
        peyotePriceText = GameObject.FindGameObjectWithTag("PeyotePriceText").GetComponent<Text>();
        shroomsPriceText = GameObject.FindGameObjectWithTag("ShroomsPriceText").GetComponent<Text>();
        speedPriceText = GameObject.FindGameObjectWithTag("SpeedPriceText").GetComponent<Text>();
        weedPriceText = GameObject.FindGameObjectWithTag("WeedPriceText").GetComponent<Text>();
        
        pocketsTitleText = GameObject.FindGameObjectWithTag("PocketsTitleText").GetComponent<Text>();
        cocaineAmount = GameObject.FindGameObjectWithTag("CocainePocketAmount").GetComponent<Text>();
        crackAmount = GameObject.FindGameObjectWithTag("CrackPocketAmount").GetComponent<Text>();
        hashAmount = GameObject.FindGameObjectWithTag("HashPocketAmount").GetComponent<Text>();
        heroinAmount = GameObject.FindGameObjectWithTag("HeroinPocketAmount").GetComponent<Text>();
        lsdAmount = GameObject.FindGameObjectWithTag("LSDPocketAmount").GetComponent<Text>();
        ludesAmount = GameObject.FindGameObjectWithTag("LudesPocketAmount").GetComponent<Text>();
        mdmaAmount = GameObject.FindGameObjectWithTag("MDMAPocketAmount").GetComponent<Text>();
        pcpAmount = GameObject.FindGameObjectWithTag("PCPPocketAmount").GetComponent<Text>();
        peyoteAmount = GameObject.FindGameObjectWithTag("PeyotePocketAmount").GetComponent<Text>();
        shroomsAmount = GameObject.FindGameObjectWithTag("ShroomsPocketAmount").GetComponent<Text>();
        speedAmount = GameObject.FindGameObjectWithTag("SpeedPocketAmount").GetComponent<Text>();
        weedAmount = GameObject.FindGameObjectWithTag("WeedPocketAmount").GetComponent<Text>();
        
        newsText = GameObject.FindGameObjectWithTag("NewsText").GetComponent<Text>();
        copCountText = GameObject.FindGameObjectWithTag("CopCountText").GetComponent<Text>();
        currentHealthText = GameObject.FindGameObjectWithTag("CurrentDamageText").GetComponent<Text>();
        gunsCarriedText = GameObject.FindGameObjectWithTag("GunsCarriedText").GetComponent<Text>();
        eventAlertText = GameObject.FindGameObjectWithTag("EventAlertText").GetComponent<Text>();
        maxBorrowText = GameObject.FindGameObjectWithTag("MaxBorrowText").GetComponent<Text>();
        inputFieldRepay = GameObject.FindGameObjectWithTag("InputFieldRepay").GetComponent<InputField>();
        inputFieldBorrow = GameObject.FindGameObjectWithTag("InputFieldBorrow").GetComponent<InputField>();
        inputFieldWithdraw = GameObject.FindGameObjectWithTag("InputFieldWithdraw").GetComponent<InputField>();
        inputFieldDeposit = GameObject.FindGameObjectWithTag("InputFieldDeposit").GetComponent<InputField>();
        drugLostText = GameObject.FindGameObjectWithTag("DrugLostText").GetComponent<Text>();
        foundDrugText = GameObject.FindGameObjectWithTag("FoundDrugText").GetComponent<Text>();
        
        bankBalanceText = GameObject.FindGameObjectWithTag("BankBalanceText").GetComponent<Text>();
        reasonText = GameObject.FindGameObjectWithTag("ReasonText").GetComponent<Text>();
        finalScoreText = GameObject.FindGameObjectWithTag("FinalScoreText").GetComponent<Text>();
        doctorFeeText = GameObject.FindGameObjectWithTag("DoctorFeeText").GetComponent<Text>();
        cocaineStashText = GameObject.FindGameObjectWithTag("CocaineStashText").GetComponent<Text>();
        crackStashText = GameObject.FindGameObjectWithTag("CrackStashText").GetComponent<Text>();
        hashStashText = GameObject.FindGameObjectWithTag("HashStashText").GetComponent<Text>();
        heroinStashText = GameObject.FindGameObjectWithTag("HeroinStashText").GetComponent<Text>();
        lsdStashText = GameObject.FindGameObjectWithTag("LSDStashText").GetComponent<Text>();
        ludesStashText = GameObject.FindGameObjectWithTag("LudesStashText").GetComponent<Text>();
        mdmaStashText = GameObject.FindGameObjectWithTag("MDMAStashText").GetComponent<Text>();
        pcpStashText = GameObject.FindGameObjectWithTag("PCPStashText").GetComponent<Text>();
        peyoteStashText = GameObject.FindGameObjectWithTag("PeyoteStashText").GetComponent<Text>();
        shroomsStashText = GameObject.FindGameObjectWithTag("ShroomsStashText").GetComponent<Text>();
        speedStashText = GameObject.FindGameObjectWithTag("SpeedStashText").GetComponent<Text>();
        weedStashText = GameObject.FindGameObjectWithTag("WeedStashText").GetComponent<Text>();
        
        // averything to do with music and sound fx sourcing
        audioSource = GetComponent<AudioSource>();
        // Resources.Load reads each clip by name from a Resources folder, and Instantiate makes a
        // separate copy of it for this controller.
        soundPos = Instantiate(Resources.Load<AudioClip>("sfxPos"));
        soundNeg = Instantiate(Resources.Load<AudioClip>("sfxNeg"));
        soundPop = Instantiate(Resources.Load<AudioClip>("sfxPop"));
        siren = Instantiate(Resources.Load<AudioClip>("SIREN"));
        
        // Indexes 0 to 4 fill the array exactly; adding a track needs both a new line here and a
        // larger totalClips.
        musicClips[0] = Instantiate(Resources.Load<AudioClip>("menace"));
        musicClips[1] = Instantiate(Resources.Load<AudioClip>("closer2"));
        musicClips[2] = Instantiate(Resources.Load<AudioClip>("sweetSensation"));
        musicClips[3] = Instantiate(Resources.Load<AudioClip>("trumpton"));
        musicClips[4] = Instantiate(Resources.Load<AudioClip>("yazoo"));
    }

    /// <summary>
    /// Replaces the current clip, so a track still playing is cut off; clearing musicOff lets
    /// Update start another track when this non-looping one ends.
    /// </summary>
    private void StartMusic(AudioClip clip, bool onRepeat)
    {
        audioSource.clip = clip;
        audioSource.loop = onRepeat;
        audioSource.Play();
        musicOff = false;
    }

    /// <summary>
    /// Setting musicOff keeps Update from treating the silence as a finished track and starting the
    /// next one.
    /// </summary>
    private void StopMusic()
    {
        audioSource.Stop();
        musicOff = true;
    }

    /// <summary>
    /// Decides from isPlaying rather than musicOff, so a press while music is audible stops it and
    /// a press during silence starts a fresh random track.
    /// </summary>
    public void ToggleMusic()
    {
        if (audioSource.isPlaying)
        {
            StopMusic();
        }
        else
        {
            currentTrackIndex = Random.Range(0, musicClips.Length);
            StartMusic(musicClips[currentTrackIndex], false);
        }
        
        // The click plays after the decision, so it is heard whether the music was just stopped or
        // started.
        audioSource.PlayOneShot(soundPop);
    }

    public void OpenInstructionsPanel()
    {
        instructionsPanel.SetActive(true);
    }

    public void CloseInstructionsPanel()
    {
        instructionsPanel.SetActive(false);
    }

    private void CreateDrugList()
    {
        drugs.Add(StringsAndStuff.cocaine);
        drugs.Add(StringsAndStuff.crack);
        drugs.Add(StringsAndStuff.hash);
        drugs.Add(StringsAndStuff.heroin);
        drugs.Add(StringsAndStuff.lsd);
        drugs.Add(StringsAndStuff.ludes);
        drugs.Add(StringsAndStuff.mdma);
        drugs.Add(StringsAndStuff.pcp);
        drugs.Add(StringsAndStuff.peyote);
        drugs.Add(StringsAndStuff.shrooms);
        drugs.Add(StringsAndStuff.speed);
        drugs.Add(StringsAndStuff.weed);
    }


    void OpenNameInputScreen()
    {
        nameInputScreen.SetActive(true);
        // A new game's first prices and news are picked here. After this only AdvanceToNextDay
        // picks them, so the main screen keeps a day's prices however often it opens.
        RefreshMarketPricesPanel();
    }

    /// <summary>
    /// Reads the typed name from the given Text and applies name codes. Matches are exact and case
    /// sensitive. Calling again with a code name adds two more guns each time, while the other
    /// codes overwrite cash, the bank balance or one drug count with a fixed value.
    /// </summary>
    public void UpdatePlayerNameString(Text name)
    {
        playerName = name.text;
        
        // cheat codes!! see how many you can find
        if(playerName == "2PAC")
        {
            guns += 2;
        }
            
        if(playerName == "TRUMP")
        {
            bankedMoney = 500000;
        }
            
        if (playerName == "CASHMONEY")
        {
            currentMoney = 6000;
        }

        if (playerName == "CHEECH" || playerName == "CHONG")
        {
            totalWeed = 100;
        }

        if (playerName == "TONY MONTANA")
        {
            totalCocaine = 5;
        }

        audioSource.PlayOneShot(soundPop);
    }
    
    /// <summary>
    /// Turns off every screen and panel, including the main screen, so callers that carry on
    /// playing follow it with OpenMainScreen or OpenNameInputScreen.
    /// </summary>
    public void CloseAllScreens()
    {
        nameInputScreen.SetActive(false);
        mainScreen.SetActive(false);
        citySelectPanel.SetActive(false);
        officerHardassScreen.SetActive(false);
        hardassWoundedScreen.SetActive(false);
        gunOfferScreen.SetActive(false);
        loanSharkPanel.SetActive(false);
        bankPanel.SetActive(false);
        muggingScreen.SetActive(false);
        foundStashScreen.SetActive(false);
        gameOverScreen.SetActive(false);
        doctorPanel.SetActive(false);
        stashPanel.SetActive(false);
        instructionsPanel.SetActive(false);
    }

    /// <summary>
    /// Shows the main screen and redraws the top bar, city buttons and pockets from current state;
    /// many handlers call it to bring the display up to date, and it leaves any other open screen
    /// as it is.
    /// </summary>
    public void OpenMainScreen()
    {
        mainScreen.SetActive(true);
        RefreshTopBarTextsAndButtonPermissions();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Flips the panel's visibility and, on both opening and closing, rewrites the balance and
    /// resets both amount fields to 0, so a visit never starts with an old amount.
    /// </summary>
    public void ToggleBankPanel()
    {
        if (!bankPanel.activeInHierarchy)
        {
            bankPanel.SetActive(true);
        }
        else
        {
            bankPanel.SetActive(false);
        }
       
        bankBalanceText.text = string.Empty + bankedMoney;
        inputFieldWithdraw.text = "0";
        inputFieldDeposit.text = "0";
        
        audioSource.PlayOneShot(soundPop);
    }

    /// <summary>
    /// Moves cash out of the bank; the balance text is rewritten only by ToggleBankPanel, so it is
    /// current the next time the panel opens.
    /// </summary>
    public void WithdrawFromBank()
    {
        // int.Parse throws on empty or non-numeric text, so the handler stops before any money
        // moves.
        int withdraw = int.Parse(inputFieldWithdraw.text);
        
        // A withdrawal from 0 up to the full balance is allowed. The panel closes only on success,
        // so after a refusal the player can edit the amount.
        if (withdraw >= 0 && withdraw <= bankedMoney)
        {
            // With 300 banked and 50 in cash, withdrawing 300 leaves 350 in cash and 0 in the
            // bank; asking for 301 plays the negative sound and changes nothing.
            currentMoney += withdraw;
            bankedMoney -= withdraw;
            bankPanel.SetActive(false);
            RefreshTopBarTextsAndButtonPermissions();
    
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Mirrors WithdrawFromBank in the other direction, limited by cash in hand instead of the bank
    /// balance.
    /// </summary>
    public void DepositToBank()
    {
        int deposit = int.Parse(inputFieldDeposit.text);
        
        // The player may deposit from 0 up to all of their cash.
        if (deposit >= 0 && deposit <= currentMoney)
        {
            // With 800 in cash, depositing 800 leaves 0 cash and is allowed; the cash can then no
            // longer pay for trades until withdrawn.
            currentMoney -= deposit;
            bankedMoney += deposit;
            bankPanel.SetActive(false);
            RefreshTopBarTextsAndButtonPermissions();
            
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Like the bank toggle, it rewrites the remaining allowance and zeroes both fields on every
    /// open and close.
    /// </summary>
    public void ToggleLoanSharkPanel()
    {
        if (!loanSharkPanel.activeInHierarchy)
        {
            loanSharkPanel.SetActive(true);
        }
        else
        {
            loanSharkPanel.SetActive(false);
        }

        maxBorrowText.text = string.Empty + maxBorrow;
        inputFieldRepay.text = "0";
        inputFieldBorrow.text = "0";
        
        audioSource.PlayOneShot(soundPop);
    }

    /// <summary>
    /// Pays debt from cash in hand; banked money cannot be used without first withdrawing it.
    /// </summary>
    public void RepayLoan()
    {
        int loanRepayment = int.Parse(inputFieldRepay.text);
        
        // A repayment must be at least 0 and fit both the debt and the cash in hand, so the debt
        // never goes below 0 from repaying.
        if (loanRepayment >= 0 && loanRepayment <= currentDebt && loanRepayment <= currentMoney)
        {
            // With a debt of 5500 and 2000 in cash, repaying 2000 leaves a debt of 3500 and 0
            // cash; 2500 would be refused because it exceeds the cash.
            currentDebt -= loanRepayment;
            currentMoney -= loanRepayment;
            loanSharkPanel.SetActive(false);
            RefreshTopBarTextsAndButtonPermissions();

            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Adds the loan to both cash and debt, so the debt starts gaining the daily interest from the
    /// next day.
    /// </summary>
    public void BorrowLoan()
    {
        int borrow = int.Parse(inputFieldBorrow.text);

        // Each loan uses up maxBorrow. Repaying never restores it, and only RestartGame resets it,
        // so the limit is a lifetime total per game. A negative loan is refused, as it would pay off
        // debt and raise the limit.
        if (borrow >= 0 && borrow <= maxBorrow)
        {
            // With an allowance of 1000, borrowing 600 adds 600 to cash and debt and leaves 400 to
            // borrow, so a further 500 is refused.
            currentMoney += borrow;
            maxBorrow -= borrow;
            currentDebt += borrow;
            loanSharkPanel.SetActive(false);
            RefreshTopBarTextsAndButtonPermissions();
            
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Prices treatment at 20 per missing health point when the panel is toggled: 30 points below
    /// Constants.startHealth gives 30 × 20 = 600. The fee is kept in doctorFee for UseDoctor.
    /// </summary>
    public void ToggleDoctorPanel()
    {
        if (!doctorPanel.activeInHierarchy)
        {
            doctorPanel.SetActive(true);
        }
        else
        {
            doctorPanel.SetActive(false);
        }
        
        doctorFee = (Constants.startHealth - health) * 20;
        doctorFeeText.text = string.Empty + doctorFee;
        // The top bar is redrawn too, so the cash shown next to the fee is current.
        RefreshTopBarTextsAndButtonPermissions();
        
        audioSource.PlayOneShot(soundPop);
    }

    /// <summary>
    /// Heals fully in one payment with no partial treatment, so a player who cannot afford the
    /// whole fee is refused.
    /// </summary>
    public void UseDoctor()
    {
        // A zero fee means full health, so the doctor refuses instead of charging nothing.
        if (currentMoney >= doctorFee  && health < Constants.startHealth && doctorFee != 0)
        {
            health = Constants.startHealth;
            currentMoney -= doctorFee;
            doctorPanel.SetActive(false);
            RefreshTopBarTextsAndButtonPermissions();
            
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Redraws both the stash list and the pocket counts, so both sides of each transfer are
    /// current when the panel opens.
    /// </summary>
    public void ToggleStashPanel()
    {
        if (!stashPanel.activeInHierarchy)
        {
            stashPanel.SetActive(true);
        }
        else
        {
            stashPanel.SetActive(false);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
        audioSource.PlayOneShot(soundPop);
    }

    /// <summary>
    /// Writes each drug name followed by its stashed count in brackets.
    /// </summary>
    private void RefreshStashPanelTexts()
    {
        cocaineStashText.text = StringsAndStuff.cocaine + "(" + stashedCocaine + ")";
        crackStashText.text = StringsAndStuff.crack + "(" + stashedCrack + ")";
        hashStashText.text = StringsAndStuff.hash + "(" + stashedHash + ")";
        heroinStashText.text = StringsAndStuff.heroin + "(" + stashedHeroin + ")";
        lsdStashText.text = StringsAndStuff.lsd + "(" + stashedLSD + ")";
        ludesStashText.text = StringsAndStuff.ludes + "(" + stashedLudes + ")";
        mdmaStashText.text = StringsAndStuff.mdma + "(" + stashedMDMA + ")";
        pcpStashText.text = StringsAndStuff.pcp + "(" + stashedPCP + ")";
        peyoteStashText.text = StringsAndStuff.peyote + "(" + stashedPeyote + ")";
        shroomsStashText.text = StringsAndStuff.shrooms + "(" + stashedShrooms + ")";
        speedStashText.text = StringsAndStuff.speed + "(" + stashedSpeed + ")";
        weedStashText.text = StringsAndStuff.weed + "(" + stashedWeed + ")";
    }

    /// <summary>
    /// Moves one carried unit into the stash per press, or plays the negative sound when none is
    /// carried; both panels are redrawn either way. The other Add...ToStash handlers follow this
    /// same pattern for their drug.
    /// </summary>
    public void AddCocaineToStash()
    {
        if (totalCocaine > 0)
        {
            totalCocaine--;
            stashedCocaine++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    /// <summary>
    /// Moves one unit back from the stash into the pockets, refused when the stash holds none; the
    /// other Take...FromStash handlers match it.
    /// </summary>
    public void TakeCocaineFromStash()
    {
        if (stashedCocaine > 0)
        {
            totalCocaine++;
            stashedCocaine--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Crack version of the one-unit move into the stash; refused with the negative sound when no
    /// crack is carried.
    /// </summary>
    public void AddCrackToStash()
    {
        if (totalCrack > 0)
        {
            totalCrack--;
            stashedCrack++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    /// <summary>
    /// Returns one crack unit to the pockets; the guard keeps the stash count from going below 0.
    /// </summary>
    public void TakeCrackFromStash()
    {
        if (stashedCrack > 0)
        {
            totalCrack++;
            stashedCrack--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Hash version of the one-unit move into the stash.
    /// </summary>
    public void AddHashToStash()
    {
        if (totalHash > 0)
        {
            totalHash--;
            stashedHash++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeHashFromStash()
    {
        if (stashedHash > 0)
        {
            totalHash++;
            stashedHash--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }

        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Heroin version of the one-unit move into the stash.
    /// </summary>
    public void AddHeroinToStash()
    {
        if (totalHeroin > 0)
        {
            totalHeroin--;
            stashedHeroin++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeHeroinFromStash()
    {
        if (stashedHeroin > 0)
        {
            totalHeroin++;
            stashedHeroin--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// LSD version of the one-unit move into the stash.
    /// </summary>
    public void AddLSDToStash()
    {
        if (totalLSD > 0)
        {
            totalLSD--;
            stashedLSD++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeLSDFromStash()
    {
        if (stashedLSD > 0)
        {
            totalLSD++;
            stashedLSD--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Ludes version of the one-unit move into the stash.
    /// </summary>
    public void AddLudesToStash()
    {
        if (totalLudes > 0)
        {
            totalLudes--;
            stashedLudes++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeLudesFromStash()
    {
        if (stashedLudes > 0)
        {
            totalLudes++;
            stashedLudes--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// MDMA version of the one-unit move into the stash.
    /// </summary>
    public void AddMDMAToStash()
    {
        if (totalMDMA > 0)
        {
            totalMDMA--;
            stashedMDMA++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeMDMAFromStash()
    {
        if (stashedMDMA > 0)
        {
            totalMDMA++;
            stashedMDMA--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// PCP version of the one-unit move into the stash.
    /// </summary>
    public void AddPCPToStash()
    {
        if (totalPCP > 0)
        {
            totalPCP--;
            stashedPCP++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakePCPFromStash()
    {
        if (stashedPCP > 0)
        {
            totalPCP++;
            stashedPCP--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Peyote version of the one-unit move into the stash.
    /// </summary>
    public void AddPeyoteToStash()
    {
        if (totalPeyote > 0)
        {
            totalPeyote--;
            stashedPeyote++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakePeyoteFromStash()
    {
        if (stashedPeyote > 0)
        {
            totalPeyote++;
            stashedPeyote--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Shrooms version of the one-unit move into the stash.
    /// </summary>
    public void AddShroomsToStash()
    {
        if (totalShrooms > 0)
        {
            totalShrooms--;
            stashedShrooms++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeShroomsFromStash()
    {
        if (stashedShrooms > 0)
        {
            totalShrooms++;
            stashedShrooms--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Speed version of the one-unit move into the stash.
    /// </summary>
    public void AddSpeedToStash()
    {
        if (totalSpeed > 0)
        {
            totalSpeed--;
            stashedSpeed++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeSpeedFromStash()
    {
        if (stashedSpeed > 0)
        {
            totalSpeed++;
            stashedSpeed--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }

    /// <summary>
    /// Weed version of the one-unit move into the stash; a name code can fill the weed count, which
    /// this then moves one unit per press.
    /// </summary>
    public void AddWeedToStash()
    {
        if (totalWeed > 0)
        {
            totalWeed--;
            stashedWeed++;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    public void TakeWeedFromStash()
    {
        if (stashedWeed > 0)
        {
            totalWeed++;
            stashedWeed--;
        
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
        
        RefreshStashPanelTexts();
        RefreshPocketPanel();
    }
    
    /// <summary>
    /// Rolled once per day, apart from the other events, so the offer can open on top of a police,
    /// mugging or stash screen; about 15% of days show it.
    /// </summary>
    void CheckForGunOffer()
    {
        if (Random.Range(0.0f, 1.0f) < chanceOfGunOffer)
        {
            gunOfferScreen.SetActive(true);
        }
    }

    public void OpenCitySelectScreen()
    {
        audioSource.PlayOneShot(soundPop);
        citySelectPanel.SetActive(true);
    }

    public void CloseCitySelectScreen()
    {
        citySelectPanel.SetActive(false);
    }

    /// <summary>
    /// Redraws name, cash, debt and days, then sets the city label and citymart buttons from
    /// currentCityName: London turns on the loan shark, bank, doctor and stash buttons, and each
    /// other city turns all four off.
    /// </summary>
    public void RefreshTopBarTextsAndButtonPermissions()
    {
        nameText.text = playerName.ToUpper();
        cashText.text = "CASH: " + currentMoney;
        debtText.text = "DEBT: " + currentDebt;
        daysLeftText.text = "DAYS LEFT: " + daysLeft;
        
        // enables the citymart buttons depending on the city user is currently situated in.
        switch (currentCityName)
        {
            case CityNames.LONDON:
                loanSharkButton.interactable = true;
                bankButton.interactable = true;
                doctorButton.interactable = true;
                stashButton.interactable = true;
                // Each label written here is also the string JetToNewCity compares against, so a
                // city button must pass exactly this form to be recognised as the current city.
                cityText.text = "CITY: LONDON";
                break;
            case CityNames.BIRMINGHAM:
                loanSharkButton.interactable = false;
                bankButton.interactable = false;
                doctorButton.interactable = false;
                stashButton.interactable = false;
                cityText.text = "CITY: BIRMINGHAM";
                break;
            case CityNames.MANCHESTER:
                loanSharkButton.interactable = false;
                bankButton.interactable = false;
                doctorButton.interactable = false;
                stashButton.interactable = false;
                cityText.text = "CITY: MANCHESTER";
                break;
            case CityNames.GLASGOW:
                loanSharkButton.interactable = false;
                bankButton.interactable = false;
                doctorButton.interactable = false;
                stashButton.interactable = false;
                cityText.text = "CITY: GLASGOW";
                break;
            case CityNames.PLYMOUTH:
                loanSharkButton.interactable = false;
                bankButton.interactable = false;
                doctorButton.interactable = false;
                stashButton.interactable = false;
                cityText.text = "CITY: PLYMOUTH";
                break;
            case CityNames.LIVERPOOL:
                loanSharkButton.interactable = false;
                bankButton.interactable = false;
                doctorButton.interactable = false;
                stashButton.interactable = false;
                cityText.text = "CITY: LIVERPOOL";
                break;
        }
    }

    /// <summary>
    /// Re-rolls all twelve prices, lets at most one market event change a single price, picks the
    /// news line, and only then writes every price label, so the labels show the price after any
    /// event.
    /// </summary>
    public void RefreshMarketPricesPanel()
    {
        // resets prices (randomly re-picks a new integer between the max and min ranges established in DrugPrices)
        cocainePrice = Random.Range(DrugPrices.cocaineMin, DrugPrices.cocaineMax + 1);
        // The + 1 is needed because Random.Range with ints excludes its maximum; without it the
        // listed maximum price of a drug could never come up.
        crackPrice = Random.Range(DrugPrices.crackMin, DrugPrices.crackMax + 1);
        hashPrice = Random.Range(DrugPrices.hashMin, DrugPrices.hashMax + 1);
        heroinPrice = Random.Range(DrugPrices.heroinMin, DrugPrices.heroinMax + 1);
        lsdPrice = Random.Range(DrugPrices.lsdMin, DrugPrices.lsdMax + 1);
        ludesPrice = Random.Range(DrugPrices.ludesMin, DrugPrices.ludesMax + 1);
        mdmaPrice = Random.Range(DrugPrices.mdmaMin, DrugPrices.mdmaMax + 1);
        pcpPrice = Random.Range(DrugPrices.pcpMin, DrugPrices.pcpMax + 1);
        peyotePrice = Random.Range(DrugPrices.peyoteMin, DrugPrices.peyoteMax + 1);
        shroomsPrice = Random.Range(DrugPrices.shroomsMin, DrugPrices.shroomsMax + 1);
        speedPrice = Random.Range(DrugPrices.speedMin, DrugPrices.speedMax + 1);
        weedPrice = Random.Range(DrugPrices.weedMin, DrugPrices.weedMax + 1);
        
        // determine a random city event, otherwise show fake news
        if (Random.Range(0.0f, 1.0f) < chanceOfDrugBust)
        {
            // Drug bust and addict craze both raise one price; only express market lowers one, and
            // a day with no event shows fake news.
            RefreshNewsText(true, false, false);
            RandomlyIncreaseOneDrugPrice();
        }
        else if (Random.Range(0.0f, 1.0f) < chanceOfAddictCraze)
        {
            RefreshNewsText(false, true, false);
            RandomlyIncreaseOneDrugPrice();
        }
        else if (Random.Range(0.0f, 1.0f) < chanceOfExpressMarket)
        {
            RefreshNewsText(false, false, true);
            RandomlyDecreaseOneDrugPrice();
        }
        else
        {
            RefreshNewsText(false, false, false);
        }
        
        // resets each button and sets text to relevant prices
        cocainePriceText.text = "COCAINE: £" + cocainePrice;
        crackPriceText.text = "CRACK: £" + crackPrice;
        hashPriceText.text = "HASH: £" + hashPrice;
        heroinPriceText.text = "HEROIN: £" + heroinPrice;
        lsdPriceText.text = "LSD: £" + lsdPrice;
        ludesPriceText.text = "LUDES: £" + ludesPrice;
        mdmaPriceText.text = "MDMA: £" + mdmaPrice;
        pcpPriceText.text = "PCP: £" + pcpPrice;
        peyotePriceText.text = "PEYOTE: £" + peyotePrice;
        shroomsPriceText.text = "SHROOMS: £" + shroomsPrice;
        speedPriceText.text = "SPEED: £" + speedPrice;
        weedPriceText.text = "WEED: £" + weedPrice;
    }

    /// <summary>
    /// Picks one of the twelve drugs with Random.Range(0, 12), which never returns 12, and
    /// multiplies its price by 2 or 3, since Random.Range(2, 4) returns 2 or 3. A price of 150
    /// becomes 300 or 450; the case order matches the drug order used throughout this class.
    /// </summary>
    void RandomlyIncreaseOneDrugPrice()
    {
        int doubleOrTriple = Random.Range(2, 4);

        switch (Random.Range(0, 12))
        {
            case 0:
                cocainePrice *= doubleOrTriple;
                break;
            case 1:
                crackPrice *= doubleOrTriple;
                break;
            case 2:
                hashPrice *= doubleOrTriple;
                break;
            case 3:
                heroinPrice *= doubleOrTriple;
                break;
            case 4:
                lsdPrice *= doubleOrTriple;
                break;
            case 5:
                ludesPrice *= doubleOrTriple;
                break;
            case 6:
                mdmaPrice *= doubleOrTriple;
                break;
            case 7:
                pcpPrice *= doubleOrTriple;
                break;
            case 8:
                peyotePrice *= doubleOrTriple;
                break;
            case 9:
                shroomsPrice *= doubleOrTriple;
                break;
            case 10:
                speedPrice *= doubleOrTriple;
                break;
            case 11:
                weedPrice *= doubleOrTriple;
                break;
        }
    }

    /// <summary>
    /// Divides one random drug's price by 2 or 3 with integer division, rounding down: 150 becomes
    /// 75 or 50, and 7 becomes 3 or 2. A price smaller than the divisor becomes 0, which the buy
    /// and sell checks treat as not on the market.
    /// </summary>
    private void RandomlyDecreaseOneDrugPrice()
    {
        int doubleOrTriple = Random.Range(2, 4);

        switch (Random.Range(0, 12))
        {
            case 0:
                cocainePrice /= doubleOrTriple;
                break;
            case 1:
                crackPrice /= doubleOrTriple;
                break;
            case 2:
                hashPrice /= doubleOrTriple;
                break;
            case 3:
                heroinPrice /= doubleOrTriple;
                break;
            case 4:
                lsdPrice /= doubleOrTriple;
                break;
            case 5:
                ludesPrice /= doubleOrTriple;
                break;
            case 6:
                mdmaPrice /= doubleOrTriple;
                break;
            case 7:
                pcpPrice /= doubleOrTriple;
                break;
            case 8:
                peyotePrice /= doubleOrTriple;
                break;
            case 9:
                shroomsPrice /= doubleOrTriple;
                break;
            case 10:
                speedPrice /= doubleOrTriple;
                break;
            case 11:
                weedPrice /= doubleOrTriple;
                break;
        }
    }

    /// <summary>
    /// Used by the mugging event: lists only drugs with a nonzero carried count, picks one
    /// uniformly, empties it, frees its pocket slots and returns its name for display. Carrying 3
    /// hash and 7 weed gives each a one-in-two chance, and losing the weed raises pocketSpace by 7.
    /// Stashed drugs are never at risk.
    /// </summary>
    private string RandomlyMakeOneDrugZero()
    {
        string pickedDrug;
        List<string> drugz = new List<string>();

        if (totalCocaine != 0)
        {
            drugz.Add(StringsAndStuff.cocaine);
        }

        if (totalCrack != 0)
        {
            drugz.Add(StringsAndStuff.crack);
        }

        if (totalHash != 0)
        {
            drugz.Add(StringsAndStuff.hash);
        }

        if (totalHeroin != 0)
        {
            drugz.Add(StringsAndStuff.heroin);
        }

        if (totalLSD != 0)
        {
            drugz.Add(StringsAndStuff.lsd);
        }

        if (totalLudes != 0)
        {
            drugz.Add(StringsAndStuff.ludes);
        }

        if (totalMDMA != 0)
        {
            drugz.Add(StringsAndStuff.mdma);
        }

        if (totalPCP != 0)
        {
            drugz.Add(StringsAndStuff.pcp);
        }

        if (totalPeyote != 0)
        {
            drugz.Add(StringsAndStuff.peyote);
        }

        if (totalShrooms != 0)
        {
            drugz.Add(StringsAndStuff.shrooms);
        }

        if (totalSpeed != 0)
        {
            drugz.Add(StringsAndStuff.speed);
        }

        if (totalWeed != 0)
        {
            drugz.Add(StringsAndStuff.weed);
        }

        if (drugz.Count != 0)
        {
            pickedDrug = drugz[Random.Range(0, drugz.Count)];
        }
        else
        {
            // With nothing carried, this message is returned as the displayed text and no count
            // changes.
            pickedDrug = "You had no drugs. Lucky!";
        }

        if (pickedDrug == StringsAndStuff.cocaine)
        {
            pocketSpace += totalCocaine;
            totalCocaine = 0;
        }

        if (pickedDrug == StringsAndStuff.crack)
        {
            pocketSpace += totalCrack;
            totalCrack = 0;
        }

        if (pickedDrug == StringsAndStuff.hash)
        {
            pocketSpace += totalHash;
            totalHash = 0;
        }
            
        if (pickedDrug == StringsAndStuff.heroin)
        {
            pocketSpace += totalHeroin;
            totalHeroin = 0;
        }

        if (pickedDrug == StringsAndStuff.lsd)
        {
            pocketSpace += totalLSD;
            totalLSD = 0;
        }
            
        if (pickedDrug == StringsAndStuff.ludes)
        {
            pocketSpace += totalLudes;
            totalLudes = 0;
        }
            
        if (pickedDrug == StringsAndStuff.mdma)
        {
            pocketSpace += totalMDMA;
            totalMDMA = 0;
        }
            
        if (pickedDrug == StringsAndStuff.pcp)
        {
            pocketSpace += totalPCP;
            totalPCP = 0;
        }
            
        if (pickedDrug == StringsAndStuff.peyote)
        {
            pocketSpace += totalPeyote;
            totalPeyote = 0;
        }
            
        if (pickedDrug == StringsAndStuff.shrooms)
        {
            pocketSpace += totalShrooms;
            totalShrooms = 0;
        }
            
        if (pickedDrug == StringsAndStuff.speed)
        {
            pocketSpace += totalSpeed;
            totalSpeed = 0;
        }
            
        if (pickedDrug == StringsAndStuff.weed)
        {
            pocketSpace += totalWeed;
            totalWeed = 0;
        }

        return pickedDrug;
    }

    /// <summary>
    /// Used by the found-stash event: rolls 1 to 5 units, since Random.Range(1, 6) excludes 6, and
    /// only if that many slots are free adds them to one of all twelve drugs picked uniformly,
    /// carried or not. With 3 free slots a roll of 4 finds nothing, while a roll of 3 fills the
    /// pockets.
    /// </summary>
    private string RandomlyAddToOneDrugFromFindingStash()
    {
        string pickedDrug;
        int randomAmount = Random.Range(1, 6);

        List<string> stashedDrugs = new List<string>();
        
        stashedDrugs.Add(StringsAndStuff.cocaine);
        stashedDrugs.Add(StringsAndStuff.crack);
        stashedDrugs.Add(StringsAndStuff.hash);
        stashedDrugs.Add(StringsAndStuff.heroin);
        stashedDrugs.Add(StringsAndStuff.lsd);
        stashedDrugs.Add(StringsAndStuff.ludes);
        stashedDrugs.Add(StringsAndStuff.mdma);
        stashedDrugs.Add(StringsAndStuff.pcp);
        stashedDrugs.Add(StringsAndStuff.peyote);
        stashedDrugs.Add(StringsAndStuff.shrooms);
        stashedDrugs.Add(StringsAndStuff.speed);
        stashedDrugs.Add(StringsAndStuff.weed);

        if (pocketSpace >= randomAmount) // if user has pocket space, decrease it and add a drug...
        {
            pickedDrug = stashedDrugs[Random.Range(0, stashedDrugs.Count)];
            pocketSpace -= randomAmount;
        }
        else
        {
            // Pocket space is left as it was when nothing is found.
            pickedDrug = "You didn't have pocket space. Unlucky!";
        }

        if (pickedDrug == StringsAndStuff.cocaine)
        {
            totalCocaine += randomAmount;
        }

        if (pickedDrug == StringsAndStuff.crack)
        {
            totalCrack += randomAmount;
        }

        if (pickedDrug == StringsAndStuff.hash)
        {
            totalHash += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.heroin)
        {
            totalHeroin += randomAmount;
        }

        if (pickedDrug == StringsAndStuff.lsd)
        {
            totalLSD += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.ludes)
        {
            totalLudes += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.mdma)
        {
            totalMDMA += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.pcp)
        {
            totalPCP += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.peyote)
        {
            totalPeyote += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.shrooms)
        {
            totalShrooms += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.speed)
        {
            totalSpeed += randomAmount;
        }
            
        if (pickedDrug == StringsAndStuff.weed)
        {
            totalWeed += randomAmount;
        }
        
        return pickedDrug;
    }

    /// <summary>
    /// Chooses the news line: the first true flag wins, in the order drug bust, addict craze,
    /// express market; with no flag set, one of four fake news items is picked at random.
    /// </summary>
    public void RefreshNewsText(bool isDrugBust, bool isAddictCraze, bool isExpressMarket)
    {
        if (isDrugBust)
        {
            newsText.text = StringsAndStuff.recentDrugBust;
        }
        else if (isAddictCraze)
        {
            newsText.text = StringsAndStuff.recentAddictCraze;
        }
        else if (isExpressMarket)
        {
            newsText.text = StringsAndStuff.recentExpressMarket;
        }
        else
        {
            // determine a specific fake news!
            float randomNo = Random.Range(0.0f, 1.0f);
            // randomNo falls in bands of width fakeNewsSpacing: the first three bands pick items 1
            // to 3, and every value from three widths up to 1.0 picks item 4.
            float fakeNewsSpacing = 1.0f / StringsAndStuff.fakeNewsCount; // arbitrary number of items

            if (randomNo < fakeNewsSpacing)
            {
                newsText.text = StringsAndStuff.fakeNews1;
            }
            else if (randomNo < fakeNewsSpacing * 2)
            {
                newsText.text = StringsAndStuff.fakeNews2;
            }
            else if (randomNo < fakeNewsSpacing * 3)
            {
                newsText.text = StringsAndStuff.fakeNews3;
            }
            else
            {
                newsText.text = StringsAndStuff.fakeNews4;
            }
        }
    }

    /// <summary>
    /// Redraws free slots and carried counts from the fields; changing a count does not update its
    /// label by itself, so handlers that change carried drugs call this directly or through
    /// OpenMainScreen.
    /// </summary>
    public void RefreshPocketPanel()
    {
        pocketsTitleText.text = "POCKETS SPACE: " + pocketSpace;
        cocaineAmount.text = string.Empty + totalCocaine;
        crackAmount.text = string.Empty + totalCrack;
        hashAmount.text = string.Empty + totalHash;
        heroinAmount.text = string.Empty + totalHeroin;
        lsdAmount.text = string.Empty + totalLSD;
        ludesAmount.text = string.Empty + totalLudes;
        mdmaAmount.text = string.Empty + totalMDMA;
        pcpAmount.text = string.Empty + totalPCP;
        peyoteAmount.text = string.Empty + totalPeyote;
        shroomsAmount.text = string.Empty + totalShrooms;
        speedAmount.text = string.Empty + totalSpeed;
        weedAmount.text = string.Empty + totalWeed;
    }

    /// <summary>
    /// Buys a single unit per call; Update calls it each time the click delay passes while the
    /// cocaine buy flag is set. With 500 cash, a price of 200 and 2 free slots, two calls leave 100
    /// cash and 0 slots, and a third is refused.
    /// </summary>
    private void BuyCocaine()
    {
        // is there a drug that can be bought right now, does the user have the cash and do they have pocket space?
        if (cocainePrice != 0 && cocainePrice <= currentMoney && pocketSpace > 0)
        {
            totalCocaine++;
            pocketSpace--;
            currentMoney -= cocainePrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg); // no soup for you!
        }
    }
    
    /// <summary>
    /// Sells one unit at today's price and frees one slot; it needs only a carried unit and a
    /// nonzero price. Buying at 200 and selling after a doubling event at 400 earns 200 per unit.
    /// </summary>
    private void SellCocaine()
    {
        if (cocainePrice != 0 && totalCocaine > 0)
        {
            totalCocaine--;
            pocketSpace++;
            currentMoney += cocainePrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Same three checks as BuyCocaine: nonzero price, enough cash and at least one free slot.
    /// </summary>
    private void BuyCrack()
    {
        if (crackPrice != 0 && crackPrice <= currentMoney && pocketSpace > 0)
        {
            totalCrack++;
            pocketSpace--;
            currentMoney -= crackPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Same as SellCocaine for crack; a zero price blocks selling as well as buying.
    /// </summary>
    private void SellCrack()
    {
        if (crackPrice != 0 && totalCrack > 0)
        {
            totalCrack--;
            pocketSpace++;
            currentMoney += crackPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Hash purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyHash()
    {
        if (hashPrice != 0 && hashPrice <= currentMoney && pocketSpace > 0)
        {
            totalHash++;
            pocketSpace--;
            currentMoney -= hashPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Hash sale, one unit per call under the SellCocaine rules.
    /// </summary>
    private void SellHash()
    {
        if (hashPrice != 0 && totalHash > 0)
        {
            totalHash--;
            pocketSpace++;
            currentMoney += hashPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }
    
    /// <summary>
    /// Heroin purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyHeroin()
    {
        if (heroinPrice != 0 && heroinPrice <= currentMoney && pocketSpace > 0)
        {
            totalHeroin++;
            pocketSpace--;
            currentMoney -= heroinPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }
    
    private void SellHeroin()
    {
        if (heroinPrice != 0 && totalHeroin > 0)
        {
            totalHeroin--;
            pocketSpace++;
            currentMoney += heroinPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// LSD purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyLSD()
    {
        if (lsdPrice != 0 && lsdPrice <= currentMoney && pocketSpace > 0)
        {
            totalLSD++;
            pocketSpace--;
            currentMoney -= lsdPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    private void SellLSD()
    {
        if (lsdPrice != 0 && totalLSD > 0)
        {
            totalLSD--;
            pocketSpace++;
            currentMoney += lsdPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }
    
    /// <summary>
    /// Ludes purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyLudes()
    {
        if (ludesPrice != 0 && ludesPrice <= currentMoney && pocketSpace > 0)
        {
            totalLudes++;
            pocketSpace--;
            currentMoney -= ludesPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }
    
    private void SellLudes()
    {
        if (ludesPrice != 0 && totalLudes > 0)
        {
            totalLudes--;
            pocketSpace++;
            currentMoney += ludesPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// MDMA purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyMDMA()
    {
        if (mdmaPrice != 0 && mdmaPrice <= currentMoney && pocketSpace > 0)
        {
            totalMDMA++;
            pocketSpace--;
            currentMoney -= mdmaPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    private void SellMDMA()
    {
        if (mdmaPrice != 0 && totalMDMA > 0)
        {
            totalMDMA--;
            pocketSpace++;
            currentMoney += mdmaPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// PCP purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyPCP()
    {
        if (pcpPrice != 0 && pcpPrice <= currentMoney && pocketSpace > 0)
        {
            totalPCP++;
            pocketSpace--;
            currentMoney -= pcpPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    private void SellPCP()
    {
        if (pcpPrice != 0 && totalPCP > 0)
        {
            totalPCP--;
            pocketSpace++;
            currentMoney += pcpPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }
    /// <summary>
    /// Peyote purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyPeyote()
    {
        if (peyotePrice != 0 && peyotePrice <= currentMoney && pocketSpace > 0)
        {
            totalPeyote++;
            pocketSpace--;
            currentMoney -= peyotePrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    private void SellPeyote()
    {
        if (peyotePrice != 0 && totalPeyote > 0)
        {
            totalPeyote--;
            pocketSpace++;
            currentMoney += peyotePrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Shrooms purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyShrooms()
    {
        if (shroomsPrice != 0 && shroomsPrice <= currentMoney && pocketSpace > 0)
        {
            totalShrooms++;
            pocketSpace--;
            currentMoney -= shroomsPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    private void SellShrooms()
    {
        if (shroomsPrice != 0 && totalShrooms > 0)
        {
            totalShrooms--;
            pocketSpace++;
            currentMoney += shroomsPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Speed purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuySpeed()
    {
        if (speedPrice != 0 && speedPrice <= currentMoney && pocketSpace > 0)
        {
            totalSpeed++;
            pocketSpace--;
            currentMoney -= speedPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    private void SellSpeed()
    {
        if (speedPrice != 0 && totalSpeed > 0)
        {
            totalSpeed--;
            pocketSpace++;
            currentMoney += speedPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Weed purchase, one unit per call under the BuyCocaine rules.
    /// </summary>
    private void BuyWeed()
    {
        if (weedPrice != 0 && weedPrice <= currentMoney && pocketSpace > 0)
        {
            totalWeed++;
            pocketSpace--;
            currentMoney -= weedPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Weed sale, the last of the twelve sell methods, all following the SellCocaine rules.
    /// </summary>
    private void SellWeed()
    {
        if (weedPrice != 0 && totalWeed > 0)
        {
            totalWeed--;
            pocketSpace++;
            currentMoney += weedPrice;
            RefreshPocketPanel();
            RefreshTopBarTextsAndButtonPermissions();
            audioSource.PlayOneShot(soundPos);
        }
        else
        {
            audioSource.PlayOneShot(soundNeg);
        }
    }

    /// <summary>
    /// Takes a full city label such as "CITY: GLASGOW"; that form lets it be compared straight with
    /// the city label to refuse a trip to the current city. A string matching no case still
    /// advances the day but leaves the city unchanged.
    /// </summary>
    public void JetToNewCity(string cityname)
    {
        if (cityText.text == cityname)
        {
            return; // no funny business please! jetting to the current city is not allowed
        }
        
        // The day advances before currentCityName changes, so the events and refreshes inside
        // AdvanceToNextDay still see the old city; the refresh at the end is what switches the
        // city label and the London-only buttons.
        AdvanceToNextDay();
        
        // refreshes the city type
        switch (cityname)
        {
            case "CITY: LONDON":
                currentCityName = CityNames.LONDON;
                break;
            case "CITY: BIRMINGHAM":
                currentCityName = CityNames.BIRMINGHAM;
                break;
            case "CITY: MANCHESTER":
                currentCityName = CityNames.MANCHESTER;
                break;
            case "CITY: GLASGOW":
                currentCityName = CityNames.GLASGOW;
                break;
            case "CITY: PLYMOUTH":
                currentCityName = CityNames.PLYMOUTH;
                break;
            case "CITY: LIVERPOOL":
                currentCityName = CityNames.LIVERPOOL;
                break;
        }
        
        RefreshTopBarTextsAndButtonPermissions();
    }

    /// <summary>
    /// Runs one day: count down, clear every screen, redraw, new prices and news, interest, at most
    /// one random event, then the main screen and a gun offer roll. Reaching 0 days does not end
    /// the game here; Update sees daysLeft at or below 0 afterwards and shows the result.
    /// </summary>
    private void AdvanceToNextDay()
    {
        daysLeft--;
        CloseAllScreens();
        RefreshPocketPanel();
        RefreshTopBarTextsAndButtonPermissions();
        RefreshMarketPricesPanel();
        
        // add daily interest onto total debt
        currentDebt += (currentDebt * INTEREST_PERCENT_RATE / 100);
        
        // open random event panel
        if (Random.Range(0.0f, 1.0f) < chanceOfOfficerHardass)
        {
            OpenOfficerHardassScreen();
        }
        else if (Random.Range(0.0f, 1.0f) < chanceOfMugging)
        {
            OpenMuggingScreen();
        }
        else if (Random.Range(0.0f, 1.0f) < chanceOfFindingStash)
        {
            OpenFoundStashScreen();
        }
        
        // Opening the main screen must come after the event screens, as it refreshes the panels.
        // The gun offer is rolled after it, on top of whichever event screen is open.
        OpenMainScreen(); // last to avoid bugginess
        CheckForGunOffer();
    }

    /// <summary>
    /// Starts the police event with 1 to 9 cops, since the bound 10 is excluded, and fills the
    /// screen with current health and guns. The screen stays open until the player escapes, wins
    /// the fight or dies.
    /// </summary>
    private void OpenOfficerHardassScreen()
    {
        officerHardassScreen.SetActive(true);
        copCount = Random.Range(1, 10);
        copCountText.text = "Total cops: " + copCount;
        currentHealthText.text = "Current health: " + health;
        gunsCarriedText.text = "Guns: " + guns;
        eventAlertText.text = "What will you do?";
        audioSource.PlayOneShot(siren);
    }

    /// <summary>
    /// Each press is one escape attempt with a 40% chance. A failed attempt costs 1 or 2 health per
    /// remaining cop and then removes one cop, never going below 1: with 5 cops and a roll of 2 the
    /// player loses 10 health and faces 4. Running never opens the wounded screen or its reward.
    /// </summary>
    public void RunFromPigs()
    {
        if (Random.Range(0.0f, 1.0f) < chanceOfRunEscape)
        {
            CloseAllScreens();
            OpenMainScreen();
        }
        else
        {
            health -= copCount * Random.Range(1, 3);

            if (copCount > 1) // avoids negatives
            {
                copCount --;
            }

            currentHealthText.text = "Current health: " + health;
            copCountText.text = "Total cops: " + copCount;
            eventAlertText.text = "You've been hit! What's your next move?";
        }   
    }

    /// <summary>
    /// Each press is one round: the win chance is guns × 0.5 − 0.2, so 1 gun gives 0.3, 2 guns 0.8,
    /// and 3 or more win every round. A lost round costs 2 or 4 health per cop, so 3 cops and a
    /// roll of 2 cost 12. An event that starts with one cop ends after the first round either way.
    /// </summary>
    public void FightWithPigs()
    {
        // With no guns health drops to 0 at once, and a gunSkill of −0.2 can never beat the roll,
        // so the round is lost and Update then ends the game.
        if (guns == 0)
        {
            health = 0;
        }
        
        float gunSkill = guns * 0.5f - 0.2f;

        if (Random.Range(0.0f, 1.0f) < gunSkill)
        {
            if (copCount > 1)
            {
                copCount--;
            }
            
            eventAlertText.text = "You've killed a cop! What do you do next?";
        }
        else
        {
            health -= copCount * (Random.Range(1, 3) * 2);
            eventAlertText.text = "You've been hit! What's your next move?";
        }
        
        // This check runs after a lost round too, so with one cop left the fight ends even when
        // the player was just hit.
        if (copCount <= 1)
        {
            CloseAllScreens();
            OpenHardassWoundedScreen();
        }
        
        currentHealthText.text = "Current health: " + health;
        copCountText.text = "Total cops: " + copCount;
    }

    /// <summary>
    /// Pays a random 1000 to 7999, since Random.Range excludes 8000, as soon as the fight is won;
    /// HardassContinueButton later adds hardassKillMoney, so a win brings 6000 to 12999 in total.
    /// </summary>
    private void OpenHardassWoundedScreen()
    {
        currentMoney += Random.Range(gunPrice, 8000);
        // The attack screen is reopened under the wounded screen, keeping the fight's cop count.
        officerHardassScreen.SetActive(true);
        hardassWoundedScreen.SetActive(true);
    }

    /// <summary>
    /// CloseAllScreens also removes the attack screen that was reopened beneath the wounded screen.
    /// </summary>
    public void HardassContinueButton()
    {
        currentMoney += hardassKillMoney;
        CloseAllScreens();
        OpenMainScreen();
    }

    /// <summary>
    /// OpenMainScreen runs before the drug is removed, so the pocket panel is first drawn with the
    /// old counts; the OpenMainScreen call at the end of AdvanceToNextDay redraws it with the loss.
    /// </summary>
    private void OpenMuggingScreen()
    {
        OpenMainScreen();
        muggingScreen.SetActive(true);
        drugLostText.text = RandomlyMakeOneDrugZero();
    }

    /// <summary>
    /// Dismisses whatever event screen is open, including a gun offer opened on top of it, and
    /// returns to the main screen.
    /// </summary>
    public void BasicContinueDayButton()
    {
        CloseAllScreens();
        OpenMainScreen();
    }

    /// <summary>
    /// Opens the offer without the chance roll that CheckForGunOffer applies.
    /// </summary>
    private void OpenGunOfferScreen()
    {
        gunOfferScreen.SetActive(true);
    }

    /// <summary>
    /// Buys one gun for gunPrice and closes the offer; without enough cash nothing changes except
    /// the top bar redraw and the offer stays open, so the player must decline or dismiss it.
    /// </summary>
    public void GunYesButton()
    {
        if (currentMoney >= gunPrice)
        {
            currentMoney -= gunPrice;
            guns++;
            gunOfferScreen.SetActive(false);
        }
        
        RefreshTopBarTextsAndButtonPermissions();
    }

    public void GunNoButton()
    {
        gunOfferScreen.SetActive(false);
    }

    /// <summary>
    /// The find is applied and the pockets and top bar are redrawn at once, so the screen text and
    /// the counts agree while it is shown.
    /// </summary>
    private void OpenFoundStashScreen()
    {
        foundStashScreen.SetActive(true);
        foundDrugText.text = RandomlyAddToOneDrugFromFindingStash();
        RefreshPocketPanel();
        RefreshTopBarTextsAndButtonPermissions();
    }

    /// <summary>
    /// Runs every frame: restarts music after a track ends, checks both game-over conditions,
    /// counts down to the next advert and performs the flagged buy and sell actions at the click
    /// rate.
    /// </summary>
    private void Update()
    {
        // start the music again (silence is deafening)
        if (!audioSource.isPlaying && ! musicOff)
        {
            // PickNextAudioTrack avoids the track that just ended, and storing the new index lets
            // the next pick avoid this one in turn.
            currentTrackIndex = PickNextAudioTrack(currentTrackIndex);
            audioSource.clip = musicClips[currentTrackIndex];
            audioSource.Play();
        }
        
        // determine player fails the game!! The game over runs once, on the frame that ends the
        // game, and again only after RestartGame has closed its panel.
        if (health <= 0 && !gameOverScreen.activeInHierarchy)
        {
            health = 0; // stops health bar disappearing!
            GameOverFailedHealth();
        }

        // At the last day, debt decides the outcome, unless the player has just died. Exactly 0 debt
        // counts as a win, and the two checks cover every value, so one game-over screen always
        // shows.
        if (daysLeft <= 0 && !gameOverScreen.activeInHierarchy)
        {
            audioSource.clip = musicClips[PickNextAudioTrack(currentTrackIndex)];

            if (currentDebt > 0)
            {
                GameOverFailedDebt();
            }

            if (currentDebt <= 0)
            {
                GameOverWin();
            }
        }

        // sets timer for fullscreen advert
        advertTimeGap -= Time.deltaTime;
        // The countdown uses frame time in seconds and keeps running on every screen, game over
        // included; a fresh interstitial request follows each advert shown.
        if (advertTimeGap <= 0)
        {
            AdmobInterface.instance.ShowFullscreenAd();
            AdmobInterface.instance.RequestInterstitial();
            advertTimeGap = Constants.advertTimeGap;
        }

        // stops spam taps by only acting on held buttons once the click delay has passed
        buttonClickTimer += Time.deltaTime;
        
        // The timer is checked once and then reset by whichever flag acts, so several set flags
        // each act once per interval rather than taking turns. While no flag is set the timer
        // keeps growing, so the first action after a pause happens on the next frame.
        if (buttonClickTimer >= buttonClickDelay)
        {
            if (isCocaineBuyPressed)
            {
                buttonClickTimer = 0;
                BuyCocaine();
            }

            if (isCocaineSellPressed)
            {
                buttonClickTimer = 0;
                SellCocaine();
            }

            if (isCrackBuyPressed)
            {
                buttonClickTimer = 0;
                BuyCrack();
            }

            if (isCrackSellPressed)
            {
                buttonClickTimer = 0;
                SellCrack();
            }

            if (isHashBuyPressed)
            {
                buttonClickTimer = 0;
                BuyHash();
            }

            if (isHashSellPressed)
            {
                buttonClickTimer = 0;
                SellHash();
            }

            if (isHeroinBuyPressed)
            {
                buttonClickTimer = 0;
                BuyHeroin();
            }

            if (isHeroinSellPressed)
            {
                buttonClickTimer = 0;
                SellHeroin();
            }

            if (isLsdBuyPressed)
            {
                buttonClickTimer = 0;
                BuyLSD();
            }

            if (isLsdSellPressed)
            {
                buttonClickTimer = 0;
                SellLSD();
            }

            if (isLudesBuyPressed)
            {
                buttonClickTimer = 0;
                BuyLudes();
            }

            if (isLudesSellPressed)
            {
                buttonClickTimer = 0;
                SellLudes();
            }

            if (isMdmaBuyPressed)
            {
                buttonClickTimer = 0;
                BuyMDMA();
            }

            if (isMdmaSellPressed)
            {
                buttonClickTimer = 0;
                SellMDMA();
            }

            if (isPcpBuyPressed)
            {
                buttonClickTimer = 0;
                BuyPCP();
            }

            if (isPcpSellPressed)
            {
                buttonClickTimer = 0;
                SellPCP();
            }

            if (isPeyoteBuyPressed)
            {
                buttonClickTimer = 0;
                BuyPeyote();
            }

            if (isPeyoteSellPressed)
            {
                buttonClickTimer = 0;
                SellPeyote();
            }

            if (isShroomsBuyPressed)
            {
                buttonClickTimer = 0;
                BuyShrooms();
            }

            if (isShroomsSellPressed)
            {
                buttonClickTimer = 0;
                SellShrooms();
            }

            if (isSpeedBuyPressed)
            {
                buttonClickTimer = 0;
                BuySpeed();
            }

            if (isSpeedSellPressed)
            {
                buttonClickTimer = 0;
                SellSpeed();
            }
            
            if (isWeedBuyPressed)
            {
                buttonClickTimer = 0;
                BuyWeed();
            }

            if (isWeedSellPressed)
            {
                buttonClickTimer = 0;
                SellWeed();
            }
        }
    }

    /// <summary>
    /// The three game-over methods share the same steps: redraw the main screen, show the game-over
    /// panel, set the reason and show the score. Activating the panel is what stops Update from
    /// running a game over again.
    /// </summary>
    private void GameOverFailedHealth()
    {
        OpenMainScreen();
        gameOverScreen.SetActive(true);
        reasonText.text = "You died";
        finalScoreText.text = "SCORE: " + CalculateFinalScore();
    }
    
    /// <summary>
    /// Chosen by Update when the days run out with a debt above 0.
    /// </summary>
    private void GameOverFailedDebt()
    {
        OpenMainScreen();
        gameOverScreen.SetActive(true);
        reasonText.text = "You failed to pay your debt in time";
        finalScoreText.text = "SCORE: " + CalculateFinalScore();
    }

    /// <summary>
    /// Chosen by Update when the days run out with a debt of 0 or below.
    /// </summary>
    private void GameOverWin()
    {
        OpenMainScreen();
        gameOverScreen.SetActive(true);
        reasonText.text = "Well done! You made it into the big-time. Submit your score to see how you rank against the worlds top hustlers";
        finalScoreText.text = "SCORE: " + CalculateFinalScore();
    }

    /// <summary>
    /// Debt counts against the score twice: 2000 banked, 3000 in cash and 1000 of debt score 2000 +
    /// 3000 − 2000 = 3000. Drugs carried or stashed add nothing, and the score can be negative.
    /// </summary>
    private int CalculateFinalScore()
    {
        // add total banked, minus twice total debt, plus total currentMoney
        return bankedMoney + currentMoney - (currentDebt * 2);
    }

    /// <summary>
    /// Returns money, debt, days, slots, allowance, bank, guns, health and every drug count to
    /// their starting values and the player to London, then opens the name screen.
    /// </summary>
    public void RestartGame()
    {
        // An empty name skips every name code on the next entry unless the player types one again.
        // The music state is not reset here. Prices and news are picked again by
        // OpenNameInputScreen below.
        playerName = string.Empty;
        currentMoney = Constants.startMoney;
        currentDebt = Constants.startDebt;
        daysLeft = Constants.startDaysLeft;
        pocketSpace = Constants.startPocketSpace;
        maxBorrow = Constants.startMaxBorrow;
        bankedMoney = 0;
        guns = 0;
        health = Constants.startHealth;
        
        totalCocaine = 0;
        totalCrack = 0;
        totalHash = 0;
        totalHeroin = 0;
        totalLSD = 0;
        totalLudes = 0;
        totalMDMA = 0;
        totalPCP = 0;
        totalPeyote = 0;
        totalShrooms = 0;
        totalSpeed = 0;
        totalWeed = 0; // amount of each drug that the player is carrying at the moment (their kush)
    
        // drug stash sums
        stashedCocaine = 0;
        stashedCrack = 0;
        stashedHash = 0;
        stashedHeroin = 0;
        stashedLSD = 0;
        stashedLudes = 0;
        stashedMDMA = 0;
        stashedPCP = 0;
        stashedPeyote = 0;
        stashedShrooms = 0;
        stashedSpeed = 0;
        stashedWeed = 0; // amount of each drug that the player has stashed at their home in "London"
        
        // cityText keeps the old label until the next top-bar refresh, which the main screen
        // performs when it opens.
        currentCityName = CityNames.LONDON;
        
        CloseAllScreens();
        OpenNameInputScreen();
    }

    /// <summary>
    /// Picks a random index and, if it equals the currentTrackIndex field, steps one forward with
    /// wraparound: with five clips and current track 4, a roll of 4 gives (4 + 1) % 5 = 0. With two
    /// or more clips the result always differs from currentTrackIndex.
    /// </summary>
    private int PickNextAudioTrack(int currentTrack)
    {
        int newTrackIndex = Random.Range(0, musicClips.Length);
        if (newTrackIndex != currentTrackIndex)
        {
            return newTrackIndex;
        }
        else
        {
            return (newTrackIndex + 1) % musicClips.Length; // moves on by one (wrapping round) to ensure its picking a new track
        }
    }

    /// <summary>
    /// Hands a store link to Application.OpenURL, which leaves the game for the platform's browser
    /// or store app.
    /// </summary>
    public void OpenPremiumVersionURL()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.premium");
    }

    /// <summary>
    /// Flips the flag instead of setting it, so paired press and release calls give buying while
    /// held; a single call leaves cocaine buying every interval until the next call.
    /// </summary>
    public void ToggleCocaineBuy()
    {
        if (isCocaineBuyPressed)
        {
            isCocaineBuyPressed = false;
        }
        else
        {
            isCocaineBuyPressed = true;
        }
    }

    /// <summary>
    /// Same flip for selling; while set, Update sells one unit per interval until none is carried,
    /// then plays the refusal sound each interval.
    /// </summary>
    public void ToggleCocaineSell()
    {
        if (isCocaineSellPressed)
        {
            isCocaineSellPressed = false;
        }
        else
        {
            isCocaineSellPressed = true;
        }
    }

    public void ToggleCrackBuy()
    {
        if (isCrackBuyPressed)
        {
            isCrackBuyPressed = false;
        }
        else
        {
            isCrackBuyPressed = true;
        }
    }

    public void ToggleCrackSell()
    {
        if (isCrackSellPressed)
        {
            isCrackSellPressed = false;
        }
        else
        {
            isCrackSellPressed = true;
        }
    }

    public void ToggleHashBuy()
    {
        if (isHashBuyPressed)
        {
            isHashBuyPressed = false;
        }
        else
        {
            isHashBuyPressed = true;
        }
    }

    public void ToggleHashSell()
    {
        if (isHashSellPressed)
        {
            isHashSellPressed = false;
        }
        else
        {
            isHashSellPressed = true;
        }
    }

    public void ToggleHeroinBuy()
    {
        if (isHeroinBuyPressed)
        {
            isHeroinBuyPressed = false;
        }
        else
        {
            isHeroinBuyPressed = true;
        }
    }

    public void ToggleHeroinSell()
    {
        if (isHeroinSellPressed)
        {
            isHeroinSellPressed = false;
        }
        else
        {
            isHeroinSellPressed = true;
        }
    }

    /// <summary>
    /// Drives isLsdBuyPressed, which Update reads before calling BuyLSD.
    /// </summary>
    public void ToggleLSDBuy()
    {
        if (isLsdBuyPressed)
        {
            isLsdBuyPressed = false;
        }
        else
        {
            isLsdBuyPressed = true;
        }
    }

    public void ToggleLsdSell()
    {
        if (isLsdSellPressed)
        {
            isLsdSellPressed = false;
        }
        else
        {
            isLsdSellPressed = true;
        }
    }

    public void ToggleLudesBuy()
    {
        if (isLudesBuyPressed)
        {
            isLudesBuyPressed = false;
        }
        else
        {
            isLudesBuyPressed = true;
        }
    }

    public void ToggleLudesSell()
    {
        if (isLudesSellPressed)
        {
            isLudesSellPressed = false;
        }
        else
        {
            isLudesSellPressed = true;
        }
    }

    public void ToggleMdmaBuy()
    {
        if (isMdmaBuyPressed)
        {
            isMdmaBuyPressed = false;
        }
        else
        {
            isMdmaBuyPressed = true;
        }
    }

    public void ToggleMdmaSell()
    {
        if (isMdmaSellPressed)
        {
            isMdmaSellPressed = false;
        }
        else
        {
            isMdmaSellPressed = true;
        }
    }

    public void TogglePcpBuy()
    {
        if (isPcpBuyPressed)
        {
            isPcpBuyPressed = false;
        }
        else
        {
            isPcpBuyPressed = true;
        }
    }

    public void TogglePcpSell()
    {
        if (isPcpSellPressed)
        {
            isPcpSellPressed = false;
        }
        else
        {
            isPcpSellPressed = true;
        }
    }

    public void TogglePeyoteBuy()
    {
        if (isPeyoteBuyPressed)
        {
            isPeyoteBuyPressed = false;
        }
        else
        {
            isPeyoteBuyPressed = true;
        }
    }

    public void TogglePeyoteSell()
    {
        if (isPeyoteSellPressed)
        {
            isPeyoteSellPressed = false;
        }
        else
        {
            isPeyoteSellPressed = true;
        }
    }

    public void ToggleShroomsBuy()
    {
        if (isShroomsBuyPressed)
        {
            isShroomsBuyPressed = false;
        }
        else
        {
            isShroomsBuyPressed = true;
        }
    }

    public void ToggleShroomsSell()
    {
        if (isShroomsSellPressed)
        {
            isShroomsSellPressed = false;
        }
        else
        {
            isShroomsSellPressed = true;
        }
    }

    public void ToggleSpeedBuy()
    {
        if (isSpeedBuyPressed)
        {
            isSpeedBuyPressed = false;
        }
        else
        {
            isSpeedBuyPressed = true;
        }
    }

    public void ToggleSpeedSell()
    {
        if (isSpeedSellPressed)
        {
            isSpeedSellPressed = false;
        }
        else
        {
            isSpeedSellPressed = true;
        }
    }

    public void ToggleWeedBuy()
    {
        if (isWeedBuyPressed)
        {
            isWeedBuyPressed = false;
        }
        else
        {
            isWeedBuyPressed = true;
        }
    }

    /// <summary>
    /// The last of the twenty-four toggles; each flag belongs to one drug and one direction, and
    /// none of them is cleared by RestartGame.
    /// </summary>
    public void ToggleWeedSell()
    {
        if (isWeedSellPressed)
        {
            isWeedSellPressed = false;
        }
        else
        {
            isWeedSellPressed = true;
        }
    }
}
