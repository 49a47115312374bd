// every drug name and news story the player reads
public class StringsAndStuff {

    /// <summary>
    /// Names are in capitals and shown as they stand: the found-drug text plus POCKETAMOUNT must
    /// equal a pocket tag upper-cased, as LSD gives LSDPOCKETAMOUNT, and the stash reads
    /// COCAINE(0).
    /// </summary>
    public const string cocaine = "COCAINE";
    public const string crack = "CRACK";
    public const string hash = "HASH";
    public const string heroin = "HEROIN";
    public const string lsd = "LSD";
    public const string ludes = "LUDES";
    public const string mdma = "MDMA";
    public const string pcp = "PCP";
    public const string peyote = "PEYOTE";
    public const string shrooms = "SHROOMS";
    public const string speed = "SPEED";
    public const string weed = "WEED";

    // city event headlines
    public const string recentDrugBust = "DRUG BUST! The cops raided a big supplier. One drug is now worth a fortune!";
    /// <summary>
    /// The news shows the headline of the event that fired; the tests pair bust and craze with one
    /// price above its range, express market with one below.
    /// </summary>
    public const string recentAddictCraze = "ADDICT CRAZE! The users can't get enough. One drug is now worth a fortune!";
    public const string recentExpressMarket = "EXPRESS MARKET! A new supplier is flooding the streets. One drug is going cheap!";

    // fake news, shown when nothing happens in the city
    public const int fakeNewsCount = 4;
    /// <summary>
    /// With no event, the news is one of these four, and fakeNewsCount matches their count.
    /// </summary>
    public const string fakeNews1 = "Local man says his pigeon can count to ten. Pigeon declines to comment.";
    public const string fakeNews2 = "Rain expected all month. Umbrella sales through the roof.";
    public const string fakeNews3 = "Council promises to fill every pothole by the year 2099.";
    public const string fakeNews4 = "Football team loses again. Fans say they saw it coming.";
}
