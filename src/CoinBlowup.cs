/*
 * Plays a coin's particle effect when the AddCoinsAnimate fly-in tween completes.
 */
using UnityEngine;

public class CoinBlowup : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particleSystem;

    public void PlayParticle()
    {
        _particleSystem.Play();
    }
}
