/*
 * Plays the particle effect on each spawn from the "Particles" pool, then despawns it back under
 * that pool's transform after one effect duration.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 玩家完美置入时的粒子效果
/// </summary>
public class MatchParticleCtrl : MonoBehaviour
{
    public ParticleSystem particle;

    Transform poolTransform;

    void OnSpawned()
    {
        particle.Play();
        // Invoke finds RecycleSelf by name, so renaming that method stops the recycle.
        Invoke("RecycleSelf", particle.main.duration);
    }

    void Start()
    {
        poolTransform = PoolManager.Pools["Particles"].transform;
    }

    void RecycleSelf()
    {
        PoolManager.Pools["Particles"].Despawn(transform, poolTransform);
    }

    void OnDespawned()
    {
        particle.Stop();
    }
}
