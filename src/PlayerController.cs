/*
 * Turns joystick input into the player's velocity and facing each frame and passes attack and dash
 * presses to the player's Human. Until the player first uses a food and a crate, it also keeps a
 * bobbing arrow parented over the nearest of each. Update drives all of this while the Human is
 * alive: it refreshes the nearest-target searches, moves an indicator when its target changes,
 * then reads input, turns and sets the Rigidbody2D velocity. The two first-use flags are kept in
 * PlayerPrefs, so the hints and the pulsing attack-button glow stop for good once both are set.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public Camera gameCamera;
    public Human playerHuman;

    [SerializeField]
    public float minZoomValue;
    [SerializeField]
    public float initialZoomFactor;

    public float maxDirectionMagnitude;
    public float directionMagnitude;
    float angle;

    [HideInInspector]
    public int comboAttackCount;

    float horizontalMovement;
    float verticalMovement;

    /// <summary>
    /// Loaded from PlayerPrefs in OnEnable; while one is false, Update keeps a hint arrow on the
    /// nearest target of that kind.
    /// </summary>
    [HideInInspector] public bool isFirstCookieBitten;
    [HideInInspector] public bool isFirstCrateBitten;

    public bool isStartingFromRevive;

    public Vector3 mouseToWorldPosition;
    public Vector2 velocity;
    public Vector2 direction;
    public Vector2 lastDirection;

    Vector3 cross;
    /// <summary>
    /// Local offsets captured in Awake; the indicators and arrows are put back to these resting
    /// positions.
    /// </summary>
    Vector3 healthFoodIndicatorPosition;
    Vector3 healthFoodArrowPosition;
    Vector3 crateIndicatorPosition;
    Vector3 crateArrowPosition;

    public Color lowAlphaWhite;

    public Image levelBarImage;
    public Image meleeAttackGlowImage;
    public Button skillButton;
    public Text levelBarText;
    public Transform healthFoodIndicator;
    public Transform healthFoodArrow;
    public Transform crateIndicator;
    public Transform crateArrow;

    Tweener skillGlowTween;
    Tweener healthFoodArrowTween;
    Tweener crateArrowTween;
    Tweener meleeAttackGlowTween;

    Rigidbody2D rb2D;

    Color tempColor;

    bool isAttackButtonDown;
    /// <summary>
    /// Set by the reset methods to make Update reattach an indicator even when the nearest target
    /// has not changed, for example right after OnEnable.
    /// </summary>
    bool isHealthFoodIndicatorReset;
    bool isCrateIndicatorReset;

    Transform nearestHealthPotion;
    /// <summary>
    /// Holds the previously chosen target for one frame after a change, so Update can see the
    /// switch and the reset can clear that target's hasIndicator.
    /// </summary>
    Transform lastNearestHealthPotion;
    Transform nearestCrate;
    Transform lastNearestCrate;

    Vector2 inputDirection;
    Vector2 startDirection;
    Vector2 lastInputDirection;
    Vector2 tempInputDirection;

    /// <summary>
    /// Turn progress from startDirection toward the new input, restarted at 0 whenever the input
    /// changes.
    /// </summary>
    float rotateLerpT;

    Vector3 nearestObjectPosition;

    /// <summary>
    /// Scratch state shared by both nearest-target searches, valid only within one call.
    /// </summary>
    List<Transform> activeObjects;
    float distanceToNearest;
    Transform previousNearest;
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Removes only this component, not the duplicate's GameObject, and the rest of Awake
            // still runs.
            Destroy(this);
        }

        rb2D = GetComponent<Rigidbody2D>();

        // Read before any reparenting, so these are the indicators' original local offsets.
        healthFoodIndicatorPosition = healthFoodIndicator.localPosition;
        healthFoodArrowPosition = healthFoodArrow.localPosition;
        crateIndicatorPosition = crateIndicator.localPosition;
        crateArrowPosition = crateArrow.localPosition;
    }

    void OnEnable()
    {
        horizontalMovement = 0;
        verticalMovement = 0;

        // Facing down by default; Turn maps this direction to a 360-degree body rotation.
        lastDirection = Vector2.down;
        cross = Vector3.zero;
        velocity = Vector2.zero;
        angle = 0;

        levelBarText.text = "等级 1";
        levelBarImage.fillAmount = 0;

        GameManager.Instance.playerboardComboText.text = "0";

        isAttackButtonDown = false;

        // Runs before the stored flag is read below, so it acts under the value left from the
        // previous enable, which is false the first time.
        ResetHealthFoodIndicator();
        // Once a food has been used, its flag stays 1 in PlayerPrefs, so the hint never returns in
        // later sessions.
        if (PlayerPrefs.GetInt("FirstCookieBitten", 0) == 0)
        {
            isFirstCookieBitten = false;
        }
        else
        {
            isFirstCookieBitten = true;
        }

        ResetCrateIndicator();
        if (PlayerPrefs.GetInt("FirstCrateBitten", 0) == 0)
        {
            isFirstCrateBitten = false;
        }
        else
        {
            isFirstCrateBitten = true;
        }

        // The attack-button glow pulses while either hint is still pending. Alpha starts at 0 and
        // fades to 1 over 0.2 seconds, yoyoing forever. Any earlier tween is killed first so that
        // re-enabling does not stack two fades.
        if (!isFirstCookieBitten || !isFirstCrateBitten)
        {
            if (meleeAttackGlowTween != null)
            {
                meleeAttackGlowTween.Kill();
            }
            meleeAttackGlowImage.gameObject.SetActive(true);
            tempColor = meleeAttackGlowImage.color;
            tempColor.a = 0;
            meleeAttackGlowImage.color = tempColor;
            meleeAttackGlowTween = meleeAttackGlowImage.DOFade(1, 0.2f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            if (meleeAttackGlowTween != null)
            {
                meleeAttackGlowTween.Kill();
            }
            meleeAttackGlowImage.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (!playerHuman.isDead)
        {
            // These game timers only advance while the player is alive.
            GameManager.Instance.playerDieTime += Time.deltaTime;
            GameManager.Instance.lastGameTime += Time.deltaTime;
            if (!isFirstCookieBitten)
            {
                FindNearestHealthPotion();
                // A switch is seen for exactly one frame. When the nearest changes from A to B,
                // the search leaves lastNearest at A, so this branch resets A's indicator and
                // attaches it to B. The next search sets lastNearest to B, and the branch then
                // stays idle.
                if (lastNearestHealthPotion != nearestHealthPotion || isHealthFoodIndicatorReset)
                {
                    if (nearestHealthPotion.gameObject.activeInHierarchy)
                    {
                        ResetHealthFoodIndicator();     // Reset healthfood indicator
                        // Cleared only after the reset, because the reset itself sets this flag
                        // again.
                        isHealthFoodIndicatorReset = false;
                        nearestHealthPotion.GetComponent<HealthPotion>().hasIndicator = true;
                        healthFoodIndicator.SetParent(nearestHealthPotion);
                        // SetParent keeps world scale, so localScale.y reflects the parent's
                        // scale. The -1 + localScale.y term is zero under a unit-scaled parent;
                        // under a parent of scale 2 the local scale is 0.5, which lowers the
                        // indicator by 0.5.
                        healthFoodIndicator.localPosition = new Vector3(0, healthFoodIndicatorPosition.y - 1 + healthFoodIndicator.localScale.y, 0);
                        healthFoodIndicator.gameObject.SetActive(true);
                        
                        // The arrow moves 0.4 units down over 0.2 seconds and back, repeating
                        // until the reset kills the tween.
                        healthFoodArrowTween = healthFoodArrow.DOLocalMoveY(healthFoodArrowPosition.y - 0.4f, 0.2f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
            }
           
            if(!isFirstCrateBitten)
            {
                FindNearestCrate();
                if (lastNearestCrate != nearestCrate || isCrateIndicatorReset)
                {
                    if (nearestCrate.gameObject.activeInHierarchy)
                    {
                        ResetCrateIndicator();          // Reset crate indicator
                        isCrateIndicatorReset = false;
                        nearestCrate.GetComponent<Crate>().hasIndicator = true;
                        crateIndicator.SetParent(nearestCrate);
                        // Unlike the food indicator, the crate indicator uses its stored height
                        // with no scale correction.
                        crateIndicator.localPosition = new Vector3(0, crateIndicatorPosition.y, 0);
                        crateIndicator.gameObject.SetActive(true);

                        crateArrowTween = crateArrow.DOLocalMoveY(crateArrowPosition.y - 0.4f, 0.2f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
            }

            // If both boolean is true and the attack glow still hasn't been removed
            if (meleeAttackGlowImage.gameObject.activeSelf && isFirstCookieBitten && isFirstCrateBitten)
            {
                if (meleeAttackGlowTween != null)
                {
                    meleeAttackGlowTween.Kill();
                }
                meleeAttackGlowImage.gameObject.SetActive(false);
            }

            //移动控制
                      
            if (isAttackButtonDown)
            {
                playerHuman.MeleeAttack();
            }
           
            MovementInput();
            Turn();
            // direction is either unit length or zero, so speed equals currentMovementSpeed
            // however far the joystick is pushed.
            velocity = direction * playerHuman.currentMovementSpeed;
            rb2D.velocity = velocity;
        }
    }

    /// <summary>
    /// Lets other code set the facing directly; both fields are set so the parameterless Turn uses
    /// the new direction at once.
    /// </summary>
    public void Turn(Vector2 directionToTurn)
    {
        direction = directionToTurn;
        lastDirection = direction;
        Turn();
    }

    /// <summary>
    /// Rotates the body to face lastDirection. It takes the angle from +x, makes it 0 to 360 using
    /// the sign of the cross product's z (which equals lastDirection.y), then adds 90. For example,
    /// down (0,-1) gives 90 with z equal to -1, so 270, plus 90 gives 360; up gives 90 plus 90, so
    /// 180.
    /// </summary>
    void Turn()
    {
        cross = Vector3.Cross(new Vector2(1, 0), lastDirection);
        angle = Vector2.Angle(new Vector2(1, 0), lastDirection);
        if (cross.z < 0)
        {
            angle = 360 - angle;
        }
        angle += 90;
        if (playerHuman.body.rotation.z != angle)
        {
            playerHuman.body.rotation = Quaternion.Euler(0, 0, angle);
        }

    }

    /// <summary>
    /// Reads the raw joystick axes and normalizes them to a unit direction or zero.
    /// </summary>
    void MovementInput()
    {
        horizontalMovement = CnControls.CnInputManager.GetAxisRaw("Horizontal");
        verticalMovement = CnControls.CnInputManager.GetAxisRaw("Vertical");
        lastInputDirection = inputDirection;
        inputDirection = new Vector2(horizontalMovement, verticalMovement);
        inputDirection.Normalize();

        // Without rotation lerp, the facing snaps to the input every frame.
        if (!playerHuman.isRotationLerpEnabled)
        {
            direction = inputDirection;
        }

        

        // lastDirection keeps the last nonzero movement, so the body keeps its facing when the
        // stick is released; in lerp mode this reads the previous frame's direction.
        if (direction != Vector2.zero)
        {
            lastDirection = direction;
            lastDirection.Normalize();
        }

        if (playerHuman.isRotationLerpEnabled)
        {
            // A new input restarts the turn from the current facing. From a standstill the start
            // is zero, and since Lerp(0, input, t) normalizes to the input itself, the turn is
            // instant in that case.
            if (inputDirection != lastInputDirection)
            {
                if (direction == Vector2.zero)
                {
                    startDirection = Vector2.zero;
                }
                else
                {
                    startDirection = lastDirection;
                }
                rotateLerpT = 0;
            }

            if (inputDirection != Vector2.zero)
            {
                if (rotateLerpT < 1)
                {
                    // With a rotationSpeedFactor of 5, t reaches 1 after 0.2 seconds. After that,
                    // direction keeps the last lerped value until the input changes.
                    rotateLerpT += Time.deltaTime * GameManager.Instance.rotationSpeedFactor;
                    direction = Vector2.Lerp(startDirection, inputDirection, rotateLerpT);
                    direction.Normalize();
                }
            }
            else
            {
                // Releasing the stick stops movement immediately instead of easing out.
                direction = Vector2.zero;
            }
        }
    }

    public void AttackButtonDown()
    {
        isAttackButtonDown = true;
    }

    public void AttackButtonUp()
    {
        isAttackButtonDown = false;
    }

    public void SkillButtonClick()
    {
        playerHuman.DashAttack();
    }

    /// <summary>
    /// Restores the given score on the Human and has it recompute its level values.
    /// </summary>
    public void GetPreviousLevel(int score, int currentLevel)
    {
        playerHuman.score = score;
        playerHuman.UpdateLevelValues(true);
    }

    /// <summary>
    /// Picks the nearest entry in the pool's active health-potion list by 2D distance. It seeds
    /// with element 0 and takes a later entry only if that entry is active in the hierarchy and
    /// strictly closer, so ties keep the earlier one. With an empty list the previous choice is
    /// kept.
    /// </summary>
    public void FindNearestHealthPotion()
    {
        activeObjects = PoolManager.Instance.activeHealthPotionsList;

        // If healthPotionsList have some list element
        if (activeObjects.Count > 0)
        {
            previousNearest = nearestHealthPotion;
            nearestHealthPotion = activeObjects[0];
            nearestObjectPosition = nearestHealthPotion.position;
            distanceToNearest = Vector2.Distance(activeObjects[0].transform.position, transform.position);
            for (int i = 1; i < activeObjects.Count; ++i)
            {
                if (activeObjects[i].gameObject.activeInHierarchy && Vector2.Distance(activeObjects[i].transform.position, transform.position) < distanceToNearest)
                {
                    nearestHealthPotion = activeObjects[i];
                    nearestObjectPosition = nearestHealthPotion.position;
                    distanceToNearest = Vector2.Distance(activeObjects[i].transform.position, transform.position);
                }
            }
            // When lastNearest differs from the new choice, it becomes the choice from before this
            // call; otherwise it is left alone.
            if (lastNearestHealthPotion != nearestHealthPotion)
            {
                lastNearestHealthPotion = previousNearest;
            }
        }
    }

    /// <summary>
    /// Does nothing once the cookie hint is done. Otherwise it detaches the indicator, clears
    /// hasIndicator on the previous target, stops the arrow bob and puts the arrow back at its
    /// resting offset, then flags that Update must reattach.
    /// </summary>
    public void ResetHealthFoodIndicator()
    {
        if (!isFirstCookieBitten)
        {
            isHealthFoodIndicatorReset = true;
            if (lastNearestHealthPotion != null)
            {
                lastNearestHealthPotion.GetComponent<HealthPotion>().hasIndicator = false;
            }
            if (healthFoodArrowTween != null)
            {
                healthFoodArrowTween.Kill();
            }
            healthFoodIndicator.gameObject.SetActive(false);
            // Unparented before the scale reset, so Vector3.one means unit world scale, which the
            // height offset in Update relies on.
            healthFoodIndicator.parent = null;
            healthFoodIndicator.localScale = Vector3.one;
            healthFoodArrow.localPosition = healthFoodArrowPosition;
        }
    }

    /// <summary>
    /// Saves the flag, then resets while isFirstCookieBitten is still false, because the reset is
    /// skipped once it is true.
    /// </summary>
    public void FirstCookieBitten()
    {
        PlayerPrefs.SetInt("FirstCookieBitten", 1);
        PlayerPrefs.Save();
        ResetHealthFoodIndicator();
        isFirstCookieBitten = true;
    }
    /// <summary>
    /// Runs the same nearest-by-distance search as for potions, over the pool's active crates list.
    /// </summary>
    public void FindNearestCrate()
    {
        activeObjects = PoolManager.Instance.activeCratesList;

        // If cratesList have some list element
        if (activeObjects.Count > 0)
        {
            previousNearest = nearestCrate;
            nearestCrate = activeObjects[0];
            nearestObjectPosition = nearestCrate.position;
            distanceToNearest = Vector2.Distance(activeObjects[0].transform.position, transform.position);
            for (int i = 1; i < activeObjects.Count; ++i)
            {
                if (activeObjects[i].gameObject.activeInHierarchy && Vector2.Distance(activeObjects[i].transform.position, transform.position) < distanceToNearest)
                {
                    nearestCrate = activeObjects[i];
                    nearestObjectPosition = nearestCrate.position;
                    distanceToNearest = Vector2.Distance(activeObjects[i].transform.position, transform.position);
                }
            }
            if ((lastNearestCrate = nearestCrate))
            {
                lastNearestCrate = previousNearest;
            }
        }
    }

    /// <summary>
    /// Mirrors ResetHealthFoodIndicator for the crate hint, using the crate fields.
    /// </summary>
    public void ResetCrateIndicator()
    {
        if (!isFirstCrateBitten)
        {
            isCrateIndicatorReset = true;
            if (lastNearestCrate != null)
            {
                lastNearestCrate.GetComponent<Crate>().hasIndicator = false;
            }
            if (crateArrowTween != null)
            {
                crateArrowTween.Kill();
            }
            crateIndicator.gameObject.SetActive(false);
            crateIndicator.parent = null;
            crateIndicator.localScale = Vector3.one;
            crateArrow.localPosition = crateArrowPosition;
        }
    }

    /// <summary>
    /// Uses the same order as FirstCookieBitten: persist the flag, reset while it is still false,
    /// then set it.
    /// </summary>
    public void FirstCrateBitten()
    {
        PlayerPrefs.SetInt("FirstCrateBitten", 1);
        PlayerPrefs.Save();
        ResetCrateIndicator();
        isFirstCrateBitten = true;
    }
}
