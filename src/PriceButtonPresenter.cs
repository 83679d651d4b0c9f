/*
 * Drives a price button from two public reactive properties that other scripts write to.
 * ButtonEnabled sets the image color, interactable state and child offset, and Price sets the
 * readable price text.
 */
using naichilab.Scripts.Extensions;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PriceButtonPresenter : MonoBehaviour
{
    Image _buttonImage;

    Button _button;

    ButtonChildrenOffset _buttonChildrenOffset;

    TextMeshProUGUI _priceText;

    [SerializeField]
    Color _buttonEnabledColor;

    [SerializeField]
    Color _buttonDisabledColor;
    
    public BoolReactiveProperty ButtonEnabled = new BoolReactiveProperty(true);
    public DoubleReactiveProperty Price = new DoubleReactiveProperty(0);

    /// <summary>
    /// All parts are looked up on this object in Awake, with the price text being the first
    /// TextMeshProUGUI child, so they exist before Start subscribes.
    /// </summary>
    void Awake()
    {
        _buttonImage = GetComponent<Image>();
        _button = GetComponent<Button>();
        _buttonChildrenOffset = GetComponent<ButtonChildrenOffset>();
        _priceText = GetComponentInChildren<TextMeshProUGUI>();
    }

    void Start()
    {
        ButtonEnabled.Subscribe(b => {
            _buttonImage.color = b ? _buttonEnabledColor : _buttonDisabledColor;
            _button.interactable = b;
            _buttonChildrenOffset.enabled = b;
        }).AddTo(gameObject);
        
        Price.Subscribe(p => _priceText.text = p.ToReadableString()).AddTo(gameObject);
    }
}
