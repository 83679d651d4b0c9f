using UnityEngine;
using UnityEngine.UI;

public class IPhoneXFrame: MonoBehaviour
{
    void Awake()
    {
        // The frame image is always turned off on startup.
        var enabled = false;
        GetComponent<Image>().enabled = enabled;
    }
}
