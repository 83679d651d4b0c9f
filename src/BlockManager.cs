/*
 * Owns the blocks of the current level. Generate lays out a grid sized by BlockLayout, and
 * OnBlockCrashed applies ball damage and pays stock into the Wallet. Each Add, Remove or crash
 * pushes the block into _onBlockStatusChanged. The reactive properties recompute their totals from
 * _blocks on each push, so they change only after one of these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;
using Sirenix.OdinInspector;
using UnityModule;

public class BlockManager : MonoBehaviour
{
    [Inject] DiContainer _container;
    [Inject] Wallet _wallet;
    [Inject] WallManager _wallManager;
    [Inject] LevelManager _levelManager;
    [Inject] VibrationManager _vibrationManager;
    [Inject] RewardNodeMoney _moneyBoost;

    [SerializeField] GameObject _blockPrefab;
    [SerializeField] Transform _blocksCenter;

    readonly List<Block> _blocks = new List<Block>();

    readonly Subject<Block> _onBlockStatusChanged = new Subject<Block>();


    /// <summary>
    /// Turns false once every block in _blocks is broken. DistinctUntilChanged keeps the same value
    /// from repeating on each hit.
    /// </summary>
    public ReadOnlyReactiveProperty<bool> HasAnyBlock => _onBlockStatusChanged
        .Select(_ => _blocks.Any(c => c.Broken == false))
        .DistinctUntilChanged()
        .ToReadOnlyReactiveProperty();

    ReadOnlyReactiveProperty<double> TotalMaxLife => _onBlockStatusChanged
        .Select(_ => _blocks.Sum(c => c.MaxLife))
        .DistinctUntilChanged()
        .ToReadOnlyReactiveProperty();

    ReadOnlyReactiveProperty<double> TotalLife => _onBlockStatusChanged
        .Select(_ => _blocks.Sum(c => c.Life))
        .DistinctUntilChanged()
        .ToReadOnlyReactiveProperty();

    /// <summary>ブロックのダメージの割合</summary>
    public ReadOnlyReactiveProperty<float> DamageRatio => Observable
        .CombineLatest(TotalMaxLife, TotalLife, (max, v) => (float)(max - v) / (float)max)
        .DistinctUntilChanged()
        .ToReadOnlyReactiveProperty();

    /// <summary>
    /// Ignored while the level timer is stopped. Stock paid is at least 1 per hit and tripled
    /// during the money boost: damage 0.4 gives 1, or 3 when boosted, and damage 5 gives 5, or 15
    /// when boosted.
    /// </summary>
    public void OnBlockCrashed(Block b, double damage)
    {
        if (_levelManager.TimerEnabled.Value == false) return;

        b.Damage(damage);
        //ダメージ1につきストック最低1個付与(攻撃力が1未満の玉への救済)
        _wallet.AddStock(Math.Max(damage, 1) * (_moneyBoost.InBoost.Value?3:1));

        _onBlockStatusChanged.OnNext(b);
    }

    public void Add(Block b)
    {
        _blocks.Add(b);
        _onBlockStatusChanged.OnNext(b);
    }

    public void Remove(Block b)
    {
        _blocks.Remove(b);
        _onBlockStatusChanged.OnNext(b);
    }

    [Button("GenerateRandom")]
    void GenerateRandom()
    {
        StartCoroutine(Generate());
    }

    /// <summary>
    /// Spawns one block per frame, filling rows left to right from the bottom up. With 5 columns,
    /// each column step is 0.16 of the wall width, and x runs from -2 to +2 steps around
    /// _blocksCenter. The level's life is split evenly across the blocks, with each block getting
    /// at least 1.
    /// </summary>
    public IEnumerator Generate()
    {
        var layout = new BlockLayout(_levelManager.Level.Value);

        // Random.Range with int bounds excludes the upper value, so a non-fixed level picks 1 to
        // ColCount columns.
        var colCount = layout.FixedLevel ? layout.ColCount : UnityEngine.Random.Range(1, layout.ColCount + 1);
        var rowCount = layout.FixedLevel ? layout.RowCount : UnityEngine.Random.Range(1, layout.RowCount + 1);
        var qty = colCount * rowCount;
        var intervalX = _wallManager.Width *0.8f / colCount;
        var intervalY = _wallManager.Height *0.4f / rowCount;

        // Blocks fill 80% of their cell, capped so that a single block spans at most 60% of the
        // wall width or 20% of its height.
        var blockSizeX =Mathf.Min(intervalX * 0.8f, _wallManager.Width * 0.6f);
        var blockSizeY = Mathf.Min(intervalY * 0.8f, _wallManager.Height * 0.2f);
        var blockSize = new Vector2(blockSizeX, blockSizeY);

        var blockLife = Math.Max(_levelManager.BlockMaxLife / qty, 1);//最低でも1。1未満だとブロックの体力バーが表示されない。

        for (var i = 0; i < qty; i++)
        {
            var col = i % colCount;
            var row = i / colCount;

            var p = new Vector2(
                    x: (col - (colCount - 1) / 2f) * intervalX,
                    y: row * intervalY
                );

            var go = Instantiate(_blockPrefab, _blocksCenter);
            go.transform.localPosition = p;

            var block = go.GetComponent<Block>();
            block.Initialize(this, blockLife, blockSize, _vibrationManager);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Destroys one block per frame and empties the list only after every block has been destroyed.
    /// </summary>
    public IEnumerator DestroyAllBlocks()
    {
        foreach (var b in _blocks)
        {
            Destroy(b.gameObject);
            yield return new WaitForEndOfFrame();
        }

        _blocks.Clear();
    }

    /// <summary>
    /// Returns the first unbroken block, or null when none is left.
    /// </summary>
    public Block GetAnyBlock()
    {
        return _blocks.FirstOrDefault(b => b.Broken == false);
    }
}
