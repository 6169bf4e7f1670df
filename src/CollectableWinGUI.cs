/*
 * Plays the star animation on the win panel and in the tutorial, using three child images and a
 * credits text. In normal mode it reacts to win, reset and double-credit events. In tutorial mode
 * it loops a demo animation until told to stop. Each star gets its own material copy so its cutoff
 * can be animated alone, and the stars start half a second apart. The win version gives bursts and
 * spins only to the stars that were collected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PaperPlaneTools;

public class CollectableWinGUI : MonoBehaviour {
    public float duration = 3;
    public Tween resizeTween = Tween.BOUNCE;
    public Ease resizeEase = Ease.INOUT;
    public Tween cutOffTween = Tween.EXPONENTIAL;
    public Ease cutOffEase = Ease.OUT;
    public Text creditsGained;
    public bool tutorial;
    public Animator creditsGainedBackgroudBurst;
    [ConditionalHide("tutorial")] public Animator[] childStarBursts;
    /// <summary>
    /// Cached on demand by the coroutines from the first three children.
    /// </summary>
    private Image[] childs;
    /// <summary>
    /// Audio bombs of the current win run; they are checked before spawning and cleared when the
    /// run ends.
    /// </summary>
    AudioBomb bombA = null, bombB = null, bombC = null;
    /// <summary>
    /// Number of collected stars for the current win run, set in AnimateWinCollectable.
    /// </summary>
    int index = 0;
    // Use this for initialization
    void Start() {
        // The tutorial flag picks which event set is registered, so it must already be set when
        // Start runs.
        if(!tutorial) {
            EventManager.StartListening("animateWinCollectable", AnimateWinCollectable);
            EventManager.StartListening("resetWinCollectable", ResetWinCollectable);
            EventManager.StartListening("doubleCredits", DoubleCredits);
        }
        else {
            EventManager.StartListening("animateTutorialCollectable", AnimateTutorialColletable);
            // Stopping by name works because the tutorial coroutine is started, and restarts
            // itself, by name.
            EventManager.StartListening("stopAnimateTutorialCollectable", delegate {
                StopCoroutine("TutorialCollectableCoroutine");
            });
        }
    }

    public void DoubleCredits() {
        // Shows the credit difference as "+" text, then grows the text back from zero.
        creditsGained.text = "+" + PlayStateManager.instance.WinCreditsDifference.ToString();
        StartCoroutine(AnimateCreditsText());
    }

    public void AnimateWinCollectable() {
        index = GridManager.Instance.CollectedCollectibles.Count;
        StartCoroutine(WinCollectableCoroutine());
    }

    public void AnimateTutorialColletable() {
        StartCoroutine("TutorialCollectableCoroutine");
    }

    IEnumerator AnimateCreditsText() {
        float elapsedTime = 0;
        // The background burst fires half a second into the one-second grow.
        Utilities.instance.StartDelayedMethodCoroutine(() => creditsGainedBackgroudBurst.SetTrigger("Start"), .5f);
        while(elapsedTime < 1f) {
            elapsedTime += Time.deltaTime;
            creditsGained.transform.localScale = Tweening.TweenVector(elapsedTime, Vector3.zero, Vector3.one, 1f, resizeTween, resizeEase);
            yield return null;
        }
    }

    IEnumerator WinCollectableCoroutine() {
        float elapsedTime = 0;
        if(childs == null || childs.Length < 3) {
            childs = new UnityEngine.UI.Image[] { transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), transform.GetChild(1).GetComponent<UnityEngine.UI.Image>(),
            transform.GetChild(2).GetComponent<UnityEngine.UI.Image>()};
        }
        // Each star gets a new copy of child 0's material, so the _Cutoff set below applies per
        // star; all of them start at cutoff 1.
        Material baseMaterial = childs[0].material;
        for(int i = 0;i < 3;i++) {
            // Stars below index use lock3. With index 2, stars 0 and 1 are lock3 and star 2 stays
            // unlocked.
            childs[i].color = ColorManager.Instance.GetColor(i <= index - 1 ? "lock3" : "unlocked");
            childs[i].material = new Material(baseMaterial);
            childs[i].material.SetFloat("_Cutoff", 1);
        }
        bool bombASpawned = false, bombBSpawned = false, bombCSpawned = false;
        creditsGained.text = "+" + PlayStateManager.instance.WinCreditsDifference.ToString();
        while(elapsedTime < duration) {
            for(int i = 0;i < 3;i++) {
                // Star i is active from 0.5·i to 1 + 0.5·i seconds: star 0 over 0 to 1 s, star 1
                // over 0.5 to 1.5 s, and star 2 over 1 to 2 s.
                if(elapsedTime > i * .5f && elapsedTime < 1f + .5f * i) {
                    // The burst and sound fire once per run, on the star's first active frame. The
                    // sound picks the won clip whenever any star was collected, not per star.
                    if(i == 0 && bombA == null && !bombASpawned) {
                        if(index > i)
                            childStarBursts[i].SetTrigger("play");
                        bombA = SoundManager.SpawnSfxAudioBomb(index > 0 ? "asterisk_win_panel" : "asterisk_missed_win_panel", true);
                        bombASpawned = true;
                    }

                    if(i == 1) {
                        if(bombB == null && !bombBSpawned) {
                            if(index > i)
                                childStarBursts[i].SetTrigger("play");
                            bombB = SoundManager.SpawnSfxAudioBomb(index > 0 ? "asterisk_win_panel" : "asterisk_missed_win_panel", true);
                            bombBSpawned = true;
                        }
                    }
                    else if(i == 2) {
                        if(bombC == null && !bombCSpawned) {
                            if(index > i)
                                childStarBursts[i].SetTrigger("play");
                            bombC = SoundManager.SpawnSfxAudioBomb(index > 0 ? "asterisk_win_panel" : "asterisk_missed_win_panel", true);
                            bombCSpawned = true;
                        }
                    }
                    // With local time t = elapsed − 0.5·i, the value 1 − |2t − 1| forms a triangle
                    // that peaks at t = 0.5. Halved, it spans 0 to 0.5, matching the tween
                    // duration, so the star grows to 1.5× and back. At t = 0.25 it gives 0.25,
                    // halfway up.
                    float normalizedTime = Mathf.Clamp(1 - Mathf.Abs((elapsedTime - .5f * i) * 2 - 1), 0, 1) * .5f;
                    if(index > i) {
                        childs[i].transform.localScale = Tweening.TweenVector(normalizedTime, Vector3.one, Vector3.one * 1.5f, .5f, resizeTween, resizeEase);
                        // Rotation runs linearly to 240° over the first 0.75 s of the window and
                        // then holds.
                        childs[i].transform.localRotation = Tweening.TweenQuaternion(Mathf.Clamp(elapsedTime - .5f * i, 0, .75f), Quaternion.identity, Quaternion.Euler(0, 0, 240), .75f, Tween.LINEAR, Ease.IN);
                    }
                    // The cutoff is tweened from 1 toward 0.1. Its time is capped at 1, while the
                    // tween spans duration − 1 seconds, which is 2 with the default 3.
                    childs[i].material.SetFloat("_Cutoff", Tweening.TweenFloat(Mathf.Clamp(elapsedTime - .5f * i, 0, 1), 1f, .1f, duration - 1, cutOffTween, cutOffEase));
                }
            }
            if(elapsedTime > 1 && elapsedTime < 2) {
                // The credits text grows from zero to full size between seconds 1 and 2.
                creditsGained.transform.localScale = Tweening.TweenVector(elapsedTime - 1f, Vector3.zero, Vector3.one, 1f, resizeTween, resizeEase);
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Once the animation ends, a player whose max level is above 30 sees the rating prompt.
        if(GridManager.Instance.GetMaxLevel() > 30) {
            RateBox.Instance.Show();
        }
        // Cleared so the next run can spawn its sounds again.
        bombA = null;
        bombB = null;
        bombC = null;
    }

    /// <summary>
    /// Uses the same timing as the win animation, but treats every star as collected. Each star
    /// gets a burst and no sound, and it spins the other way, to −240°.
    /// </summary>
    IEnumerator TutorialCollectableCoroutine() {
        float elapsedTime = 0;
        if(childs == null || childs.Length < 3) {
            childs = new UnityEngine.UI.Image[] { transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), transform.GetChild(1).GetComponent<UnityEngine.UI.Image>(),
            transform.GetChild(2).GetComponent<UnityEngine.UI.Image>()};
        }
        Material baseMaterial = childs[0].material;
        for(int i = 0;i < 3;i++) {
            childs[i].color = ColorManager.Instance.GetColor("lock3");
            childs[i].material = new Material(baseMaterial);
            childs[i].material.SetFloat("_Cutoff", 1);
        }
        bool bombASpawned = false, bombBSpawned = false, bombCSpawned = false;
        while(elapsedTime < duration) {
            for(int i = 0;i < 3;i++) {
                if(elapsedTime > i * .5f && elapsedTime < 1f + .5f * i) {
                    if(i == 0 && !bombASpawned) {
                        childStarBursts[i].SetTrigger("play");
                        bombASpawned = true;
                    }
                    if(i == 1) {
                        if(!bombBSpawned) {
                            childStarBursts[i].SetTrigger("play");
                            bombBSpawned = true;
                        }
                    }
                    else if(i == 2) {
                        if(!bombCSpawned) {
                            childStarBursts[i].SetTrigger("play");
                            bombCSpawned = true;
                        }
                    }
                    // Each star scales on the same curve from its own start, as in the win animation.
                    float normalizedTime = Mathf.Clamp(1 - Mathf.Abs((elapsedTime - .5f * i) * 2 - 1), 0, 1) * .5f;
                    childs[i].transform.localScale = Tweening.TweenVector(normalizedTime, Vector3.one, Vector3.one * 1.5f, .5f, resizeTween, resizeEase);
                    childs[i].transform.localRotation = Tweening.TweenQuaternion(Mathf.Clamp(elapsedTime - .5f * i, 0, .75f), Quaternion.identity, Quaternion.Euler(0, 0, -240), .75f, Tween.LINEAR, Ease.IN);
                    childs[i].material.SetFloat("_Cutoff", Tweening.TweenFloat(Mathf.Clamp(elapsedTime - .5f * i, 0, 1), 1f, .1f, duration - 1, cutOffTween, cutOffEase));
                }
            }
            if(elapsedTime > 1 && elapsedTime < 2) {
                creditsGained.transform.localScale = Tweening.TweenVector(elapsedTime - 1f, Vector3.zero, Vector3.one, 1, resizeTween, resizeEase);
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // After a half-second pause it restarts itself by name, so it loops until the stop event
        // stops it.
        yield return new WaitForSeconds(.5f);
        StartCoroutine("TutorialCollectableCoroutine");
    }

    /// <summary>
    /// Puts the stars back to unlocked and shrinks the credits text to zero, so the next run grows
    /// it from nothing.
    /// </summary>
    public void ResetWinCollectable() {
        for(int i = 0;i < 3;i++) {
            transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = ColorManager.Instance.GetColor("unlocked");
        }
        creditsGained.transform.localScale = Vector3.zero;
    }
}
