/*
 * Forwards each click of this object's Button to GameManager.GetCoinButtonPressed, which chooses
 * between the stock dialog and a direct stock-to-coin conversion. The subscription ends when the
 * GameObject is destroyed.
 */
using UniRx;
using UniRx.Triggers;
using Button_ = UnityEngine.UI.Button;
using Image_ = UnityEngine.UI.Image;
using Text_ = TMPro.TextMeshProUGUI;
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

public class GetStockButtonPresenter : MonoBehaviour
{
    [Inject] GameManager _gameManager;
    
    void Start()
    {
        GetComponent<Button_>()
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                _gameManager.GetCoinButtonPressed();
            }).AddTo(gameObject);
    }
}
