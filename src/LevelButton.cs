/*
 * Base for level buttons: each method adds a listener to the Button on the same object, wrapping
 * an action and an optional fixed argument in a closure. Listeners accumulate, because nothing
 * here removes them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Button))]
public class LevelButton : MonoBehaviour
{

    public void SetButtonAction(UnityAction action)
    {
        Button thisButton = GetComponent<Button>();
        // The lambda is built once when this method is called and holds that action, so every
        // click invokes the same action.
        thisButton.onClick.AddListener(() => action.Invoke());
    }
    
    public void SetButtonActionParam(UnityAction<int> action, int parameter)
    {
        Button thisButton = GetComponent<Button>();
        // The argument is fixed when the listener is added, so every click passes the same value.
        thisButton.onClick.AddListener(() => action.Invoke(parameter));
    }
    
    public void SetButtonActionParam(UnityAction<string> action, string parameter)
    {
        Button thisButton = GetComponent<Button>();
        thisButton.onClick.AddListener(() => action.Invoke(parameter));
    }

    public void SetButtonActionParam(UnityAction<bool> action, bool parameter)
    {
        Button thisButton = GetComponent<Button>();
        thisButton.onClick.AddListener(() => action.Invoke(parameter));
    }

}
