/*
 * Declares Texture2DLoadDef, a void callback handed one Texture2D.
 */
using UnityEngine;

public delegate void Texture2DLoadDef(Texture2D _tex);
