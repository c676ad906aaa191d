/*
 * Marks panel fields to be filled from the UIComponentDict on a GameObject, found by a name key or
 * by a hierarchy path key. InitComponents reads the target's marked fields by reflection and turns
 * each key into a Transform. It then stores that Transform, its GameObject or a component of the
 * field's type in the field. It returns false when any required field stays unfilled.
 */
using UnityEngine;
using System.Reflection;
using System;

/// <summary>
/// 每个需要进行组建绑定的panel脚本都需要增加此attribute,用于获取panel上绑定的组件列表,并赋值到对应参数.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
public class UIComponentAttribute : System.Attribute
{
    /// <summary>
    /// 用于表示Key值的类型
    /// </summary>
    public enum E_KeyType
    {
        Name,       //使用脚本变量名
        Hierarchy,  //使用Hierarchy
    }

    /// <summary>
    /// The key type defaults to Name and isRequired to true, so [UIComponent("x")] is a required
    /// lookup by name.
    /// </summary>
    public UIComponentAttribute( string key, E_KeyType keyType = E_KeyType.Name, bool isRequired = true )
    {
        this.Key = key;
        this.KeyType = keyType;
        this.IsRequired = isRequired;
    }

    /// <summary>
    /// A call with a key and a bool picks this overload, so a name-keyed field can be marked
    /// optional without giving the key type.
    /// </summary>
    public UIComponentAttribute( string key, bool isRequired )
    {
        this.Key = key;
        this.KeyType = E_KeyType.Name; // default
        this.IsRequired = isRequired;
    }

    /// <summary>
    /// The named form, [UIComponent(name = "x")] or [UIComponent(path = "a/b", type = ...)]:
    /// required, by name unless type says otherwise.
    /// </summary>
    public UIComponentAttribute()
    {
        this.KeyType = E_KeyType.Name;
        this.IsRequired = true;
    }

    public string name
    {
        get { return Key; }
        set { Key = value; }
    }

    public string path
    {
        get { return Key; }
        set { Key = value; }
    }

    public E_KeyType type
    {
        get { return KeyType; }
        set { KeyType = value; }
    }

    /// <summary>
    /// 关键字
    /// </summary>
    public string Key
    {
        get;
        private set;
    }

    /// <summary>
    /// 组件路径的类型
    /// </summary>
    public E_KeyType KeyType
    {
        get;
        private set;
    }

    /// <summary>
    /// 是否为必要的数据
    /// </summary>
    public bool IsRequired
    {
        get;
        private set;
    }

    /// <summary>
    /// Returns false on null input or when a required field was not filled. Returns true when the
    /// object has no UIComponentDict, and then no field is changed. Optional fields that fail are
    /// skipped without a warning.
    /// </summary>
    public static bool InitComponents( GameObject gameObj, object target )
    {
        if (null == gameObj ||
            null == target)
        {
            return false;
        }

        UIComponentDict componentDict = gameObj.GetComponent<UIComponentDict>();

        if (null == componentDict)
        {
            return true;
        }

        bool isSuccess = true;
        Type type = target.GetType();
        // Private fields declared in base classes are not returned by this call, so marked private
        // fields there are never filled.
        FieldInfo[] fields =
            type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy );
        foreach (FieldInfo info in fields)
        {
            // AllowMultiple is false, so a marked field gives exactly one attribute, and an
            // unmarked field gives an empty array and is skipped.
            object[] customAttribute = info.GetCustomAttributes( typeof( UIComponentAttribute ), false );
            if (customAttribute == null ||
                customAttribute.Length != 1)
            {
                continue;
            }

            UIComponentAttribute attribute = customAttribute[0] as UIComponentAttribute;

            // 根据不同的关键字列类型获取组件transform
            Transform foundTrans = attribute.KeyType == E_KeyType.Name ? componentDict.GetTransByName( attribute.Key ) : componentDict.GetTransByHierarchy( attribute.Key );

            // A key that finds nothing leaves the field at its current value.
            if (null == foundTrans)
            {
                // 若参数为必要，则返回失败
                if (attribute.IsRequired)
                {
                    isSuccess = false;
                }

                continue;
            }

            Type infoType = info.FieldType;
            // Transform and GameObject fields must match exactly. Any other Component subclass is
            // fetched from the found object, so a UILabel field gets the UILabel on that
            // Transform. Other field types fail only when required.
            if (infoType.Equals( typeof( Transform ) ))
            {
                // 参数类型为Transform则直接赋值
                info.SetValue( target, foundTrans );
            }
            else if (infoType.Equals( typeof( GameObject ) ))
            {
                // 参数类型为GameObject
                info.SetValue( target, foundTrans.gameObject );
            }
            else if (infoType.IsSubclassOf( typeof( Component ) ))
            {
                // 其他类型(只能是Component)
                // 则获取GameObject上的Component，并赋值
                Component foundComponent = foundTrans.GetComponent( infoType );
                if (null != foundComponent)
                {
                    info.SetValue( target, foundComponent );
                }
                else if (attribute.IsRequired)
                {
                    // The warning names the key and its key type, so the failed lookup can be
                    // traced.
                    Debug.LogWarning( attribute.Key + ":" + attribute.KeyType + " not found." );
                    isSuccess = false;
                }
            }
            // 类型不正确
            else if (attribute.IsRequired)
            {
                Debug.LogWarning( attribute.Key + ":" + attribute.KeyType + " not found." );
                isSuccess = false;
            }
        }

        // Every field is processed even after a failure, so one missing required part does not
        // stop the others from being assigned.
        return isSuccess;
    }
}
