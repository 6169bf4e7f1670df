using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// A script used for holding general game and persistant game events.
/// </summary>
/// <example>
/// Screen shake, blur on/off...
/// </example>
public class BaseEvents : MonoBehaviour
{
    /* Blurscreen vars*/
    public Image gameFadeImage;

    /* MonoBehaviours*/
    private void Awake()
    {
        // Initial listens from the events manager.
        EventManager.StartListening("shake", ScreenShake);
        // The blur events toggle the Blur effect on the main camera, which must carry that
        // component.
        EventManager.StartListening("blurOn", BlurScreenOn);
        EventManager.StartListening("blurOff", BlurScreenOff);

        EventManager.StartListening("gameFadeOn", GameFadeOn);
        EventManager.StartListening("gameFadeOff", GameFadeOff);
    }

    private void Start()
    {

    }

    /* Helpers*/
    private void GameFadeOn()
    {
        // The fade on and off handlers only change the alpha, keeping the image's colour. On means
        // 75% opacity, off means fully clear.
        Debug.Log(gameFadeImage.color);
        Color fadeColor = gameFadeImage.color;
        fadeColor.a = 0.75f;
        gameFadeImage.color = fadeColor;
    }

    /// <summary>
    /// Fade the screen out based upon an alpha value.
    /// </summary>
    private void GameFadeOff()
    {
        Color fadeColor = gameFadeImage.color;
        fadeColor.a = 0.0f;
        gameFadeImage.color = fadeColor;
    }

    /// <summary>
    /// Shake the screen based upon the characteristics of screen shake in the Time Level Manager inspector.
    /// </summary>
    private void ScreenShake()
    {
        Utilities.instance.BaseScreenShake();
    }

    /// <summary>
    /// Set on a blur based media on the main camera for the game.
    /// </summary>
    private void BlurScreenOn()
    {
        // Throws if the main camera has no Blur component or no camera is tagged MainCamera.
        Camera.main.gameObject.GetComponent<Blur>().enabled = true;
    }

    /// <summary>
    /// Set off any cinematic blur on the main camera of the game.
    /// </summary>
    private void BlurScreenOff()
    {
        Camera.main.gameObject.GetComponent<Blur>().enabled = false;
    }
}
