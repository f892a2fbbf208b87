/*
 * Drives one arena character, either the player (when a PlayerController sits on the same object)
 * or a bot steered by a Brain, through spawn, growth, combat and death. OnEnable resets state
 * through ResetValues, then picks a skin, colours and a spawn point; for bots it also rolls a
 * starting score and whether to hunt the player. Update and a stamina coroutine regenerate stamina
 * and redraw the bars, while FixedUpdate moves dashes and ends attacks on time. DashAttack and
 * MeleeAttack set isAttacking, canAttack and timing fields that FinishAttack and several
 * coroutines later undo. TakeDamage, GainScore and the potion methods change health, stamina and
 * score, which UpdateLevelValues and LevelUp turn into level, body size, speed and camera zoom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityStandardAssets._2D;
using UnityEngine.UI;

public class Human : MonoBehaviour
{
    /// <summary>
    /// Non-null only on the player's object, and most branches in this class test it to tell the
    /// player from a bot. Awake reassigns it from the same GameObject, so any Inspector value is
    /// replaced.
    /// </summary>
    public PlayerController pController;
    [SpineEvent] public string openMouthEvent, closeMouthEvent, dashFinishEvent;
    [HideInInspector] public Rigidbody2D rgbd;
    [HideInInspector] public Vector2 lastDirection, velocity;

    private Color transparent = new Color(0, 0, 0, 0);
    private Human newTargetHuman;

    /// <summary>
    /// Refreshed every 0.1 s by GetNearestHuman. For bots it holds the player or the closest other
    /// human returned by AIManager.
    /// </summary>
    public Human nearestHuman;
    public GameObject firstRankCursor;
    public GameObject barsContainer;
    public GameObject maxLevelParticle;
    public Transform body;
    public Transform container;

    public Transform defenseShieldTransform;
    public SpriteRenderer healthBar, staminaBar, staminaBarBackground, healthGlow, staminaGlow,waterIcon;
    public SkeletonAnimation headAnimation;

    private Transform closestHumanToSpawn;
    [HideInInspector] public Vector3 shieldAttackPosition;
    public BoxCollider2D attackTrigger;
    public CircleCollider2D bodyCollider;
    public TextMesh playerName;

    /// <summary>
    /// Health is stored in raw units. The bars show it in slots, where one slot is initialMaxHealth
    /// / initialMaxHealthSlotCount.
    /// </summary>
    [HideInInspector] public float health, maxHealth;
    [HideInInspector] public float stamina, maxStamina;
    public TextMesh indicatorText;
    public TrailRenderer trail;
    /// <summary>
    /// Time.time at which FixedUpdate ends the current attack. StopAttack moves it to the present.
    /// </summary>
    [HideInInspector] public float attackFinishTime;
    [HideInInspector] public Target currentTarget;
    /// <summary>
    /// Emptied at the start of every dash and melee attack.
    /// </summary>
    [HideInInspector] public List<Collider2D> collidersInAttack;
    [HideInInspector] public bool isRotationLerpEnabled;
    [HideInInspector] public bool isSetForTutorial;
    [HideInInspector] public Vector2 attackDirection;

    [HideInInspector] public Renderer headAnimationRenderer;
    /// <summary>
    /// bodySize is the uniform scale that UpdateBody applies. It starts at minBodySize and moves to
    /// each level's bodySize as the human levels up.
    /// </summary>
    [HideInInspector] public float bodySize, attackStartDuration, attackStartDuration2, skillValue, immunityTimer, attackDamage, attackDuration;

    public Target selfTarget;
    private Follow2DCamera f2dc;

    public string humanName, equippedSkinName;
    public SkinController equippedSkin;

    /// <summary>
    /// currentLevel starts at 1 in ResetValues and reaches at most levels.Count + 1. Level n reads
    /// its stats from levels[n - 2].
    /// </summary>
    public int score, skinId, humanId, currentLevel;
    public bool isAttacking, isStartingAttack, isDead, canTakeDamage, canAttack, isReviving, hasShield, usingDefenseSkill, isSlowedDown, usingSkill, canUseSkill;
    public float currentMovementSpeed, normalMovementSpeed;

    private Color tempNameColor, humanColor, defaultBonusTextColor, maxLevelParticleColor;
    private Brain brain;
    public Vector3 nearestPotion;
    /// <summary>
    /// dist is written by FindClosestHuman and read by the player's spawn search in OnEnable.
    /// </summary>
    private float dist, speedFactor, staminaRegeneration, defaultBodyColliderRadius, takeDamageShapeRadius;
    /// <summary>
    /// tempLevelScore is scratch space shared by UpdateLevelValues and WillLevelUp.
    /// </summary>
    private int tryCount, healthPotionCount, staminaPotionCount, thisLevelScore, tempLevelScore;
    [HideInInspector] public int comboAttackCount;
    /// <summary>
    /// defaultSkinIndex indexes defaultSkinNameList and, in parallel, humanColorList and
    /// maxLevelParticleColorList. It only matters while a default skin is equipped.
    /// </summary>
    private int currentDeathPotionCount, defaultSkinIndex;
    public bool playWithRandomSkin;
    /// <summary>
    /// isFirstEnablePassed stays false until the first OnEnable ends, so a bot's very first enable
    /// skips all reset and respawn work.
    /// </summary>
    private bool canSpawn, isFirstEnablePassed, isFirstUpdate, isTargetLocked, isDashAttack;
    private bool inSkillCooldown, isTargetlessAttack, inPotionCooldown, maxPotionIndicatorShown, drunkHealthPotionInCurrentAttack;

    // Targeter props
    public bool playerTargeter;
    private Vector2 newPosition;

    // Skill props
    private float skillTime, skillCooldownTime, attackDistance, staminaPerAttack, skillIncrease, trailTime;
    private Vector3 shieldIdlePosition, shieldIdleRotation, shieldAttackRotation, bodyAttackRotation, tempCursorPosition, attackPosition, attackUnitVector, defaultBonusTextPos;
    /// <summary>
    /// Holds the ids of health potions already drunk. It is cleared when an attack finishes and on
    /// reset, so each potion heals at most once between those points.
    /// </summary>
    private List<int> drunkHealthPotionIdList;
    /// <summary>
    /// Bots draw at order 1 and the player at 2. A dash raises either by 2, so a dashing human
    /// draws above humans at their default order.
    /// </summary>
    private int defaultOrderOfRenderer, dashOrderOfRenderer;
    private Collider2D defenseShieldCollider;

    private Spine.Slot jazzEar, jazzEar2, jazzEyebrowSingle, jazzBody, jazzBodySecondColor, jazzLeg2, jazzLeg, jazzHand, flagWalkingSlot, flagPoleSlot, flagIdleSlot;

    // Coroutines
    private Coroutine throwCompleteCoroutine, slowDownCoroutine, dashAttackCooldownCoroutine, targetLockCoroutine, potionCooldownsCoroutine, skillCoroutine, 
        comboCoroutine, playerTargetingCoroutine, bonusScoreTextAnimCoroutine, openMouthCoroutine, closeMouthCoroutine, dashFinishCoroutine, meleeCompleteCoroutine, staminaUpdateCoroutine;

    private Collider2D[] targets;

    // Tween props and Sequences
    private Sequence potionCooldownsSequence, indicatorTextSequence, dashSpeedSequence, damageColorChangeSequence, healthGlowSequence, staminaGlowSequence, waterIconSequence;
    private Tween afterAttackSpeedFactorTween, skillCooldownTween, skillInUseTween, knockbackTween, bodyColliderResetTween, trailTimeTween, maxLevelParticleTween;

    private ParticleSystem maxLevelParticleSystem;
    private ParticleSystem.MainModule skillParticleMainModule, pointsMainModule, ccwMainModule, maxLevelParticleMain;
    private Gradient trailGradient;

    private ParticleSystem.MinMaxCurve takeDamageMainMinMaxCurve;

    // OTHER STUFF
    private int tempGainedScore;

    private Vector2 tempHealthSize, tempHealthPosition, tempStaminaSize, tempStaminaPosition;
    private Vector3 tempScale, tempPosition;
    private ParticleSystem takeDamageParticleSystem;
    private ParticleSystem.MainModule takeDamageParticleMain;
    private ParticleSystem.ShapeModule takeDamageParticleShape;

    private Vector3 knockbackDirection, knockbackTargetPosition;
    private GameObject[] pieceList;
    private float baseDegree, degree;
    private Vector3 dragPositionVector, tempPiecePosition;
    private HealthPotion tempHealthPotion;

    private Transform gainHealthParticle;

    /// <summary>
    /// Caches components and creates per-instance containers once. Values that belong to a single
    /// life are set later by ResetValues.
    /// </summary>
    private void Awake()
    {
        headAnimationRenderer = headAnimation.GetComponent<Renderer>();

        maxLevelParticleSystem = maxLevelParticle.GetComponent<ParticleSystem>();
        maxLevelParticleMain = maxLevelParticleSystem.main;

        trailGradient = new Gradient();

        targets = new Collider2D[GameManager.NUMBER_OF_HUMANS];
        collidersInAttack = new List<Collider2D>();
        drunkHealthPotionIdList = new List<int>();

        // A PlayerController on this object marks the human as the player. The Follow2DCamera on
        // its camera is cached so dashes and resets can change its damping.
        pController = GetComponent<PlayerController>();
        if (pController != null)
        {
            indicatorText.GetComponent<MeshRenderer>().sortingOrder = 10;
            f2dc = pController.gameCamera.transform.GetComponent<Follow2DCamera>();
        }

        // Stored so the collider, which shrinks to radius 0 during a dash, can be grown back to
        // this radius.
        defaultBodyColliderRadius = bodyCollider.radius;

        // Original trail length. Each dash restores it, because FinishAttack tweens trail.time
        // down to 0.
        trailTime = trail.time;

        score = 0;
        playerName.GetComponent<MeshRenderer>().sortingOrder = 10;

        brain = GetComponent<Brain>();
        rgbd = GetComponent<Rigidbody2D>();

        // The player always uses id 0. Bots get a random skin here, at creation.
        if (pController != null)
        {
            humanId = 0;
        }
        else
        {
            SetRandomSkin();
        }

        hasShield = true;
    }

    /// <summary>
    /// Runs for the player on every enable, but for a bot only from its second enable onward,
    /// because isFirstEnablePassed is set at the very end. Bot and player then take separate
    /// branches for skin, score and spawn position. Unless the human is reviving, both branches
    /// finish with the same skin, trail and colour setup.
    /// </summary>
    public void OnEnable()
    {
        if (isFirstEnablePassed || pController != null)
        {
            // The reset comes first. It zeroes score and sets level 1, which the random starting
            // score below builds on.
            ResetValues();

            if (pController == null)
            {
                // About 5 % of respawning bots get a fresh name and skin.
                if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    SetRandomName();
                    SetRandomSkin();
                }

                isFirstUpdate = true;

                int chance = 0;

                // Starting-score odds. While the player is alive, the roll's upper bound drops by
                // 1 for every 500 player points (integer division), down to a floor of 60. With a
                // player score of 10000 the bound is 80, so a high score comes up 5/80 of the time
                // and a medium one 15/80. With the player dead the odds are 5 % and 15 %.
                if (GameManager.Instance.player.isDead)
                {
                    chance = UnityEngine.Random.Range(0, 100);
                }
                else
                {
                    chance = UnityEngine.Random.Range(0, Mathf.Clamp(100 - GameManager.Instance.player.score / 500, 60, 100));
                }

                if (chance < 5) // %5
                {
                    score = UnityEngine.Random.Range(GameManager.Instance.levels[0].extraRequiredScore, GameManager.Instance.totalRequiredScoreForMaxLevel);
                    // Passing true makes LevelUp apply each level at once, with no growth tween.
                    UpdateLevelValues(true);
                }
                else if (chance < 20) // %15
                {
                    score = UnityEngine.Random.Range(GameManager.Instance.levels[0].extraRequiredScore, (int)(GameManager.Instance.totalRequiredScoreForMaxLevel / 1.75f));
                    UpdateLevelValues(true);
                }

                // Candidate points stay at least 10 units inside the arena bounds.
                newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);

                if (GameManager.Instance.player.gameObject.activeSelf)
                {
                    // && binds tighter than ||. A point is rejected when it lies inside a 30 by 30
                    // box around the player, or when a crate or a pool is within radius 2 of it.
                    while (Mathf.Abs(GameManager.Instance.player.transform.position.x - newPosition.x) < 15 && Mathf.Abs(GameManager.Instance.player.transform.position.y - newPosition.y) < 15 ||
                        Physics2D.OverlapCircle(newPosition, 2f, GameManager.Instance.crateLayer) != null || Physics2D.OverlapCircle(newPosition, 2f, GameManager.Instance.poolLayer) != null)
                    {
                        newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                        newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                    }
                }
                else
                {
                    // With the player inactive, only crates and pools are avoided.
                    while (Physics2D.OverlapCircle(newPosition, 2f, GameManager.Instance.crateLayer) != null || Physics2D.OverlapCircle(newPosition, 2f, GameManager.Instance.poolLayer) != null)
                    {
                        newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                        newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                    }
                }

                this.transform.position = newPosition;

                float randomDuration = 0f;

                // playerDieTime decides whether this bot hunts the player. Below 25 it never does.
                // From 25 up to 55, rolls 0 to 15 (16 of 100) make it hunt for 20 to 50 s. From 55
                // on, 31 of 100 rolls make it hunt for 50 to 80 s.
                if (GameManager.Instance.playerDieTime < 25f)
                {
                    playerTargeter = false;
                }
                else if (GameManager.Instance.playerDieTime >= 25f && GameManager.Instance.playerDieTime < 55f)
                {
                    if (UnityEngine.Random.Range(0, 100) <= 15)
                    {
                        playerTargeter = true;
                        randomDuration = Random.Range(20f, 50f);
                    }
                    else
                    {
                        playerTargeter = false;
                    }
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 100) <= 30)
                    {
                        playerTargeter = true;
                        randomDuration = Random.Range(50f, 80f);
                    }
                    else
                    {
                        playerTargeter = false;
                    }
                }

                if (playerTargetingCoroutine != null)
                {
                    StopCoroutine(playerTargetingCoroutine);
                }

                if (playerTargeter)
                {
                    // StopTargetingPlayer clears playerTargeter once randomDuration seconds have
                    // passed.
                    StartCoroutine(StopTargetingPlayer(randomDuration));
                }

                // The nearest-human polling loop starts after a random delay of 0 to 2 s, so bots
                // enabled together don't all poll on the same frames.
                StartCoroutine(CoroutineStarter(UnityEngine.Random.Range(0.0f, 2f)));
            }
            else
            {
                // With no saved skin, the first default skin is used. A saved default skin is
                // resolved through the saved defaultSkinId, which lets the colour lists be indexed
                // by defaultSkinIndex. Any other saved name is used as it is.
                if (SaveManager.Instance.state.equippedSkinName == null)
                {
                    defaultSkinIndex = 0;
                    equippedSkinName = GameManager.Instance.defaultSkinNameList[defaultSkinIndex];
                    equippedSkin = GameManager.Instance.skinsList.Find(x => x.skinName == equippedSkinName);
                }
                else
                {
                    if (GameManager.Instance.defaultSkinNameList.Contains(SaveManager.Instance.state.equippedSkinName))
                    {
                        defaultSkinIndex = SaveManager.Instance.state.defaultSkinId;
                        equippedSkinName = GameManager.Instance.defaultSkinNameList[defaultSkinIndex];
                    }
                    else
                    {
                        equippedSkinName = SaveManager.Instance.state.equippedSkinName;
                    }

                    equippedSkin = GameManager.Instance.skinsList.Find(x => x.skinName == equippedSkinName);
                }

                if (playWithRandomSkin)
                {
                    SetRandomSkin();
                }

                newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);

                // Spawn search. A point is accepted when the nearest human is at least 12 away.
                // After 75 tries a distance of 7 is enough, and after 150 tries any distance is. A
                // crate or pool within radius 2 always forces another roll, even past those
                // limits.
                tryCount = 0;
                FindClosestHuman(newPosition);

                canSpawn = false;

                while (!canSpawn)
                {
                    tryCount += 1;

                    if (dist < 12f)
                    {
                        newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                        newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                        FindClosestHuman(newPosition);
                    }
                    else
                    {
                        canSpawn = true;
                    }

                    if (tryCount > 75)
                    {
                        if (dist < 7f)
                        {
                            newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                            newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                            FindClosestHuman(newPosition);
                        }
                        else
                        {
                            canSpawn = true;
                        }
                    }
                    
                    if (tryCount > 150)
                    {
                        canSpawn = true;
                    }

                    if (Physics2D.OverlapCircle(newPosition, 2f, GameManager.Instance.crateLayer) != null ||  Physics2D.OverlapCircle(newPosition, 2f, GameManager.Instance.poolLayer) != null)
                    {
                        canSpawn = false;
                        newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                        newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                        FindClosestHuman(newPosition);
                    }
                }

                transform.position = newPosition;

                // Every other active human within 15 units of the chosen point is returned to the
                // pool, clearing the area around the player.
                for (var i = 0; i < GameManager.Instance.humans.Count; i++)
                {
                    if (pController.gameObject != GameManager.Instance.humans[i].gameObject)
                    {
                        if (GameManager.Instance.humans[i].gameObject.activeSelf && Vector2.Distance(newPosition, GameManager.Instance.humans[i].transform.position) < 15f)
                        {
                            PoolManager.Instance.Despawn(GameManager.Instance.humans[i].gameObject);
                        }
                    }
                }

                // On the first tutorial only, the closest human becomes the tutorial bot. If it is
                // off screen, it is reset and given health equal to one bite
                // (healthSlotCountPerDamage slots), so a single hit with damageConstant 1 brings
                // it to 0.
                if (GameManager.Instance.isFirstTutorial)
                {
                    GameManager.Instance.isFirstTutorial = false;

                    Human tempHuman = AIManager.Instance.RequestClosestHuman(transform.position, humanName, true);

                    if (!tempHuman.headAnimationRenderer.isVisible)
                    {
                        tempHuman.ResetValues();
                        tempHuman.SetHealth(GameManager.Instance.healthSlotCountPerDamage * (GameManager.Instance.initialMaxHealth / GameManager.Instance.initialMaxHealthSlotCount));
                    }

                    tempHuman.isSetForTutorial = true;
                    tempHuman.brain.SetForTutorial();
                }

                // The camera snaps to the spawn point plus a fixed offset. immunityTimer restarts
                // from 0, and Update counts it up toward immunityCooldown.
                pController.gameCamera.transform.position = this.transform.position + GameManager.Instance.cameraFirstPosition;
                immunityTimer = 0f;
            }

            // A revive keeps the existing skin and colours.
            if (!isReviving)
            {
                // In try mode, the trial skin replaces the player's equipped skin.
                if (pController != null && GameManager.Instance.trySkin != null && GameManager.Instance.isInTryMode)
                {
                    equippedSkin = GameManager.Instance.trySkin;
                    equippedSkinName = equippedSkin.skinName;
                }

                headAnimation.Skeleton.SetSkin(equippedSkinName);
                headAnimation.Skeleton.SetSlotsToSetupPose();

                // Default skins take their colours from lists indexed by defaultSkinIndex. Other
                // skins carry their own colours.
                if (GameManager.Instance.defaultSkinNameList.Contains(equippedSkinName))
                {
                    humanColor = GameManager.Instance.humanColorList[defaultSkinIndex];
                    maxLevelParticleColor = GameManager.Instance.maxLevelParticleColorList[defaultSkinIndex];
                }
                else
                {
                    humanColor = equippedSkin.skinColor;
                    maxLevelParticleColor = equippedSkin.maxLevelParticleColor;
                }

                // The trail is one solid colour that fades from opaque at its head to transparent
                // at its tail.
                trailGradient.SetKeys(
                    new GradientColorKey[] { new GradientColorKey(humanColor, 0f), new GradientColorKey(humanColor, 1f) },
                    new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) }
                );
                trail.colorGradient = trailGradient;
                maxLevelParticleMain.startColor = maxLevelParticleColor;

                // The player's colour is also applied to its four scoreboard backgrounds and its
                // level bar.
                if (pController != null)
                {
                    GameManager.Instance.scoreboardPlayerBackground1.color = humanColor;
                    GameManager.Instance.scoreboardPlayerBackground2.color = humanColor;
                    GameManager.Instance.scoreboardPlayerBackground3.color = humanColor;
                    GameManager.Instance.scoreboardPlayerBackground4.color = humanColor;
                    pController.levelBarImage.color = humanColor;
                }
            }

            isTargetLocked = false;
        }

        isFirstEnablePassed = true;
    }

    // Use this for initialization
    void Start()
    {
        // Bots use sorting order 1 and the player 2. StartDashAttack raises either by 2 during a
        // dash.
        if (pController == null)
        {
            defaultOrderOfRenderer = 1;
        }
        else
        {
            defaultOrderOfRenderer = 2;
        }

        dashOrderOfRenderer = defaultOrderOfRenderer + 2;
    }

    // Update is called once per frame
    void Update()
    {
        // Per-frame work for a live human: copy movement from its controller, cull animation while
        // off screen, choose idle or walk, regenerate stamina, redraw the stamina bars and
        // recompute speed.
        if (!isDead)
        {
            // Velocity and facing come from PlayerController for the player and from Brain for
            // bots. Only the player counts immunityTimer up, and it stops adding once the timer
            // reaches immunityCooldown.
            if (pController != null)
            {
                velocity = pController.velocity;
                lastDirection = pController.lastDirection;

                if (immunityTimer < GameManager.Instance.immunityCooldown)
                {
                    immunityTimer += Time.deltaTime;
                }
            }
            else
            {
                lastDirection = brain.lastDirection;

                velocity = brain.velocity;
            }

            // The skeleton animates only while the head renderer is visible. Off screen its tracks
            // are cleared, the component is disabled and the max-level particle is hidden.
            if (headAnimationRenderer.isVisible)
            {
                if (currentLevel >= 7)
                {
                    maxLevelParticle.transform.parent.localPosition = Vector3.zero;
                    maxLevelParticle.transform.parent.gameObject.SetActive(true);
                }

                headAnimation.enabled = true;
                headAnimation.Skeleton.SetToSetupPose();

                // During an attack the attack animation is left alone. Otherwise a body with
                // rigidbody velocity exactly zero plays looping idle and a moving body plays walk.
                // Each is set only when track 0 isn't already playing it, so the loop doesn't
                // restart every frame.
                if (!isAttacking)
                {
                    if (rgbd.velocity == Vector2.zero)
                    {
                        if (headAnimation.state.Tracks.Items[0] != null)
                        {
                            if (!headAnimation.state.Tracks.Items[0].Animation.Name.Equals("idle"))
                            {
                                headAnimation.state.SetAnimation(0, "idle", true);
                            }
                        }
                        else
                        {
                            headAnimation.state.SetAnimation(0, "idle", true);
                        }
                    }
                    else
                    {
                        if (headAnimation.state.Tracks.Items[0] != null)
                        {
                            if (!headAnimation.state.Tracks.Items[0].Animation.Name.Equals("walk"))
                            {
                                headAnimation.state.SetAnimation(0, "walk", true);
                            }
                        }
                        else
                        {
                            headAnimation.state.SetAnimation(0, "walk", true);
                        }
                    }
                }
            }
            else
            {
                maxLevelParticle.transform.parent.gameObject.SetActive(false);
                headAnimation.state.ClearTracks();
                headAnimation.enabled = false;
            }

            // staminaRegeneration is measured in slots per second and is turned into raw units by
            // initialMaxStamina / initialMaxStaminaSlotCount. StaminaUpdateCoroutine also adds
            // regeneration, on its own interval.
            if (stamina < maxStamina)
            {
                stamina += staminaRegeneration * (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount) * Time.deltaTime;

                if (stamina > maxStamina)
                {
                    stamina = maxStamina;
                }

                // Bars are sized in slots: with maxStamina 100, 5 slots and stamina 60, the width
                // is 3. When stamina is below the cost of one dash, the front bar is 0 while the
                // background bar still shows the real amount. Once a dash is affordable, the
                // player's dash button glows.
                tempStaminaSize = staminaBar.size;

                if (HaveStaminaToAttack())
                {
                    tempStaminaSize.x = stamina / maxStamina * GameManager.Instance.initialMaxStaminaSlotCount;

                    if (pController != null)
                    {
                        UIManager.Instance.gamePanel.StartDashButtonGlow();
                    }
                }
                else
                {
                    tempStaminaSize.x = 0;
                }

                staminaBar.size = tempStaminaSize;

                tempStaminaSize = staminaBarBackground.size;
                tempStaminaSize.x = stamina / maxStamina * GameManager.Instance.initialMaxStaminaSlotCount;
                staminaBarBackground.size = tempStaminaSize;
            }
            else
            {
                tempStaminaSize = staminaBar.size;
                tempStaminaSize.x = stamina / maxStamina * GameManager.Instance.initialMaxStaminaSlotCount;
                staminaBar.size = tempStaminaSize;
                staminaBarBackground.size = tempStaminaSize;
            }

            // speedFactor is changed by melee attacks, slow-downs and their restores. The product
            // is recomputed every frame.
            currentMovementSpeed = normalMovementSpeed * speedFactor;
        }
    }

    /// <summary>
    /// Moves a dash by attackUnitVector per second through MovePosition, stops the dash at the
    /// arena border, and ends any attack once Time.time reaches attackFinishTime.
    /// </summary>
    private void FixedUpdate()
    {
        if (isAttacking)
        {
            if (isDashAttack)
            {
                if (IsHitBorder())
                {
                    StopAttack();
                }

                rgbd.MovePosition(rgbd.position + Time.fixedDeltaTime * (Vector2)attackUnitVector);
            }

            if (Time.time >= attackFinishTime)
            {
                FinishAttack();
            }
        }
    }

    /// <summary>
    /// Pulls the finish time back to the present, so FixedUpdate's time check agrees, then finishes
    /// the attack at once.
    /// </summary>
    public void StopAttack()
    {
        attackFinishTime = Time.time;
        FinishAttack();
    }

    /// <summary>
    /// Hides the attack trigger and restores its default offset and size. After a dash it also
    /// re-enables the body collider and grows its radius from 0 back to the stored default over
    /// colliderResetDuration.
    /// </summary>
    private void ResetCollidersAfterAttack()
    {
        attackTrigger.gameObject.SetActive(false);
        attackTrigger.offset = GameManager.Instance.defaultAttackTriggerOffset;
        attackTrigger.size = GameManager.Instance.defaultAttackTriggerSize;

        if (isDashAttack)
        {
            bodyCollider.enabled = true;

            // Killing any running tween first stops two tweens from writing the radius at the same
            // time.
            if (bodyColliderResetTween != null)
            {
                bodyColliderResetTween.Kill();
            }

            bodyColliderResetTween = DOTween.To(r => {
                bodyCollider.radius = r;
            }, 0f, defaultBodyColliderRadius, GameManager.colliderResetDuration).SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Runs for the life of the instance and is restarted by ResetValues. Each wait of
    /// staminaUpdateWFS adds one interval's worth of regeneration. The bars are redrawn only when
    /// the front bar's width is out of date and the bar is visible. Below the dash cost, the front
    /// bar is zeroed and the background is sized from the real amount.
    /// </summary>
    IEnumerator StaminaUpdateCoroutine()
    {
        while (true)
        {
            stamina += staminaRegeneration * (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount) * GameManager.Instance.staminaUpdateInterval;

            if (stamina > maxStamina)
            {
                stamina = maxStamina;
            }

            if (staminaBar.size.x != stamina / maxStamina * GameManager.Instance.initialMaxStaminaSlotCount && staminaBar.isVisible)
            {
                if (HaveStaminaToAttack())
                {
                    tempStaminaSize = staminaBar.size;
                    tempStaminaSize.x = stamina / maxStamina * GameManager.Instance.initialMaxStaminaSlotCount;
                    staminaBar.size = tempStaminaSize;

                    if (pController != null)
                    {
                        UIManager.Instance.gamePanel.StartDashButtonGlow();
                    }
                }
                else
                {
                    tempStaminaSize = staminaBar.size;
                    tempStaminaSize.x = 0;
                    staminaBar.size = tempStaminaSize;

                    tempStaminaSize = staminaBarBackground.size;
                    tempStaminaSize.x = stamina / maxStamina * GameManager.Instance.initialMaxStaminaSlotCount;
                    staminaBarBackground.size = tempStaminaSize;
                }
            }

            yield return GameManager.Instance.staminaUpdateWFS;
        }
    }

    /// <summary>
    /// Stores health capped at maxHealth, with no lower clamp, and sizes the health bar in slots.
    /// For example, health 30 of 60 with 6 slots gives a width of 3.
    /// </summary>
    public void SetHealth(float newHealth)
    {
        health = newHealth;

        if (health > maxHealth)
        {
            health = maxHealth;
        }

        tempHealthSize = healthBar.size;
        tempHealthSize.x = health / maxHealth * GameManager.Instance.initialMaxHealthSlotCount;
        healthBar.size = tempHealthSize;
    }

    /// <summary>
    /// Walks the levels from the current one, summing extraRequiredScore cumulatively. Each total
    /// the score reaches calls LevelUp; the first total it doesn't reach sets the player's level
    /// bar and ends the loop. Example: with extras 100, 200, 300, level 1 and score 350, totals 100
    /// and 300 are reached (level 3) and 600 isn't, so the bar fills (350 − 300) / 300 ≈ 0.17. A
    /// score beyond every total leaves the bar as it was.
    /// </summary>
    public void UpdateLevelValues(bool isRevive = false)
    {
        for (int i = 0; i < GameManager.Instance.levels.Count; i++)
        {
            // LevelUp raises currentLevel inside the loop, but i rises in step with it, so each
            // level is tested once.
            if (i >= currentLevel - 1)
            {
                tempLevelScore = 0;
                for (int j = 0; j <= i; j++)
                {
                    tempLevelScore += GameManager.Instance.levels[j].extraRequiredScore;
                }

                if (score >= tempLevelScore)
                {
                    LevelUp(isRevive);
                }
                else
                {
                    thisLevelScore = tempLevelScore - GameManager.Instance.levels[i].extraRequiredScore;

                    if (pController != null)
                    {
                        if (i == 0)
                        {
                            pController.levelBarImage.fillAmount = (float)score / (float)GameManager.Instance.levels[0].extraRequiredScore;
                        }
                        else
                        {
                            pController.levelBarImage.fillAmount = (float)(score - thisLevelScore) / (float)GameManager.Instance.levels[i].extraRequiredScore;
                        }
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Level n takes its stats from levels[n − 2]. Attack damage is that level's bodySize, and
    /// attack duration is interpolated between its initial and max values by where bodySize sits
    /// between minBodySize and maxBodySize (halfway for bodySize 2 between 1 and 3). Health and its
    /// cap each grow by 0.75 slot; stamina and its cap each grow by 0.25 slot.
    /// </summary>
    public void LevelUp(bool isRevive = false)
    {
        currentLevel += 1;
        attackDamage = GameManager.Instance.levels[currentLevel - 2].bodySize;
        attackDuration = GameManager.Instance.initialAttackDuration + (GameManager.Instance.maxAttackDuration - GameManager.Instance.initialAttackDuration) *
            (GameManager.Instance.levels[currentLevel - 2].bodySize - GameManager.Instance.minBodySize) / (GameManager.Instance.maxBodySize - GameManager.Instance.minBodySize);

        maxHealth += (GameManager.Instance.initialMaxHealth / GameManager.Instance.initialMaxHealthSlotCount) * 0.75f;

        health += (GameManager.Instance.initialMaxHealth / GameManager.Instance.initialMaxHealthSlotCount) * 0.75f;
        SetHealth(health);

        maxStamina += (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount) * 0.25f;
        stamina += (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount) * 0.25f;

        // The number of potions dropped on death also comes from the new level.
        currentDeathPotionCount = GameManager.Instance.levels[currentLevel - 2].deathPotionCount;

        if (currentLevel >= 7)
        {
            maxLevelParticle.transform.parent.gameObject.SetActive(true);
        }

        // Once currentLevel exceeds levels.Count, the player's level bar is full and shows a fixed
        // max-level label; below that it shows the level number. The player's level is also
        // mirrored to GameManager.
        if (pController != null)
        {
            if (currentLevel >= GameManager.Instance.levels.Count + 1)
            {
                pController.levelBarImage.fillAmount = 1;
                pController.levelBarText.text = "最大等级";
            }
            else
            {
                pController.levelBarText.text = "等级 " + currentLevel.ToString("0");
            }

            GameManager.Instance.playerCurrentLevel = currentLevel;
        }

        // A revive, which includes a bot's random starting score, sets the body size at once. A
        // normal level-up tweens the size over 1 s, rescales the body at each step while alive,
        // and recomputes speed and zoom when the tween completes.
        if (isRevive)
        {
            bodySize = GameManager.Instance.levels[currentLevel - 2].bodySize;
            UpdateBody();
            AfterBodyUpdate();
        }
        else
        {
            if (pController != null && !isRevive)
            {
                UIManager.Instance.gamePanel.PlayLevelUpAnimations();
            }

            float targetBodySize = GameManager.Instance.levels[currentLevel - 2].bodySize;

            DOTween.To(() => bodySize, (float tempBodySize) => {
                bodySize = tempBodySize;
            }, targetBodySize, 1.0f)
            .SetEase(GameManager.Instance.levelUpScaleEase)
            .OnUpdate(() =>
            {
                if (!isDead)
                {
                    UpdateBody();
                }
            })
            .OnComplete(() =>
            {
                AfterBodyUpdate();
            });
        }
    }

    /// <summary>
    /// Derives size-dependent values by linear interpolation over minBodySize to maxBodySize. The
    /// player's camera zooms from initialZoomFactor toward minZoomValue over 0.5 s. Movement speed
    /// falls from the max speed to the min speed as the body grows. The hit particle's size range
    /// and spread grow with bodySize / maxBodySize; at maxBodySize the particle size is 0.2–0.5 and
    /// the radius 2.0.
    /// </summary>
    private void AfterBodyUpdate()
    {
        if (pController != null)
        {
            float orthoSize = pController.initialZoomFactor + (((pController.minZoomValue - pController.initialZoomFactor) /
            (GameManager.Instance.maxBodySize - GameManager.Instance.minBodySize)) * (bodySize - GameManager.Instance.minBodySize));

            pController.gameCamera.DOOrthoSize(orthoSize, 0.5f);
        }

        normalMovementSpeed = GameManager.Instance.minHumanMovementSpeed +
                                ((GameManager.Instance.maxHumanMovementSpeed - GameManager.Instance.minHumanMovementSpeed) *
                                ((GameManager.Instance.maxBodySize - bodySize) / (GameManager.Instance.maxBodySize - GameManager.Instance.minBodySize)));

        takeDamageMainMinMaxCurve = new ParticleSystem.MinMaxCurve(
            0.1f + (0.1f * (bodySize / GameManager.Instance.maxBodySize)),
            0.3f + ((0.3f - 0.1f) * (bodySize / GameManager.Instance.maxBodySize))
            );

        takeDamageShapeRadius = 0.73f + (1.27f * (bodySize / GameManager.Instance.maxBodySize));
    }

    /// <summary>
    /// Sets dist to the distance from tempPosition to the nearest entry in
    /// GameManager.Instance.humans. closestHumanToSpawn is updated only when a later entry is
    /// closer, and otherwise falls back to the first entry. With an empty list, dist keeps its last
    /// value.
    /// </summary>
    private void FindClosestHuman(Vector2 tempPosition)
    {
        if (GameManager.Instance.humans.Count > 0)
        {
            dist = Vector2.Distance(GameManager.Instance.humans[0].transform.position, tempPosition);

            for (int i = 1; i < GameManager.Instance.humans.Count; i++)
            {
                if (Vector2.Distance(GameManager.Instance.humans[i].transform.position, tempPosition) < dist)
                {
                    dist = Vector2.Distance(GameManager.Instance.humans[i].transform.position, tempPosition);
                    closestHumanToSpawn = GameManager.Instance.humans[i].transform;
                }
            }

            if (closestHumanToSpawn == null)
            {
                closestHumanToSpawn = GameManager.Instance.humans[0].transform;
            }
        }
    }

    /// <summary>
    /// Ends player hunting after the rolled duration.
    /// </summary>
    IEnumerator StopTargetingPlayer(float randomDuration)
    {
        yield return new WaitForSeconds(randomDuration);
        playerTargeter = false;
    }

    /// <summary>
    /// Delays the start of the polling loop by the given number of seconds.
    /// </summary>
    IEnumerator CoroutineStarter(float time)
    {
        yield return new WaitForSeconds(time);

        StartCoroutine(GetNearestHuman());
    }

    /// <summary>
    /// Polls every 0.1 s for as long as it runs. A bot outside the tutorial state targets the live
    /// player when it is a player-targeter, or when the player is nearer than a threshold rolled
    /// afresh between minTargetingDistance and maxTargetingDistance on every poll; distances inside
    /// that band therefore trigger only some of the time. Otherwise it asks AIManager for the
    /// closest other human and targets it under the same rolled test. If that fails it goes Idle,
    /// unless it is Farming, which is kept. For the player, only nearestHuman is refreshed.
    /// </summary>
    IEnumerator GetNearestHuman()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (pController == null)
            {
                if (brain.state != Brain.AIState.Tutorial)
                {
                    if (PlayerController.Instance != null && PlayerController.Instance.gameObject.activeSelf && !PlayerController.Instance.playerHuman.isDead)
                    {
                        if (playerTargeter || Vector2.Distance(PlayerController.Instance.transform.position, transform.position) < UnityEngine.Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance))
                        {
                            nearestHuman = PlayerController.Instance.playerHuman;
                            brain.state = Brain.AIState.Targetting;
                        }
                        else
                        {
                            nearestHuman = AIManager.Instance.RequestClosestHuman(transform.position, this.name, true);

                            if (nearestHuman != null)
                            {
                                if (nearestHuman.gameObject.activeSelf)
                                {
                                    if (Vector2.Distance(nearestHuman.transform.position, transform.position) < UnityEngine.Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance))
                                    {
                                        brain.state = Brain.AIState.Targetting;
                                    }
                                    else
                                    {
                                        if (brain.state != Brain.AIState.Farming)
                                        {
                                            brain.state = Brain.AIState.Idle;
                                        }
                                    }
                                }
                                else
                                {
                                    if (brain.state != Brain.AIState.Farming)
                                    {
                                        brain.state = Brain.AIState.Idle;
                                    }
                                }
                            }
                            else
                            {
                                if (brain.state != Brain.AIState.Farming)
                                {
                                    brain.state = Brain.AIState.Idle;
                                }
                            }
                        }
                    }
                    else
                    {
                        nearestHuman = AIManager.Instance.RequestClosestHuman(transform.position, this.name, true);

                        if (nearestHuman != null)
                        {
                            if (nearestHuman.gameObject.activeSelf)
                            {
                                if (Vector2.Distance(nearestHuman.transform.position, transform.position) < UnityEngine.Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance))
                                {
                                    brain.state = Brain.AIState.Targetting;
                                }
                                else
                                {
                                    if (brain.state != Brain.AIState.Farming)
                                    {
                                        brain.state = Brain.AIState.Idle;
                                    }
                                }
                            }
                            else
                            {
                                if (brain.state != Brain.AIState.Farming)
                                {
                                    brain.state = Brain.AIState.Idle;
                                }
                            }
                        }
                        else
                        {
                            if (brain.state != Brain.AIState.Farming)
                            {
                                brain.state = Brain.AIState.Idle;
                            }
                        }
                    }
                }
            }
            else
            {
                nearestHuman = AIManager.Instance.RequestClosestHuman(transform.position, this.name, true);
            }
        }
    }

    /// <summary>
    /// Keeps the GameObject name, humanName and the label text equal. GetNearestHuman passes
    /// this.name to AIManager.
    /// </summary>
    public void SetName(string newName)
    {
        this.name = newName;
        humanName = newName;
        playerName.text = newName;
    }

    /// <summary>
    /// The chosen name is removed from the pool, so later picks draw from the names that remain.
    /// </summary>
    private void SetRandomName()
    {
        SetName(GameManager.Instance.pNames[UnityEngine.Random.Range(0, GameManager.Instance.pNames.Count)]);
        GameManager.Instance.pNames.Remove(humanName);
    }

    /// <summary>
    /// Rolls 0 to 127 and maps bands of the roll to skins. Rolls 0–20, and 21–30, which fall
    /// through to the final else, both pick a random default skin: 31 of 128 rolls in total. Each
    /// named skin takes 4 to 10 rolls; for example, 31–40 gives medic and 124–127 gives pirate.
    /// defaultSkinIndex changes only when a default skin is picked.
    /// </summary>
    private void SetRandomSkin()
    {
        skinId = UnityEngine.Random.Range(0, 128);

        if (skinId <= 20)
        {
            defaultSkinIndex = UnityEngine.Random.Range(0, GameManager.Instance.defaultSkinNameList.Count);
            equippedSkinName = GameManager.Instance.defaultSkinNameList[defaultSkinIndex];
        }
        else if (skinId > 30 && skinId <= 40)
        {
            equippedSkinName = "medic";
        }
        else if (skinId > 40 && skinId <= 50)
        {
            equippedSkinName = "mexican";
        }
        else if (skinId > 50 && skinId <= 60)
        {
            equippedSkinName = "Xmas_deer";
        }
        else if (skinId > 60 && skinId <= 70)
        {
            equippedSkinName = "asian_fighter";
        }
        else if (skinId > 70 && skinId <= 78)
        {
            equippedSkinName = "monsieur";
        }
        else if (skinId > 78 && skinId <= 83)
        {
            equippedSkinName = "fish";
        }
        else if (skinId > 83 && skinId <= 88)
        {
            equippedSkinName = "birdman";
        }
        else if (skinId > 88 && skinId <= 98)
        {
            equippedSkinName = "snow";
        }
        else if (skinId > 98 && skinId <= 106)
        {
            equippedSkinName = "bomber_tomato";
        }
        else if (skinId > 106 && skinId <= 112)
        {
            equippedSkinName = "viking";
        }
        else if (skinId > 112 && skinId <= 118)
        {
            equippedSkinName = "L_man";
        }
        else if (skinId > 118 && skinId <= 123)
        {
            equippedSkinName = "M_boy";
        }
        else if (skinId > 123 && skinId <= 127)
        {
            equippedSkinName = "pirate";
        }
        else
        {
            defaultSkinIndex = UnityEngine.Random.Range(0, GameManager.Instance.defaultSkinNameList.Count);
            equippedSkinName = GameManager.Instance.defaultSkinNameList[defaultSkinIndex];
        }

        // List.Find returns null here if skinsList has no entry with that name.
        equippedSkin = GameManager.Instance.skinsList.Find(x => x.skinName == equippedSkinName);
    }

    /// <summary>
    /// Returns the instance to a fresh level-1 life: flags set, health and stamina full, default
    /// body size, speed and colliders, default trigger shape. Every tracked tween and coroutine
    /// listed below is stopped, so nothing from a previous life fires later. It ends by restarting
    /// StaminaUpdateCoroutine. Bots get twice the skill increase factor that the player gets.
    /// </summary>
    private void ResetValues()
    {
        isSetForTutorial = false;

        score = 0;
        comboAttackCount = 0;
        isDead = false;
        selfTarget.isDestroyed = false;

        isAttacking = false;
        canAttack = true;
        canTakeDamage = true;
        isTargetLocked = false;
        rgbd.isKinematic = false;

        currentLevel = 1;

        if (headAnimation.state != null)
        {
            headAnimation.state.ClearTracks();
        }

        if (headAnimation.Skeleton != null)
        {
            headAnimation.Skeleton.SetToSetupPose();
            headAnimation.Skeleton.SetColor(Color.white);
        }

        headAnimation.timeScale = 1;
        headAnimationRenderer.sortingOrder = defaultOrderOfRenderer;
        attackDuration = GameManager.Instance.initialAttackDuration;

        playerName.color = GameManager.Instance.nameColor;
        normalMovementSpeed = GameManager.Instance.maxHumanMovementSpeed;
        currentMovementSpeed = normalMovementSpeed;
        speedFactor = 1f;

        body.localScale = Vector3.one;
        bodySize = GameManager.Instance.minBodySize;

        barsContainer.gameObject.SetActive(true);

        bodyCollider.gameObject.SetActive(true);
        bodyCollider.enabled = true;
        bodyCollider.isTrigger = false;

        // The radius tween is killed before the radius is restored, so the tween can't overwrite
        // the restored value.
        if (bodyColliderResetTween != null)
        {
            bodyColliderResetTween.Kill();
        }

        bodyCollider.radius = defaultBodyColliderRadius;

        attackTrigger.gameObject.SetActive(false);
        attackTrigger.offset = GameManager.Instance.defaultAttackTriggerOffset;
        attackTrigger.size = GameManager.Instance.defaultAttackTriggerSize;

        rgbd.simulated = true;
        rgbd.isKinematic = false;

        maxHealth = GameManager.Instance.initialMaxHealth;
        attackDamage = 1f;

        if (pController == null)
        {
            health = maxHealth;
            skillIncrease = GameManager.Instance.skillIncreaseFactor * 2f;
        }
        else
        {
            health = maxHealth;
            skillIncrease = GameManager.Instance.skillIncreaseFactor;

            pController.gameCamera.orthographicSize = GameManager.Instance.defaultCameraOrthoSize;

            if (indicatorTextSequence != null)
            {
                indicatorTextSequence.Kill();
            }

            indicatorText.color = new Color(indicatorText.color.r, indicatorText.color.g, indicatorText.color.b, 0f);

            if (comboCoroutine != null)
            {
                StopCoroutine(comboCoroutine);
            }
        }

        SetHealth(health);

        maxStamina = GameManager.Instance.initialMaxStamina;
        stamina = maxStamina;

        // UpdateBody applies minBodySize. With score 0 and a positive first requirement,
        // UpdateLevelValues then levels nothing and empties the player's bar.
        UpdateBody();
        UpdateLevelValues();
        currentDeathPotionCount = (int)GameManager.Instance.initialDeathPotionCount;

        trail.gameObject.SetActive(false);
        trail.time = trailTime;

        currentTarget = null;

        skillValue = GameManager.Instance.skillInitialValue;
        usingSkill = false;

        staminaRegeneration = GameManager.Instance.staminaSlotRegenerationPerSecond;

        drunkHealthPotionInCurrentAttack = false;
        drunkHealthPotionIdList.Clear();

        // These are the minimum-size hit-particle values, matching what AfterBodyUpdate gives at
        // minBodySize.
        takeDamageMainMinMaxCurve = new ParticleSystem.MinMaxCurve(
            0.1f + (0.1f * (GameManager.Instance.minBodySize / GameManager.Instance.maxBodySize)),
            0.3f + ((0.3f - 0.1f) * (GameManager.Instance.minBodySize / GameManager.Instance.maxBodySize))
            );

        takeDamageShapeRadius = 0.73f + (1.27f * (GameManager.Instance.minBodySize / GameManager.Instance.maxBodySize));

        maxLevelParticle.transform.parent.gameObject.SetActive(false);
        hasShield = true;

        isStartingAttack = false;
        body.localEulerAngles = Vector3.zero;

        inPotionCooldown = false;

        healthPotionCount = GameManager.Instance.maxHealthPotionCount;
        staminaPotionCount = GameManager.Instance.maxStaminaPotionCount;

        maxPotionIndicatorShown = false;
        isRotationLerpEnabled = true;

        if (afterAttackSpeedFactorTween != null)
        {
            afterAttackSpeedFactorTween.Kill();
        }

        if (skillCooldownTween != null)
        {
            skillCooldownTween.Kill();
        }

        if (skillInUseTween != null)
        {
            skillInUseTween.Kill();
        }

        if (knockbackTween != null)
        {
            knockbackTween.Kill();
        }

        if (trailTimeTween != null)
        {
            trailTimeTween.Kill();
        }

        if (maxLevelParticleTween != null)
        {
            maxLevelParticleTween.Kill();
        }

        maxLevelParticle.transform.localPosition = new Vector3(maxLevelParticle.transform.localPosition.x, 0.1f, maxLevelParticle.transform.localPosition.z);

        if (dashSpeedSequence != null)
        {
            dashSpeedSequence.Kill();
        }

        if (damageColorChangeSequence != null)
        {
            damageColorChangeSequence.Kill();
        }

        if (healthGlowSequence != null)
        {
            healthGlowSequence.Kill();
        }

        if (staminaGlowSequence != null)
        {
            staminaGlowSequence.Kill();
        }

        healthGlow.color = GameManager.Instance.whiteTransparent;
        staminaGlow.color = GameManager.Instance.whiteTransparent;

        if (potionCooldownsSequence != null)
        {
            potionCooldownsSequence.Kill();
        }

        if (potionCooldownsCoroutine != null)
        {
            StopCoroutine(potionCooldownsCoroutine);
        }

        if (openMouthCoroutine != null)
        {
            StopCoroutine(openMouthCoroutine);
        }

        if (closeMouthCoroutine != null)
        {
            StopCoroutine(closeMouthCoroutine);
        }

        if (dashFinishCoroutine != null)
        {
            StopCoroutine(dashFinishCoroutine);
        }

        if (meleeCompleteCoroutine != null)
        {
            StopCoroutine(meleeCompleteCoroutine);
        }

        if (slowDownCoroutine != null)
        {
            StopCoroutine(slowDownCoroutine);
        }

        if (dashAttackCooldownCoroutine != null)
        {
            StopCoroutine(dashAttackCooldownCoroutine);
        }

        if (targetLockCoroutine != null)
        {
            StopCoroutine(targetLockCoroutine);
        }

        if (skillCoroutine != null)
        {
            StopCoroutine(skillCoroutine);
        }

        if (staminaUpdateCoroutine != null)
        {
            StopCoroutine(staminaUpdateCoroutine);
        }

        // The loop was stopped above and is started fresh here, so only one regeneration loop runs
        // per instance.
        staminaUpdateCoroutine = StartCoroutine(StaminaUpdateCoroutine());

        if (pController != null)
        {
            // Camera follow damping returns to none. StartDashAttack raises it for the length of a
            // dash.
            f2dc.damping = 0f;
        }
    }

    /// <summary>
    /// Allows attacking again after attackCooldownWFS. FinishAttack starts it after a dash.
    /// </summary>
    IEnumerator DashAttackCooldownCoroutine()
    {
        yield return GameManager.Instance.attackCooldownWFS;
        canAttack = true;
    }

    /// <summary>
    /// Ends an attack once, guarded by isAttacking. It stops pending mouth and dash timers so they
    /// can't toggle the trigger afterwards, and restores the colliders if the trigger is still on
    /// or the body collider is still off. It also resets draw order and animation speed, and
    /// forgets which potions were drunk.
    /// </summary>
    public void FinishAttack()
    {
        if (!isDead)
        {
            if (isAttacking)
            {
                if (openMouthCoroutine != null)
                {
                    StopCoroutine(openMouthCoroutine);
                }

                if (closeMouthCoroutine != null)
                {
                    StopCoroutine(closeMouthCoroutine);
                }

                if (dashFinishCoroutine != null)
                {
                    StopCoroutine(dashFinishCoroutine);
                }

                isAttacking = false;

                if (bodyCollider.enabled == false || attackTrigger.gameObject.activeSelf)
                {
                    ResetCollidersAfterAttack();
                }

                headAnimationRenderer.sortingOrder = defaultOrderOfRenderer;
                headAnimation.timeScale = 1;

                drunkHealthPotionIdList.Clear();

                // When attackCooldownDuration is positive, a finished dash blocks attacking for
                // attackCooldownWFS, and the trail shrinks to nothing over 0.5 s before it is
                // hidden.
                if (isDashAttack && GameManager.Instance.attackCooldownDuration > 0f)
                {
                    if (dashAttackCooldownCoroutine != null)
                    {
                        StopCoroutine(dashAttackCooldownCoroutine);
                    }

                    dashAttackCooldownCoroutine = StartCoroutine(DashAttackCooldownCoroutine());

                    if (trailTimeTween != null)
                    {
                        trailTimeTween.Kill();
                    }

                    trailTimeTween = trail.DOTime(0f, 0.5f)
                        .OnComplete(() =>
                        {
                            trail.gameObject.SetActive(false);
                        });
                }

                // After a melee, speedFactor is restored only if it still holds the melee value,
                // so a slow-down applied during the attack isn't undone.
                if (isDashAttack)
                {
                    if (afterAttackSpeedFactorTween != null)
                    {
                        afterAttackSpeedFactorTween.Kill();
                    }
                }
                else
                {
                    if (speedFactor == GameManager.Instance.meleeSpeedFactor)
                    {
                        speedFactor = 1f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when stamina covers staminaSlotCountPerAttack slots. For example, 2 slots at 20 units
    /// each require 40.
    /// </summary>
    public bool HaveStaminaToAttack()
    {
        return stamina >= GameManager.Instance.staminaSlotCountPerAttack * (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount);
    }

    /// <summary>
    /// Spends stamina, draws the human above others, plays the attack animation, enables the
    /// trigger and turns off the body collider. It then sets attackUnitVector, the per-second
    /// velocity that FixedUpdate applies for attackDuration × 2.
    /// </summary>
    void StartDashAttack()
    {
        canAttack = false;
        isDashAttack = true;

        // A tutorial bot that is off screen dashes without spending stamina.
        if (!isSetForTutorial || headAnimationRenderer.isVisible)
        {
            stamina -= GameManager.Instance.staminaSlotCountPerAttack * (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount);
        }

        if (pController != null && !HaveStaminaToAttack())
        {
            UIManager.Instance.gamePanel.StopDashButtonGlow();
        }

        headAnimationRenderer.sortingOrder = dashOrderOfRenderer;
        headAnimation.state.SetAnimation(0, "attack", false);

        if (afterAttackSpeedFactorTween != null)
        {
            afterAttackSpeedFactorTween.Kill();
        }

        attackTrigger.offset = GameManager.Instance.defaultAttackTriggerOffset;
        attackTrigger.size = GameManager.Instance.defaultAttackTriggerSize;
        attackTrigger.gameObject.SetActive(true);

        // The trail is cleared and restored to full length only when the trail toggle is on.
        if (GameManager.Instance.attackTrailToggle.isOn)
        {
            if (trailTimeTween != null)
            {
                trailTimeTween.Kill();
            }

            trail.Clear();
            trail.time = trailTime;
            trail.gameObject.SetActive(true);
        }

        // The player's camera damping jumps to playerCameraDamping and eases back to 0 over
        // attackDuration.
        if (pController != null)
        {
            f2dc.damping = GameManager.Instance.playerCameraDamping;

            DOTween.To(() => f2dc.damping, (newDamping) => {
                f2dc.damping = newDamping;
            }, 0f, attackDuration);
        }

        // Targeted dash. The direction points at the target, optionally rotated by
        // attackDirectionAngleOffset. The aim point lies attackPositionOffset past the target
        // along that direction, and the speed covers the distance to it in attackDuration: 6 units
        // in 0.3 s gives 20 units/s.
        if (currentTarget != null)
        {
            attackDirection = (currentTarget.transform.position - transform.position).normalized;

            if (GameManager.Instance.attackDirectionAngleOffset != 0f)
            {
                attackDirection = Quaternion.AngleAxis(GameManager.Instance.attackDirectionAngleOffset, Vector3.forward) * attackDirection;
            }

            if (pController == null)
            {
                brain.Turn(attackDirection);
            }
            else
            {
                pController.Turn(attackDirection);
            }

            attackPosition = (Vector2)currentTarget.transform.position + attackDirection * GameManager.Instance.attackPositionOffset;
            attackDistance = (attackPosition - transform.position).magnitude;

            attackUnitVector = attackDistance * attackDirection / attackDuration;
        }
        else
        {
            // Targetless dash. The starting speed covers 1.5 × targetlessAttackDistance in
            // attackDuration × 2, then eases (in-expo) toward normal walking speed in the same
            // direction over that time. A distance of 10 and a duration of 0.25 start the dash at
            // 30 units/s.
            attackDirection = lastDirection;
            attackUnitVector = GameManager.Instance.targetlessAttackDistance * 1.5f * attackDirection / (attackDuration * 2f);

            if (dashSpeedSequence != null)
            {
                dashSpeedSequence.Kill();
            }

            dashSpeedSequence = DOTween.Sequence().Append(DOTween.To(() => attackUnitVector, (v) => {
                attackUnitVector = v;
            }, attackUnitVector.normalized * normalMovementSpeed
            , attackDuration * 2f)
                            .SetEase(Ease.InExpo));
        }

        // A dash lasts twice attackDuration unless StopAttack ends it sooner.
        attackFinishTime = Time.time + attackDuration * 2f;

        // With the body collider off and its radius at 0, the dash passes through bodies.
        // DashFinishCoroutine and FinishAttack bring the collider back.
        bodyCollider.enabled = false;
        bodyCollider.radius = 0f;

        collidersInAttack.Clear();

        isAttacking = true;

        if (dashFinishCoroutine != null)
        {
            StopCoroutine(dashFinishCoroutine);
        }

        dashFinishCoroutine = StartCoroutine(DashFinishCoroutine());
    }

    /// <summary>
    /// Player only. The indicator text fades in over a quarter of totalDuration, holds for half,
    /// and fades out over the last quarter: 0.25, 0.5 and 0.25 s for a total of 1 s. With
    /// showWaterIcon, the text moves right to x 0.4 and the water icon follows the same fade, then
    /// hides. Otherwise the text is centred and the icon hidden.
    /// </summary>
    void ShowIndicatorText(string textToShow, float totalDuration = 1f, bool showWaterIcon = false)
    {
        if (pController != null)
        {
            if (indicatorTextSequence != null)
            {
                indicatorTextSequence.Kill();
            }

            indicatorText.color = new Color(indicatorText.color.r, indicatorText.color.g, indicatorText.color.b, 0f);
            indicatorText.text = "体力不足！";

            indicatorTextSequence = DOTween.Sequence().Append(DOTween.ToAlpha(() => indicatorText.color, newColor => indicatorText.color = newColor, 1f, totalDuration / 4f)
                ).AppendInterval(totalDuration / 2f).Append(DOTween.ToAlpha(() => indicatorText.color, newColor => indicatorText.color = newColor, 0f, totalDuration / 4f)
                );


            if (showWaterIcon)
            {
                indicatorText.transform.localPosition = new Vector3(0.4f, indicatorText.transform.localPosition.y, indicatorText.transform.localPosition.z);

                if (waterIconSequence != null)
                {
                    waterIconSequence.Kill();
                }

                Color waterIconTransparentColor = waterIcon.color;
                waterIconTransparentColor.a = 0f;
                waterIcon.color = waterIconTransparentColor;
                waterIcon.gameObject.SetActive(true);

                waterIconSequence = DOTween.Sequence().Append(waterIcon.DOFade(1f, totalDuration / 4f)
                ).AppendInterval(totalDuration / 2f).Append(waterIcon.DOFade(0f, totalDuration / 4f)
                ).OnComplete(() =>
                {
                    waterIcon.gameObject.SetActive(false);
                });
            }
            else
            {
                indicatorText.transform.localPosition = new Vector3(0f, indicatorText.transform.localPosition.y, indicatorText.transform.localPosition.z);
                waterIcon.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Entry point for a dash. It needs a live human and canAttack; without enough stamina it only
    /// shows the out-of-stamina indicator. isTargetlessAttack records whether currentTarget was
    /// null.
    /// </summary>
    public void DashAttack()
    {
        if (!isDead)
        {
            if (currentTarget == null)
            {
                if (canAttack)
                {
                    if (HaveStaminaToAttack())
                    {
                        isTargetlessAttack = true;
                        StartDashAttack();
                    }
                    else
                    {
                        ShowIndicatorText(GameManager.Instance.outOfStaminaStr, 1f, true);
                    }
                }
            }
            else
            {
                if (canAttack)
                {
                    if (HaveStaminaToAttack())
                    {
                        isTargetlessAttack = false;
                        StartDashAttack();
                    }
                    else
                    {
                        ShowIndicatorText(GameManager.Instance.outOfStaminaStr, 1f, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the melee trigger on after 0.15 s of animation time (divided by timeScale), provided
    /// the same melee is still running.
    /// </summary>
    IEnumerator OpenMouthCoroutine()
    {
        yield return new WaitForSeconds(0.15f / headAnimation.timeScale);

        if (isAttacking && !isDashAttack)
        {
            attackTrigger.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Turns the trigger off again after a later fixed delay in animation time, which leaves a
    /// short hit window.
    /// </summary>
    IEnumerator CloseMouthCoroutine()
    {
        yield return new WaitForSeconds(0.23333335f / headAnimation.timeScale);

        if (isAttacking && !isDashAttack)
        {
            attackTrigger.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// canAttack returns after 0.3 s of animation time. A melee spends no stamina.
    /// </summary>
    IEnumerator MeleeCompleteCoroutine()
    {
        yield return new WaitForSeconds(0.3f / headAnimation.timeScale);
        canAttack = true;
    }

    /// <summary>
    /// Restores the colliders partway through a dash, after a fixed delay scaled by timeScale,
    /// while the dash itself keeps moving until its finish time.
    /// </summary>
    IEnumerator DashFinishCoroutine()
    {
        yield return new WaitForSeconds(0.23354547f / headAnimation.timeScale);

        if (isAttacking && isDashAttack)
        {
            ResetCollidersAfterAttack();
        }
    }

    /// <summary>
    /// A short bite in the lastDirection facing. It uses the melee trigger shape, slows movement to
    /// meleeSpeedFactor and plays attack2 with timeScale = initialAttackDuration / attackDuration.
    /// With 0.3 and 0.4, the animation runs at 0.75 and the 0.15 s open delay becomes 0.2 s. The
    /// attack ends after attackDuration; three coroutines, each restarted here, open the trigger,
    /// close it and allow attacking again.
    /// </summary>
    public void MeleeAttack()
    {
        if (!isDead)
        {
            if (canAttack)
            {
                canAttack = false;
                isAttacking = true;
                isDashAttack = false;
                isTargetlessAttack = true;

                attackFinishTime = Time.time + attackDuration;

                collidersInAttack.Clear();

                attackDirection = lastDirection;
                attackTrigger.offset = GameManager.Instance.meleeAttackTriggerOffset;
                attackTrigger.size = GameManager.Instance.meleeAttackTriggerSize;

                if (afterAttackSpeedFactorTween != null)
                {
                    afterAttackSpeedFactorTween.Kill();
                }

                speedFactor = GameManager.Instance.meleeSpeedFactor;
                headAnimation.timeScale = GameManager.Instance.initialAttackDuration / attackDuration;

                headAnimation.state.SetAnimation(0, "attack2", false);

                if (openMouthCoroutine != null)
                {
                    StopCoroutine(openMouthCoroutine);
                }

                openMouthCoroutine = StartCoroutine(OpenMouthCoroutine());

                if (closeMouthCoroutine != null)
                {
                    StopCoroutine(closeMouthCoroutine);
                }

                closeMouthCoroutine = StartCoroutine(CloseMouthCoroutine());

                if (meleeCompleteCoroutine != null)
                {
                    StopCoroutine(meleeCompleteCoroutine);
                }

                meleeCompleteCoroutine = StartCoroutine(MeleeCompleteCoroutine());
            }
        }
    }

    /// <summary>
    /// Returns whether score reaches the cumulative requirement of the first currentLevel levels,
    /// which is the threshold for the next level. It is always false at max level. GainScore calls
    /// it before UpdateLevelValues changes currentLevel.
    /// </summary>
    private bool WillLevelUp()
    {
        if (currentLevel >= GameManager.Instance.levels.Count + 1)
        {
            return false;
        }

        tempLevelScore = 0;
        for (int i = 0; i < currentLevel; i++)
        {
            tempLevelScore += GameManager.Instance.levels[i].extraRequiredScore;
        }

        if (score >= tempLevelScore)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds (int)(scoreFactor × unitGainedScore) to the score, for example 0.125 × 40 = 5, applies
    /// any level-ups and returns the amount added. attackCount feeds the combo counter, and
    /// killCount feeds the player's kill statistics.
    /// </summary>
    public int GainScore(int attackCount, int killCount, bool canShowGainedScore, float scoreFactor, bool isFromCrate = false, bool isKilledKing = false)
    {
        tempGainedScore = (int)(scoreFactor * GameManager.Instance.unitGainedScore);
        score += tempGainedScore;
        bool willLevelUp = WillLevelUp();

        UpdateLevelValues();

        // A bot's combo count grows with no timer, because ComboCoroutine is only started for the
        // player.
        comboAttackCount += attackCount;

        // From the second hit in a combo, the player sees the count. The best combo is stored in
        // PlayerController and GameManager, and GameManager's combo timer is refilled.
        if (comboAttackCount >= 2 && attackCount > 0 && pController != null)
        {
            UIManager.Instance.gamePanel.comboCountText.text = "连击 x" + comboAttackCount;
            UIManager.Instance.gamePanel.PlayComboAnimations();

            if (comboAttackCount > pController.comboAttackCount)
            {
                pController.comboAttackCount = comboAttackCount;

                GameManager.Instance.playerMaxCombo = comboAttackCount;
                GameManager.Instance.playerboardComboText.text = comboAttackCount.ToString();
            }

            GameManager.Instance.comboTimer = GameManager.Instance.comboDuration;
        }

        if (attackCount > 0 && pController != null)
        {
            if (comboCoroutine != null)
            {
                StopCoroutine(comboCoroutine);
            }

            comboCoroutine = StartCoroutine(ComboCoroutine());
        }

        // The gained-score popup is skipped when this gain causes a level-up, except for crate
        // bonuses, which always show.
        if (canShowGainedScore && pController != null)
        {
            if (isFromCrate)
            {
                UIManager.Instance.gamePanel.CrateBonusScoreAnim(tempGainedScore);
            }
            else if (!willLevelUp)
            {
                bool isCombo;
                if (attackCount > 0)
                {
                    isCombo = true;
                }
                else
                {
                    isCombo = false;
                }
                UIManager.Instance.gamePanel.IndicatorsAnimStarter(killCount, tempGainedScore, isKilledKing, isCombo);
            }
        }

        if (pController != null)
        {
            GameManager.Instance.playerKillCount += killCount;
            SaveManager.Instance.AddTotalKillCount(killCount);

            GameManager.Instance.playerScore = score;
        }

        return tempGainedScore;
    }

    /// <summary>
    /// Ends the player's combo when comboWFS passes without a new hit. GainScore restarts this
    /// coroutine on every hit.
    /// </summary>
    IEnumerator ComboCoroutine()
    {
        yield return GameManager.Instance.comboWFS;
        comboAttackCount = 0;
    }

    /// <summary>
    /// Scales the body uniformly by bodySize and raises the container by (bodySize − 1) / 1.8. That
    /// gives 0 at size 1 and 1.0 at size 2.8.
    /// </summary>
    public void UpdateBody()
    {
        tempScale = body.localScale;
        tempScale.x = tempScale.y = tempScale.z = bodySize;
        body.localScale = tempScale;

        if (pController != null)
        {
            GameManager.Instance.playerBodySize = bodySize;
        }

        tempPosition = container.localPosition;
        tempPosition.y = (bodySize - 1f) / 1.8f;
        container.localPosition = tempPosition;
    }

    /// <summary>
    /// Removes healthSlotCountPerDamage slots × damageConstant from health and returns true only if
    /// this hit kills. A tutorial bot that is off screen ignores hits from anyone but the player.
    /// Visible hits spawn a pooled particle sized by the values AfterBodyUpdate computed. A kill
    /// drops potions and starts Die; otherwise the victim is slowed, knocked back and flashed.
    /// </summary>
    public bool TakeDamage(Human attackerHuman, float damageConstant, Vector2 damageDirection)
    {
        if (isSetForTutorial && !headAnimationRenderer.isVisible && attackerHuman != GameManager.Instance.player)
        {
            return false;
        }

        health -= GameManager.Instance.healthSlotCountPerDamage * (GameManager.Instance.initialMaxHealth / GameManager.Instance.initialMaxHealthSlotCount) * damageConstant;
        SetHealth(health);

        if (headAnimationRenderer.isVisible)
        {
            takeDamageParticleSystem = PoolManager.Instance.Spawn("TakeDamageParticle", transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            takeDamageParticleMain = takeDamageParticleSystem.main;
            takeDamageParticleShape = takeDamageParticleSystem.shape;

            takeDamageParticleMain.startColor = humanColor;
            takeDamageParticleMain.startSize = takeDamageMainMinMaxCurve;
            takeDamageParticleShape.radius = takeDamageShapeRadius;
        }

        if (attackerHuman == GameManager.Instance.player)
        {
            GameManager.Instance.playerHumanBiteCount += 1;
        }

        if (health <= 0)
        {
            health = 0;
            DivideIntoPotions(damageDirection);
            Die(attackerHuman.transform.position, attackerHuman.humanName);

            return true;
        }

        SlowDown();
        Knockback(attackerHuman.transform.position, attackerHuman.bodySize, 1f);
        ChangeColorForTakingDamage();

        return false;
    }

    /// <summary>
    /// Pushes the human away from the attacker by knockbackFactor / ((ownSize − enemySize) / 4 + 1)
    /// × knockbackPower, tweened through the rigidbody. Equal sizes give the full factor; a victim
    /// 2 larger gets 1/1.5 of it, and a victim 1 smaller gets 1/0.75.
    /// </summary>
    private void Knockback(Vector3 enemyPosition, float enemySize, float knockbackPower)
    {
        if (knockbackTween != null)
        {
            knockbackTween.Kill();
        }

        knockbackDirection = transform.position - enemyPosition;
        knockbackDirection.Normalize();
        knockbackDirection *= (GameManager.Instance.knockbackFactor / (((bodySize - enemySize) / 4f) + 1)) * knockbackPower;
        knockbackTargetPosition = transform.position + knockbackDirection;

        knockbackTween = rgbd.DOMove(knockbackTargetPosition, GameManager.Instance.knockbackDuration);
    }

    /// <summary>
    /// When the slow ends, speed returns to normal only if nothing has replaced the slow factor,
    /// and animation speed returns to 1.
    /// </summary>
    IEnumerator SlowDownCoroutine()
    {
        yield return GameManager.Instance.slowDownWFS;

        isSlowedDown = false;

        if (speedFactor == GameManager.Instance.slowSpeedFactor)
        {
            speedFactor = 1f;
        }

        headAnimation.timeScale = 1f;
    }

    /// <summary>
    /// Does nothing when slowDownDuration is 0. Otherwise it sets the slow speed factor and the
    /// matching animation speed (slowDownMovementSpeed / maxHumanMovementSpeed) and restarts the
    /// timer, so repeated hits extend the slow.
    /// </summary>
    private void SlowDown()
    {
        if (GameManager.Instance.slowDownDuration > 0f)
        {
            isSlowedDown = true;

            if (afterAttackSpeedFactorTween != null)
            {
                afterAttackSpeedFactorTween.Kill();
            }

            speedFactor = GameManager.Instance.slowSpeedFactor;
            headAnimation.timeScale = GameManager.Instance.slowDownMovementSpeed / GameManager.Instance.maxHumanMovementSpeed;

            if (slowDownCoroutine != null)
            {
                StopCoroutine(slowDownCoroutine);
            }

            slowDownCoroutine = StartCoroutine(SlowDownCoroutine());
        }
    }

    /// <summary>
    /// True when the position lies outside any of the four arena bounds. FixedUpdate uses it to
    /// stop a dash.
    /// </summary>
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

    /// <summary>
    /// Removes the human at once, with no death effects, potions or score. It does nothing if the
    /// human is already dead.
    /// </summary>
    public void ConnectionLost()
    {
        if (!isDead)
        {
            isDead = true;
            selfTarget.isDestroyed = true;

            normalMovementSpeed = 0f;
            rgbd.velocity = Vector2.zero;

            bodyCollider.enabled = false;
            bodyCollider.gameObject.SetActive(false);

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Death without a known killer, using a point 5 units off on every axis and a fixed killer
    /// name.
    /// </summary>
    public void Die()
    {
        Die(transform.position + Vector3.one * 5f, "KillerName");
    }

    /// <summary>
    /// Marks the human dead, freezes its physics, and hides its bars, collider and max-level
    /// effect. It then runs the death sequence and fades the name out over 1 s.
    /// </summary>
    public void Die(Vector3 killerPosition, string killerName)
    {
        isDead = true;
        selfTarget.isDestroyed = true;

        normalMovementSpeed = 0f;
        rgbd.velocity = Vector2.zero;
        rgbd.simulated = false;

        barsContainer.gameObject.SetActive(false);
        bodyCollider.enabled = false;
        bodyCollider.gameObject.SetActive(false);
        maxLevelParticle.transform.parent.gameObject.SetActive(false);

        StartCoroutine(DieEffectCourutine(killerPosition, killerName));
        FadePlayerName(true, 1f);
    }

    /// <summary>
    /// For the player, the killer's name, cut to 14 characters, shows at full alpha for 1 s; after
    /// a further 0.7 s the dead scene loads through GameManager. A bot waits only 0.7 s before it
    /// is despawned to the pool.
    /// </summary>
    IEnumerator DieEffectCourutine(Vector3 killerPosition, string killerName)
    {
        // UI
        if (pController != null)
        {
            pController.ResetHealthFoodIndicator();
            pController.ResetCrateIndicator();

            if (indicatorTextSequence != null)
            {
                indicatorTextSequence.Kill();
            }

            if (killerName.Length > 14)
            {
                indicatorText.text = "淘汰于 '" + killerName.Substring(0, 14) + ".'";
            }
            else
            {
                indicatorText.text = "淘汰于 '" + killerName + "'";
            }

            indicatorText.color = new Color(indicatorText.color.r, indicatorText.color.g, indicatorText.color.b, 1f);

            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(0.7f);

        if (pController != null)
        {
            StartCoroutine(GameManager.Instance.GetDeadSceneCourutine());
        }
        else
        {
            PoolManager.Instance.Despawn(this.gameObject);
        }
    }

    /// <summary>
    /// Only fadeOut true animates. false sets the name colour back at once.
    /// </summary>
    private void FadePlayerName(bool fadeOut, float time)
    {
        if (fadeOut)
        {
            StartCoroutine(FadeOutCourutine(time));
        }
        else
        {
            playerName.color = GameManager.Instance.nameColor;
        }
    }

    /// <summary>
    /// Lowers the name's alpha by the elapsed time at each step, so it drops by about 1 per second
    /// from nameColor's alpha until time runs out.
    /// </summary>
    IEnumerator FadeOutCourutine(float time)
    {
        tempNameColor = GameManager.Instance.nameColor;

        while(time > 0)
        {
            time -= Time.deltaTime;

            tempNameColor.a -= Time.deltaTime;
            playerName.color = tempNameColor;

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// Spawns currentDeathPotionCount pooled health potions at the body. Each potion has an even
    /// chance of heal level 2 or 1, and they slide out in a fan around divideDirection. The spacing
    /// 150 / (count + 1) uses integer division, and the angles alternate in sign while growing with
    /// i: for 4 potions the spacing is 30, giving 0, −30, +60 and −90 degrees. A count of 0 spawns
    /// none.
    /// </summary>
    public void DivideIntoPotions(Vector3 divideDirection)
    {
        pieceList = null;
        pieceList = new GameObject[currentDeathPotionCount];
        baseDegree = 150 / (currentDeathPotionCount + 1);
        tempPiecePosition = transform.position;

        for (var i = 0; i < currentDeathPotionCount; i++)
        {
            pieceList[i] = PoolManager.Instance.Spawn("HealthPotion", new Vector2(transform.position.x, transform.position.y), Quaternion.identity);

            // A spawn that returns null is skipped.
            if (pieceList[i] != null)
            {
                tempHealthPotion = pieceList[i].GetComponent<HealthPotion>();

                if (UnityEngine.Random.value > 0.5f)
                {
                    tempHealthPotion.SetHealLevel(2);
                }
                else
                {
                    tempHealthPotion.SetHealLevel(1);
                }

                degree = baseDegree * i;

                dragPositionVector = divideDirection;
                dragPositionVector = Quaternion.Euler(0f, 0f, degree * Mathf.Pow(-1, i)) * dragPositionVector;
                
                tempHealthPotion.Slide(dragPositionVector);
            }
        }
    }

    /// <summary>
    /// Flashes damageHumanColor, pushes its alpha to 1 over changeColorStartDuration, then tweens
    /// to white. It shares damageColorChangeSequence with the stamina-potion flash, so starting
    /// either flash cancels the other.
    /// </summary>
    private void ChangeColorForTakingDamage()
    {
        if (damageColorChangeSequence != null)
        {
            damageColorChangeSequence.Kill();
        }

        if (headAnimation.Skeleton != null)
        {
            headAnimation.Skeleton.SetColor(GameManager.Instance.damageHumanColor);

            damageColorChangeSequence = DOTween.Sequence().Append(DOTween.ToAlpha(() => GameManager.Instance.damageHumanColor, tempColor => headAnimation.Skeleton.SetColor(tempColor), 1f, GameManager.Instance.changeColorStartDuration))
                        .Append(DOTween.To(() => headAnimation.Skeleton.GetColor(), tempColor => headAnimation.Skeleton.SetColor(tempColor), Color.white, GameManager.Instance.changeColorEndDuration));
        }
    }

    /// <summary>
    /// The same flash as for damage, using staminaPotionHumanColor.
    /// </summary>
    private void ChangeColorForStaminaPotion()
    {
        if (damageColorChangeSequence != null)
        {
            damageColorChangeSequence.Kill();
        }

        if (headAnimation.Skeleton != null)
        {
            headAnimation.Skeleton.SetColor(GameManager.Instance.staminaPotionHumanColor);

            damageColorChangeSequence = DOTween.Sequence().Append(DOTween.ToAlpha(() => GameManager.Instance.staminaPotionHumanColor, tempColor => headAnimation.Skeleton.SetColor(tempColor), 1f, GameManager.Instance.changeColorStartDuration))
                        .Append(DOTween.To(() => headAnimation.Skeleton.GetColor(), tempColor => headAnimation.Skeleton.SetColor(tempColor), Color.white, GameManager.Instance.changeColorEndDuration));
        }
    }

    /// <summary>
    /// Only one bar glows at a time. Both glow sequences are killed and both glows cleared before
    /// the health glow fades in and out.
    /// </summary>
    private void HealthGlow()
    {
        if (healthGlowSequence != null)
        {
            healthGlowSequence.Kill();
        }

        if (staminaGlowSequence != null)
        {
            staminaGlowSequence.Kill();
        }

        healthGlow.color = GameManager.Instance.whiteTransparent;
        staminaGlow.color = GameManager.Instance.whiteTransparent;

        healthGlowSequence = DOTween.Sequence().Append(healthGlow.DOFade(1f, GameManager.Instance.barGlowStartDuration))
                        .Append(healthGlow.DOFade(0f, GameManager.Instance.barGlowEndDuration));
    }

    /// <summary>
    /// The stamina-bar counterpart of HealthGlow, with the same shared reset.
    /// </summary>
    private void StaminaGlow()
    {
        if (healthGlowSequence != null)
        {
            healthGlowSequence.Kill();
        }

        if (staminaGlowSequence != null)
        {
            staminaGlowSequence.Kill();
        }

        healthGlow.color = GameManager.Instance.whiteTransparent;
        staminaGlow.color = GameManager.Instance.whiteTransparent;

        staminaGlowSequence = DOTween.Sequence().Append(staminaGlow.DOFade(1f, GameManager.Instance.barGlowStartDuration))
                        .Append(staminaGlow.DOFade(0f, GameManager.Instance.barGlowEndDuration));
    }

    /// <summary>
    /// Adds gainStaminaSlotCount slots, capped at maxStamina, and plays the glow, the tint and, for
    /// the player, the water-icon animation. Returns false only when the human is dead.
    /// </summary>
    public bool DrinkStaminaPotion()
    {
        if (!isDead)
        {
            stamina += GameManager.Instance.gainStaminaSlotCount * (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount);

            if (stamina > maxStamina)
            {
                stamina = maxStamina;
            }

            StaminaGlow();
            ChangeColorForStaminaPotion();

            if (pController != null)
            {
                UIManager.Instance.gamePanel.PlayWaterIconAnimation();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the heal factor used, or 0 when nothing was drunk: the human is dead, this id was
    /// already drunk since the last clear, or it is an off-screen tutorial bot. A level above 5
    /// with healLevel above 1 doubles the heal. Each drink also grants score at factor healFactor /
    /// 8 through GainScore.
    /// </summary>
    public int DrinkHealthPotion(int healthPotionId, int healLevel)
    {
        if (isSetForTutorial && !headAnimationRenderer.isVisible)
        {
            return 0;
        }

        int healFactor = 0;

        if (!isDead && !drunkHealthPotionIdList.Contains(healthPotionId))
        {
            drunkHealthPotionIdList.Add(healthPotionId);

            if (currentLevel > 5 && healLevel > 1)
            {
                healFactor = 2;
            }
            else
            {
                healFactor = 1;
            }

            float tempHealth = health;

            health += GameManager.Instance.gainHealthSlotCount * healFactor * (GameManager.Instance.initialMaxHealth / GameManager.Instance.initialMaxHealthSlotCount);
            SetHealth(health);
            GainScore(0, 0, true, healFactor / 8f);

            // The first health potion the player drinks notifies PlayerController once.
            if (pController != null && !pController.isFirstCookieBitten)
            {
                pController.FirstCookieBitten();
            }

            HealthGlow();

            // The gain particle appears only if health actually rose, so drinking at full health
            // shows none. It is parented to the human and scaled like the body.
            if (pController != null)
            {
                if (health > tempHealth)
                {
                    gainHealthParticle = PoolManager.Instance.Spawn("GainHealthParticle", transform.position, GameManager.Instance.gainHealthParticlePrefab.rotation).transform;
                    gainHealthParticle.SetParent(transform);
                    gainHealthParticle.localScale = body.localScale;
                }
            }
        }

        return healFactor;
    }
}
