/*
 * Hands this object back to the pool when its particle system stops.
 */
using UnityEngine;

public class ParticleDespawner : MonoBehaviour
{
    private void OnParticleSystemStopped()
    {
        PoolManager.Instance.Despawn(gameObject);
    }
}
