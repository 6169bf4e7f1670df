using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// For calibrating the accelerometer either custom bullet time calibration, or by hitting the calibrate image.
/// Please drop the fade image into the editors fade image field.
/// ONLY USE ONE CALIBRATE SCRIPT IN THE SCENE AT A TIME! NOT MULTIPLE!
/// </summary>
public class Calibrate : MonoBehaviour
{
    #region Serialize Private
    /// <summary>
    /// Time it will take to slow down to a calibration bullet time speed.
    /// </summary>
    public float calibrationTime;
    public Image calibrateImage;
    public Image fadeImage;
    bool calibrating = false;
    bool breakOutOfCalibrate = false;

    float blurSpread;
    float orthographicSize;

    // Calibrate alpha.
    Color calibrateColor;
    #endregion

    private void Awake()
    {
        // Always listen for calibrate events.
        EventManager.StartListening("calibrate", StartCalibrateCoroutine);

        // Dereferences fadeImage so a missing reference fails early in Awake; the value itself is
        // unused.
        Color fadeColor = this.fadeImage.color;

        // Stores the starting zoom and blur so Reset can restore them after slow motion.
        orthographicSize = Camera.main.orthographicSize;

        blurSpread = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>().blurSpread;
    }
    private void LateUpdate()
    {
        if(breakOutOfCalibrate && !calibrating)
        {
            breakOutOfCalibrate = false;
        }
    }
    public static void StopCalibrate()
    {
        // Stopping by name works only because the coroutine was started with its string name.
        FindObjectOfType<Calibrate>().StopCoroutine("CalibrateCoroutine");
        FindObjectOfType<Calibrate>().calibrating = false;
        FindObjectOfType<Calibrate>().Reset();
    }

    public static void CalibrateAccelerometer()
    {
        Utilities.instance.CalibrateAccelerometer();
    }

    /// <summary>
    /// Start calibrating the phone if not already calibrating.
    /// </summary>
    public void StartCalibrateCoroutine()
    {
        // The conditions for if were not allowed to calibrate.
        if(calibrating || 
            OptionManager.JoyStickControl || 
            PlayStateManager.instance.player.Dying)
        {
            return;
        }

        if(GameManager.CurrentStateID == StateID.EditLevelStateID && EditLevelStateManager.instance.Editing)
        {
            return;
        }

        if (GameManager.CurrentStateID != StateID.PlayStateID && GameManager.CurrentStateID != StateID.EditLevelStateID)
        {
            return;
        }

        StartCoroutine("CalibrateCoroutine");
    }

    /// <summary>
    /// Calibrate the accelerometer.
    /// </summary>
    IEnumerator CalibrateCoroutine()
    {
        Debug.Log("Calibrating");

        float elapsedTime = 0;

        var blur = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
        blur.blurSpread = 0;
        blur.enabled = true;

        calibrating = true;

        GetComponent<Animator>().SetTrigger("play");

        // Runs only while the player keeps holding; letting go early restores the scene without
        // calibrating.
        while (InputManager.Holding())
        {
            if (elapsedTime <= this.calibrationTime)
            {
                // Unscaled time is needed because the loop drives timeScale down toward 0.
                elapsedTime += Time.unscaledDeltaTime;

                // Time slows from 1 toward 0 as the hold continues; the fade rises to 0.5 alpha
                // and the calibrate image to full.
                Time.timeScale = Tweening.TweenFloat(elapsedTime, 1, 0, this.calibrationTime, Tween.EXPONENTIAL, Ease.OUT);

                Color fadeColor = this.fadeImage.color;
                fadeColor.a = Tweening.TweenFloat(elapsedTime, 0, .5f, this.calibrationTime, Tween.EXPONENTIAL, Ease.OUT);

                calibrateColor.a = Tweening.TweenFloat(elapsedTime, 0, 1, this.calibrationTime, Tween.EXPONENTIAL, Ease.OUT);

                this.fadeImage.color = fadeColor;
                this.calibrateImage.color = calibrateColor;

                // Clamped before the blur and zoom tweens so they stop at their end values: spread
                // 0.3 and one unit closer.
                elapsedTime = Mathf.Clamp(elapsedTime, 0, this.calibrationTime);

                blur.blurSpread = Tweening.EaseOutExpoTween(elapsedTime, 0f, .3f, this.calibrationTime);
                Camera.main.orthographicSize = Tweening.EaseOutExpoTween(elapsedTime, orthographicSize, -1f, this.calibrationTime);

                if (elapsedTime >= calibrationTime)
                {
                    // Calibration fires once the hold lasts calibrationTime.
                    CalibrateAccelerometer();

                    this.calibrateColor.a = 1;
                    this.calibrateImage.color = calibrateColor;

                    Reset();

                    // Pushes elapsedTime past calibrationTime so this block is skipped on later
                    // frames while the hold continues.
                    elapsedTime += 1;
                }
            }
            yield return null;
        }

        // Cleared before Reset so a new calibrate event can start on the next press.
        calibrating = false;
        /* Reset the game's time scale and alpha. 
         * Also reset the bullet time blur.
         * */
        Reset();
        Debug.Log("Ready for next calibration");
    }

    /// <summary>
    /// Reset the bullet time used in calibration for bullet time.
    /// Also reset the screen post filter.
    /// </summary>
    public void Reset()
    {
        // Restores normal speed and the zoom and blur values captured in Awake; StopCalibrate also
        // calls this.
        Time.timeScale = 1;

        var fadeColor = this.fadeImage.color;
        fadeColor.a = 0;
        calibrateColor.a = 0;
        this.calibrateImage.color = calibrateColor;
        this.fadeImage.color = fadeColor;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>().blurSpread = blurSpread;
        // Disables blur even if a blurOn event had turned it on.
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
        Camera.main.orthographicSize = orthographicSize;
    }
}
