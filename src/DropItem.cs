/*
 * A falling item starts with a random downward speed between 0.1 and 0.8 and a random spin. When
 * it enters a collider named like triggerCollider, it raises OnTrigger, drops gravity to zero and
 * brakes to a stop. It then removes its own Rigidbody2D and collider, which leaves it frozen in
 * place. Leaving the trigger first cancels the braking and restores gravity. Update removes items
 * that are still falling fast after their lifetime.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DropItem : MonoBehaviour
{
    /// <summary>
    /// 当触发器产生时触发事件
    /// </summary>
    public event Action OnTrigger;

    public event Action<GameObject> OnDestory;

    public PolygonCollider2D triggerCollider;

    private Rigidbody2D body;

    private Tweener tweener;

    private float nowLifeTime = 0;
    public float dropLifeTime = 2;

    // Use this for initialization
    void Start()
    {
        body = GetComponent<Rigidbody2D>();

        body.velocity = new Vector2(0, UnityEngine.Random.Range(-0.1f, -0.8f));
        body.angularVelocity = UnityEngine.Random.Range(-300, 300);

    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Matches by name, not by reference, so any collider sharing the trigger's name counts.
        if (col.name == triggerCollider.name)
        {
            if (OnTrigger != null)
            {
                OnTrigger();
            }

            // The tween reads and writes velocity through getVelocity and setVelocity over a
            // random 0.1 to 1 second. On completion, body is nulled before the components go, so
            // Update and OnTriggerExit2D stop using it.
            tweener = DOTween.To(getVelocity, setVelocity, Vector2.zero, UnityEngine.Random.Range(0.1f, 1f))
                .OnComplete(() =>
                {
                    body = null;
                    Destroy(GetComponent<Collider2D>());
                    Destroy(GetComponent<Rigidbody2D>());
                });

            body.gravityScale = 0;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.name == triggerCollider.name)
        {
            tweener.Kill();
            tweener = null;
            if (body)
            {
                body.gravityScale = 1;
            }

        }
    }

    Vector2 getVelocity()
    {
        return body.velocity;
    }

    void setVelocity(Vector2 speed)
    {
        body.velocity = speed;
    }

    void OnTriggerStay2D(Collider2D collider)
    {

    }

    void Update()
    {
        if (gameObject.activeSelf)
        {
            if (body != null)
            {
                nowLifeTime += Time.deltaTime;
                // Example: with dropLifeTime 2, an item still moving at 0.5 units/s vertically
                // after 2 s raises OnDestory and is destroyed. A slower one is checked again every
                // frame.
                if (nowLifeTime >= dropLifeTime)
                {
                    if (Math.Abs(body.velocity.y) > 0.2f)
                    {
                        if (OnDestory != null)
                        {
                            OnDestory(this.gameObject);
                        }
                        Destroy(this.gameObject);
                    }
                }
            }

        }
    }
}
