/*
 * Holds the cached shop counts for credits, lives and three ability kinds behind a lazily found
 * singleton, writes each change through to SaveDataManager and animates the credits labels. Each
 * Add or Remove method reads the saved value rather than the cache, stores the result in both
 * places and fires an event, while SetData seeds every count at once. Credit changes fire
 * updateCreditsText, which AnimateCredits, registered in Awake, uses to count the labels from the
 * previous total to the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopManager : MonoBehaviour {

    /// <summary>
    /// Cached instance. The instance getter looks it up with FindObjectOfType on first use or after
    /// it is destroyed, and logs an error if none is active.
    /// </summary>
    static ShopManager shopManager;
    public Text[] creditsText;
    int creditsAvailable;
    /// <summary>
    /// Credit total shown when an animation starts. AddCredits and RemoveCredits set it to the
    /// cached total before changing it.
    /// </summary>
    int oldCredits;
    int livesAvailable;
    int reviveAbilityAvailable;
    int timeAbilityAvailable;
    int immortalityAbilityAvailable;

    public static ShopManager instance {
        get {
            if (!shopManager) {
                shopManager = FindObjectOfType<ShopManager>();

                if (!shopManager) Debug.LogError("No active instance of the ShopManager script was found");
            }

            return shopManager;
        }
    }

    /// <summary>
    /// These static getters return the cached counts, which SetData and the Add methods keep in
    /// line with the save data.
    /// </summary>
    public static int CreditsAvailable { get { return instance.creditsAvailable; } }
    public static int LivesAvailable { get { return instance.livesAvailable; } }
    public static int ReviveAbilityAvailable { get { return instance.reviveAbilityAvailable; } }
    public static int TimeAbilityAvailable { get { return instance.timeAbilityAvailable; } }
    public static int ImmortalityAbilityAvailable { get { return instance.immortalityAbilityAvailable; } }

    void Awake() {
        EventManager.StartListening("updateCreditsText", AnimateCredits);
    }

    void Start() {
        UpdateCreditsText();
    }

    void OnEnable() {

    }

    void OnDisable() {

    }

    void OnDestroy() {

    }

    /// <summary>
    /// Sets oldCredits equal to the new total, so a later animation starts from it, then redraws
    /// the labels without animating.
    /// </summary>
    public void SetData(int _creditsAvailable, int _livesAvailable, int _reviveAbilityAvailable, int _timeAbilityAvailable, int _immortalityAbilityAvailable) {
        creditsAvailable = _creditsAvailable;
        oldCredits = _creditsAvailable;
        livesAvailable = _livesAvailable;
        reviveAbilityAvailable = _reviveAbilityAvailable;
        timeAbilityAvailable = _timeAbilityAvailable;
        immortalityAbilityAvailable = _immortalityAbilityAvailable;

        UpdateCreditsText();
    }

    // IAP listener
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log("Purchase for product \"" + product + "\" failed, for reason + \"" + failureReason.ToString() + "\"");
    }

    // IAP Methods
    public void AddCredits(int amount) {
        // Builds on the saved credit total, not the cached one. The previous cached total becomes
        // the starting point of the animation.
        oldCredits = creditsAvailable;
        creditsAvailable = SaveDataManager.instance.GetCreditsAvailable() + amount;
        SaveDataManager.instance.SaveCreditsAvailable(creditsAvailable);
        EventManager.TriggerEvent("updateCreditsText");
        Debug.Log("You received " + amount + " Credits!");
    }

    public void RemoveCredits(int amount) {
        oldCredits = creditsAvailable;
        creditsAvailable = SaveDataManager.instance.GetCreditsAvailable() - amount;
        SaveDataManager.instance.SaveCreditsAvailable(creditsAvailable);
        // The creditsUsed statistic grows by the amount removed, and the statistics are saved
        // immediately.
        AchievementManager.SetStatistic("creditsUsed", GameStatisticsManager.GetStatistic("creditsUsed") + amount);
        GameStatisticsManager.instance.SaveData();
        EventManager.TriggerEvent("updateCreditsText");
    }

    public void AddLives(int amount) {
        livesAvailable = SaveDataManager.instance.GetLivesAvailable() + amount;
        SaveDataManager.instance.SaveLivesAvailable(livesAvailable);
        EventManager.TriggerEvent("updateLivesText");
        EventManager.TriggerEvent("livesChanged");
        Debug.Log("You received " + amount + " Lives!");
    }

    public void AddInfiniteTime(int amount) {
        timeAbilityAvailable = SaveDataManager.instance.GetTimeAbilitiesAvailable() + amount;
        SaveDataManager.instance.SaveTimeAbilityAvailable(timeAbilityAvailable);
        EventManager.TriggerEvent("updateAbilityGUI");
        Debug.Log("You received " + amount + " Infinite Time PowerUps!");
    }

    public void AddImmortality(int amount) {
        immortalityAbilityAvailable = SaveDataManager.instance.GetImmortalityAbilitiesAvailable() + amount;
        SaveDataManager.instance.SaveImmortalityAbilityAvailable(immortalityAbilityAvailable);
        EventManager.TriggerEvent("updateAbilityGUI");
        Debug.Log("You received " + amount + " Immortality PowerUps!");
    }

    public void AddRevive(int amount) {
        reviveAbilityAvailable = SaveDataManager.instance.GetReviveAbilitiesAvailable() + amount;
        SaveDataManager.instance.SaveReviveAbilityAvailable(reviveAbilityAvailable);
        EventManager.TriggerEvent("updateAbilityGUI");
        Debug.Log("You received " + amount + " Revive Abilities!");
    }

    /// <summary>
    /// Reloads credits from the save and writes them in the n0 format, which adds group separators
    /// and no decimals; for example, 12345 shows as 12,345 under an English culture.
    /// </summary>
    private void UpdateCreditsText() {
        creditsAvailable = SaveDataManager.instance.GetCreditsAvailable();
        foreach (Text text in creditsText) {
            text.text = creditsAvailable.ToString("n0");
        }
    }

    private void AnimateCredits() {
        // Stops any animation still running, so two never write to the labels at once, then
        // restarts the count from oldCredits.
        StopCoroutine("CreditDecreaseCoroutine");
        foreach (Text text in creditsText) {
            text.text = oldCredits.ToString("n0");
        }
        StartCoroutine("CreditDecreaseCoroutine");
    }

    /// <summary>
    /// Each step moves 10% of the remaining gap, truncated to an int, so a drop from 1000 to 0
    /// shows 1000, 900, 810, 729 and so on. Once the count is within 10 of the target, the exact
    /// total is written. A gap above 10 always moves at least one credit, so the loop ends.
    /// </summary>
    IEnumerator CreditDecreaseCoroutine() {
        creditsAvailable = SaveDataManager.instance.GetCreditsAvailable();
        int currentCredits = oldCredits;

        while (Mathf.Abs(currentCredits - creditsAvailable) > 10) {
            foreach (Text text in creditsText) {
                text.text = currentCredits.ToString("n0");
            }
            currentCredits = (int)Mathf.Lerp(currentCredits, creditsAvailable, 0.1f);
            // A wait this short resumes no sooner than the next frame, so the count advances about
            // once per frame.
            yield return new WaitForSeconds(0.001f);
        }

        foreach (Text text in creditsText) {
            text.text = creditsAvailable.ToString("n0");
        }
    }
}
