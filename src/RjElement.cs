/*
 * Abstract base for a tree of elements. Each node keeps a parent link and a class type, and
 * subclasses supply the JSON, C# code, description and type text and add children.
 */
using UnityEngine;

public abstract class RjElement
{
    private RjElement m_parent;
    protected RjClassType m_class_type;
    public abstract string ToJson();
    public abstract string ToCSharpCode();
    public abstract string GetDes();
    public abstract string GetTypeStr();
    public virtual string GetDesEnd() { return null; }
    public abstract void AddElement(RjElement _element);

    /// <summary>
    /// AddElement does not set the parent here, so the link exists only where code calls SetParent.
    /// </summary>
    public void SetParent(RjElement _element)
    { m_parent = _element; }
    public RjElement GetPerent()
    { return m_parent; }
    public RjClassType GetClassType()
    { return m_class_type; }
}
