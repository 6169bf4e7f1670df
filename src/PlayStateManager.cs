/*
 * Runs the play screen's sequences on top of PlayState: the level intro, the 3-2-1 countdown,
 * pausing, the win sequence with its optional timed ad and the move to the next or a replayed
 * level, and the end-of-game screen. Awake creates the PlayState and Start subscribes handlers to
 * EventManager events; most of the work then runs in coroutines. The flags pause, disableBack and
 * PlayState.win are shared with PlayState, which reads them to gate movement, calibration and
 * Escape. A win flows from "win" to WinSetup, from "playerShrunk" to FirstWinPanelCoroutine, then
 * through StartAdCoroutine or Replay to AdCoroutine and SecondWinPanelCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayStateManager : StateManager
{
    /// <summary>
    /// Starts true so the player cannot move before the countdown ends with Pause(false); PlayState
    /// skips movement and calibration while it is true.
    /// </summary>
    public bool    pause                 = true;
    /// <summary>
    /// Length in seconds of each of the three countdown steps, so with 0.5 the steps take about 1.5
    /// s after the countdown's opening 0.5 s wait.
    /// </summary>
    public float   startCountDownTime    = 0.5f;

    public Panel dotsPanel;
    public Player player;
    public Image fade;

    public Text   levelNumber;
    public Text   levelText;
    public Text   congratulationText;
    public Text   levelNameText;
    public Text   startCountDownText;
    public Text   adRewardText;

    public Panel winPanel;
    public Panel preWinPanel;
    public Panel adsPanel;
    public Panel firstAdPanel;
    public Panel secondAdPanel;
    public Panel endPanel;

    public Animator crossExplosion;
    public Animator crossExplosionTop;
    public Animator crossExplosionEnd;
    public Animator crossExplosionTopEnd;
    public Animator crossBurst;
    public Animator adRewardAnimator;
    public Animator endLogo;

    public bool adFinished = false;

    public CanvasGroup preWinCanvasGroup;
    public CanvasGroup timePowerUpCanvasGroup;
    public CanvasGroup infinitePowerUpCanvasGroup;

    /// <summary>
    /// Seconds the settled first ad panel stays up before the ad is shown, and seconds after the
    /// reward animation starts before the level transition.
    /// </summary>
    [Range(0.0f, 5.0f)]
    public float firstAdPanelDuration;
    [Range(0.0f, 5.0f)]
    public float secondAdPanelDuration;

    public TipsTricks   tips;
    public Panel        startCountDownButtons;
    public Tween        tween;
    public Ease         ease;
    public Button       doubleAsteriskButton;

    /// <summary>
    /// Set by either ability activation event so StartGame leaves the active ability on; cleared on
    /// a win and by EndGame.
    /// </summary>
    private bool keepAbilityOn = false;

    private static PlayStateManager playStateManager;
    /// <summary>
    /// Lazily finds and caches the scene's PlayStateManager; logs an error and returns null if none
    /// is active.
    /// </summary>
    public static PlayStateManager instance
    {
        get
        {
            if (!playStateManager)
            {
                playStateManager = FindObjectOfType(typeof(PlayStateManager)) as PlayStateManager;

                if (!playStateManager)
                    Debug.LogError("No actice instance of the PlayStateManager script found");
            }

            return playStateManager;
        }
    }

    /// <summary>
    /// Credits snapshot taken in WinSetup just before the level's win data is recorded, so
    /// WinCreditsDifference is what the win added: 40 before and 55 after gives 15.
    /// </summary>
    private int oldCredits;

    public int WinCreditsDifference
    {
        get
        {
            return SaveDataManager.instance.GetCreditsAvailable() - oldCredits;
        }
    }

    public void SetAdFinished(bool _adFinished)
    {
        adFinished = _adFinished;
    }

    /// <summary>
    /// Created in Awake so the state exists before the handlers below cast it.
    /// </summary>
    void Awake()
    {
        state = new PlayState(this);
    }

    // Use this for initialization
    void Start ()
    {
        EventManager.StartListening("win", WinSetup);
        EventManager.StartListening("startGame", StartGame);
        EventManager.StartListening("endGame", EndGame);
        EventManager.StartListening("onPlayerDeath", OnPlayerDeath);
        EventManager.StartListening("revivePlayer", OnPlayerRevive);
        EventManager.StartListening
        (
            "activateInfinityAbility",
            delegate ()
            {
                keepAbilityOn = true;
            }
        );
        EventManager.StartListening
        (
            "activateImmortalityAbility",
            delegate ()
            {
                keepAbilityOn = true;
            }
        );
    }
    /// <summary>
    /// True during the level intro and after a win; StartGameCoroutine clears it once lives allow
    /// play, and PlayState ignores Escape while it is set.
    /// </summary>
    internal bool disableBack = false;

    // Update is called once per frame
    void Update ()
    {
    }
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
        }
    }
    /// <summary>
    /// Both Pause overloads do nothing outside the play state and raise "pause" even when the value
    /// does not change; this one toggles.
    /// </summary>
    public void Pause()
    {
        if(GameManager.GetInstance().GetCurrentStateID() != StateID.PlayStateID)
        {
            return;
        }
        pause = !pause;
        EventManager.TriggerEvent("pause");
    }
    public void Pause(bool value)
    {
        if (GameManager.GetInstance().GetCurrentStateID() != StateID.PlayStateID)
        {
            return;
        }
        pause = value;
        EventManager.TriggerEvent("pause");
    }
    /// <summary>
    /// Toggles like Pause() and also raises the matching game fade event.
    /// </summary>
    public void RealPause()
    {
        if (GameManager.GetInstance().GetCurrentStateID() != StateID.PlayStateID)
        {
            return;
        }
        pause = !pause;
        EventManager.TriggerEvent("pause");
        if (pause)
        {
            EventManager.TriggerEvent("gameFadeOn");
        }
        else
        {
            EventManager.TriggerEvent("gameFadeOff");
        }
    }
    /// <summary>
    /// Forces the pause on and swaps the play, dots and tutorial panels for the pause panel.
    /// </summary>
    public void MeldevexPause()
    {
        if (GameManager.GetInstance().GetCurrentStateID() != StateID.PlayStateID)
        {
            return;
        }
        pause = true;
        EventManager.TriggerEvent("pause");
        EventManager.TriggerEvent("blurOn");
        EventManager.TriggerEvent("gameFadeOn");
        PauseStateManager.GetInstance().panel.ShowPanel();
        panel.HidePanel();
        dotsPanel.HidePanel();
        TutorialManager.Instance.tutorialPanel.HidePanel();
    }
    public void TimeGameOver()
    {
        player.TimeGameOver();
    }
    /// <summary>
    /// Set by Replay; SecondWinPanelCoroutine replays the level instead of advancing while it is
    /// set, then clears it.
    /// </summary>
    private bool replay = false;

    public void StartMenuEnterCoroutine()
    {
        StartCoroutine("MenuEnterCoroutine");
    }

    /// <summary>
    /// The button hide and disableBack happen before the state check, so they apply even when a win
    /// arrives outside play. On the last level, where the current index equals the maximum minus
    /// one (19 of 20), the end-of-game sequence runs instead and win stays unset.
    /// </summary>
    void WinSetup()
    {
        doubleAsteriskButton.gameObject.SetActive(false);
        disableBack = true;
        if (GameManager.CurrentStateID != StateID.PlayStateID)
        {
            return;
        }
        
        if (GridManager.GetInstance().GetCurrentLevel() == GridManager.GetInstance().GetMaxLevel() - 1)
        {
            StartCoroutine(EndOfGameCoroutine());
            return;
        }
        ((PlayState)state).win = true;

        oldCredits = SaveDataManager.instance.GetCreditsAvailable();

        GridManager.GetInstance().SetCurrentLevelDataOnWin();
        // The double-reward button shows only if this win gained credits and the ad is ready.
        doubleAsteriskButton.gameObject.SetActive(WinCreditsDifference > 0 && AdsManager.ReadyForDoubleAsteriskAd);
        EventManager.TriggerEvent("abilityOff");
        keepAbilityOn = false;
        // Pause() toggles, so this pauses because play is unpaused once the countdown has ended.
        Pause();

        // FirstWinPanelCoroutine unsubscribes this handler, so the pre-win panel opens once per
        // win.
        EventManager.StartListening("playerShrunk", StartFirstWinPanelCoroutine);
    }
    /// <summary>
    /// Toggles pause and fades the end panel from 0 to 1 over one second, then makes it clickable
    /// only once the play panel is hidden and still. After "endOfGameAccept" it calls Quit and
    /// fades the panel out over one second before moving it away.
    /// </summary>
    IEnumerator EndOfGameCoroutine()
    {
        dotsPanel.HidePanel();
        panel.HidePanel();
        
        CanvasGroup endOfGameCanvasGroup    = endPanel.gameObject.GetComponent<CanvasGroup>();
        
        Pause();
        endPanel.MovePanel();
        
        float elapsedTime               = 0;
        endOfGameCanvasGroup.alpha      = 0;

        while (elapsedTime < 1)
        {
            elapsedTime                     += Time.deltaTime;
            endOfGameCanvasGroup.alpha      = Tweening.TweenFloat(elapsedTime, 0, 1, 1, Tween.QUARTIC, Ease.IN);
            yield return null;
        }
        endLogo.SetTrigger("Play");
        crossExplosionEnd.SetTrigger("Start");
        crossExplosionTopEnd.SetTrigger("Start");


        yield return new WaitUntil(() => !panel.Visible && !panel.Moving);

        endOfGameCanvasGroup.interactable = true;
        endOfGameCanvasGroup.blocksRaycasts = true;

        bool finishEndOfGame = false;
        // The handler sets the local flag the coroutine waits on and unsubscribes itself.
        EventManager.StartListening("endOfGameAccept",
            delegate ()
            {
                finishEndOfGame = true;
                EventManager.StopListening("endOfGameAccept");
            }
      );

        yield return new WaitUntil(() => finishEndOfGame);

        crossExplosionEnd.SetTrigger("Continue");
        crossExplosionTopEnd.SetTrigger("Continue");

        GameManager.Instance.Quit();

        elapsedTime = 0;
        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime;
            endOfGameCanvasGroup.alpha = Tweening.TweenFloat(elapsedTime, 1, 0, 1, Tween.QUARTIC, Ease.IN);
            yield return null;
        }
        endOfGameCanvasGroup.interactable = false;
        endOfGameCanvasGroup.blocksRaycasts = false;

        endPanel.MovePanel();
    }

    void StartFirstWinPanelCoroutine()
    {
        StartCoroutine(FirstWinPanelCoroutine());
    }
    /// <summary>
    /// Fades the backdrop to 0.75 alpha over one second, then the pre-win content to full over one
    /// second, and waits one more second before it accepts input, so taps during the animation do
    /// nothing.
    /// </summary>
    IEnumerator FirstWinPanelCoroutine()
    {
        preWinCanvasGroup.alpha = 0;

        EventManager.StopListening("playerShrunk", StartFirstWinPanelCoroutine);

        Color   fadeColor                   = fade.color;
        float   elapsedTime                 = 0;

        levelText.text = LocalizationManager.Instance.GetLocalizedValue("level") + " " + (GridManager.Instance.GetCurrentLevel() + 1);

        // The text key is the collected count plus "asterisks", so 2 collected gives "2asterisks";
        // the replace turns the two characters backslash and n from the localized text into a real
        // line break.
        string label = LocalizationManager.Instance.GetLocalizedValue(GridManager.Instance.CollectedCollectibles.Count + "asterisks");
        label = label.Replace("\\n", "\n");

        congratulationText.text = label;

        // Parented to the pre-win panel so the explosions move with it.
        crossExplosion.transform.SetParent(preWinPanel.transform);
        crossExplosionTop.transform.SetParent(preWinPanel.transform);
        crossExplosion.SetTrigger("Start");
        crossExplosionTop.SetTrigger("Start");

        EventManager.TriggerEvent("blurOn");

        preWinPanel.MovePanel();
        panel.HidePanel();
        dotsPanel.HidePanel();

        preWinCanvasGroup.interactable = false;

        while (elapsedTime < 1)
        {
            fadeColor.a = Tweening.EaseOutQuadTween(elapsedTime, 0, 0.75f, 1);
            fade.color  = fadeColor;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        fadeColor.a = 0.75f;
        fade.color  = fadeColor;

        elapsedTime = 0;

        EventManager.TriggerEvent("animateWinCollectable");

        while (elapsedTime < 1)
        {
            preWinCanvasGroup.alpha = Tweening.EaseOutQuadTween(elapsedTime, 0, 1, 1);
            elapsedTime             += Time.deltaTime;
            yield return null;
        }
        preWinCanvasGroup.alpha = 1;

        yield return new WaitForSeconds(1);
        preWinCanvasGroup.interactable = true;
    }
    public void StartAdCoroutine()
    {
        StartCoroutine(AdCoroutine());
    }

    /// <summary>
    /// Takes the same ad path as StartAdCoroutine; only the replay flag differs.
    /// </summary>
    public void Replay()
    {
        replay = true;
        StartAdCoroutine();
    }

    /// <summary>
    /// Without a ready timed ad this goes straight to the level transition. With one, it shows the
    /// reward amount, waits for the first panel to settle and for firstAdPanelDuration, shows the
    /// ad, swaps to the second panel, waits until the ad is no longer showing and plays the reward
    /// animation.
    /// </summary>
    IEnumerator AdCoroutine()
    {
        preWinPanel.HideInNewDirection("left");

        if (AdsManager.TimedAdReady)
        {
            adRewardText.text = "+" + AdsManager.instance.creditsForTimedAds;
            // Parented to the manager while the pre-win panel slides out, then to the second ad
            // panel once it moves in.
            crossExplosion.transform.SetParent(transform);
            crossExplosionTop.transform.SetParent(transform);

            firstAdPanel.ShowPanel();

            yield return new WaitUntil(() => !firstAdPanel.Moving && firstAdPanel.Visible);

            yield return new WaitForSeconds(firstAdPanelDuration);
            AdsManager.instance.ShowAd("timedAd");

            yield return new WaitForSeconds(0.5f);         

            firstAdPanel.MovePanel();
            secondAdPanel.MovePanel();

            crossExplosion.transform.SetParent(secondAdPanel.transform);
            crossExplosionTop.transform.SetParent(secondAdPanel.transform);

            yield return new WaitUntil(() => !AdsManager.instance.showingAd);

            adRewardAnimator.SetTrigger("start");

            yield return new WaitForSeconds(secondAdPanelDuration);

        }


        // The transition coroutine is started, not awaited, so the second ad panel hides as it
        // begins.
        StartSecondWinPanelCoroutine();
        secondAdPanel.HidePanel();
    }
    public void StartSecondWinPanelCoroutine()
    {
        StartCoroutine(SecondWinPanelCoroutine());
    }
    IEnumerator SecondWinPanelCoroutine()
    {
        winPanel.MovePanel();
        winPanel.SetDirection("right");
        winPanel.MovePanel();

        // Screen width in world units: with orthographicSize 5 and aspect 16:9, height is 10 and
        // width about 17.8, so the camera slides about 35.6 units right over winPanel.duration.
        Camera  cam         = Camera.main;
        float   height      = 2f * cam.orthographicSize;
        float   width       = height * cam.aspect;

        float   elapsedTime = 0;

        Color   fadeColor   = fade.color;

        // The level changes here, before the texts are filled, so they show the new or replayed
        // level.
        if(replay)
        {
            GridManager.GetInstance().ReplayLevel();
        }
        else
        {
            GridManager.GetInstance().NextLevel();
        }

        string label = LocalizationManager.Instance.GetLocalizedValue("levelTitle" + GridManager.Instance.GetCurrentLevel());
        label = label.Replace("\\n", "\n");

        levelNameText.text = label;

        tips.UpdateTipText();

        levelNumber.text    = GridManager.GetInstance().GetCurrentLevel() + 1 + string.Empty;
        winPanel.ShowInNewDirection("left");

        SoundManager.SpawnSfxAudioBomb("new_level_transition");

        while (elapsedTime < winPanel.duration)
        {
            cam.transform.localPosition = Tweening.TweenVector(elapsedTime, Vector3.zero, Vector3.right * width * 2f, winPanel.duration, Tween.QUADRATIC, Ease.INOUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        crossExplosion.SetTrigger("Continue");
        crossExplosionTop.SetTrigger("Continue");

        SoundManager.SpawnSfxAudioBomb("new_level_number_panel");

        // The fade jumps to opaque before the camera snaps back to zero, hiding the jump, and is
        // then tweened from 1 over one second.
        fadeColor.a 	    = 1f;
        fade.color          = fadeColor;
        elapsedTime         = 0;
        cam.transform.localPosition = Vector3.zero;

        while (elapsedTime < 1)
        {
            fadeColor.a     = Tweening.EaseOutQuadTween(elapsedTime, 1, -0.25f, 1);
            fade.color      = fadeColor;
            elapsedTime     += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0;

        // Waits for any button or two seconds, whichever comes first.
        while (!Utilities.GetAnyButtonInput() && elapsedTime < 2)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        winPanel.HideInNewDirection("left");
        yield return new WaitForSeconds(0.5f);

        EventManager.TriggerEvent("blurOff");
        EventManager.TriggerEvent("startTutorial");
        EventManager.TriggerEvent("resetWinCollectable");

        EventManager.TriggerEvent("changeLevel");
        EventManager.TriggerEvent("updateCreditsText");
        replay = false;
    }
    /// <summary>
    /// Level intro run when the play state is entered. The win panel comes up with a 0.5 s
    /// duration, restored to 1 once it has settled, while the backdrop alpha is tweened from 0.75
    /// for 0.25 s twice, reset to 0.75 in between. It then waits for any button or 1.75 s and ends
    /// with the same events as SecondWinPanelCoroutine.
    /// </summary>
    internal IEnumerator MenuEnterCoroutine()
    {
        // Stays true until StartGameCoroutine clears it after the lives check.
        disableBack = true;
        float elapsedTime = 0;

        Color fadeColor = fade.color;

        tips.UpdateTipText();
        levelNumber.text = GridManager.GetInstance().GetCurrentLevel() + 1 + string.Empty;

        string label = LocalizationManager.Instance.GetLocalizedValue("levelTitle" + GridManager.Instance.GetCurrentLevel());
        label = label.Replace("\\n", "\n");

        levelNameText.text = label;

        winPanel.duration = 0.5f;
        winPanel.MovePanel();
        winPanel.SetDirection("up");
        winPanel.MovePanel();

        winPanel.ShowPanel();

        while (elapsedTime < 0.25f)
        {
            fadeColor.a = Tweening.EaseOutQuadTween(elapsedTime, 0.75f, 0.25f, 0.25f);
            fade.color = fadeColor;
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        yield return new WaitUntil(() => !winPanel.Moving);

        elapsedTime = 0;

        // SecondWinPanelCoroutine also uses this duration as the camera slide time.
        winPanel.duration = 1f;

        SoundManager.SpawnSfxAudioBomb("new_level_number_panel");

        fadeColor.a = 0.75f;
        fade.color = fadeColor;
        elapsedTime = 0;

        while (elapsedTime < 0.25f)
        {
            fadeColor.a = Tweening.EaseOutQuadTween(elapsedTime, 0.75f, -0.25f, 0.25f);
            fade.color = fadeColor;
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0;

        while (!Utilities.GetAnyButtonInput() && elapsedTime < 1.75f)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }



        winPanel.HideInNewDirection("left");
        yield return new WaitForSeconds(0.5f);

        EventManager.TriggerEvent("blurOff");
        EventManager.TriggerEvent("startTutorial");
        EventManager.TriggerEvent("resetWinCollectable");
        EventManager.TriggerEvent("changeLevel");
        EventManager.TriggerEvent("updateCreditsText");
    }
    /// <summary>
    /// Pauses and sets power-up visibility before the state check. Zero-based levels 0 to 5 hide
    /// both power-ups, 6 to 8 show only the time power-up, and 9 on show both; level 7, for
    /// example, shows only the time one.
    /// </summary>
    public void StartGame()
    {
        Pause(true);

        if (GridManager.Instance.GetCurrentLevel() < 6)
        {
            timePowerUpCanvasGroup.alpha = 0;
            timePowerUpCanvasGroup.interactable = false;
            timePowerUpCanvasGroup.blocksRaycasts = false;

            infinitePowerUpCanvasGroup.alpha = 0;
            infinitePowerUpCanvasGroup.interactable = false;
            infinitePowerUpCanvasGroup.blocksRaycasts = false;
        }
        else if (GridManager.Instance.GetCurrentLevel() < 9)
        {
            timePowerUpCanvasGroup.alpha = 1;
            timePowerUpCanvasGroup.interactable = true;
            timePowerUpCanvasGroup.blocksRaycasts = true;

            infinitePowerUpCanvasGroup.alpha = 0;
            infinitePowerUpCanvasGroup.interactable = false;
            infinitePowerUpCanvasGroup.blocksRaycasts = false;
        }
        else
        {
            timePowerUpCanvasGroup.alpha = 1;
            timePowerUpCanvasGroup.interactable = true;
            timePowerUpCanvasGroup.blocksRaycasts = true;

            infinitePowerUpCanvasGroup.alpha = 1;
            infinitePowerUpCanvasGroup.interactable = true;
            infinitePowerUpCanvasGroup.blocksRaycasts = true;
        }

        EventManager.TriggerEvent("blurOff");

        if (GameManager.CurrentStateID != state.ID)
        {
            return;
        }

        // Abilities are switched off unless an ability event asked to keep them.
        if (!keepAbilityOn)
        {
            AbilityManager.SetAbility(Ability.OFF);
        }

        StartCoroutine(StartGameCoroutine());
    }
    /// <summary>
    /// Only in the play state: hides the play and dots panels, pauses and drops any kept ability.
    /// </summary>
    public void EndGame()
    {
        if (GameManager.CurrentStateID != state.ID)
        {
            return;
        }

        panel.HidePanel();
        dotsPanel.HidePanel();

        pause           = true;
        keepAbilityOn   = false;
    }
    
    public IEnumerator StartGameCoroutine()
    {
        // When LivesManager.StartGame returns false in the play state, play stays paused and this
        // polls each frame until a life is available, giving up if the state is left.
        if (!LivesManager.instance.StartGame() && GameManager.CurrentStateID == StateID.PlayStateID)
        {
            pause = true;
            while (LivesManager.LivesAvailable < 1)
            {
                if (GameManager.CurrentStateID != StateID.PlayStateID)
                {
                    yield break;
                }
                yield return null;
            }
        }

        disableBack = false;

        // 0 lets the countdown run; the cancel handler sets 1, which the checks below read.
        int instruction = 0;

        startCountDownButtons.ShowPanel();
        // The handler removes itself, so cancelling works once per countdown. One that an earlier
        // countdown left subscribed by ending without a cancel is removed first.
        EventManager.StopListening("canceled321ToMenu");
        EventManager.StartListening("canceled321ToMenu", 
            delegate()
            {
                instruction = 1;
                EventManager.StopListening("canceled321ToMenu");
            }
        );

        Color fadeColor     = fade.color;
        fadeColor.a         = 0.75f;
        fade.color          = fadeColor;

        float elapsedTime   = 0;

        ((PlayState)state).win = false;

        Color textFadeColor         = startCountDownText.color;
        textFadeColor.a             = 0;
        startCountDownText.color    = textFadeColor;
        // The full size is read before the text is shrunk so every exit path can restore it for
        // the next countdown.
        Vector2 fullSize               = startCountDownText.transform.GetComponent<RectTransform>().sizeDelta;

        yield return new WaitForSeconds(0.5f);

        // Cancel checks run after the opening wait and after each frame of each step; a cancel
        // hides the buttons and clears the text.
        if(instruction == 1 || Input.GetKeyDown(KeyCode.Escape) || GameManager.CurrentStateID != state.ID)
        {
            startCountDownButtons.MoveHide();
            startCountDownText.text = string.Empty;
            yield break;
        }

        startCountDownText.text     = LocalizationManager.Instance.GetLocalizedValue("321CountDown1");
        SoundManager.SpawnSfxAudioBomb("321");

        elapsedTime                 = 0;

        while (elapsedTime < startCountDownTime)
        {
            // Each step fades the text in and grows it from zero to its full size over
            // startCountDownTime.
            textFadeColor.a                                     = Tweening.TweenFloat(elapsedTime, 0, 1, startCountDownTime, tween, ease);
            startCountDownText.color                            = textFadeColor;
            startCountDownText.transform.GetComponent<RectTransform>().sizeDelta   = Tweening.TweenVector(elapsedTime, Vector3.zero, fullSize, startCountDownTime, tween, ease);
            elapsedTime                                         += Time.deltaTime;
            yield return null;
            if (instruction == 1 || Input.GetKeyDown(KeyCode.Escape) || GameManager.CurrentStateID != state.ID)
            {
                startCountDownButtons.MoveHide();
                startCountDownText.text = string.Empty;
                startCountDownText.transform.GetComponent<RectTransform>().sizeDelta = fullSize;
                yield break;
            }
        }
        startCountDownText.text     = LocalizationManager.Instance.GetLocalizedValue("321CountDown2");
        SoundManager.SpawnSfxAudioBomb("321");

        elapsedTime         = 0;

        while (elapsedTime < startCountDownTime)
        {
            textFadeColor.a = Tweening.TweenFloat(elapsedTime, 0, 1, startCountDownTime, tween, ease);
            startCountDownText.color = textFadeColor;
            startCountDownText.transform.GetComponent<RectTransform>().sizeDelta = Tweening.TweenVector(elapsedTime, Vector3.zero, fullSize, startCountDownTime, tween, ease);
            elapsedTime     += Time.deltaTime;
            yield return null;
            if (instruction == 1 || Input.GetKeyDown(KeyCode.Escape) || GameManager.CurrentStateID != state.ID)
            {
                startCountDownButtons.MoveHide();
                startCountDownText.text = string.Empty;
                startCountDownText.transform.GetComponent<RectTransform>().sizeDelta = fullSize;
                yield break;
            }
        }

        startCountDownText.text     = LocalizationManager.Instance.GetLocalizedValue("321CountDown3");
        SoundManager.SpawnSfxAudioBomb("321_via");
        Calibrate.CalibrateAccelerometer();

        crossBurst.SetTrigger("Start");

        elapsedTime                 = 0;

        while (elapsedTime < startCountDownTime)
        {
            textFadeColor.a         = Tweening.TweenFloat(elapsedTime, 0, 1, startCountDownTime, tween, ease);
            startCountDownText.color= textFadeColor;
            startCountDownText.transform.GetComponent<RectTransform>().sizeDelta   = Tweening.TweenVector(elapsedTime, Vector3.zero, fullSize, startCountDownTime, tween, ease);
            elapsedTime             += Time.deltaTime;
            yield return null;
            if (instruction == 1 || Input.GetKeyDown(KeyCode.Escape) || GameManager.CurrentStateID != state.ID)
            {
                startCountDownButtons.MoveHide();
                startCountDownText.text = string.Empty;
                startCountDownText.transform.GetComponent<RectTransform>().sizeDelta = fullSize;
                yield break;
            }
        }

        SoundManager.SpawnSfxAudioBomb("start");
        startCountDownText.text     = string.Empty;
        startCountDownText.transform.GetComponent<RectTransform>().sizeDelta = fullSize;
        textFadeColor.a             = 0;
        startCountDownText.color    = textFadeColor;
		// Pause(false) unpauses only in the play state, which the last check confirmed.
		Pause(false);
		panel.ShowPanel();
		dotsPanel.ShowPanel();
		startCountDownButtons.MoveHide();

        GridManager.Instance.Bounce();

		EventManager.TriggerEvent("expandBubble");

        elapsedTime = 0;

        // Tweens the backdrop alpha from 0.75 over 0.5 s, then sets it to exactly 0.
        while (elapsedTime < 0.5f)
        {
            fadeColor.a = Tweening.EaseOutQuadTween(elapsedTime, 0.75f, -0.75f, 0.5f);
            fade.color  = fadeColor;
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeColor.a = 0;
        fade.color  = fadeColor;
    }

    /// <summary>
    /// OnPlayerDeath and OnPlayerRevive hide and show the play and dots panels without a state
    /// check.
    /// </summary>
    public void OnPlayerDeath()
    {
        panel.HidePanel();
        dotsPanel.HidePanel();
    }
    void OnPlayerRevive()
    {
        panel.ShowPanel();
        dotsPanel.ShowPanel();
    }
}
