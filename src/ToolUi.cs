/*
 * Declares ToolUiBarDel, a void callback handed a single float value.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public delegate void ToolUiBarDel(float _v);
