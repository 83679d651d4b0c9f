/*
 * Moves the paddle sideways. While the pointer is held outside UI, the paddle snaps to the
 * pointer's world x. Otherwise it steers toward the nearest descending ball above it, or toward x
 * = 0 when there is none. Update subscriptions set the shared targetX and isTouch, and the
 * FixedUpdate subscription applies them to the Rigidbody2D. Width and speed are eased functions of
 * the shop upgrade levels, and an active shield boost forces the width to 20.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening.Core.Easing;
using Zenject;

public class Paddle : MonoBehaviour
{
    [Inject]
    BallManager _ballManager;

    [Inject]
    Shop.Paddle.SpeedPaddleOption _speedOption;

    [Inject]
    Shop.Paddle.WidePaddleOption _wideOption;

    [Inject]
    RewardNodeShield _shieldBoost;

    CachedEase WidthCalc = new CachedEase(new EaseOutCircular(1, 2, 30.0f));
    CachedEase SpeedCalc = new CachedEase(new EaseOutCircular(0.3f, 0.7f, 30.0f));

    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        float targetX = 0;
        bool isTouch = false;

        // With a touch present this checks the first finger's id; otherwise it checks the mouse
        // pointer.
        System.Func<bool> touchOverUGUI = () => {
            if (Input.touchCount > 0)
                return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
            return EventSystem.current.IsPointerOverGameObject();
        };

        this.UpdateAsObservable().Where(_ => !Input.GetMouseButton(0) || touchOverUGUI()).Subscribe(_ => {
            Ball target = null;
            if (_ballManager.HasBall) {
                float min = float.MaxValue;
                foreach (var ball in _ballManager.Balls) {
                    // Balls moving up and balls at or below the paddle are skipped, and the
                    // closest one above wins. For example, balls 3 and 1.5 units above give the
                    // one at 1.5.
                    if (ball.IsUpward) continue;
                    var balldist = ball.transform.position.y - transform.position.y;
                    if (balldist <= 0) continue;
                    var adist = Mathf.Abs(balldist);
                    if (min > adist) {
                        target = ball;
                        min = adist;
                    }
                }
            }
            targetX = target == null ? 0 : target.transform.position.x;
            isTouch = false;
        }).AddTo(gameObject);

        this.UpdateAsObservable().Where(_ => Input.GetMouseButton(0) && !touchOverUGUI()).Subscribe(_ => {
            var mousePos = Input.mousePosition;
            var worldPos = Camera.main.ScreenToWorldPoint(mousePos);
            targetX = worldPos.x;
            isTouch = true;
        }).AddTo(gameObject);

        this.FixedUpdateAsObservable().Subscribe(_ =>
        {
            // In touch mode the body is teleported and stopped, so no force is applied.
            if(isTouch)
            {
                Vector2 pos = rb.position;
                pos.x = targetX;
                rb.position = pos;
                rb.velocity = Vector2.zero;
            }
            else
            {
                // The offset is clamped to ±0.1 and then scaled by 10, giving a value in [-1, 1].
                // An offset of 0.05 gives 0.5, and any offset past 0.1 gives full speed.
                var dir = Mathf.Clamp(targetX - transform.position.x, -0.1f, 0.1f) * 10;
                var forceX = SpeedCalc.Get(_speedOption.Level.Value) * dir;
                Vector2 newVelocity = new Vector2(forceX, 0);
                // The force is scaled by mass and drag and divided by (1 - drag·fixedDeltaTime),
                // which is Unity's per-step linear drag factor, so the body is driven toward
                // newVelocity.
                Vector2 force = rb.mass * rb.drag * newVelocity / (1.0f - rb.drag * Time.fixedDeltaTime);
                rb.AddForce(force);
            }
        },(ex)=> {
            Debug.LogError(ex.ToString());
        }).AddTo(gameObject);

        // The width is re-applied every frame, so it follows shield boost changes and upgrades
        // immediately.
        this.UpdateAsObservable().Subscribe(_ => {
            Vector3 v = this.transform.localScale;
            if (_shieldBoost.InBoost.Value) {
                v.x = 20;
            } else {
                v.x = WidthCalc.Get(_wideOption.Level.Value);
            }
            this.transform.localScale = v;
        }).AddTo(gameObject);
    }
}
