// the range each drug's street price is picked from, in pounds. Each max is below twice its min.
public class DrugPrices {

    /// <summary>
    /// Cocaine's lowest price, 15000, is above the starting 2000 cash plus the 10000 most that can
    /// be borrowed, 12000 in all.
    /// </summary>
    public const int cocaineMin = 15000;
    public const int cocaineMax = 29000;
    public const int crackMin = 2500;
    public const int crackMax = 4500;
    public const int hashMin = 450;
    public const int hashMax = 850;
    public const int heroinMin = 5500;
    public const int heroinMax = 10000;
    public const int lsdMin = 1000;
    public const int lsdMax = 1900;
    /// <summary>
    /// Ludes are the cheapest drug: 100 units, the starting pocket space, cost 1100 to 2000, within
    /// the starting 2000 cash.
    /// </summary>
    public const int ludesMin = 11;
    public const int ludesMax = 20;
    public const int mdmaMin = 1200;
    public const int mdmaMax = 2200;
    public const int pcpMin = 900;
    public const int pcpMax = 1700;
    public const int peyoteMin = 200;
    public const int peyoteMax = 380;
    public const int shroomsMin = 600;
    public const int shroomsMax = 1100;
    public const int speedMin = 90;
    public const int speedMax = 170;
    public const int weedMin = 300;
    public const int weedMax = 560;
}
