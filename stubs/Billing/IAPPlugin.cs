// Stand-in for the in-app billing plugin: no purchase is ever paid, so nothing is granted or
// restored.
using UnityEngine;

public class IAPPlugin : MonoBehaviour
{
    private static IAPPlugin current;

    public static IAPPlugin instance
    {
        get
        {
            if (current == null)
            {
                current = new GameObject("IAPPlugin").AddComponent<IAPPlugin>();
                DontDestroyOnLoad(current.gameObject);
            }
            return current;
        }
    }

    public void BuyProductID(string id)
    {
        Debug.Log("IAPPlugin: purchase of " + id + " was not paid; nothing granted");
    }

    public void RestorePurchases()
    {
        Debug.Log("IAPPlugin: no purchases to restore");
    }
}
