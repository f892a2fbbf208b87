/*
 * Spawns a stamina potion from the pool at this object's position every newStaminaFoodInterval
 * seconds and slides it by a random vector inside the unit circle.
 */
using UnityEngine;

public class Pool : MonoBehaviour
{
    float newStaminaFoodTimer;
    GameObject newStaminaPotion;

    void Awake()
    {
        // The random start phase keeps several spawners from firing on the same frame.
        newStaminaFoodTimer = Random.value * GameManager.Instance.newStaminaFoodInterval;
    }

    void Update()
    {
        newStaminaFoodTimer += Time.deltaTime;
        if (newStaminaFoodTimer >= GameManager.Instance.newStaminaFoodInterval)
        {
            newStaminaFoodTimer = 0;
            newStaminaPotion = PoolManager.Instance.Spawn("StaminaPotion", transform.position, Quaternion.identity);
            if(newStaminaPotion != null)
            {
                newStaminaPotion.GetComponent<StaminaPotion>().Slide(Random.insideUnitCircle);
            }          
        }
    }
}
