/*
 * Pairs a clickable header image with a content panel. TabActive sets the header colours and the
 * panel's visibility, and OnTabClickAsObservable emits the tab itself on each pointer click so
 * that a controller can select it. Awake requires Panel and moves it to anchored position zero.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sirenix.OdinInspector;

public class Tab : MonoBehaviour
{
    [SerializeField] public GameObject Panel;
    [SerializeField] private Image _tabImage;
    [SerializeField] private TextMeshProUGUI _tabText;
    [SerializeField] private Color _activeTextColor;
    [SerializeField] private Color _activeTabColor;
    [SerializeField] private Color _inactiveTextColor;

    public BoolReactiveProperty TabActive = new BoolReactiveProperty(false);
    public IObservable<Tab> OnTabClickAsObservable() =>
        GetComponent<Image>()
            .OnPointerClickAsObservable()
            .Select(_ => this);

    private void Awake()
    {
        // Throws in Awake, so a missing panel fails before any subscription is made.
        if (Panel == null) {
            throw new Exception("Panel is null");
        }
        Panel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }


    private void Start()
    {
        // A reactive property sends its current value on subscribe, so every tab starts with a
        // clear image, the inactive text colour and a hidden panel until it is selected.
        TabActive
            .Subscribe(b =>
            {
                _tabImage.color = b ? _activeTabColor : Color.clear;
                _tabText.color = b ? _activeTextColor : _inactiveTextColor;
                Panel.gameObject.SetActive(b);
            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// An Odin inspector button that fills both references from this object's Image and the first
    /// TextMeshProUGUI among its children.
    /// </summary>
    [Button("Set Childs")]
    private void SetChilds()
    {
        _tabImage = GetComponent<Image>();
        _tabText = GetComponentInChildren<TextMeshProUGUI>();
    }
}
