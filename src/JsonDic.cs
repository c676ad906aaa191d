/*
 * A string-keyed table whose int overloads turn the number into its decimal text before every
 * lookup. The indexer throws on a missing key, while GetElement returns default(T) instead.
 * ElementAt walks the values in enumeration order. None of these methods read or write StringDic.
 */
using System.Collections.Generic;
//静态数据字典
/* 一张静态数据表：行按键（行的 id）存放，键可用字符串或整数
 * */

public class JsonDic<T> : Dictionary<string, T>
{
    //值为字符串的行（或行的 des 文本），按键
    public Dictionary<string, string> StringDic = new Dictionary<string, string>();

    /// <summary>
    /// Hands off to the string indexer, so a missing key throws KeyNotFoundException; GetElement
    /// returns default(T) instead.
    /// </summary>
    public T this[int _key]
    {
        get { return this[_key.ToString()]; }
    }

    /// <summary>
    /// Key 7 matches only the text "7"; a row stored under "07" is not found.
    /// </summary>
    public bool ContainsKey(int _key)
    {
        return ContainsKey(_key.ToString());
    }

    /// <summary>
    /// On a miss, TryGetValue leaves _value at default(T), which is null for class rows; a null
    /// _key throws ArgumentNullException.
    /// </summary>
    public T GetElement(string _key)
    {
        T _value;
        TryGetValue(_key, out _value);
        return _value;
    }

    /// <summary>
    /// Behaves like the string overload on a miss, once the int has become its decimal text.
    /// </summary>
    public T GetElement(int _key)
    {
        return GetElement(_key.ToString());
    }

    //按表中顺序取第 _index 行
    public T ElementAt(int _index)
    {
        // Values cannot be indexed directly, so this walks _index + 1 entries; an index below 0,
        // or at or past Count, throws ArgumentOutOfRangeException.
        return System.Linq.Enumerable.ElementAt(Values, _index);
    }
}
