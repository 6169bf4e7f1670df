using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds every tunable number as a pair: an Inspector default field and a Remote_ property that
/// game code reads. A Remote_ property always ends up holding either the remote value or that
/// default, so the defaults must stay valid on their own.
/// </summary>
public class RemoteSettingsManager : MonoBehaviour
{
    //References to object instance to allow Singleton pattern
    private static RemoteSettingsManager instance;
    /// <summary>
    /// Stays null until an Awake has run, so scripts that read Instance in their own Awake can get
    /// null if they run first.
    /// </summary>
    public static RemoteSettingsManager Instance{ get{return instance;} }

    //Timeout for the remote settings to become available. If this time lapses, the default settings are loaded
    [Tooltip("Timeout for the remote settings to become available, prior to use the default settings")]
    public float Timeout = 0.125f;

    //Integer that counts when the number of parameters that have been synced
    public int NumberOfRemoteParametersReady { get; set; }
    //Integer that defines the number of remote parameters expected
    public int numberOfRemoteParametersToSync = 53;

    //Variables to synchronize the Ad System with remote settings
    [Space]
    [Header("ADV")]

    //How many extra resurrections does the player get after watching the Ad from dying scene (GameOver_Scene)
    public int resurrectionsForWatchedADV = 1;
    public int Remote_resurrectionsForWatchedADV {get; private set;}

    //How many lives does the player get after watching the Ad from Main Menu (Main_Scene)
    public int livesForWatchedADV = 5;
    public int Remote_livesForWatchedADV { get; private set; }

   //To finish the Timed Ad countdown 
    public int timedADVWaitIntervalSeconds = 480; // Seconds
    public int Remote_timedADVWaitIntervalSeconds { get; private set; }

   //Credits given on timed ad 
    public int creditsForTimedAds = 100;
    public int Remote_creditsForTimedAds {get; private set;}

    //Minimun amount of time that needs to pass since app has started to be able to see a timed ad
    public int timeSinceStartUpBeforeAd = 240; //Seconds
    public int Remote_timeSinceStartUpBeforeAd {get; private set;}

    //Minimun amount of time that needs to pass since the last ad to be able to see a new timed ad
    public int minTimeToWaitAfterAd = 90; // Seconds
    public int Remote_minTimeToWaitAfterAd {get; private set;}

    //Time that needs to be spent in the GameOver scene before Ad system checks to show two consecutive asterisks offer
    public int timeBetweenDoubleAsteriskAd = 3600; // Seconds
    public int Remote_timeBetweenDoubleAsteriskAd { get; private set; }

    //Variables to synchronize the Lives Recharge System with remote settings   
    [Header("LIVES RECHARGE SYSTEM")]

    //Time in total seconds to fill a lives' bar
    public int livesRechargeTotalSeconds = 600; // Seconds
    public int Remote_livesRechargeTotalSeconds { get; private set; }
    //How many lives can the player accumulate at most
    public int livesRechargeTankCapacity = 15;
    public int Remote_livesRechargeTankCapacity { get; private set; }
    //How many lives will the player have at the beggining of the game
    public int firstLaunchLives = 15;
    public int Remote_firstLaunchLives { get; private set; }
    //Velocitys of the areas
    [Header("VELOCITY AREAS")]
    public float slowDownAreasVelocity = 60f;
    public float Remote_slowDownAreasVelocity {get; private set;}
    public float speedAreasVelocity = 10;
    public float Remote_speedAreasVelocity {get; private set;}

    //Win Parameters
    [Header("WIN PARAMETERS")]
    public float winZoneDistance = 0.25f;
    public float Remote_winZoneDistance {get; private set;}
    public float winZoneTime = 1;
    public float Remote_winZoneTime {get; private set;}

    //Revive Parameters
    //When player dies, he can place once revive node per 1 second from the last time he died up to a hard limit
    //the variables is used to store this hard limit and the timer is the delay between placing each node
    [Header("REVIVE PARAMETERS")]
    public float minReviveTime = 5;
    public float Remote_minReviveTime {get; private set;}
    public float reviveTimeForEachNode = 1;
    public float Remote_reviveTimeForEachNode {get; private set;}

    //Reward Variables
    [Space]
    [Header("REWARD SYSTEM VARIABLES")]
    public int rewardTimerTotalSeconds = 14400; //Seconds
    public int Remote_rewardTimerTotalSeconds { get; private set; }
    //Represents the probability of getting each availabe tipe of rewards
    [Header("Credits")]
    public int rewardCreditsProbability = 75;
    public int Remote_rewardCreditsProbability { get; private set; }
    //These variables represent the minimum and maximum amount of credits the player can receive when the tier 1 wheel is avaible
    public int rewardCreditsMinReward = 100;
    public int Remote_rewardCreditsMinReward { get; private set; }
    public int rewardCreditsMaxReward = 300;
    public int Remote_rewardCreditsMaxReward { get; private set; }

    [Header("Resurrection")]
    public int rewardResurrectionProbability = 18;
    public int Remote_rewardResurrectionProbability { get; private set; }
    //These variables represent the minimum and maximum amount of extra revives the player can receive when the tier 1 wheel is avaible
    public int rewardResurrectionMinReward = 1;
    public int Remote_rewardResurrectionMinReward { get; private set; }
    public int rewardResurrectionMaxReward = 3;
    public int Remote_rewardResurrectionMaxReward { get; private set; }

    [Header("Infinite Time")]
    public int rewardInfTimeProbability = 5;
    public int Remote_rewardInfTimeProbability { get; private set; }
    //These variables represent the minimum and maximum amount of extra time the player can receive when the tier 1 wheel is avaible
    public int rewardInfTimeMinReward = 1;
    public int Remote_rewardInfTimeMinReward { get; private set; }
    public int rewardInfTimeMaxReward = 2;
    public int Remote_rewardInfTimeMaxReward { get; private set; }

    [Header("Immortality")]
    public int rewardImmortalityProbability = 2;
    public int Remote_rewardImmortalityProbability { get; private set; }
   //These variables represent the minimum and maximum amount of extra immortality uses the player can receive when the tier 1 wheel is avaible
    public int rewardImmortalityMinReward = 1;
    public int Remote_rewardImmortalityMinReward { get; private set; }
    public int rewardImmortalityMaxReward = 1;
    public int Remote_rewardImmortalityMaxReward { get; private set; }

    //SHOP VARIABLES
    [Space]
    [Header("SHOP")]

    [Header("Shop Life Tiers")]
    //Quantities of lives that can be bought in the shop in each tier.
    public int shopLifeTier1Quantity = 15;
    public int Remote_shopLifeTier1Quantity { get; private set; }
    public int shopLifeTier2Quantity = 50;
    public int Remote_shopLifeTier2Quantity { get; private set; }
    public int shopLifeOutsideTierQuantity = 5;
    public int Remote_shopLifeOutsideTierQuantity { get; private set; }
    //Prices of lives.
    public int shopLifeTier1Price = 5000;
    public int Remote_shopLifeTier1Price { get; private set; }
    public int shopLifeTier2Price = 15000;
    public int Remote_shopLifeTier2Price { get; private set; }
    public int shopLifeOutsideTierPrice = 2000;
    public int Remote_shopLifeOutsideTierPrice { get; private set; }

    [Header("Shop Revive Tiers")]
    //Quantities of revives that can be bought in the shop in each tier.
    public int shopReviveTier1Quantity = 5;
    public int Remote_shopReviveTier1Quantity { get; private set; }
    public int shopReviveTier2Quantity;
    public int Remote_shopReviveTier2Quantity { get; private set; }
    public int shopReviveOutsideTierQuantity;
    public int Remote_shopReviveOutsideTierQuantity { get; private set; }
    //Prices of revives.
    public int shopReviveTier1Price = 5000;
    public int Remote_shopReviveTier1Price { get; private set; }
    public int shopReviveTier2Price;
    public int Remote_shopReviveTier2Price { get; private set; }
    public int shopReviveOutsideTierPrice;
    public int Remote_shopReviveOutsideTierPrice { get; private set; }

    [Header("Shop Time Tiers")]
    //Quantities of times that can be bought in the shop in each tier.
    public int shopTimeTier1Quantity = 1;
    public int Remote_shopTimeTier1Quantity { get; private set; }
    public int shopTimeTier2Quantity = 5;
    public int Remote_shopTimeTier2Quantity { get; private set; }
    public int shopTimeOutsideTierQuantity = 1;
    public int Remote_shopTimeOutsideTierQuantity { get; private set; }
    //Prices of time.
    public int shopTimeTier1Price = 1500;
    public int Remote_shopTimeTier1Price { get; private set; }
    public int shopTimeTier2Price = 6500;
    public int Remote_shopTimeTier2Price { get; private set; }
    public int shopTimeOutsideTierPrice = 1500;
    public int Remote_shopTimeOutsideTierPrice { get; private set; }

    [Header("Shop Immortality Tiers")]
    //Quantities of immortality that can be bought in the shop in each tier.
    public int shopImmortalityTier1Quantity = 1;
    public int Remote_shopImmortalityTier1Quantity { get; private set; }
    public int shopImmortalityTier2Quantity = 5;
    public int Remote_shopImmortalityTier2Quantity { get; private set; }
    public int shopImmortalityOutsideTierQuantity = 1;
    public int Remote_shopImmortalityOutsideTierQuantity { get; private set; }
    //Prices of immortality.
    public int shopImmortalityTier1Price = 2500;
    public int Remote_shopImmortalityTier1Price { get; private set; }
    public int shopImmortalityTier2Price = 11000;
    public int Remote_shopImmortalityTier2Price { get; private set; }
    public int shopImmortalityOutsideTierPrice = 2500;
    public int Remote_shopImmortalityOutsideTierPrice { get; private set; }

    //To check if the Remote Settings were loaded, if not, we use the default values
    public bool Ready { get; private set; }


    /// <summary>
    /// Loads every Remote_ value from the currently cached remote settings, using the Inspector
    /// fields as fallbacks. This runs before any update arrives, so the game starts with cached or
    /// default values rather than zeros.
    /// </summary>
    private void Awake() {
        //PATTERN SINGLETON
        //This pattern guarantees that any GameObject Script that contains the variables from this script
        //don't get their variables separetly in every scene they're used.
        //Here we only instantiate the original GameObject Script once because this is the only script
        //that has settings in the Inspector
        //FOR BEST PERFORMANCE THIS WOULD NEED TO BE THE FIRST SCRIPT TO BE LOADED AT THE START

        if(instance != null && instance != this) {
            // A copy placed in a later scene removes itself here, so only the first instance's
            // Inspector values are ever used as defaults.
            Destroy(this.gameObject);
            // Returning stops the duplicate from overwriting the Remote_ values or subscribing to
            // updates a second time.
            return;
        } else {
            instance = this;
        }
        // The surviving instance carries its loaded values across scene changes instead of being
        // rebuilt in each scene.
        DontDestroyOnLoad(this.gameObject);

        //Sync public variables with local variables 
        Remote_resurrectionsForWatchedADV = RemoteSettings.GetInt("resurrections_for_watched_ADV", resurrectionsForWatchedADV);
        // Each key string here must match the key in the remote configuration exactly; an unknown
        // key silently returns the default, so a typo looks just like a missing remote value.
        Remote_livesForWatchedADV = RemoteSettings.GetInt("lives_for_watched_ADV", livesForWatchedADV);
        Remote_timedADVWaitIntervalSeconds = RemoteSettings.GetInt("timedADV_wait_interval_seconds", timedADVWaitIntervalSeconds);
        Remote_creditsForTimedAds = RemoteSettings.GetInt("timedADV_credits_added", creditsForTimedAds);
        Remote_timeSinceStartUpBeforeAd = RemoteSettings.GetInt("adv_time_since_startup_before_timedAD", timeSinceStartUpBeforeAd);
        Remote_minTimeToWaitAfterAd = RemoteSettings.GetInt("adv_min_time_to_wait_after_ad_before_timedAD", minTimeToWaitAfterAd);
        Remote_timeBetweenDoubleAsteriskAd = RemoteSettings.GetInt("adv_time_between_double_asterisk_offer", timeBetweenDoubleAsteriskAd);

        // Recharge time is per full bar of lives, so with the defaults of 600 seconds and a tank
        // of 15, each life takes 40 seconds if the bar fills evenly.
        Remote_livesRechargeTotalSeconds = RemoteSettings.GetInt("lives_recharge_totalseconds", livesRechargeTotalSeconds);
        Remote_livesRechargeTankCapacity = RemoteSettings.GetInt("lives_recharge_tank_capacity", livesRechargeTankCapacity);
        Remote_firstLaunchLives = RemoteSettings.GetInt("first_launch_lives", firstLaunchLives);

        // Area speeds and win and revive timings are floats, so GetFloat is used; reading them
        // with GetInt would drop the fractional part, so 0.25 would become 0.
        Remote_slowDownAreasVelocity = RemoteSettings.GetFloat("slowDown_areas_velocity", slowDownAreasVelocity);
        Remote_speedAreasVelocity = RemoteSettings.GetFloat("speed_areas_velocity", speedAreasVelocity);

        Remote_winZoneDistance = RemoteSettings.GetFloat("winZone_distance", winZoneDistance);
        Remote_winZoneTime = RemoteSettings.GetFloat("winZone_time", winZoneTime);

        Remote_minReviveTime = RemoteSettings.GetFloat("revive_min_time_granted", minReviveTime);
        Remote_reviveTimeForEachNode = RemoteSettings.GetFloat("revive_time_for_each_node", reviveTimeForEachNode);

        // 14400 seconds is the default reward timer, which is four hours.
        Remote_rewardTimerTotalSeconds = RemoteSettings.GetInt("reward_timer_totalseconds", rewardTimerTotalSeconds);
        // The four wheel probabilities default to 75, 18, 5 and 2, which add up to 100; remote
        // values that change one without the others no longer add up to 100.
        Remote_rewardCreditsProbability = RemoteSettings.GetInt("reward_credits_probability", rewardCreditsProbability);
        Remote_rewardCreditsMinReward = RemoteSettings.GetInt("reward_credits_minReward", rewardCreditsMinReward);
        Remote_rewardCreditsMaxReward = RemoteSettings.GetInt("reward_credits_maxReward", rewardCreditsMaxReward);
        Remote_rewardResurrectionProbability = RemoteSettings.GetInt("reward_resurrection_probability", rewardResurrectionProbability);
        Remote_rewardResurrectionMinReward = RemoteSettings.GetInt("reward_resurrection_minReward", rewardResurrectionMinReward);
        Remote_rewardResurrectionMaxReward = RemoteSettings.GetInt("reward_resurrection_maxReward", rewardResurrectionMaxReward);
        Remote_rewardInfTimeProbability = RemoteSettings.GetInt("reward_infTime_probability", rewardInfTimeProbability);
        Remote_rewardInfTimeMinReward = RemoteSettings.GetInt("reward_infTime_minReward", rewardInfTimeMinReward);
        Remote_rewardInfTimeMaxReward = RemoteSettings.GetInt("reward_infTime_maxReward", rewardInfTimeMaxReward);
        Remote_rewardImmortalityProbability = RemoteSettings.GetInt("reward_immortality_probability", rewardImmortalityProbability);
        Remote_rewardImmortalityMinReward = RemoteSettings.GetInt("reward_immortality_minReward", rewardImmortalityMinReward);
        Remote_rewardImmortalityMaxReward = RemoteSettings.GetInt("reward_immortality_maxReward", rewardImmortalityMaxReward);

        // The shop values are read in the same order and with the same keys as in
        // HandleRemoteSettings, so any key added or renamed here has to be changed in both places.
        Remote_shopLifeTier1Quantity = RemoteSettings.GetInt("shop_life_tier1_quantity", shopLifeTier1Quantity);
        Remote_shopLifeTier2Quantity = RemoteSettings.GetInt("shop_life_tier2_quantity", shopLifeTier2Quantity);
        Remote_shopLifeOutsideTierQuantity = RemoteSettings.GetInt("shop_life_outside_tier_quantity", shopLifeOutsideTierQuantity);
        Remote_shopLifeTier1Price = RemoteSettings.GetInt("shop_life_tier1_price", shopLifeTier1Price);
        Remote_shopLifeTier2Price = RemoteSettings.GetInt("shop_life_tier2_price", shopLifeTier2Price);
        Remote_shopLifeOutsideTierPrice = RemoteSettings.GetInt("shop_life_outside_tier_price", shopLifeOutsideTierPrice);
        
        Remote_shopReviveTier1Quantity = RemoteSettings.GetInt("shop_revive_tier1_quantity", shopReviveTier1Quantity);
        // shopReviveTier2Quantity and the other revive fields without an initializer default to 0
        // unless they are set in the Inspector, so without a remote value these read as 0.
        Remote_shopReviveTier2Quantity = RemoteSettings.GetInt("shop_revive_tier2_quantity", shopReviveTier2Quantity);
        Remote_shopReviveOutsideTierQuantity = RemoteSettings.GetInt("shop_revive_outside_tier_quantity", shopReviveOutsideTierQuantity);
        Remote_shopReviveTier1Price = RemoteSettings.GetInt("shop_revive_tier1_price", shopReviveTier1Price);
        Remote_shopReviveTier2Price = RemoteSettings.GetInt("shop_revive_tier2_price", shopReviveTier2Price);
        Remote_shopReviveOutsideTierPrice = RemoteSettings.GetInt("shop_revive_outside_tier_price", shopReviveOutsideTierPrice);

        Remote_shopTimeTier1Quantity = RemoteSettings.GetInt("shop_time_tier1_quantity", shopTimeTier1Quantity);
        Remote_shopTimeTier2Quantity = RemoteSettings.GetInt("shop_time_tier2_quantity", shopTimeTier2Quantity);
        // This key differs in spelling from the field name pattern used by the other shop keys,
        // and the remote configuration has to use this exact spelling for the value to load.
        Remote_shopTimeOutsideTierQuantity = RemoteSettings.GetInt("shop_time_outside_tier_quantit", shopTimeOutsideTierQuantity);
        Remote_shopTimeTier1Price = RemoteSettings.GetInt("shop_time_tier1_price", shopTimeTier1Price);
        Remote_shopTimeTier2Price = RemoteSettings.GetInt("shop_time_tier2_price", shopTimeTier2Price);
        Remote_shopTimeOutsideTierPrice = RemoteSettings.GetInt("shop_time_outside_tier_price", shopTimeOutsideTierPrice);

        Remote_shopImmortalityTier1Quantity = RemoteSettings.GetInt("shop_immortality_tier1_quantity", shopImmortalityTier1Quantity);
        Remote_shopImmortalityTier2Quantity = RemoteSettings.GetInt("shop_immortality_tier2_quantity", shopImmortalityTier2Quantity);
        Remote_shopImmortalityOutsideTierQuantity = RemoteSettings.GetInt("shop_immortality_outside_tier_quantity", shopImmortalityOutsideTierQuantity);
        Remote_shopImmortalityTier1Price = RemoteSettings.GetInt("shop_immortality_tier1_price", shopImmortalityTier1Price);
        Remote_shopImmortalityTier2Price = RemoteSettings.GetInt("shop_immortality_tier2_price", shopImmortalityTier2Price);
        Remote_shopImmortalityOutsideTierPrice = RemoteSettings.GetInt("shop_immortality_outside_tier_price", shopImmortalityOutsideTierPrice);

        //Check if Remote Settings are ready, if not, the script stops and is waiting for it
        if(RemoteSettings.GetCount()==0)
        {
            // The handler is subscribed only in this branch, so when settings were already cached
            // at startup, later remote updates do not refresh these values.
            RemoteSettings.Updated += HandleRemoteSettings;
            // Ready stays false until HandleRemoteSettings applies an update.
            Ready = false;
        } else {
            Ready = true;
        }
    }

    //Function that controls the sincronization of parameters with remote settings
    private void HandleRemoteSettings() {
          // Remote exclusive variables
        Remote_resurrectionsForWatchedADV = RemoteSettings.GetInt("resurrections_for_watched_ADV", resurrectionsForWatchedADV);
        Remote_livesForWatchedADV = RemoteSettings.GetInt("lives_for_watched_ADV", livesForWatchedADV);
        Remote_timedADVWaitIntervalSeconds = RemoteSettings.GetInt("timedADV_wait_interval_seconds", timedADVWaitIntervalSeconds);
        Remote_creditsForTimedAds = RemoteSettings.GetInt("timedADV_credits_added", creditsForTimedAds);
        Remote_timeSinceStartUpBeforeAd = RemoteSettings.GetInt("adv_time_since_startup_before_timedAD", timeSinceStartUpBeforeAd);
        Remote_minTimeToWaitAfterAd = RemoteSettings.GetInt("adv_min_time_to_wait_after_ad_before_timedAD", minTimeToWaitAfterAd);
        Remote_timeBetweenDoubleAsteriskAd = RemoteSettings.GetInt("adv_time_between_double_asterisk_offer", timeBetweenDoubleAsteriskAd);

        Remote_livesRechargeTotalSeconds = RemoteSettings.GetInt("lives_recharge_totalseconds", livesRechargeTotalSeconds);
        Remote_livesRechargeTankCapacity = RemoteSettings.GetInt("lives_recharge_tank_capacity", livesRechargeTankCapacity);
        Remote_firstLaunchLives = RemoteSettings.GetInt("first_launch_lives", firstLaunchLives);

        Remote_slowDownAreasVelocity = RemoteSettings.GetFloat("slowDown_areas_velocity", slowDownAreasVelocity);
        Remote_speedAreasVelocity = RemoteSettings.GetFloat("speed_areas_velocity", speedAreasVelocity);

        Remote_winZoneDistance = RemoteSettings.GetFloat("winZone_distance", winZoneDistance);
        Remote_winZoneTime = RemoteSettings.GetFloat("winZone_time", winZoneTime);

        Remote_minReviveTime = RemoteSettings.GetFloat("revive_min_time_granted", minReviveTime);
        Remote_reviveTimeForEachNode = RemoteSettings.GetFloat("revive_time_for_each_node", reviveTimeForEachNode);

        // The reward probabilities and min and max rewards are read independently, so a remote min
        // larger than its max is passed on unchanged.
        Remote_rewardTimerTotalSeconds = RemoteSettings.GetInt("reward_timer_totalseconds", rewardTimerTotalSeconds);
        Remote_rewardCreditsProbability = RemoteSettings.GetInt("reward_credits_probability", rewardCreditsProbability);
        Remote_rewardCreditsMinReward = RemoteSettings.GetInt("reward_credits_minReward", rewardCreditsMinReward);
        Remote_rewardCreditsMaxReward = RemoteSettings.GetInt("reward_credits_maxReward", rewardCreditsMaxReward);
        Remote_rewardResurrectionProbability = RemoteSettings.GetInt("reward_resurrection_probability", rewardResurrectionProbability);
        Remote_rewardResurrectionMinReward = RemoteSettings.GetInt("reward_resurrection_minReward", rewardResurrectionMinReward);
        Remote_rewardResurrectionMaxReward = RemoteSettings.GetInt("reward_resurrection_maxReward", rewardResurrectionMaxReward);
        Remote_rewardInfTimeProbability = RemoteSettings.GetInt("reward_infTime_probability", rewardInfTimeProbability);
        Remote_rewardInfTimeMinReward = RemoteSettings.GetInt("reward_infTime_minReward", rewardInfTimeMinReward);
        Remote_rewardInfTimeMaxReward = RemoteSettings.GetInt("reward_infTime_maxReward", rewardInfTimeMaxReward);
        Remote_rewardImmortalityProbability = RemoteSettings.GetInt("reward_immortality_probability", rewardImmortalityProbability);
        Remote_rewardImmortalityMinReward = RemoteSettings.GetInt("reward_immortality_minReward", rewardImmortalityMinReward);
        Remote_rewardImmortalityMaxReward = RemoteSettings.GetInt("reward_immortality_maxReward", rewardImmortalityMaxReward);

        Remote_shopLifeTier1Quantity = RemoteSettings.GetInt("shop_life_tier1_quantity", shopLifeTier1Quantity);
        Remote_shopLifeTier2Quantity = RemoteSettings.GetInt("shop_life_tier2_quantity", shopLifeTier2Quantity);
        Remote_shopLifeOutsideTierQuantity = RemoteSettings.GetInt("shop_life_outside_tier_quantity", shopLifeOutsideTierQuantity);
        Remote_shopLifeTier1Price = RemoteSettings.GetInt("shop_life_tier1_price", shopLifeTier1Price);
        Remote_shopLifeTier2Price = RemoteSettings.GetInt("shop_life_tier2_price", shopLifeTier2Price);
        Remote_shopLifeOutsideTierPrice = RemoteSettings.GetInt("shop_life_outside_tier_price", shopLifeOutsideTierPrice);
        
        Remote_shopReviveTier1Quantity = RemoteSettings.GetInt("shop_revive_tier1_quantity", shopReviveTier1Quantity);
        Remote_shopReviveTier2Quantity = RemoteSettings.GetInt("shop_revive_tier2_quantity", shopReviveTier2Quantity);
        Remote_shopReviveOutsideTierQuantity = RemoteSettings.GetInt("shop_revive_outside_tier_quantity", shopReviveOutsideTierQuantity);
        Remote_shopReviveTier1Price = RemoteSettings.GetInt("shop_revive_tier1_price", shopReviveTier1Price);
        Remote_shopReviveTier2Price = RemoteSettings.GetInt("shop_revive_tier2_price", shopReviveTier2Price);
        Remote_shopReviveOutsideTierPrice = RemoteSettings.GetInt("shop_revive_outside_tier_price", shopReviveOutsideTierPrice);

        Remote_shopTimeTier1Quantity = RemoteSettings.GetInt("shop_time_tier1_quantity", shopTimeTier1Quantity);
        Remote_shopTimeTier2Quantity = RemoteSettings.GetInt("shop_time_tier2_quantity", shopTimeTier2Quantity);
        // Uses the same key spelling as Awake; changing it in only one place would make the
        // startup value and the updated value come from different keys.
        Remote_shopTimeOutsideTierQuantity = RemoteSettings.GetInt("shop_time_outside_tier_quantit", shopTimeOutsideTierQuantity);
        Remote_shopTimeTier1Price = RemoteSettings.GetInt("shop_time_tier1_price", shopTimeTier1Price);
        Remote_shopTimeTier2Price = RemoteSettings.GetInt("shop_time_tier2_price", shopTimeTier2Price);
        Remote_shopTimeOutsideTierPrice = RemoteSettings.GetInt("shop_time_outside_tier_price", shopTimeOutsideTierPrice);


        Remote_shopImmortalityTier1Quantity = RemoteSettings.GetInt("shop_immortality_tier1_quantity", shopImmortalityTier1Quantity);
        Remote_shopImmortalityTier2Quantity = RemoteSettings.GetInt("shop_immortality_tier2_quantity", shopImmortalityTier2Quantity);
        Remote_shopImmortalityOutsideTierQuantity = RemoteSettings.GetInt("shop_immortality_outside_tier_quantity", shopImmortalityOutsideTierQuantity);
        Remote_shopImmortalityTier1Price = RemoteSettings.GetInt("shop_immortality_tier1_price", shopImmortalityTier1Price);
        Remote_shopImmortalityTier2Price = RemoteSettings.GetInt("shop_immortality_tier2_price", shopImmortalityTier2Price);
        Remote_shopImmortalityOutsideTierPrice = RemoteSettings.GetInt("shop_immortality_outside_tier_price", shopImmortalityOutsideTierPrice);
        Ready = true;
    }
}
