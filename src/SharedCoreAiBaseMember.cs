/*
 * Behaviour Designer shared variable wrapping one CoreAiBaseMember so tasks in a tree read and
 * write the same AI state; GetValue and SetValue expose it untyped.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;

[Serializable]
public class SharedCoreAiBaseMember : SharedVariable
{
    [SerializeField]
    private CoreAiBaseMember mValue = new CoreAiBaseMember();
    public CoreAiBaseMember Value
    {
        get { return mValue; }
        set { mValue = value; }
    }

    public override object GetValue()
    {
        return mValue;
    }

    public override void SetValue(object value)
    {            
        // The cast throws InvalidCastException for a value of any other type.
        mValue = (CoreAiBaseMember)value;
    }

    public override string ToString()
    {
        return (mValue == null) ? "null" : mValue.ToString();
    }
}
