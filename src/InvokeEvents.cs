/*
 * Links a GameObject to a saved flag. On enable it runs eventsOnEnable if the int pref named by
 * prefString is 1, and after a successful purchase event it hides itself if that flag is set.
 */
using UnityEngine;

public class InvokeEvents : MonoBehaviour
{
    public string prefString;
    public UnityEngine.Events.UnityEvent eventsOnEnable;
    public UnityEngine.Events.UnityEvent eventsOnDisable;
    public UnityEngine.Events.UnityAction purchaseListener;

    private void OnEnable()
    {
        MainMenuScript.onSuccessFullEvent += OnSuccess;
        if (PlayerPrefs.GetInt(prefString) == 1)
            eventsOnEnable.Invoke();
    }

    public void OnSuccess()
    {
        Debug.Log("On Success Callled");
        if (PlayerPrefs.GetInt(prefString) == 1)
            gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        MainMenuScript.onSuccessFullEvent -= OnSuccess;
        eventsOnDisable.Invoke();
    }
}
