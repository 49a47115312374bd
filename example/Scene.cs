// The game's scene as the start builds it, in place of the Unity scene file: one object for each
// tag that GameController looks up, with the component it reads, then the advert and controller
// objects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {

    // every screen and panel, in the order CloseAllScreens closes them
    public static readonly string[] screenTags =
    {
        "NameInputScreen", "MainScreen", "CitySelectPanel", "OfficerHardassScreen", "HardassWoundedScreen",
        "GunOfferScreen", "LoanSharkPanel", "BankPanel", "MuggingScreen", "FoundStashScreen", "GameOverPanel",
        "DoctorPanel", "StashPanel", "InstructionsPanel"
    };

    // the city buttons, which work in London alone
    public static readonly string[] buttonTags = { "LoanSharkButton", "BankButton", "DoctorButton", "StashButton" };

    private static readonly string[] inputFieldTags = { "InputFieldRepay", "InputFieldBorrow", "InputFieldWithdraw", "InputFieldDeposit" };

    private static readonly string[] textTags =
    {
        "NameText", "CashText", "DebtText", "CityText", "DaysLeftText",
        "CocainePriceText", "CrackPriceText", "HashPriceText", "HeroinPriceText", "LSDPriceText", "LudesPriceText",
        "MDMAPriceText", "PCPPriceText", "PeyotePriceText", "ShroomsPriceText", "SpeedPriceText", "WeedPriceText",
        "PocketsTitleText", "CocainePocketAmount", "CrackPocketAmount", "HashPocketAmount", "HeroinPocketAmount",
        "LSDPocketAmount", "LudesPocketAmount", "MDMAPocketAmount", "PCPPocketAmount", "PeyotePocketAmount",
        "ShroomsPocketAmount", "SpeedPocketAmount", "WeedPocketAmount",
        "NewsText", "CopCountText", "CurrentDamageText", "GunsCarriedText", "EventAlertText", "MaxBorrowText",
        "DrugLostText", "FoundDrugText", "BankBalanceText", "ReasonText", "FinalScoreText", "DoctorFeeText",
        "CocaineStashText", "CrackStashText", "HashStashText", "HeroinStashText", "LSDStashText", "LudesStashText",
        "MDMAStashText", "PCPStashText", "PeyoteStashText", "ShroomsStashText", "SpeedStashText", "WeedStashText"
    };

    /// <summary>
    /// Builds the scene, keyed by tag, and by name for the two untagged script objects. The
    /// controller wakes as it is added, so the name input screen is open on return.
    /// </summary>
    public static Dictionary<string, GameObject> Build()
    {
        Dictionary<string, GameObject> scene = new Dictionary<string, GameObject>();

        foreach (string tag in screenTags.Concat(buttonTags).Concat(inputFieldTags).Concat(textTags))
        {
            scene[tag] = new GameObject(tag);
            scene[tag].tag = tag;
        }

        foreach (string tag in buttonTags)
        {
            scene[tag].AddComponent<Button>();
        }

        foreach (string tag in inputFieldTags)
        {
            scene[tag].AddComponent<InputField>();
        }

        foreach (string tag in textTags)
        {
            scene[tag].AddComponent<Text>();
        }

        scene["AdmobInterface"] = new GameObject("AdmobInterface");
        scene["AdmobInterface"].AddComponent<AdmobInterface>();

        // The controller reads its audio source as it wakes, so the source comes first.
        scene["GameController"] = new GameObject("GameController");
        scene["GameController"].AddComponent<AudioSource>();
        scene["GameController"].AddComponent<GameController>();

        return scene;
    }

    // One frame: the time it took, then each script's Update.
    public static void RunFrame(Dictionary<string, GameObject> scene, float deltaTime)
    {
        Time.deltaTime = deltaTime;

        foreach (GameObject gameObject in scene.Values)
        {
            gameObject.SendMessage("Update");
        }
    }
}
