/*
 * A breakable block with life points. Initialize sets its life, sprite and collider size, color
 * and helpers, and Start registers the block with the manager. Crash limits the damage to the
 * remaining life and passes it to the manager. Damage lowers the life and recolors the block; once
 * the block is broken, it hides the block, disables its collider and triggers a vibration.
 */
using System;
using DG.Tweening;
using naichilab;
using UnityEngine;

public class Block : MonoBehaviour
{
    private BlockManager _blockManager;
    private VibrationManager _vibrationManager;
    [SerializeField] private DOTweenAnimation _punchAnimation;
    private SpriteRenderer _sp;

    public double Life { get; private set; }
    public double MaxLife { get; private set; }
    public bool Broken => Life <= 0;

    

    public void Initialize(BlockManager mng, double maxLife, Vector2 size, VibrationManager vm)
    {

        _blockManager = mng;
        Life = maxLife;
        MaxLife = maxLife;

        _sp = GetComponent<SpriteRenderer>();
        _sp.size = size;
        _sp.color = GetLifeColor();

        _vibrationManager = vm;

        var c = GetComponent<BoxCollider2D>();
        c.size = size;
    }

    void Start()
    {
        _blockManager.Add(this);
    }
        
    public void Crash(BallStatus ball)
    {
        // For example, power 10 against 4 remaining life gives 4, so the block's life never drops
        // below zero because of one hit.
        var damage = Math.Min(ball.Power.Value, Life);

        _punchAnimation.DORestart();

        _blockManager.OnBlockCrashed(this, damage);
    }

    public void Damage(double damage)
    {
        Life -= damage;
        _sp.color = GetLifeColor();

        if (Broken)
        {
            // The renderer and collider are disabled rather than the object being destroyed, so
            // balls pass through while the object stays.
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            _vibrationManager.TriggerLightImpact();
        }
            
    }

    private Color GetLifeColor()
    {
        // The hue moves from 0 at full life to 250 at zero life. At half life, rate is 0.5 and the
        // hue is 125.
        double rate = 1.0 - Life / MaxLife;
        int hue = (int)(rate * 250);
        return ColorHsv.FromHsv(hue, 198, 191);
    }
}
