/*
 * Plays sound effects through SeManager.Instance only while SaveData.EnableSE is on;
 * PlayClickSound plays the fixed effect "button".
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Balls;

/// <summary> SE再生 </summary>
public class SePlayer : MonoBehaviour
{
    public void PlayClickSound()
    {
        if (SaveData.EnableSE)
        {
            SeManager.Instance.Play("button");
        }
    }

    public void Play(string se)
    {
        if (SaveData.EnableSE)
        {
            SeManager.Instance.Play(se);
        }
    }
}
