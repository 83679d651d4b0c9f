/*
 * Turns off the attached Image as soon as the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class IPhoneXFrame: MonoBehaviour
{
    void Awake()
    {
        GetComponent<Image>().enabled = false;
    }
}
