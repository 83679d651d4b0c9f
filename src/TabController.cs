/*
 * Keeps one tab of Tabs active. Start subscribes to each tab's click, giving a click sound and a
 * light vibration before calling SelectTab, and selects the first tab when the list is not empty.
 * SelectTab clears every tab's TabActive, sets the chosen one and records it as CurrentTab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Sirenix.OdinInspector;
using Zenject;

/// <summary>
/// タブの切り替えを処理する
/// </summary>
public class TabController : MonoBehaviour
{
    [Inject] private SePlayer _sePlayer;
    [Inject] private VibrationManager _vibrationManager;

    [SerializeField] private List<Tab> Tabs = new List<Tab>();
    public Tab CurrentTab { get; private set; }

    /// <summary>
    /// Re-entry guard: a SelectTab call made while a switch is running, for example from a
    /// TabActive handler, is ignored.
    /// </summary>
    private bool tabChanging = false;

    void Start()
    {
        // すべてのタブClickにフック
        Tabs.ForEach(tab => tab.OnTabClickAsObservable().Subscribe(clickedTab =>
        {
            // フィードバック
            _sePlayer.PlayClickSound();
            _vibrationManager.TriggerLightImpact();

            // ここから処理

            SelectTab(clickedTab);
        }).AddTo(gameObject));

        // 初回選択
        if (Tabs.Any())
        {
            SelectTab(Tabs.First());
        }
    }

    /// <summary>
    /// タブを切り替える
    /// </summary>
    /// <param name="tab"></param>
    public void SelectTab(Tab tab)
    {
        if (tabChanging)
        {
            return;
        }
        tabChanging = true;

        // IReactiveの状態をfalseにする
        Tabs.ForEach(t => t.TabActive.Value = false);

        // IReactiveの状態をTrueにする
        tab.TabActive.Value = true;
        // Set only after the flags change, so CurrentTab stays on the old tab while the switch is
        // running.
        CurrentTab = tab;

        tabChanging = false;
    }

    public void SelectTab(int idx)
    {
        // An index outside the list makes the List indexer throw.
        var tab = Tabs[idx];
        SelectTab(tab);
    }

    [Button("Get Child Tabs")]
    private void GetChildTabs()
    {
        // Cleared first so that a rebuild doesn't duplicate entries; GetComponentsInChildren
        // without includeInactive collects only active tabs.
        Tabs.Clear();
        var tabs = GetComponentsInChildren<Tab>();
        foreach (var tab in tabs)
        {
            Tabs.Add(tab);
        }
    }
}
