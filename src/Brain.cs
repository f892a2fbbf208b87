/*
 * Drives one AI-controlled Human. Each frame Update faces the body along lastDirection, applies
 * last frame's velocity and keeps the fighter inside the arena. Every 0.2 s, unless an aim pause
 * or a turn-back is running, it decides for the current AIState: wander when Idle, chase, attack
 * or flee when Targetting, walk in front of the player in Tutorial. Decisions write NewDirection,
 * which direction eases toward when the Human enables rotation lerp, and velocity is direction
 * times the Human's speed. Choices come from 0–999 rolls shifted by health, stamina, skill use and
 * commitment; collisions react by tag.
 */
using UnityEngine;
using System.Collections;

public class Brain : MonoBehaviour
{
    #region Variables: Brain

    /// <summary>
    /// Normalizes every assigned value and saves the one it replaces in lastNewDirection; Update
    /// compares the two to restart the turn lerp.
    /// </summary>
    public Vector2 NewDirection
    {
        get => newDirection;
        set
        {
            lastNewDirection = newDirection;
            newDirection = value;
            newDirection.Normalize();
        }
    }

    Vector2 newDirection;
    Vector2 lastNewDirection;
    Vector2 startDirection;
    public float angle;
    /// <summary>
    /// Once movementDecisionTimer exceeds this many seconds, MovementAI picks a new random heading.
    /// </summary>
    public float movementDecisionRate;
    float movementDecisionTimer;
    float randomValue;
    /// <summary>
    /// Counts toward the 0.2 s decision interval. TurnRandom sets it to -0.5 and the tutorial exit
    /// sets it to -3, which delays the next decision to 0.7 s or 3.2 s. While it is negative,
    /// boundary checks are also skipped, so the fighter can move off the edge before it is turned
    /// again.
    /// </summary>
    float stateTimer;
    float horizontalMovement;
    float verticalMovement;
    float attackTimer;
    float attackCoolDown;
    /// <summary>
    /// Progress from 0 to 1 of easing direction from startDirection toward NewDirection.
    /// </summary>
    float rotateLerpT;
    /// <summary>
    /// The Tutorial state ends once tutorialAITime reaches this many seconds.
    /// </summary>
    float tutorialAIMaxTime = 5f;
    float tutorialAITime;
    Vector2 right = new Vector2(1, 0);
    Vector2 left = new Vector2(-1, 0);
    Vector2 up = new Vector2(0, 1);
    Vector2 down = new Vector2(0, -1);

    public bool turningBack;
    public bool isOnEdge;
    public bool canAttack;
    /// <summary>
    /// True while an AttackTurner coroutine waits out its aim time; Update makes no decisions while
    /// it is set.
    /// </summary>
    public bool isRotating;

    public Vector2 direction;
    /// <summary>
    /// Last non-zero facing, normalized. Turn orients the body from it, and turn lerps start from
    /// it.
    /// </summary>
    public Vector2 lastDirection;
    Vector2 lineDirection;

    public Vector2 velocity;

    Rigidbody2D rb2D;
    Vector3 cross;
    Vector3 inFrontOfPlayer;
    Human ownerHuman;
    /// <summary>
    /// Set by AttackTarget when the fighter commits to fixedTarget; TargetAI then follows that
    /// target instead of the nearest human.
    /// </summary>
    bool isTargetFixed;
    /// <summary>
    /// While true, OnCollisionEnter2D skips its tag-based reactions.
    /// </summary>
    bool isCollisionProcessed;
    Target fixedTarget;
    Coroutine collisionLimiterCoroutine;
    public AIDifficulty difficulty;
    public AIState state;

    #endregion

    #region Methods: Brain

    private void Awake()
    {
        ownerHuman = GetComponent<Human>();
        rb2D = GetComponent<Rigidbody2D>();
        velocity = Vector2.zero;
        direction = Vector2.zero;
        lastDirection = Vector3.up;
    }

    private void OnEnable()
    {
        isOnEdge = false;
        turningBack = false;
        isRotating = false;
        state = AIState.Idle;
        turningBack = false;
        lastDirection = Vector3.up;
        cross = Vector3.zero;
        velocity = Vector3.zero;
        angle = 0;
        // Preset so the first MovementAI call already passes the threshold and picks a heading.
        movementDecisionTimer = movementDecisionRate;
        canAttack = true;
        isCollisionProcessed = false;
    }

    void Update()
    {
        if (!ownerHuman.isDead)
        {
            if (state == AIState.Tutorial)
            {
                tutorialAITime += Time.deltaTime;

                if (tutorialAITime >= tutorialAIMaxTime)
                {
                    state = AIState.Idle;
                }
            }

            //Tutorial rotation aim to player
            if (state == AIState.Tutorial)
            {
                // Within 0.5 units (0.25 squared) of the spot in front of the player, the approach
                // ends. Both timers go to -3, which holds decisions for about three seconds.
                if ((inFrontOfPlayer - transform.position).sqrMagnitude < 0.25f)
                {
                    state = AIState.Idle;
                    stateTimer = -3;
                    movementDecisionTimer = -3;
                }
            }

            //If Ult is started AI can not rotate to any direction
            if (!ownerHuman.isStartingAttack)
            {
                Turn();
            }

            // This velocity was computed at the end of the previous frame.
            rb2D.velocity = velocity;

            if (stateTimer >= 0 && state != AIState.Tutorial)
            {
                //Displacement
                CheckBoundaries();
            }

            if (!turningBack && !isRotating)
            {
                //You can change decision rate with that.
                stateTimer += Time.deltaTime;

                // Time accumulates only while neither turningBack nor isRotating is set, so a
                // pause stretches the interval.
                if (stateTimer > 0.2f)
                {
                    stateTimer = 0;

                    switch (state)
                    {
                        case AIState.Idle:
                            MovementAI();
                            break;

                        case AIState.Farming:

                            break;

                        case AIState.Targetting:
                            // Targetting assumes nearestHuman is set; the direction passed points
                            // from this fighter toward it.
                            TargetAI(ownerHuman.nearestHuman.transform.position - transform.position);
                            break;

                        case AIState.Tutorial:
                            SetForTutorial();
                            break;

                        default:
                            break;
                    }

                    if (state == AIState.Idle && direction == Vector2.zero)
                    {
                        movementDecisionTimer = 0;
                        MovementAI();
                    }
                }
            }

            //Rotating
            float rotationLerpMultiplier = 0;

            // Turn speed is rerolled every frame. It is 5–8 while playerTargeter is set, while
            // committed or in the tutorial, and 3–6 otherwise. At 5, a full lerp takes about 0.2
            // s.
            if (ownerHuman.playerTargeter || isTargetFixed || state == AIState.Tutorial)
            {
                rotationLerpMultiplier = Random.Range(5f, 8f);
            }
            else
            {
                rotationLerpMultiplier = Random.Range(3f, 6f);
            }

            // Without lerp, the facing snaps straight to NewDirection.
            if (!ownerHuman.isRotationLerpEnabled)
            {
                direction = NewDirection;
            }

            if (direction != Vector2.zero)
            {
                lastDirection = direction;
                lastDirection.Normalize();
            }

            //Rotation lerp
            if (ownerHuman.isRotationLerpEnabled)
            {
                // A changed NewDirection restarts the lerp from the current facing, or from zero
                // when the fighter was standing still.
                if (NewDirection != lastNewDirection)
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

                if (NewDirection != Vector2.zero)
                {
                    if (rotateLerpT < 1)
                    {
                        rotateLerpT += Time.deltaTime * rotationLerpMultiplier;

                        // A lerp between unit vectors is shorter midway, so it is normalized
                        // again. For example, right to up at t = 0.5 gives (0.5, 0.5), which
                        // becomes about (0.71, 0.71).
                        direction = Vector2.Lerp(startDirection, NewDirection, rotateLerpT);
                        direction.Normalize();
                    }
                }
                else
                {
                    direction = Vector2.zero;
                }
            }

            // A zero direction stops the fighter.
            velocity = direction * ownerHuman.currentMovementSpeed;
        }
    }

    /// <summary>
    /// Sets the facing directly, bypassing NewDirection and the lerp, and rotates the body at once.
    /// </summary>
    public void Turn(Vector2 directionToTurn)
    {
        //To rotate without new direction set (Like avoiding for out box)
        direction = directionToTurn;
        lastDirection = direction;
        Turn();
    }

    //Arrow Orientation
    void Turn()
    {
        // The angle from +x to lastDirection is 0–180; a negative cross z means clockwise, so the
        // angle becomes 360 minus it. Adding 90 makes the body's -up axis point along
        // lastDirection. Right gives 90, up gives 180, and down gives 270 + 90 = 360.
        cross = Vector3.Cross(Vector2.right, lastDirection);
        angle = Vector2.Angle(Vector2.right, lastDirection);

        if (cross.z < 0)
        {
            angle = 360 - angle;
        }

        angle += 90;

        if (ownerHuman.body.rotation.z != angle)
        {
            ownerHuman.body.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    /// <summary>
    /// Low means at most one to two slots' worth, with a new random threshold on every call. For
    /// example, 100 stamina over 5 slots gives a threshold between 20 and 40.
    /// </summary>
    public bool HaveLowStamina()
    {
        return ownerHuman.stamina <= Random.Range(1f, 2f) *
            (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount);
    }

    /// <summary>
    /// Same rolling one-to-two-slot threshold, applied to health.
    /// </summary>
    public bool HaveLowHealth()
    {
        return ownerHuman.health <= Random.Range(1f, 2f) *
            (GameManager.Instance.initialMaxHealth / GameManager.Instance.initialMaxHealthSlotCount);
    }

    public bool HaveFullHealth()
    {
        return ownerHuman.health == ownerHuman.maxHealth;
    }

    public bool HaveFullStamina()
    {
        return ownerHuman.stamina == ownerHuman.maxStamina;
    }

    /// <summary>
    /// First picks an attack from a 0–999 roll. Without enough stamina the roll drops by 1000, so
    /// the fighter always melees. While a skill is in use the roll gains 250, which raises the dash
    /// chance from 25% to 50%.
    /// </summary>
    void AttackTarget()
    {
        if (ownerHuman.canAttack)
        {
            randomValue = Random.Range(0, 1000); //0 to 1000
            //Low stamina
            if (!ownerHuman.HaveStaminaToAttack())
            {
                randomValue -= 1000;
            }
            else if (ownerHuman.usingSkill)
            {
                randomValue += 250;
            }

            if (randomValue >= 750)
            {
                ownerHuman.DashAttack();
            }
            else
            {
                ownerHuman.MeleeAttack();
            }
        }

        // Commitment roll: 0–999 plus current stamina, plus 500 if already committed to this same
        // target, minus a quarter of the target's health. Inside a random targeting distance it
        // commits at 500, and farther away only at 750. For example, a roll of 600 with stamina 50
        // and target health 100 gives 625, which commits only when near.
        randomValue = Random.Range(0, 1000);
        randomValue += ownerHuman.stamina;

        if (isTargetFixed && ownerHuman.nearestHuman != null && !ownerHuman.nearestHuman.isDead && ownerHuman.nearestHuman.selfTarget == fixedTarget)
        {
            randomValue += 500;
        }

        if (ownerHuman.nearestHuman != null && !ownerHuman.nearestHuman.isDead)
        {
            randomValue -= ownerHuman.nearestHuman.health / 4.0f;

            if (Vector2.Distance(ownerHuman.nearestHuman.transform.position, transform.position) < Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance))
            {
                if (randomValue >= 500)
                {
                    isTargetFixed = true;
                    fixedTarget = ownerHuman.nearestHuman.selfTarget;
                }
                else
                {
                    isTargetFixed = false;
                }
            }
            else if (randomValue >= 750)
            {
                isTargetFixed = true;
                fixedTarget = ownerHuman.nearestHuman.selfTarget;
            }
            else
            {
                isTargetFixed = false;
            }
        }
        else
        {
            isTargetFixed = false;
        }
    }

    /// <summary>
    /// Chooses between chasing, attacking and fleeing a human that lies along targetdirection.
    /// </summary>
    void HumanTarget(Vector2 targetdirection)
    {
        // While the player's immunity timer is still below the cooldown, or the target is set for
        // the tutorial, the fighter only moves away.
        if ((ownerHuman.nearestHuman == GameManager.Instance.player && GameManager.Instance.player.immunityTimer < GameManager.Instance.immunityCooldown) || ownerHuman.nearestHuman.isSetForTutorial)
        {
            NewDirection = -targetdirection;
            NewDirection.Normalize();
        }
        else
        {
            randomValue = Random.Range(0, 1000);

            //Determine if to Run away or not
            if (HaveLowHealth())
            {
                // When weak, the fighter attacks only on a roll above 900: about 10% uncommitted
                // and 60% committed. Otherwise it heads for a nearby health potion, or else flees
                // and may dash after the pause.
                if (isTargetFixed)
                {
                    randomValue += 500;
                }

                if (randomValue > 900)
                {
                    //Attack
                    NewDirection = targetdirection;
                    NewDirection.Normalize();

                    StartCoroutine(AttackTurner(Random.Range(0.1f, 0.4f), true));
                }
                else
                {
                    bool isHealthPotionNear = TurnToHealthPotionIfNear();

                    if (!isHealthPotionNear)
                    {
                        NewDirection = -targetdirection;
                        NewDirection.Normalize();

                        StartCoroutine(AttackTurner(Random.Range(0.4f, 1f), false));
                    }
                }
            }
            //Normal State
            else
            {
                // At normal health it engages on a roll above 200, with +500 when committed and
                // -250 when low on stamina. It attacks at once if it has a current target and can
                // attack, and otherwise closes in and attacks after an aim pause. A lower roll
                // sends it to a stamina potion or away.
                if (isTargetFixed)
                {
                    randomValue += 500;
                }

                if (HaveLowStamina())
                {
                    randomValue -= 250;
                }

                if (randomValue > 200)
                {
                    if (ownerHuman.currentTarget != null && ownerHuman.canAttack)
                    {
                        AttackTarget();
                    }
                    else
                    {
                        NewDirection = targetdirection;
                        NewDirection.Normalize();
                        StartCoroutine(AttackTurner(Random.Range(0.2f, 0.6f), true));
                    }
                }
                else
                {
                    bool isStaminaPotionNear = TurnToStaminaPotionIfNear();

                    if (!isStaminaPotionNear)
                    {
                        NewDirection = -targetdirection;
                        NewDirection.Normalize();

                        StartCoroutine(AttackTurner(Random.Range(0.4f, 1f), false));
                    }
                }
            }
        }
    }

    /// <summary>
    /// A committed human target goes through HumanTarget with a fresh direction, and a committed
    /// crate is only attacked when an attack is ready. Uncommitted, the fighter engages the nearest
    /// living human when playerTargeter is set or when that human is within a random targeting
    /// distance.
    /// </summary>
    public void TargetAI(Vector2 targetdirection)
    {
        if (isTargetFixed)
        {
            if (fixedTarget.targetType == Target.TargetType.Human)
            {
                HumanTarget(fixedTarget.transform.position - ownerHuman.transform.position);
            }
            else if (fixedTarget.targetType == Target.TargetType.Crate)
            {
                //Attack to the crate
                if (ownerHuman.canAttack)
                {
                    AttackTarget();
                }
            }
        }
        else if (ownerHuman.nearestHuman != null && !ownerHuman.nearestHuman.isDead)
        {
            if (ownerHuman.playerTargeter ||
                Vector2.Distance(ownerHuman.nearestHuman.transform.position, transform.position) < Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance))
            {
                if (ownerHuman.nearestHuman != null)
                {
                    HumanTarget(targetdirection);
                }
            }
        }
    }

    /// <summary>
    /// Idle wandering. A human within a random targeting distance is avoided about 75% of the time;
    /// otherwise the fighter seeks a stamina potion if stamina is not full. With nobody near, a
    /// roll above 500 (+200 with a skill, -400 with playerTargeter, -250 when low on stamina)
    /// starts a dash attack, and a lower roll seeks a stamina potion.
    /// </summary>
    public void MovementAI()
    {
        //Set AI to Idle State, all behaviours are in there if AI Target any body
        movementDecisionTimer += Time.deltaTime;

        if (movementDecisionTimer > movementDecisionRate)
        {
            GetNewPosition(false);
        }

        randomValue = Random.Range(0, 1000);

        if (ownerHuman.nearestHuman != null && (Vector2.Distance(ownerHuman.nearestHuman.transform.position, transform.position) < Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance)))
        {
            if (randomValue > 250)
            {
                NewDirection = -(ownerHuman.nearestHuman.transform.position - ownerHuman.transform.position);
                NewDirection.Normalize();
                StartCoroutine(AttackTurner(Random.Range(1, 1.5f), false));
            }
            else
            {
                if (!HaveFullStamina())
                {
                    TurnToStaminaPotionIfNear();
                }
            }
        }
        else
        {
            if (ownerHuman.usingSkill)
            {
                randomValue += 200;
            }

            if (ownerHuman.playerTargeter)
            {
                randomValue -= 400;
            }

            if (HaveLowStamina())
            {
                randomValue -= 250;
            }

            if (randomValue > 500)
            {
                ownerHuman.DashAttack();
            }
            else
            {
                TurnToStaminaPotionIfNear();
            }
        }
    }

    /// <summary>
    /// Turns toward the nearest active stamina potion and returns true only if it lies within a
    /// random distance between the min and max targeting distances. The aim pause that follows may
    /// end in a dash.
    /// </summary>
    bool TurnToStaminaPotionIfNear()
    {
        Vector3 closestStaminaPotionPos = AIManager.Instance.RequestClosestStaminaPotion(transform.position);
        if (Vector2.Distance(closestStaminaPotionPos, transform.position) < Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance))
        {
            NewDirection = closestStaminaPotionPos - transform.position;
            NewDirection.Normalize();
            StartCoroutine(AttackTurner(Random.Range(0.4f, 1f), false));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Health potion counterpart of TurnToStaminaPotionIfNear.
    /// </summary>
    bool TurnToHealthPotionIfNear()
    {
        Vector3 closestHealthPotionPos = AIManager.Instance.RequestClosestHealthPotion(transform.position);
        if (Vector2.Distance(closestHealthPotionPos, transform.position) < Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance))
        {
            NewDirection = closestHealthPotionPos - transform.position;
            NewDirection.Normalize();
            StartCoroutine(AttackTurner(Random.Range(0.4f, 1f), false));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks a random heading, or with turnBack reverses the current direction, and restarts the
    /// decision timer.
    /// </summary>
    public void GetNewPosition(bool turnBack)
    {
        if (!turnBack)
        {
            NewDirection = Random.insideUnitCircle;
        }
        else
        {
            NewDirection = -direction;
        }

        NewDirection.Normalize();

        movementDecisionTimer = 0;
    }

    /// <summary>
    /// Restarting the timer keeps GetNewPosition from replacing this heading right away.
    /// </summary>
    public void RunToPieces(Vector2 pieceDirection)
    {
        movementDecisionTimer = 0;
        NewDirection = pieceDirection;
        NewDirection.Normalize();
    }

    //Protect human from boundaries of Game Area
    void CheckBoundaries()
    {
        // Each edge has a margin rerolled between 0 and 2 units on every check. Only the first
        // edge found is handled, turning the fighter inward with jitter.
        if (transform.position.x > GameManager.Instance.max_x_position - Random.Range(0f, 2f))
        {
            TurnRandom(Vector2.left);
            isOnEdge = true;
        }
        else if (transform.position.x < GameManager.Instance.min_x_position + Random.Range(0f, 2f))
        {
            TurnRandom(Vector2.right);
            isOnEdge = true;
        }
        else if (transform.position.y > GameManager.Instance.max_y_position - Random.Range(0f, 2f))
        {
            TurnRandom(Vector2.down);
            isOnEdge = true;
        }
        else if (transform.position.y < GameManager.Instance.min_y_position + Random.Range(0f, 2f))
        {
            TurnRandom(Vector2.up);
            isOnEdge = true;
        }
        else
        {
            isOnEdge = false;
        }
    }

    /// <summary>
    /// Blocks decisions for aimTime, then runs AttackTarget or rolls for a dash. The roll gains 400
    /// with a skill and 400 when low on health. It loses 400 when low on stamina, and 400 when
    /// playerTargeter is set and the nearest human is beyond a random distance. Above 500 the
    /// fighter dashes if it can attack and has stamina.
    /// </summary>
    IEnumerator AttackTurner(float aimTime, bool isAttacking)
    {
        isRotating = true;

        yield return new WaitForSeconds(aimTime);

        isRotating = false;

        if (!ownerHuman.isDead)
        {
            if (isAttacking)
            {
                AttackTarget();
            }
            else
            {
                randomValue = Random.Range(0, 1000); //0 to 1000

                if (ownerHuman.usingSkill)
                {
                    randomValue += 400;
                }

                if (HaveLowHealth())
                {
                    randomValue += 400;
                }

                if (HaveLowStamina())
                {
                    randomValue -= 400;
                }

                if (ownerHuman.playerTargeter && ownerHuman.nearestHuman != null &&
                    (Vector2.Distance(ownerHuman.nearestHuman.transform.position, transform.position) >
                    Random.Range(GameManager.Instance.minTargetingDistance, GameManager.Instance.maxTargetingDistance)))
                {
                    randomValue -= 400;
                }

                if (randomValue > 500)
                {
                    if (ownerHuman.canAttack && ownerHuman.HaveStaminaToAttack())
                    {
                        ownerHuman.DashAttack();
                    }
                }
            }
        }
    }

    /// <summary>
    /// In the tutorial, any bump other than the player's body or attack trigger causes a dash and
    /// marks the collision handled, which skips the tag reactions below.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (state == AIState.Tutorial && other.collider != GameManager.Instance.player.bodyCollider &&
            other.collider != GameManager.Instance.player.attackTrigger)
        {
            isCollisionProcessed = true;
            ownerHuman.DashAttack();
        }

        if (!isCollisionProcessed)
        {
            randomValue = Random.Range(0, 1000);

            // Crate: 400 or more melees (60%); 200–399 dashes when stamina allows and melees
            // otherwise; lower rolls turn away.
            if (other.collider.CompareTag("Crate"))
            {
                if (randomValue >= 400)
                {
                    ownerHuman.MeleeAttack();
                }
                else
                {
                    if (randomValue >= 200)
                    {
                        if (ownerHuman.HaveStaminaToAttack())
                        {
                            ownerHuman.DashAttack();
                        }
                        else
                        {
                            ownerHuman.MeleeAttack();
                        }
                    }
                    else
                    {
                        TurnBackRandom(other);
                    }
                }

                isCollisionProcessed = true;
            }
            else if (other.collider.CompareTag("HealthPotion"))
            {
                // Health potion: the roll gains 250 when low on health and loses 250 at full
                // health. Then 300 or more melees, 50–299 dashes or melees, and below 50 turns
                // away.
                if (HaveLowHealth())
                {
                    randomValue += 250;
                }
                else if (HaveFullHealth())
                {
                    randomValue -= 250;
                }

                if (randomValue >= 300)
                {
                    ownerHuman.MeleeAttack();
                }
                else
                {
                    if (randomValue >= 50)
                    {
                        if (ownerHuman.HaveStaminaToAttack())
                        {
                            ownerHuman.DashAttack();
                        }
                        else
                        {
                            ownerHuman.MeleeAttack();
                        }
                    }
                    else
                    {
                        TurnBackRandom(other);
                    }
                }

                isCollisionProcessed = true;
            }
            else if (other.collider.CompareTag("Pool"))
            {
                // Pool: the roll shifts ±250 by stamina. A roll of 250 or more dashes when stamina
                // allows; every other case turns away.
                if (HaveLowStamina())
                {
                    randomValue += 250;
                }
                else if (HaveFullStamina())
                {
                    randomValue -= 250;
                }

                if (randomValue >= 250)
                {
                    if (ownerHuman.HaveStaminaToAttack())
                    {
                        ownerHuman.DashAttack();
                    }
                    else
                    {
                        TurnBackRandom(other);
                    }
                }
                else
                {
                    TurnBackRandom(other);
                }

                isCollisionProcessed = true;
            }
        }

        // Cleared after the tag reaction, or after the tutorial's dash, so that the next collision is judged afresh.
        isCollisionProcessed = false;
    }

    /// <summary>
    /// Turns along the first contact's normal, or back along the last facing when there is no
    /// contact.
    /// </summary>
    void TurnBackRandom(Collision2D collision)
    {
        if (collision.contacts.Length > 0)
        {
            TurnRandom(collision.contacts[0].normal);
        }
        else
        {
            TurnRandom(-lastDirection);
        }
    }

    /// <summary>
    /// Adds up to 0.5 units of random jitter before normalizing. Because it sets both direction and
    /// NewDirection, the following lerp starts already at the target and the turn is immediate.
    /// </summary>
    void TurnRandom(Vector2 directionToTurn)
    {
        direction = directionToTurn + Random.insideUnitCircle / 2.0f;
        direction.Normalize();
        NewDirection = direction;

        //State Timer Changing for clear Decision-Turn-Run process.
        stateTimer = -0.5f;
    }

    /// <summary>
    /// Aims at a point 3 units along the player's negative body up axis, which for a body rotated
    /// by Turn is its facing. Update calls this again on every tutorial decision, so the aim
    /// follows the player.
    /// </summary>
    public void SetForTutorial()
    {
        state = AIState.Tutorial;

        //In front of player
        inFrontOfPlayer = GameManager.Instance.player.transform.position - GameManager.Instance.player.body.up * 3;
        NewDirection = inFrontOfPlayer - ownerHuman.transform.position;
        NewDirection.Normalize();
    }

    #endregion

    #region Enums: Brain

    public enum AIState
    {
        Idle,
        Farming,
        Targetting,
        Tutorial
    }

    public enum AttackType
    {
        Dash,
        Melee,
        None
    }

    public enum AttackableType
    {
        Human,
        Crate,
        HealthPotion,
        StaminaPotion
    }

    public enum AIDifficulty
    {
        Dumb,
        Easy,
        Normal,
        Hard,
        Hunter
    }

    #endregion
}
