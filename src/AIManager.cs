/*
 * Answers nearest-object queries for the AI fighters: the closest human in the humans registry,
 * and the closest active health or stamina potion from the PoolManager lists. Each query is a
 * linear scan that keeps its working values in shared fields, so a result holds only until the
 * next call. Brain pairs the potion results with its own distance check.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager : MonoBehaviour
{
    /// <summary>
    /// Single shared instance assigned in Awake; a second AIManager in the scene destroys its own
    /// component instead.
    /// </summary>
    public static AIManager Instance;

    public List<Human> humans;

    /// <summary>
    /// Search state lives in fields, so every request overwrites the values left by the previous
    /// one.
    /// </summary>
    float nearestDistance;
    float tempDistance;
    Human nearestHuman;
    Vector3 nearestPotion;
    List<Transform> actives;
    float nearestPotionDistance;

    private void Awake()
    {
        // Statik instance var mý?
        if (Instance == null)
        {
            // Bu instance'i Manager'a atýyoruz.
            Instance = this;
        }
        else
        {
            // Sahnede baþka bir instance varsa, bu instance'i destroy ediyoruz.
            Destroy(this);
        }

        humans = new List<Human>();
    }

    /// <summary>
    /// With isHuman, the entry whose humanName equals myName is excluded. The search is seeded from
    /// whichever of the first two entries is not the caller, so the list needs at least two
    /// entries. An inactive seed counts as infinitely far, and inactive objects are skipped during the scan.
    /// </summary>
    public Human RequestClosestHuman(Vector3 myPosition, string myName, bool isHuman)
    {
        if (isHuman)
        {
            if (myName == humans[0].humanName)
            {
                nearestHuman = humans[1];
                nearestDistance = humans[1].gameObject.activeSelf ? Vector3.Distance(humans[1].transform.position, myPosition) : Mathf.Infinity;
            }
            else
            {
                nearestHuman = humans[0];
                nearestDistance = humans[0].gameObject.activeSelf ? Vector3.Distance(humans[0].transform.position, myPosition) : Mathf.Infinity;
            }
            
            //Distance of the Human to each of the others
            for (int i = 1; i < humans.Count; i++)
            {
                if (humans[i].humanName != myName && humans[i].gameObject.activeSelf)
                {
                    tempDistance = Vector3.Distance(humans[i].transform.position, myPosition);

                    if (tempDistance < nearestDistance)
                    {
                        nearestHuman = humans[i];
                        nearestDistance = tempDistance;
                    }
                }
            }
        }
        else
        {
            // Without isHuman there is no name filter, so any active entry can win, including one
            // standing at myPosition.
            nearestHuman = humans[0];
            nearestDistance = humans[0].gameObject.activeSelf ? Vector3.Distance(humans[0].transform.position, myPosition) : Mathf.Infinity;

            //Distance of the Human to each of the others
            for (int i = 1; i < humans.Count; i++)
            {
                if (humans[i].gameObject.activeSelf)
                {
                    tempDistance = Vector3.Distance(humans[i].transform.position, myPosition);

                    if (tempDistance < nearestDistance)
                    {
                        nearestHuman = humans[i];
                        nearestDistance = tempDistance;
                    }
                }
            }
        }
        
        return nearestHuman;
    }

    public Vector3 RequestClosestHealthPotion(Vector3 humanPosition)
    {
        // Distances use Vector2, so z is ignored. With no active potion the field keeps its
        // earlier value, which is Vector3.zero before any hit, so that position is returned again.
        actives = PoolManager.Instance.activeHealthPotionsList;

        if (actives.Count > 0)
        {
            nearestPotion = actives[0].position;
            nearestPotionDistance = Vector2.Distance(actives[0].transform.position, humanPosition);

            for (int i = 1; i < actives.Count; i++)
            {
                if (Vector2.Distance(actives[i].transform.position, humanPosition) < nearestPotionDistance)
                {
                    nearestPotion = actives[i].position;
                    nearestPotionDistance = Vector2.Distance(actives[i].transform.position, humanPosition);
                }
            }
        }
        
        return nearestPotion;
    }

    public Vector3 RequestClosestStaminaPotion(Vector3 humanPosition)
    {
        // Same scan as the health potion lookup, over the active stamina potions and sharing
        // nearestPotion.
        actives = PoolManager.Instance.activeStaminaPotionsList;

        if (actives.Count > 0)
        {
            nearestPotion = actives[0].position;
            nearestPotionDistance = Vector2.Distance(actives[0].transform.position, humanPosition);

            for (int i = 1; i < actives.Count; i++)
            {
                if (Vector2.Distance(actives[i].transform.position, humanPosition) < nearestPotionDistance)
                {
                    nearestPotion = actives[i].position;
                    nearestPotionDistance = Vector2.Distance(actives[i].transform.position, humanPosition);
                }
            }
        }
        
        return nearestPotion;
    }
}
