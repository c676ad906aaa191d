/*
 * Single or multiple selection mode, and SelectDel, a callback taking an int index.
 */
using System;
using UnityEngine;

public enum SelectableType
{
    Single,
    Multiple
}

public delegate void SelectDel(int _index);
