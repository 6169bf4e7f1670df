/*
 * Makes every listed button clickable, then asks the game manager to show its privacy policy
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivateMenuButtons : MonoBehaviour {
    public Button[] buttons;
    public void Activate() {
        foreach(var button in buttons) {
            button.interactable = true;
        }
        GameManager.Instance.ShowPrivacyPolicyPanel();
    }
}
