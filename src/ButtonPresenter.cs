/*
 * Drives a button's look from two reactive properties. ButtonEnabled sets the background colour,
 * the Button's interactable flag and the press offset. Text swaps between a play icon and a label.
 */
using UnityEngine;
using Button_ = UnityEngine.UI.Button;
using Image_ = UnityEngine.UI.Image;
using Text_ = TMPro.TextMeshProUGUI;
using UniRx;

public class ButtonPresenter : MonoBehaviour
{
    Image_ _buttonImage;
    [SerializeField] Image_ _playImage;
    [SerializeField] Text_ _buttonText;
    Button_ _button;
    ButtonChildrenOffset _buttonChildrenOffset;

    [SerializeField] Color _buttonEnabledColor;
    [SerializeField] Color _buttonDisabledColor;

    public BoolReactiveProperty ButtonEnabled = new BoolReactiveProperty(true);

    public StringReactiveProperty Text = new StringReactiveProperty(string.Empty);

    /// <summary>
    /// Components are fetched in Awake so they exist before Start subscribes.
    /// </summary>
    void Awake()
    {
        _buttonImage = GetComponent<Image_>();
        _button = GetComponent<Button_>();
        _buttonChildrenOffset = GetComponent<ButtonChildrenOffset>();
    }

    void Start()
    {
        // A ReactiveProperty pushes its current value on subscribe, so the initial state is
        // applied at once.
        ButtonEnabled
            .Subscribe(b =>
            {
                _buttonImage.color = b ? _buttonEnabledColor : _buttonDisabledColor;
                _button.interactable = b;

                _buttonChildrenOffset.enabled = b;
            })
            .AddTo(gameObject);

        Text.Subscribe(txt =>
        {
            // An empty or null text shows the play image instead of the label.
            _playImage.gameObject.SetActive(string.IsNullOrEmpty(txt));
            _buttonText.gameObject.SetActive(!string.IsNullOrEmpty(txt));
            _buttonText.text = txt;
        }).AddTo(gameObject);
    }
}
