/*
 * ShowHUD takes a Block and has an empty body.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LifeHUDManager : MonoBehaviour
{
    public void ShowHUD(Block b)
    {
    }
}
