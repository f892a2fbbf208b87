/*
 * Tags an object as a Human or crate target with an indicator.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public enum TargetType { Human, Crate, }

    public TargetType targetType;
    public GameObject targetIndicator;
    [HideInInspector]
    public bool isDestroyed = false;

}
