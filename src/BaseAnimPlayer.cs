/*
 * Abstract base for components that play an animation after a delay and report its length.
 */
using System;
using UnityEngine;

public abstract class BaseAnimPlayer : MonoBehaviour
{
    public abstract void Play(Action onPlayEnd, float delay);
    public abstract float Length { get; }
}
