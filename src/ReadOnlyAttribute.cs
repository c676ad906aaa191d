/*
 * Declares a property attribute with no members, used only as a marker.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
