using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An asset that lists text tables; GameLogical appends each of them to Localization at start.
/// </summary>
public class TextReference : ScriptableObject
{
    public List<TextAsset> targetList = new List<TextAsset>();
}
