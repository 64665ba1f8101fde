/*
 * Emits particles every frame in a number that grows with speed: number × (speed + 1), truncated,
 * so number 2 and speed 2.5 give 7 per frame.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class EmitParticlesBySpeed : MonoBehaviour
{
    public float speed;
    ParticleSystem particles;
    public float number = 1;
    public float particleLifetime = 5;
    // Start is called before the first frame update
    void Start()
    {
        particles = GetComponent<ParticleSystem>();
        particles.startLifetime = particleLifetime;
    }

    // Update is called once per frame
    void Update()
    {
        particles.Emit((int)(number * (speed + 1)));
    }
}
