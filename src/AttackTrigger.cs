/*
 * Applies an attack's hits. While the owning Human is attacking and alive, each Body or Crate
 * collider that enters this trigger is hit once, and it is recorded in the owner's
 * collidersInAttack list. A human hit calls TakeDamage with a knockback direction and awards
 * score, and a kill also refills stamina. A crate hit passes the owner to Crate.TakeDamage.
 */
using UnityEngine;

public class AttackTrigger : MonoBehaviour
{
    Human ownerHuman;
    Human attackedHuman;

    private void Awake()
    {
        // The trigger sits two levels below its Human in the hierarchy.
        ownerHuman = transform.parent.parent.GetComponent<Human>();
    }

    private void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (ownerHuman.isAttacking && !ownerHuman.isDead)
        {
            if (otherCollider.CompareTag("Body") || otherCollider.CompareTag("Crate"))
            {
                // The list blocks repeat hits on a collider that is already in it, and the
                // attacker's own body is excluded.
                if (!ownerHuman.collidersInAttack.Contains(otherCollider) && otherCollider != ownerHuman.bodyCollider)
                {
                    ownerHuman.collidersInAttack.Add(otherCollider);

                    if (otherCollider.CompareTag("Body"))
                    {
                        // A Body collider's parent carries the Human.
                        attackedHuman = otherCollider.transform.parent.GetComponent<Human>();

                        bool isKilled = attackedHuman.TakeDamage(ownerHuman, ownerHuman.attackDamage, (otherCollider.transform.position - ownerHuman.transform.position).normalized);

                        if (isKilled)
                        {
                            // A kill adds staminaSlotIncreaseForKill slots, each worth
                            // initialMaxStamina / initialMaxStaminaSlotCount, then clamps to
                            // maxStamina. For example, 1 slot with 100 stamina over 5 slots adds
                            // 20.
                            ownerHuman.stamina += GameManager.Instance.staminaSlotIncreaseForKill *
                                (GameManager.Instance.initialMaxStamina / GameManager.Instance.initialMaxStaminaSlotCount);

                            if (ownerHuman.stamina > ownerHuman.maxStamina)
                            {
                                ownerHuman.stamina = ownerHuman.maxStamina;
                            }

                            ownerHuman.GainScore(1, 1, true, 1 * attackedHuman.bodySize, false, attackedHuman.firstRankCursor.activeSelf);
                        }
                        else
                        {
                            ownerHuman.GainScore(1, 0, true, 0.25f, false, false);
                        }
                    }
                    else if (otherCollider.CompareTag("Crate"))
                    {
                        otherCollider.GetComponent<Crate>().TakeDamage(ownerHuman);
                    }
                }
            }
        }
    }
}
