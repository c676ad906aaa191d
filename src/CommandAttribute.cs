/*
 * Attribute with no data, so only its presence on something can be tested.
 */
using System;

public class CommandAttribute : Attribute
{
    
}
