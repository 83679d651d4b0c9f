/*
 * Runs one ball in the play field. Initialize registers the ball with the ball manager and sets
 * its mass, launch velocity, sprite, color and radius from its master data. Start, which reads
 * that master data, then sets up physics-step, collision and frame subscriptions that share local
 * state. Each physics step records the ball's position and velocity, so that after a hit breaks a
 * block the ball can keep going as if the block were not there. Speed is held at a target, which
 * is doubled during a speed boost. After three wall hits in a row the ball is steered toward a
 * block. Falling into the destroy area, or moving too far from the origin, unregisters and
 * destroys the ball.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Zenject;
using Sirenix.OdinInspector;
using System;

[RequireComponent(typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D))]
public class Ball : MonoBehaviour
{
    [Inject]
    BallManager _ballManager;

    [Inject]
    BlockManager _blockManager;


    [Inject]
    RewardNodeSpeed _speedBoost;

    BallStatus _ballStatus;

    public bool IsUpward { get; private set; }


    //球の初期化をするよ
    public void Initialize(BallStatus st)
    {
        _ballManager.Add(this);

        _ballStatus = st;
        var b = st._ballMaster;

        //=============== Rigidbody2D ===================
        var rb = GetComponent<Rigidbody2D>();
        rb.mass = b.Mass;
        // The ball leaves along its local up axis at Speed, plus a random sideways part of up to
        // half of Speed. With Speed 2, the sideways part is in [-1, 1], so the starting magnitude
        // can reach about 2.24; the speed rule in Start only raises speed, so it does not trim
        // this.
        rb.velocity = transform.up * b.Speed + transform.right * UnityEngine.Random.Range(-b.Speed, +b.Speed) * 0.5f;
        //=============================================================

        //=============== SpriteRenderer ===================
        var spRenderer = GetComponent<SpriteRenderer>();
        spRenderer.sprite = b.Image;
        spRenderer.color = b.Color;

        //=============== CircleCollider2D ===================
        var col = GetComponent<CircleCollider2D>();
        col.radius = b.Radius;
    }

    void Start()
    {
        var rb = GetComponent<Rigidbody2D>();

        //FixedUpdate の最初、物理演算の直前の速度を保存しておく

        var blockDestroyed = false;

        var beforePhysicsUpdatePosition = Vector3.zero;
        var beforePhysicsUpdateVelocity = Vector3.zero;

        bool aim = false;
        Vector3 aimTargetPos = Vector3.zero;

        var wallRefrectCount = 0;

        {

            // The recording subscription below is added after this one, so in the step after a
            // breaking hit this one runs first. It reads the values saved before the physics step
            // that made the bounce, puts the ball where it would be without the bounce, and
            // restores its old velocity, so the ball passes through the broken block.
            this.FixedUpdateAsObservable()
                .Where(_ => blockDestroyed)
                .Subscribe(_ =>
                {
                    rb.position = beforePhysicsUpdatePosition + beforePhysicsUpdateVelocity * Time.fixedDeltaTime;

                    rb.velocity = beforePhysicsUpdateVelocity;

                    blockDestroyed = false;
                })
                .AddTo(gameObject);


            // Turns the velocity toward the chosen block and keeps the current speed. The target
            // position is taken when the aim is set and is not updated later.
            this.FixedUpdateAsObservable()
                .Where(_ => aim)
                .Subscribe(_ =>
                {
                    rb.velocity = (aimTargetPos - transform.position).normalized * rb.velocity.magnitude;

                    aim = false;
                })
                .AddTo(gameObject);

            // The target is read once, so Initialize must have run before Start.
            var targetSpeed = _ballStatus._ballMaster.Speed;

            // Only raises the speed, never lowers it. With Speed 3 during a boost, any speed below
            // 6 is scaled up to 6. A zero velocity stays zero, because normalized gives zero.
            this.FixedUpdateAsObservable()
                .Where(_ => rb.velocity.magnitude < targetSpeed * (_speedBoost.InBoost.Value ? 2 : 1))
                .Subscribe(_ =>
                {
                    //数値誤差でスピードが低下していくのを防ぐ
                    rb.velocity = rb.velocity.normalized * targetSpeed * (_speedBoost.InBoost.Value ? 2 : 1);
                })
                .AddTo(gameObject);
        }

        {
            // Saves the state at the start of every physics step, for the pass-through restore
            // above.
            this.FixedUpdateAsObservable()
   .Subscribe(_ =>
   {
       beforePhysicsUpdatePosition = rb.position;
       beforePhysicsUpdateVelocity = rb.velocity;
   })
   .AddTo(gameObject);
        }


        

        //=============== OnTriggerEnter2D ===================

        //下の方のエリアにはいると破壊
        this.OnTriggerEnter2DAsObservable()
            .Where(other => other.CompareTag(Tags.DestroyArea))
            .Subscribe(other =>
            {
                // The ball is removed from the manager's list before it is destroyed, so the list
                // never holds a destroyed ball.
                _ballManager.Remove(this);
                Destroy(gameObject);
            })
            .AddTo(gameObject);

        //=============== OnCollisionEnter2D ===================

        //ブロックにあたると、ダメージを与える
        this.OnCollisionEnter2DAsObservable()
            .Where(other => other.gameObject.CompareTag(Tags.Block))
            .Do(_ => wallRefrectCount = 0)
            .Select(other => other.gameObject.GetComponent<Block>())
            .Subscribe(block =>
            {
                // Broken is read right after Crash, so the pass-through happens only if the
                // block's life has already reached zero by then.
                block.Crash(_ballStatus);
                if (block.Broken)
                {
                    blockDestroyed = true;
                }

            })
            .AddTo(gameObject);

        {
            //他のものにあたると、カウントする
            this.OnCollisionEnter2DAsObservable()
                .Where(other => !other.gameObject.CompareTag(Tags.Block))
                .Do(_ => wallRefrectCount++)
                .Where(_ => wallRefrectCount >= 3)
                .Subscribe(_ =>
                {
                    // This runs on every third contact in a row with something that is not a
                    // block, because a block hit sets the count back to 0. The count is reset even
                    // when there is no block to aim at.
                    var target = _blockManager.GetAnyBlock();
                    if (target != null)
                    {
                        aim = true;
                        aimTargetPos = target.transform.position;
                    }

                    wallRefrectCount = 0;
                })
                .AddTo(gameObject);
        }

        this.UpdateAsObservable()
    .Subscribe(_ =>
    {
        // Worked out again every frame from the current vertical velocity. Zero counts as not
        // upward.
        IsUpward = rb.velocity.y > 0f;
    })
    .AddTo(gameObject);



        //通常球が消えない事件が初見でなく2度もあって焦ったので保険かけました
        this.UpdateAsObservable()
            .Where(_ => transform.position.magnitude > 1f)
            .Subscribe(_ =>
            {
                // A safety net: any ball farther than 1 world unit from the origin is unregistered
                // and destroyed.
                Debug.Log("中心から離れすぎたので破棄");
                _ballManager.Remove(this);
                Destroy(gameObject);
            })
            .AddTo(gameObject);
    }
}
