/*
 * Declares a View subclass that adds no members of its own.
 */
using UnityEngine;
using GameCore;

public class BanshuControl : View {
}
