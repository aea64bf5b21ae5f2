/*
 * A falling drop starts with a small random downward speed between 0 and 0.2. It raises OnTrigger
 * and destroys itself as soon as it enters a collider whose name matches triggerCollider. Drops
 * that are still falling fast after dropLifeTime raise OnDestory and are destroyed instead.
 */
using System;
using UnityEngine;

public class DropWater : MonoBehaviour
{
    /// <summary>
    /// 当触发器产生时触发事件
    /// </summary>
    public event Action OnTrigger;
    public event Action<GameObject> OnDestory;

    public Collider2D triggerCollider;
    private Rigidbody2D body;
    private float nowLifeTime = 0;
    public float dropLifeTime = 2;

    // Use this for initialization
    void Start()
    {
        body = GetComponent<Rigidbody2D>();

        body.velocity = new Vector2(0, UnityEngine.Random.Range(0f, -0.2f));
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // With no triggerCollider assigned, a drop is never caught and can only be removed by the
        // lifetime check in Update.
        if (triggerCollider == null)
        {
            return;
        }

        if (col.name == triggerCollider.name)
        {
            if (OnTrigger != null)
            {
                OnTrigger();
            }
            Destroy(this.gameObject);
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
                if (nowLifeTime >= dropLifeTime)
                {
                    // Only a drop still moving faster than 0.2 units/s vertically is removed. A
                    // slow or resting drop stays and is checked again each frame.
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
