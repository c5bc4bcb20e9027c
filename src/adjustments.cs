using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// Every field here is static, so Unity does not serialize them or show them in the Inspector;
/// runtime changes last across scene loads until the domain reloads.
/// </summary>
public class adjustments : MonoBehaviour
{

    private string Filepath;
    //for languages
    public static Languages languageMessages = new Languages();


    //variables for pachinko Machine
    public static float pachinkoSpawnTime = 1.5f; //normal pachinko speed
    /// <summary>
    /// Float literals need the f suffix; 0.05 alone is a double and will not assign to a float
    /// field.
    /// </summary>
    public static float pachinkoSpawnTimeUpgrade = 0.05f; //speed increase per upgrade
    public static float slotbonusUpgrade = 0.05f; //variations on the slot/bonub tables
    public static float pachinkoMultiUpgrade = 0.5f; //range of possible multipliers
    public static int initialPJP = 5000; //initial pachinko jackpot
    public static int PJPupgarde = 5000; //pachinko jackpod increae per upgrade

    //variables for slot machine
    public static int slotReward111 = 50; //multiplier for the cahsback 111
    public static int slotReward444 = 100; // multiplier for the cashback 444
    /// <summary>
    /// 300 and 200 are int literals converted implicitly to float, so no suffix is needed here.
    /// </summary>
    public static float slot222Duration = 300; //cashbckl duration of 222
    public static float slot777duration = 200; //cahsback duration of 777

    //variables for UFO Catcher
    public static int initalUfoChance = 3; //initia multipler range for possibility of jackpot
    public static int UFOchanceUpgarde = 1; // increase in the range per upgrade
    public static int UFOjackpot = 500; //initial jackpot multiplier of ufo jackpot
    public static int UFOJPupgrade = 200;//increase in the ufo jackpor per upgrade

    //variables for cannon shooter
    public static float initialCannonRate = 1f; // initial period for fishies to respawn
    public static float cannonRateupgarde = 0.05f; // time to respawn, decrease per upgrade
    public static float cannonRewardUpgrade = 0.5f; // entanment of range of value per fish, increase with upgrade
    public static int cannonDamage = 2; // initial damge
    public static int cannonDincrease = 1; // damage inccrease per upgrade

    //variables for mini pinball
    public static int initialPinballChance = 3; //initial chance for hitting the jackpot
    public static int pinballChanceUpgrade = 1; //inreasing the chance for jackpot per upgrade
    public static int pinballJP = 500; //initial jackpot
    public static int pinBallJPIncrease = 200; // jackpot value increase per upgrade
    public static float pinBallMultiplierUpgrade = 0.5f; //broadning the spectrum for possible ball muliplers

    //variables for treasure chest
    public static int intialBonusChance = 4; //initial chance for jackpot
    public static int bonusChanceUpgrade = 1; // increasing the chance per upgrade
    public static int bonusJP = 500; //initial jackpot
    public static int bonusJPUpgrade = 500; //jackpot value increase per upgrade
    public static int initalBonusTop = 3; // initial difficulty of the bonus, allocating how many sprites will be treasures over that of the pirates
    public static int bonusTopUpgrade = 1; //istead of reducing the treasures per upgrade, the upgarde instead  increases the pirates;


    //upgrade parameters DEPRECIATED
    public static int[] levelRequirement = {0, 500, 1000, 5000, 50000, 150000, 500000, 1000000, 10000000, 50000000, 500000000,}; // the initial levek requirements
    /// <summary>
    /// These tables are int: levelRequirement tops out at 500,000,000, inside int's 2,147,483,647
    /// limit, but one more tenfold step (5,000,000,000) would overflow it.
    /// </summary>
    public static int[] upgradesCost = { 50, 100, 500, 2000, 5000, 10000, 100000, 500000,1000000,2000000,}; //the points upgraded for each level
    
    
    //upgrade paramters
    public static float doubgunCharge = 0.005f; //initial rate for doublecharge by snipinng
    /// <summary>
    /// Each per-upgrade increase in this block is a tenth of its starting rate, e.g. 0.0005 against
    /// 0.005 here and 0.005 against 0.05 for game steal and slot trick.
    /// </summary>
    public static float doubeGIncrease = 0.0005f; // increase in rate of double charge per upgrade
    public static int doubleChargeDuration = 100; // percent removed from the doublr charge counter
    public static int DGDincrease = 20; //increase in the duration per upgrade (20% of the remain time)
    public static float gameStealCharge = 0.05f; //initial rate for game steal by snipinng
    public static float gameStealIncrease = 0.005f; // increase in rate of doublecharge per upgrade
    public static float slotTrickCharge = 0.05f; // initial rate for slot trick charge by spinning slot
    public static float slottrickIncrease = 0.005f; // increase in rate for slot trick charge per upgrade
    public static int slotTrickDuration = 30; // initial duration for the 3 bonuses in slots
    public static int sTDincrease = 6; //6% increase in rate for charge
    public static float seasameopenCharge = 0.005f; // initial rate for seasame open charge from bonus 2 wins
    public static float seasameIncrease = 0.0005f; // incrfease in the rate for seasame open charge per upgrade
    public static int seasameOpenDuration = 100; // 100% duration for seasame open
    public static int SODincrease = 20; //increase in the seasame open dutation per upgrade (20% of duration)

    //real money for buttons
    public static string[] realmoney =
    {
        "$0.99",
    };

    //volume
    public static float volume2 = 1;
    public static float volume = 1;

    //for language
    public static int language = 0;

    // for investments:
    public static int[] investmentReturn = { 10, 50, 30, 50, 100, 300, 500, 1000, 2500, 10000, 5000, 25000, 50000, 250000, 150000 }; // possible return
    /// <summary>
    /// investmentReturn, coolDown and investmentPrice each hold 15 entries; editing one of them
    /// without the others leaves their lengths unequal.
    /// </summary>
    public static int[] coolDown = { 600,5400, 1800, 5400, 1200, 3600, 1800, 1800, 2700, 5400, 1800, 3600, 5400, 5400, 2700 }; // possible cooldown
    public static int[] investmentPrice = { 50, 150, 300, 1000, 2000, 4000, 10000,20000, 40000, 250000, 250000, 750000, 1000000, 5000000, 5000000 }; // possible investment price
}
