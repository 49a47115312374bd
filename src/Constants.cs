// the starting state of every game, and the game's timings
public class Constants {

    public const int startMoney = 2000; // cash in hand at the start
    public const int startDebt = 5000; // owed to the loan shark at the start
    public const int startDaysLeft = 30; // days until game over
    public const int startPocketSpace = 100; // units of drugs the player can carry
    public const int startHealth = 100;
    public const int startMaxBorrow = 10000; // the most the loan shark lends over a whole game
    public const int advertTimeGap = 90; // seconds of play between full-screen adverts
}
