/*
 * Pooled stamina pickup that gets a random size on each enable, despawns after 20 seconds once
 * off-screen, and stops moving when outside GameManager's play bounds. A living Human touching its
 * body collider or attack trigger calls DrinkStaminaPotion, and the potion returns to the pool
 * only when that returns true. Slide pushes it with a random force while its collider is off;
 * AfterSlideCoroutine then stops it and turns the collider back on after GameManager's shared
 * wait.
 */
using System.Collections;
using UnityEngine;

public class StaminaPotion : MonoBehaviour
{
    public Collider2D collider2d;
    float timer;
    SpriteRenderer sprt;
    Human collidedHuman;
    Rigidbody2D rgbd;
    Coroutine afterSlideCoroutine;

    void Awake()
    {
        sprt = GetComponent<SpriteRenderer>();
        rgbd = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        // Stops a slide still pending from before the object went back to the pool, and restores
        // the collider Slide turned off.
        if (afterSlideCoroutine != null)
        {
            StopCoroutine(afterSlideCoroutine);
        }
        
        collider2d.enabled = true;
        SetRandomScale();
    }

    void Update()
    {
        timer += Time.deltaTime;
        // The timer counts total time alive, so the 20-second limit may already be past when it
        // leaves view; it is reset before each despawn so reuse starts at 0.
        if(timer > 20f && !sprt.isVisible){
            timer = 0;
            PoolManager.Instance.Despawn(gameObject);            
        }

        if (IsHitBorder())
        {
            // Zeroing velocity each frame outside the bounds stops the potion but does not move it
            // back inside.
            rgbd.velocity = Vector2.zero;
        }
    }
    private bool IsHitBorder()
    {
        if (transform.position.x < GameManager.Instance.min_x_position)
        {
            return true;
        }
        if (transform.position.x > GameManager.Instance.max_x_position)
        {
            return true;
        }
        if (transform.position.y < GameManager.Instance.min_y_position)
        {
            return true;
        }
        if (transform.position.y > GameManager.Instance.max_y_position)
        {
            return true;
        }
        return false;
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Body"))
        {
            // The body collider sits on a direct child of the Human, the attack trigger two levels
            // down, hence parent and parent.parent.
            collidedHuman = collision.collider.transform.parent.GetComponent<Human>();
            Collide(collidedHuman);
        }
    }
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("AttackTrigger"))
        {
            collidedHuman = other.transform.parent.parent.GetComponent<Human>();
            Collide(collidedHuman);
        }
    }

    void Collide(Human collidedHuman)
    {
        if(collidedHuman != null && !collidedHuman.isDead)
        {
            var usedThePotion = collidedHuman.DrinkStaminaPotion();
            if (usedThePotion)
            {
                timer = 0;
                PoolManager.Instance.Despawn(gameObject);
            }
        }
        
    }

    public void Slide(Vector2 slideVector)
    {
        if (afterSlideCoroutine != null)
        {
            StopCoroutine(afterSlideCoroutine);
        }
        collider2d.enabled = false;
        // Force is slideVector × 300000 × a random factor from 1 to 2, e.g. (1,0) gives 300000 to
        // 600000 along x.
        rgbd.AddForce(slideVector*300000f * UnityEngine.Random.Range(1f, 2f));
        afterSlideCoroutine = StartCoroutine(AfterSlideCoroutine());
    }

    IEnumerator AfterSlideCoroutine()
    {
        yield return GameManager.Instance.staminaPotionSlideWFS;
        rgbd.velocity = Vector2.zero;
        collider2d.enabled = true;
    }

    public void SetRandomScale()
    {
        // Uniform scale from 1 to 2 on every axis, z included.
        transform.localScale = Vector3.one * Random.Range(1f,2f);
    }
}
