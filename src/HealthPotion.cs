/*
 * Runs one pooled healing potion. On enable it picks a random sprite and clears leftover tweens,
 * motion and slide state, and a caller then sets its strength with SetHealLevel or
 * SetRandomHealLevel, which also set its size, mass and particle settings. When an attack trigger
 * touches it while it is not sliding, the touching Human drinks from it. The potion is then
 * knocked back, flashes, emits particles if visible, and either shrinks, despawns, or, if its
 * level was above 4, splits into two to four pieces that slide apart. Update returns it to the
 * pool after 25 seconds unseen and stops it at the arena bounds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HealthPotion : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances, so each potion gets a distinct id in Awake; the id stays with the
    /// object across pool reuse and is passed to DrinkHealthPotion.
    /// </summary>
    static int lastId = 0;

    private int id;
    public Rigidbody2D rgbd;
    [HideInInspector]
    public bool hasIndicator;

    /// <summary>
    /// Seconds since the last successful bite; it is reset only on a bite or an unseen despawn, not
    /// in OnEnable.
    /// </summary>
    private float timer;

    private ParticleSystem.MinMaxCurve takeDamageMainMinMaxCurve;
    private float takeDamageShapeRadius;

    private SpriteRenderer sprt;
    private ParticleSystem takeDamageParticleSystem;
    private ParticleSystem.MainModule takeDamageParticleMain;
    private ParticleSystem.ShapeModule takeDamageParticleShape;

    private Vector3 knockbackDirection;
    private Vector3 knockbackTargetPosition;

    private Human collidedHuman;

    private int healLevel;

    private bool isSliding;
    private bool isDespawning;

    private Tween knockbackTween;

    private Sequence damageColorChangeSequence;

    private Coroutine afterSlideCoroutine;

    private GameObject[] pieceList;
    private float baseDegree;
    private float degree;
    private Vector3 dragPositionVector;
    private Vector3 tempPiecePosition;
    private HealthPotion tempHealthPotion;
    private int numberOfPotions;

    private void Awake()
    {
        sprt = GetComponent<SpriteRenderer>();

        id = lastId;
        lastId++;
    }

    /// <summary>
    /// Pooled objects are re-enabled rather than recreated, so tweens, the slide coroutine and
    /// flags from the previous use are stopped and cleared here.
    /// </summary>
    private void OnEnable() {
        sprt.sprite = GameManager.Instance.healthPotionSprites[Random.Range(0, GameManager.Instance.healthPotionSprites.Length)];
        sprt.color = Color.white;

        if(knockbackTween != null)
            knockbackTween.Kill();
        if(damageColorChangeSequence != null)
            damageColorChangeSequence.Kill();
        if(afterSlideCoroutine != null)
            StopCoroutine(afterSlideCoroutine);

        isSliding = false;
        isDespawning = false;
        rgbd.velocity = Vector2.zero;
        sprt.enabled = true;
        hasIndicator = false;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        // Only an offscreen potion despawns; a visible one keeps counting and despawns on the
        // first frame it is unseen after 25 s.
        if (timer > 25f && !sprt.isVisible && !isDespawning)
        {
            timer = 0;
            PoolManager.Instance.Despawn(gameObject);
        }
        // Outside the GameManager bounds the velocity is zeroed every frame, which halts a slide.
        if(IsHitBorder()){
            rgbd.velocity = Vector2.zero;
        }
    }

    private bool IsHitBorder(){
        if(transform.position.x < GameManager.Instance.min_x_position)
            return true;
        if(transform.position.x > GameManager.Instance.max_x_position)
            return true;
        if(transform.position.y < GameManager.Instance.min_y_position)
            return true;
        if(transform.position.y > GameManager.Instance.max_y_position)
            return true;
        return false;
    }

    public void SetHealLevel(int healLevel){
        this.healLevel = healLevel;
        // Level 1 gives scale 1 and mass 75; level 8 gives scale 5.2 and mass 337.5. The particle
        // radius grows from about 0.89 at level 1 to 2.0 at level 8.
        transform.localScale = Vector3.one * (1 + (healLevel - 1) * 0.6f);
        rgbd.mass = 75 + (healLevel - 1) * 37.5f;

        takeDamageMainMinMaxCurve = new ParticleSystem.MinMaxCurve(0.1f + 0.1f * ((float)(healLevel) / 8), 0.3f + 0.19999999f * ((float)(healLevel) / 8));
        takeDamageShapeRadius = 0.73f + 1.27f * ((float)(healLevel) / 8);
    }

    public void SetRandomHealLevel(){
        // The integer Random.Range excludes its upper bound, so the branches yield levels 1–2,
        // 3–4, 5–7 and exactly 8.
        int rand = Random.Range(0, 1000);

        if(rand < 500) // (0, 999) -> %50
            SetHealLevel(Random.Range(1,3));
        else if(rand < 800) // (0, 999) -> (500, 999) %30
            SetHealLevel(Random.Range(3,5));
        else if(rand < 950) // (0, 999) -> (800, 999) %15
            SetHealLevel(Random.Range(5,8));
        else // (0, 999) -> (950, 999) %5
            SetHealLevel(Random.Range(8,9));
    }

    public void Slide(Vector2 slideVector){
        // Bites are ignored while isSliding is true; a new slide stops the old coroutine so only
        // the newest one clears the flag.
        if(afterSlideCoroutine != null)
            StopCoroutine(afterSlideCoroutine);

        isSliding = true;

        // The force gets a random factor between 1 and 2, and heavier potions, from SetHealLevel's
        // mass, move less for the same vector.
        rgbd.AddForce(slideVector * 75000f * Random.Range(1f, 2f));
        afterSlideCoroutine = StartCoroutine(AfterSlideCoroutine());
    }

    IEnumerator AfterSlideCoroutine(){

        // After the wait the potion stops dead rather than slowing gradually.
        yield return GameManager.Instance.healthPotionSlideWFS;

        rgbd.velocity = Vector2.zero;
        isSliding = false;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        bool enteredTrigger = false;

        if(other.CompareTag("AttackTrigger")){
            enteredTrigger = true;
            // The Human is taken from the trigger's grandparent transform, so attack triggers must
            // sit two levels under the Human.
            collidedHuman = other.transform.parent.parent.GetComponent<Human>();
        }

        if(!isSliding){
            if(enteredTrigger){
                if(!collidedHuman.isDead){
                    int healedAmount = collidedHuman.DrinkHealthPotion(id, healLevel);

                    if(healedAmount > 0){
                        timer = 0;

                        if(hasIndicator)
                            GameManager.Instance.playerController.ResetHealthFoodIndicator();

                        // Knockback runs before the bite is subtracted, so it uses the pre-bite
                        // level.
                        Knockback(collidedHuman.transform.position, collidedHuman.bodySize, 1);
                        ChangeColor();

                        if(sprt.isVisible){
                            takeDamageParticleSystem = PoolManager.Instance.Spawn("TakeDamageParticle", transform.position, Quaternion.identity).GetComponent<ParticleSystem>();

                            takeDamageParticleMain = takeDamageParticleSystem.main;
                            takeDamageParticleShape = takeDamageParticleSystem.shape;

                            takeDamageParticleMain.startColor = GameManager.Instance.takeDamageParticle.main.startColor;
                            takeDamageParticleMain.startSize = takeDamageMainMinMaxCurve;
                            takeDamageParticleShape.radius = takeDamageShapeRadius;
                        }

                        // Counts the player's bites.
                        if(collidedHuman == GameManager.Instance.player)
                            GameManager.Instance.playerCookieBiteCount++;

                        // Splitting and the pieces' levels depend on the pre-bite level, not on
                        // what remains.
                        int beforeHealedHealLevel = healLevel;

                        healLevel -= healedAmount;
                        // E.g. level 6 healing 2 leaves 4, and since 6 > 4 it splits; level 3
                        // healing 1 shrinks to level 2 in place.
                        if(healLevel <= 0)
                            PoolManager.Instance.Despawn(gameObject);
                        else if(beforeHealedHealLevel > 4){
                            DivideIntoPotions((transform.position - collidedHuman.transform.position).normalized, beforeHealedHealLevel);
                            PoolManager.Instance.Despawn(gameObject);
                        }else
                            SetHealLevel(healLevel);

                        collidedHuman = null;                        
                    }
                }
            }
        }
    }

    void Knockback(Vector3 enemyPosition, float enemySize, float knockbackPower){
        if(knockbackTween != null)
            knockbackTween.Kill();

        knockbackDirection = transform.position - enemyPosition;
        knockbackDirection.Normalize();
        // The distance is knockbackFactor / ((healLevel - enemySize) / 4 + 1). Level 8 against
        // bodySize 4 gives knockbackFactor / 2, and equal sizes give the full factor.
        knockbackDirection *= GameManager.Instance.knockbackFactor / ((healLevel - enemySize) / 4 + 1) * knockbackPower;

        knockbackTargetPosition = transform.position + knockbackDirection;

        knockbackTween = rgbd.DOMove(knockbackTargetPosition, GameManager.Instance.knockbackDuration);
    }

    void ChangeColor(){
        if(damageColorChangeSequence != null)
            damageColorChangeSequence.Kill();

        sprt.color = GameManager.Instance.damagePotionColor;
        // The damage color appears at once; the first step fades alpha to 1 while keeping the
        // tint, then the color eases back to white.
        damageColorChangeSequence = DOTween.Sequence()
            .Append(sprt.DOFade(1, GameManager.Instance.changeColorStartDuration))
            .Append(sprt.DOColor(Color.white, GameManager.Instance.changeColorEndDuration));
    }

    public void DivideIntoPotions(Vector3 divideDirection, int currentHealLevel){
        // Two to four pieces.
        numberOfPotions = Random.Range(2, 5);
        pieceList = new GameObject[numberOfPotions];

        // Integer division: 2 pieces give 63°, 3 give 52°, 4 give 46°.
        baseDegree = (150 + numberOfPotions * 20) / (numberOfPotions + 1);

        tempPiecePosition = transform.position;

        for(int index = 0; index < numberOfPotions; index++){
            pieceList[index] = PoolManager.Instance.Spawn("HealthPotion", new Vector2(transform.position.x, transform.position.y), Quaternion.identity);

            // Spawn can return null, and such slots stay null.
            if(pieceList[index] != null){

                tempHealthPotion = pieceList[index].GetComponent<HealthPotion>();
                // Each piece gets current level minus count plus one, e.g. level 7 split into 3
                // gives three level-5 pieces.
                tempHealthPotion.SetHealLevel(currentHealLevel - numberOfPotions + 1);

                degree = baseDegree * index;
                dragPositionVector = divideDirection;
                // Pow(-1, index) alternates the side: piece 0 goes straight along divideDirection,
                // piece 1 at -base, piece 2 at +2·base and piece 3 at -3·base around the z axis.
                dragPositionVector = (Quaternion.Euler(0, 0, degree * Mathf.Pow(-1, index)) * dragPositionVector);

                // Larger pieces are pushed harder; a level-4 piece gets a unit-length vector
                // before Slide's force multiplier.
                tempHealthPotion.Slide(dragPositionVector * tempHealthPotion.healLevel / 4);
            }
        }
    }

}
