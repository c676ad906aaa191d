/*
 * Plain data record pairing a model id and game object with release bookkeeping.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelResInfo {
    public int id;
    public GameObject go;
    public List<string> avatar_text = new List<string>();
    public int release_cout = 1;
    public bool free = false;
}
