/*
 * Each public method hands one fixed web address to Application.OpenURL; none takes arguments,
 * returns a value or keeps any state, so the methods can be called in any order.
 */
using UnityEngine;

public class OpenSocial : MonoBehaviour
{
	/* Soc Stuff */
    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/valdeviogame");
    }

    public void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/TaldeRen/");
    }

    public void OpenInstagram()
    {
        Application.OpenURL("https://www.instagram.com/talderen/");
    }

    public void OpenWebsite()
    {
        Application.OpenURL("http://www.talderen.com/portfolio/project-loading-arcade-puzzle-game/");
    }

    public void OpenTermsOfUse()
    {
        Application.OpenURL("http://www.talderen.com/terms-of-use/");
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("http://www.talderen.com/privacy-cookie-policy/");
    }
}
