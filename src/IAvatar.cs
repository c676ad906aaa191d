/*
 * Declares the IAvatar class with a UseMat method taking a Material.
 */
using UnityEngine;

public class IAvatar
{
    public void UseMat(Material mat)
    {
    }
}
