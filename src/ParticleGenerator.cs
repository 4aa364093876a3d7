using UnityEngine;

/// <summary>
/// Water emitter: spawns a particle at its position every spawnInterval seconds; each particle is
/// removed PARTICLE_LIFETIME seconds after it appears.
/// </summary>
public class ParticleGenerator : MonoBehaviour
{
    public float PARTICLE_LIFETIME = 3f;

    [SerializeField]
    private GameObject particlePrefab;
    [SerializeField]
    private float spawnInterval = 0.05f;

    private float nextSpawnTime;

    void Update()
    {
        if (Time.time < nextSpawnTime)
        {
            return;
        }
        nextSpawnTime = Time.time + spawnInterval;
        GameObject particle = Instantiate(particlePrefab, transform.position, Quaternion.identity);
        Destroy(particle, PARTICLE_LIFETIME);
    }
}
