/*
 * Keeps one push-notification component alive across scenes and initializes OneSignal on Start
 * with a handler for opened notifications. It also sets OneSignal's in-focus display option to
 * None for notifications that arrive while the app is open. Later copies of the component destroy
 * their own GameObject in Awake.
 */
using UnityEngine;

public class PushNotificationManager : MonoBehaviour
{
    private static PushNotificationManager pushNotificationManager;
    private static OneSignal.NotificationOpened tp;
    public static PushNotificationManager instance
    {
        get
        {
            if (!pushNotificationManager)
            {
                pushNotificationManager = FindObjectOfType<PushNotificationManager>();
                if (!pushNotificationManager)
                {
                    Debug.LogError("No active instance of the PushNotificationManager script was found");
                }
            }
            return pushNotificationManager;
        }
    }

    private void Awake()
    {
        // The first instance claims the static slot; any later one whose lookup resolves to
        // another instance destroys its own object.
        if (pushNotificationManager == null)
        {
            pushNotificationManager = this;
        }
        else if (PushNotificationManager.instance != this)
        {
            Destroy(gameObject);
        }


        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Initialization is a builder chain: StartInit takes the app ID, the handler is attached,
        // and EndInit completes the setup.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
        .HandleNotificationOpened(HandleNotificationOpened)
        .EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
