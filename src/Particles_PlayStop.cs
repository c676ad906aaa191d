/*
 * After an optional delay, starts or stops the ParticleSystem on the same object. This runs once
 * from Start, through a coroutine.
 */
using System.Collections;
using UnityEngine;

public class Particles_PlayStop : MonoBehaviour
{
    public float _delay;
    public bool _play;
    public bool _stop;

    private ParticleSystem _particleSystem;

    private void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        if (_particleSystem != null)
            StartCoroutine(StopPlay());
    }

    private IEnumerator StopPlay()
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);
        
        // Only one flag set acts. With both or neither set, the effect is left untouched.
        if (_particleSystem != null && _play && !_stop)
            _particleSystem.Play();
        else if (_particleSystem != null && !_play && _stop)
            _particleSystem.Stop();
    }
}
