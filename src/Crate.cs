/*
 * Runs a pooled, breakable crate. Each enable resets it to the first damage sprite and lets
 * physics move it briefly before freezing it as kinematic. Each bite through TakeDamage advances
 * the damage sprite until maxHealth is reached, then Break awards either score or a random gatcha
 * skin piece. Break then removes the crate from GameManager.crates and returns it to PoolManager.
 * Crates left off-screen for over 100 seconds are despawned the same way.
 */
using System.Collections;
using System.Collections.Generic;
using DalraVo.TransportLayer;
using UnityEngine;

public class Crate : MonoBehaviour
{
    public SpriteRenderer sprt;
    public int maxHealth;

    [HideInInspector] public Target selfTarget;
    [HideInInspector] public bool hasIndicator;

    private Rigidbody2D rgbd;
    
    /// <summary>
    /// Seconds accumulated since the last reset; Update uses it for the off-screen despawn check.
    /// </summary>
    private float timer;
    private int damageLevel;
    private bool isBroken;
    private bool isChristmasEventCrate;
    private bool isDespawning;
    private ParticleSystem takeDamageParticleSystem;
    private ParticleSystem.MainModule takeDamageParticleMain;
    
    private float[] tempGatchaSkinRarityArray;
    private List<SkinController> tempGatchaSkinsList;
    
    private void Awake()
    {
        selfTarget = GetComponent<Target>();
        rgbd = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Resets all per-use state because pooled crates are re-enabled rather than created anew.
    /// </summary>
    private void OnEnable()
    {
        isBroken = false;
        selfTarget.isDestroyed = false;
        
        isChristmasEventCrate = false;

        damageLevel = 1;
        // damageLevel is 1-based, so sprite arrays are indexed with damageLevel - 1 and need at
        // least maxHealth entries.
        sprt.sprite = GameManager.Instance.crateSprites[damageLevel - 1];
        isDespawning = false;

        sprt.enabled = true;
        hasIndicator = false;

        rgbd.isKinematic = false;
        StartCoroutine(KinematicCoroutine());
    }

    /// <summary>
    /// Must be called after spawning, since OnEnable clears the Christmas flag and sprite.
    /// </summary>
    public void SetForChristmasEvent()
    {
        isChristmasEventCrate = true;
        sprt.sprite = GameManager.Instance.christmasCrateSprites[damageLevel - 1];
    }

    IEnumerator KinematicCoroutine()
    {
        yield return GameManager.Instance.kinematicWFS;

        rgbd.isKinematic = true;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        // The 100-second limit applies only while the sprite is not visible to any camera.
        if (timer > 100 && !sprt.isVisible && !isDespawning)
        {
            timer = 0;
            GameManager.Instance.crates.Remove(this);
            PoolManager.Instance.Despawn(gameObject);
        }
    }

    /// <summary>
    /// Returns true only when this bite broke the crate. With maxHealth 3, the first two bites
    /// raise damageLevel to 2 and then 3, and the third bite breaks it.
    /// </summary>
    public bool TakeDamage(Human attackerHuman)
    {
        if (sprt.isVisible)
        {
            takeDamageParticleSystem = PoolManager.Instance.Spawn("TakeDamageParticle", transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            // MainModule is a struct view onto the spawned system, so assigning through this copy
            // still changes the particles.
            takeDamageParticleMain = takeDamageParticleSystem.main;

            if (isChristmasEventCrate)
            {
                takeDamageParticleMain.startColor = GameManager.Instance.christmasCrateTakeDamageColor;
            }
            else
            {
                // Pooled particles keep their last colour, so the normal colour is restored
                // explicitly from the template particle.
                takeDamageParticleMain.startColor = GameManager.Instance.takeDamageParticle.main.startColor;
            }
        }


        if (hasIndicator)
        {
            GameManager.Instance.playerController.ResetCrateIndicator();
        }


        if (attackerHuman == GameManager.Instance.player && !GameManager.Instance.playerController.isFirstCrateBitten)
        {
            GameManager.Instance.playerController.FirstCrateBitten();
        }
        
        if (attackerHuman == GameManager.Instance.player)
        {
            GameManager.Instance.playerCrateBiteCount += 1;
        }

        if (damageLevel < maxHealth)
        {
            damageLevel++;

            if (isChristmasEventCrate)
            {
                sprt.sprite = GameManager.Instance.christmasCrateSprites[damageLevel - 1];
            }
            else
            {
                sprt.sprite = GameManager.Instance.crateSprites[damageLevel - 1];
            }

            return false;
        }
        else
        {
            Break(attackerHuman);

            return true;
        }
    }

    private void Break(Human attackerHuman)
    {
        timer = 0;
        isBroken = true;
        selfTarget.isDestroyed = true;
        
        // Random.Range on ints excludes the upper bound, giving 0 to 99, so values 0 to 34 pick
        // score in 35 of 100 breaks.
        int chance = Random.Range(0, 100);
        
        if (chance < 35)
        {
            attackerHuman.GainScore(0, 0, true, 2.5f, true, false);
            
            if (attackerHuman.pController != null)
            {
                AnalyticUtility.SendEvent("GD_Gatcha_SkinPiece_Score", new AnalyticPlatform[] { AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics });
            }
            
        }
        else
        {
            // for gatcha
            
            if (attackerHuman.pController != null)
            {
                // Christmas tables are used only when the event is active and this particular
                // crate was marked for it.
                if (GameManager.Instance.activeGameEvent == GameManager.GameEvent.Christmas && isChristmasEventCrate)
                {
                    tempGatchaSkinRarityArray = GameManager.Instance.christmasGatchaSkinRarityArray;
                    tempGatchaSkinsList = GameManager.Instance.christmasGatchaSkinsList;
                }
                else
                {
                    tempGatchaSkinRarityArray = GameManager.Instance.normalGatchaSkinRarityArray;
                    tempGatchaSkinsList = GameManager.Instance.normalGatchaSkinsList;
                }
                
                int skinIndex = GameManager.Instance.ChooseRandomGatchaSkinIndex(tempGatchaSkinRarityArray);
                int skinPieceIndex = GameManager.Instance.ChooseRandomGatchaSkinPieceIndex(tempGatchaSkinsList[skinIndex].gatchaSkinPieceRarityValueArray);
                // Read before AddGotchaPieceToSkinStatus so the "New" or "Old" label reflects
                // ownership prior to this award.
                bool isJustPieceGained = !tempGatchaSkinsList[skinIndex].gatchaSkinPieceArray[skinPieceIndex];
 
                AnalyticUtility.SendEvent("GD_Gatcha_SkinPiece_" + (isJustPieceGained ? "New" : "Old"), new AnalyticPlatform[] { AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics });

                SaveManager.Instance.AddGotchaPieceToSkinStatus(tempGatchaSkinsList[skinIndex].skinName, skinPieceIndex);
                UIManager.Instance.gamePanel.PrepareSkinNotification(tempGatchaSkinsList[skinIndex], skinPieceIndex, isJustPieceGained, false);
            }
            
        }

        // Both the score path and the gatcha path end here, so every break removes the crate from
        // tracking and despawns it.
        GameManager.Instance.crates.Remove(this);
        PoolManager.Instance.Despawn(gameObject);
    }
}
