/*
 * Runs the in-game abilities: immortality and infinity pause play, play a pop-up and, five seconds
 * later, fire their activation event, spend one charge through ShopManager and unpause. Revive
 * spends its charge at once. When no charge is saved, ShowShop opens a purchase panel and blurs,
 * fades and shifts the camera, and HideInGameShop reverses this. The static SelectedAbility list
 * holds abilities already started, so a repeated request is ignored until an "abilityOff" or
 * "endGame" event clears it. Awake must run first, because it creates that list and records the
 * camera's rest position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;
public class AbilityManager : MonoBehaviour {
    #region Private Variables
    /// <summary>
    /// Backing field for instance, filled on first access.
    /// </summary>
    private static AbilityManager abilityManager;
    #endregion
    #region Public Variables
    public Panel immortalityShopPanel;
    public Panel infinityShopPanel;
    public Panel reviveShopPanel;
    public Panel tutorialsPanel;
    public Image fadeImage;
	public Text immortalityAbilityCount;
	public Text infinityAbilityCount;
	public Text reviveAbilityCounter;
	public StoreItemButton infinityButton;
    public StoreItemButton reviveBuyButton;
    public Button reviveButton;
    public StoreItemButton immortalityButton;
    public Text infinityStoreText;
    public Text reviveStoreText;
    public Text immortalityText;
	public Animator infinityPopUpAnimator;
    public Animator immortalityPopUpAnimator;


    #endregion
    #region Properties

    /// <summary>
    /// Rest position of the main camera's parent, taken once in Awake; both camera coroutines
    /// measure their targets from it.
    /// </summary>
    private Vector3 cameraOriginalPosition;
    /// <summary>
    /// Entries are added when immortality or infinity starts and stay after activation, so the same
    /// ability cannot be started again until SetAbility(OFF) clears the list.
    /// </summary>
    public static List<Ability> SelectedAbility { get; private set; }

    #endregion
    #region Singleton

    /// <summary>
    /// Looks up the scene instance lazily; if none exists it logs an error and returns null, so the
    /// static SetAbility paths that use instance would then fail.
    /// </summary>
    public static AbilityManager instance
    {
        get {
            if (!abilityManager) {
                abilityManager = FindObjectOfType (typeof(AbilityManager)) as AbilityManager;
                if (!abilityManager) {
                    Debug.LogError ("No active instance of the AbilityManager script found in scene");
                }
            }
            return abilityManager;
        }
    }

    #endregion
    #region  Lifecycle Methods

    void Awake ()
    {
        // Must be read before any camera coroutine moves the parent, or the rest position would be
        // wrong.
        cameraOriginalPosition = Camera.main.transform.parent.position;
        EventManager.StartListening("abilityOff", () => {
            SetAbility (Ability.OFF);
        });
        EventManager.StartListening ("endGame", () => {
            SetAbility(Ability.OFF);
        });
        EventManager.StartListening("updateAbilityGUI", UpdateAbilityGUICounter);
        // This listener re-enables both ability buttons, undoing the lock that SetAbility applies
        // while an ability is pending.
        EventManager.StartListening("disableAbilities", () => {
            immortalityButton.button.interactable = true;
            infinityButton.button.interactable = true;
        });
        // SetAbility reads this list on its first line, so it would fail if called before Awake.
        SelectedAbility = new List<Ability>();
        UpdateAbilityGUICounter();
    }

    void Start () { }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Casts the integer directly; a value with no matching enum member falls to the default branch
    /// and only fires "disableAbilities".
    /// </summary>
    public void SetAbility(int ability) {
        SetAbility((Ability)ability);
    }

    public static void SetAbility(Ability _selectedAbility){
        // OFF and REVIVE are never added to the list, so they always pass this guard.
        if(SelectedAbility.Contains(_selectedAbility)){
            return;
        }
        switch(_selectedAbility){

            // Re-enables the buttons through the event first, then forgets every pending ability.
            case Ability.OFF:
                EventManager.TriggerEvent("disableAbilities");
                SelectedAbility.Clear();
            break;
            case Ability.IMMORTALITY:
                // Pauses before checking the count, so the shop branch also leaves play paused
                // until HideInGameShop unpauses it.
                PlayStateManager.instance.Pause(true);
                if(SaveDataManager.instance.GetImmortalityAbilitiesAvailable() > 0) {
                    instance.immortalityButton.button.interactable = false;
                    SelectedAbility.Add(_selectedAbility);
                    instance.immortalityPopUpAnimator.SetTrigger("start");
                    // Runs on the instance because this method is static; the charge is spent only
                    // when the coroutine finishes.
                    instance.StartCoroutine(instance.WaitForActivation(_selectedAbility));
                } else {
                    instance.ShowShop(_selectedAbility);
                }
            break;
            case Ability.INFINITY:
                PlayStateManager.instance.Pause(true);
                if(SaveDataManager.instance.GetTimeAbilitiesAvailable() > 0){
                    instance.infinityButton.button.interactable = false;
                    SelectedAbility.Add(_selectedAbility);
                    instance.infinityPopUpAnimator.SetTrigger("start");
                    instance.StartCoroutine(instance.WaitForActivation(_selectedAbility));
                } else {
                    instance.ShowShop(_selectedAbility);
                }
            break;
            case Ability.REVIVE:
                // Revive is never recorded in SelectedAbility, so it can be used repeatedly while
                // charges remain; with zero charges nothing happens.
                if(SaveDataManager.instance.GetReviveAbilitiesAvailable() > 0){
                    EventManager.TriggerEvent("confirmRevive");
                    ShopManager.instance.AddRevive(-1);
                    EventManager.TriggerEvent ("updateAbilityGUI");
                    AchievementManager.IncrementStatistic("reviveUsed");
                } else {
                }
            break;
            default:
                EventManager.TriggerEvent("disableAbilities");
            break;
        }
        Debug.Log(SelectedAbility.Count);
    }

    /// <summary>
    /// Waits five seconds, then fires the matching activation event, spends one charge, records the
    /// statistic and refreshes the counters.
    /// </summary>
    public IEnumerator WaitForActivation(Ability _selectedAbility){
        yield return new WaitForSeconds(5);
        switch(_selectedAbility){
            case Ability.IMMORTALITY:
                EventManager.TriggerEvent("activateImmortalityAbility");
                ShopManager.instance.AddImmortality(-1);
                AchievementManager.IncrementStatistic("immortalitiesUsed");
                instance.UpdateAbilityGUICounter();
            break;
            case Ability.INFINITY:
                EventManager.TriggerEvent("activateInfinityAbility");
                ShopManager.instance.AddInfiniteTime(-1);
                AchievementManager.IncrementStatistic("infiniteTimeUsed");
                instance.UpdateAbilityGUICounter();
            break;
        }
        // Runs for any ability passed in, including ones that have no case in the switch.
        PlayStateManager.instance.Pause(false);
    }

    public void StartMoveDownCameraCoroutine() {
        StartCoroutine("MoveCameraDownCoroutine");
    }

    public void HideInGameShop()
    {
        infinityShopPanel.HidePanel();
        immortalityShopPanel.HidePanel();
        fadeImage.raycastTarget = false;
        PlayStateManager.instance.GetComponent<Panel>().ShowPanel();
        PlayStateManager.instance.Pause(false);
        StartMoveDownCameraCoroutine();
        EventManager.TriggerEvent("blurOff");
    }

    public void ShowShop(Ability abilityShopToShow) {
        switch(abilityShopToShow){
            case Ability.IMMORTALITY:
                immortalityShopPanel.ShowPanel();
                // The comparison is strict, so credits equal to the price still allow buying: with
                // 100 credits and a value of 100, the button stays interactable.
                if (ShopManager.CreditsAvailable < immortalityButton.value) {
                    immortalityButton.SetInteractable(false);
                    immortalityText.text = LocalizationManager.Instance.GetLocalizedValue("failImmortalityBuyInGameDescription");
                } else {
                    immortalityButton.SetInteractable(true);
                    immortalityText.text = LocalizationManager.Instance.GetLocalizedValue("immortalityBuyInGameDescription");
                }
            break;
            case Ability.INFINITY:
                infinityShopPanel.ShowPanel();
                if (ShopManager.CreditsAvailable < infinityButton.value) {
                    infinityButton.SetInteractable(false);
                    infinityStoreText.text = LocalizationManager.Instance.GetLocalizedValue ("failInfiniteTimeBuyInGameDescription");
                } else {
                    infinityButton.SetInteractable(true);
                    infinityStoreText.text = LocalizationManager.Instance.GetLocalizedValue ("infiniteTimeBuyInGameDescription");
                }
            break;
            case Ability.REVIVE:
                if(ShopManager.ReviveAbilityAvailable > 0){
                    reviveButton.interactable = true;
                    reviveButton.transform.GetChild(0).GetComponent<ColorSelector>().ChangeColorKey("white");
                } else {
                    reviveButton.interactable = false;
                    reviveButton.transform.GetChild(0).GetComponent<ColorSelector>().ChangeColorKey("inactive");
                }
            break;
        }
        // Revive only updates its button, so it gets no blur, fade or camera move and the play
        // panel stays visible.
        if(abilityShopToShow != Ability.REVIVE){
            fadeImage.raycastTarget = true;
            EventManager.TriggerEvent("blurOn");
            StartCoroutine("MoveCameraUpCoroutine");
            PlayStateManager.instance.transform.GetComponent<Panel>().HidePanel();
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// A zero count shows a rich-text "+" instead of the number; revive always shows its count,
    /// such as "x0".
    /// </summary>
    private void UpdateAbilityGUICounter() {
		infinityAbilityCount.text = SaveDataManager.instance.GetTimeAbilitiesAvailable () > 0 ? SaveDataManager.instance.GetTimeAbilitiesAvailable ().ToString () : "<size=28>+</size>";
		immortalityAbilityCount.text = SaveDataManager.instance.GetImmortalityAbilitiesAvailable () > 0 ? SaveDataManager.instance.GetImmortalityAbilitiesAvailable ().ToString () : "<size=28>+</size>";
		reviveAbilityCounter.text = "x" + SaveDataManager.instance.GetReviveAbilitiesAvailable().ToString ();
	}
    /// <summary>
    /// Both camera coroutines are started by name, which is what lets each one stop the other by
    /// name.
    /// </summary>
    private IEnumerator MoveCameraUpCoroutine()
    {
        // Cancel down coroutine if it is running
        StopCoroutine ("MoveCameraDownCoroutine");
        float elapsedTime = 0.0f;
        Transform cameraTransform = Camera.main.transform.parent;
        Vector3 originalPosition = cameraTransform.position;
        // Target is half the orthographic size below the rest position; a size of 10 puts it 5
        // units down.
        Vector3 endPosition = (cameraOriginalPosition - Vector3.up * (Camera.main.orthographicSize / 2));
        Color fadeColor = fadeImage.color;
        fadeColor.a = 0;
        fadeImage.color = fadeColor;
        // Alpha eases from 0 to 0.5 while the camera moves, over 0.5 seconds.
        while (elapsedTime < 0.5f) {
            fadeColor.a = Tweening.TweenFloat(elapsedTime, 0.0f, 0.5f, 0.5f, Tween.QUADRATIC, Ease.INOUT);
            fadeImage.color = fadeColor;
            cameraTransform.position = Tweening.TweenVector(elapsedTime, originalPosition, endPosition, 0.5f, Tween.QUADRATIC, Ease.INOUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The last frame can end short of 0.5 s, so the final values are set exactly.
        fadeColor.a = 0.5f;
        fadeImage.color = fadeColor;
        cameraTransform.position = endPosition;
    }

    /// <summary>
    /// Move the camera to the original position incrementally over time.
    /// </summary>
    private IEnumerator MoveCameraDownCoroutine()
    {
        // Cancel up coroutine if it running
        StopCoroutine("MoveCameraUpCoroutine");
        float elapsedTime = 0.0f;
        Transform cameraTransform = Camera.main.transform.parent;
        // Starts from wherever the camera is, so an interrupted upward move continues smoothly
        // back to rest.
        Vector3 originalPosition = cameraTransform.position;
        Vector3 endPosition = cameraOriginalPosition;
        Color fadeColor = fadeImage.color;
        fadeColor.a = 0.5f;
        fadeImage.color = fadeColor;
        while (elapsedTime < 0.5f) {
            fadeColor.a = Tweening.TweenFloat(elapsedTime, 0.5f, 0.0f, 0.5f, Tween.QUADRATIC, Ease.INOUT);
            fadeImage.color = fadeColor;
            cameraTransform.position = Tweening.TweenVector(elapsedTime, originalPosition, endPosition, 0.5f, Tween.QUADRATIC, Ease.INOUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Sets the final values exactly, because the loop can stop before the tween reaches its
        // end.
        fadeColor.a = 0;
        fadeImage.color = fadeColor;
        cameraTransform.position = endPosition;
    }
    #endregion
}
