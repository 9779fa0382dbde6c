/*
 * Plays the particle effect on Init and stops it on Dispose.
 */
using UnityEngine;

public class FlyText : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem flyParticle;

    public void Init()
    {
        this.flyParticle.Play();
    }

    public void Dispose()
    {
        this.flyParticle.Stop();
    }
}
