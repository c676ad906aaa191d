/*
 * Pairs a texture with an integer reference count field.
 */
using UnityEngine;


public class TexResInfo
{
    public int ReferenceCount;
    public Texture Texture;
}
