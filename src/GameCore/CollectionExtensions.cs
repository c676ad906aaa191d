//全局名 CollectionExtensions 与其扩展方法都指向本类（未 using GameCore 的文件亦可调用）
global using CollectionExtensions = GameCore.CollectionExtensions;
global using static GameCore.CollectionExtensions;
using System.Collections.Generic;
using System;

namespace GameCore
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Does a linear scan and returns the first key whose stored value Equals the given one, in
        /// dictionary enumeration order. Returns default(TKey), such as 0 or null, when nothing
        /// matches; with duplicate values the enumeration order decides which key comes back.
        /// </summary>
        public static TKey GetKey<TKey, TValue>(this Dictionary<TKey, TValue> dir, TValue value)
        {
            foreach (var item in dir)
            {
                if (item.Value.Equals(value))
                {
                    return item.Key;
                }
            }
            return default( TKey );
        }

        /// <summary>
        /// Inserts the key with a default value if it is absent, then assigns, so the key ends up
        /// holding value either way.
        /// </summary>
        public static void SetElement<TKey, TValue>(this Dictionary<TKey, TValue> dir, TKey key, TValue value)
        {
            if (!dir.ContainsKey(key))
            {
                dir.Add(key, default(TValue));
            }
            dir[key] = value;
        }

        public static void AddElement<TKey, TValue>(this Dictionary<TKey, TValue> dir, TKey key, TValue value) 
        {
            // Chooses arithmetic by the runtime type name of value, so value must not be null.
            // Int32, Int64 and Double add onto the stored number, starting from zero for a new
            // key: with {"a": 3}, AddElement("a", 2) leaves 5, and a missing "b" becomes 2. Any
            // other type only ensures the key exists with default(TValue), and value itself is not
            // stored.
            string t = value.GetType().Name;
            switch (t)
            {
                case "Int32":
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, (TValue)(object)0);
                    }
                    // The casts through object let the generic TValue be unboxed as int and boxed
                    // back, which works when the stored value is an int.
                    dir[key] = (TValue)(object)((int)(object)dir[key] + (int)(object)value);
                    break;
                case "Int64":
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, (TValue)(object)0L);
                    }
                    // Int64 goes through Convert.ToInt64 instead of unboxing.
                    dir[key] = (TValue)(object)(Convert.ToInt64(dir[key]) + Convert.ToInt64(value));
                    break;
                case "Double":
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, (TValue)(object)0.0);
                    }
                    dir[key] = (TValue)(object)((double)(object)dir[key] + (double)(object)value);
                    break;
                default:
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, default(TValue));
                    }
                    break;
            }
        }

        public static void SubElement<TKey, TValue>(this Dictionary<TKey, TValue> dir, TKey key, TValue value) 
        {
            // Mirrors AddElement but subtracts. A missing key starts at zero, so SubElement("b",
            // 4) on an empty dictionary stores -4; non-numeric types again only ensure the key
            // exists.
            string t = value.GetType().Name;
            switch (t)
            {
                case "Int32":
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, (TValue)(object)0);
                    }
                    dir[key] = (TValue)(object)((int)(object)dir[key] - (int)(object)value);
                    break;
                case "Int64":
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, (TValue)(object)0L);
                    }
                    dir[key] = (TValue)(object)(Convert.ToInt64(dir[key]) - Convert.ToInt64(value));
                    break;
                case "Double":
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, (TValue)(object)0.0);
                    }
                    dir[key] = (TValue)(object)((double)(object)dir[key] - (double)(object)value);
                    break;
                default:
                    if (!dir.ContainsKey(key))
                    {
                        dir.Add(key, default(TValue));
                    }
                    break;
            }
        }

        public static TValue TryGet<TKey, TValue>(this Dictionary<TKey, TValue> dir, TKey key, TValue defaultValue)
        {
            // Reads without inserting: a miss returns the caller's defaultValue and leaves the
            // dictionary unchanged.
            if (dir.ContainsKey(key))
            {
                return dir[key];
            }
            // 不返回[]元素，防止默认实例化
            return defaultValue;
        }

        // 与Get的区别是：不返回[]元素，防止默认实例化
        public static TValue GetElement<TKey, TValue>(this Dictionary<TKey, TValue> dir, TKey key) where TValue : class, new()
        {
            // On a miss, a fresh TValue is built and returned but not stored. Changes made to it
            // never reach the dictionary, and each miss yields a different instance.
            if (dir.ContainsKey(key))
            {
                return dir[key];
            }
            return new TValue();
        }

        public static TValue GetDataElement<TKey, TValue>(this Dictionary<TKey, TValue> dir, TKey key)
        {
            // Does the same lookup without the new() constraint; a miss gives default(TValue),
            // which is null for reference types and zero for numbers.
            if (dir.ContainsKey(key))
            {
                return dir[key];
            }
            return default(TValue);
        }

        public static Dictionary<TKey, TValue> Init<TKey, TValue>(this Dictionary<TKey, TValue> dir, Func<TValue, TKey> key)
        {
            return dir;
        }

        public static T GetElement<T>(this BetterList<T> list, int index)
        {
            // An index at or past size falls back to element 0, so size 3 and index 5 return
            // list[0]; only an empty list throws.
            if (list.size > index)
                return list[index];
            else if (list.size > 0)
                return list[0];
            else
                throw new Exception("the static data has not inited");
        }

        //
        // 摘要:
        //     将字典转换为列表
        //
        // 参数:
        //   map:
        //     字典实例（源）
        //
        //   output:
        //     列表实例（目标），传入ref保证对象本身重用
        //
        //   convertMethod:
        //     转换方法，键值对转换为列表元素
        //
        //   filterMethod:
        //     过滤方法，若返回true则转换时会跳过该元素
        //
        // 类型参数:
        //   K:
        //     源字典中的键类型
        //
        //   V:
        //     源字典中的值类型
        //
        //   T:
        //     目标列表元素类型
        public static void ConvertToList<K, V, T>(this Dictionary<K, V> map, ref List<T> output, Action<KeyValuePair<K, V>, T> convertMethod, Func<V, bool> filterMethod = null) where T : class, new()
        {
            // A null map empties output. Otherwise kept entries overwrite output's existing
            // objects in place from index 0, new T objects are appended only when output runs
            // short, and leftover tail items are removed. Output therefore ends with exactly one
            // element per kept entry, reusing its surviving objects, and output itself must be
            // non-null.
            if (map == null)
            {
                output.Clear();
                return;
            }
            int num = 0;
            foreach (KeyValuePair<K, V> item in map)
            {
                if (filterMethod != null && filterMethod(item.Value))
                {
                    continue;
                }
                else
                {
                    if (num >= output.Count)
                    {
                        output.Add(new T());
                    }
                    convertMethod(item, output[num]);
                    num++;
                }
            }
            // Removing from the end avoids index shifting; with 5 old items and 3 kept entries,
            // indexes 4 and then 3 are removed.
            for (int i = output.Count - 1; i >= num; i--)
            {
                output.RemoveAt(i);
            }
        }

        /// <summary>
        /// Does the same reuse-and-trim as the overload above, but the filter sees the whole
        /// key/value pair. This overload has no default filter, so a call with only a converter
        /// resolves to the value-filter overload.
        /// </summary>
        public static void ConvertToList<K, V, T>(this Dictionary<K, V> map, ref List<T> output, Action<KeyValuePair<K, V>, T> convertMethod, Func<KeyValuePair<K, V>, bool> filterMethod) where T : class, new()
        {
            if (map == null)
            {
                output.Clear();
                return;
            }
            int num = 0;
            foreach (KeyValuePair<K, V> item in map)
            {
                if (filterMethod != null && filterMethod(item))
                {
                    continue;
                }
                else
                {
                    if (num >= output.Count)
                    {
                        output.Add(new T());
                    }
                    convertMethod(item, output[num]);
                    num++;
                }
            }
            for (int i = output.Count - 1; i >= num; i--)
            {
                output.RemoveAt(i);
            }
        }
        //
        // 摘要:
        //     将字典转换为列表
        //
        // 参数:
        //   map:
        //     字典实例（源）
        //
        //   output:
        //     列表实例（目标），传入ref保证对象本身重用
        //
        //   convertMethod:
        //     转换方法，键值对和索引转换为列表元素（可用于获取列表元素的位置）
        //
        //   filterMethod:
        //     过滤方法，若返回true则转换时会跳过该元素
        //
        // 类型参数:
        //   K:
        //     源字典中的键类型
        //
        //   V:
        //     源字典中的值类型
        //
        //   T:
        //     目标列表元素类型
        public static void ConvertToListWithIndex<K, V, T>(this Dictionary<K, V> map, ref List<T> output, Action<KeyValuePair<K, V>, T, int> convertMethod, Func<V, int, bool> filterMethod = null) where T : class, new()
        {
            if (map == null)
            {
                output.Clear();
                return;
            }
            int num = 0;
            // index counts every source entry, skipped ones included, while num counts only kept
            // ones. For entries A, B, C with B filtered out, A fills output[0] with index 0 and C
            // fills output[1] with index 2.
            int index = 0;
            foreach (KeyValuePair<K, V> item in map)
            {
                if (filterMethod != null && filterMethod(item.Value, index))
                {
                    index++;
                    continue;
                }
                if (num >= output.Count)
                {
                    output.Add(new T());
                }
                convertMethod(item, output[num], index);
                index++;
                num++;
            }
            for (int i = output.Count - 1; i >= num; i--)
            {
                output.RemoveAt(i);
            }
        }

        //
        // 摘要:
        //     将列表转换为列表
        //
        // 参数:
        //   list:
        //     列表实例（源）
        //
        //   output:
        //     列表实例（目标），传入ref保证对象本身重用
        //
        //   convertMethod:
        //     转换方法，源列表元素转换为目标列表元素
        //
        //   filterMethod:
        //     过滤方法，若返回true则转换时会跳过该元素
        //
        // 类型参数:
        //   S:
        //     源列表中的元素类型
        //
        //   T:
        //     目标列表元素类型
        public static void ConvertToList<S, T>(this List<S> list, ref List<T> output, Action<S, T> convertMethod, Func<S, bool> filterMethod = null) where T : class, new()
        {
            // Follows the same fill-in-place and trim pattern as the dictionary overloads, taking
            // source items in list order.
            if (list == null)
            {
                output.Clear();
                return;
            }
            int num = 0;
            foreach (S item in list)
            {
                if (filterMethod != null && filterMethod(item))
                {
                    continue;
                }
                else
                {
                    if (num >= output.Count)
                    {
                        output.Add(new T());
                    }
                    convertMethod(item, output[num]);
                    num++;
                }
            }
            for (int i = output.Count - 1; i >= num; i--)
            {
                output.RemoveAt(i);
            }
        }

        //
        // 摘要:
        //     将列表转换为列表
        //
        // 参数:
        //   list:
        //     列表实例（源）
        //
        //   output:
        //     列表实例（目标），传入ref保证对象本身重用
        //
        //   convertMethod:
        //     转换方法，源列表元素转换为目标列表元素
        //
        //   filterMethod:
        //     过滤方法，若返回true则转换时会跳过该元素
        //
        // 类型参数:
        //   S:
        //     源列表中的元素类型
        //
        //   T:
        //     目标列表元素类型
        public static void ConvertToList<S, T>(this List<S> list, ref List<T> output, Action<S, List<T>> convertMethod, Func<S, bool> filterMethod = null) where T : class, new()
        {
            // Unlike the other list overloads, output is cleared up front and rebuilt, so its old
            // objects are not reused. Each source item fills a fresh temporary list that is
            // appended, letting one item produce zero or several outputs.
            output.Clear();
            if (list == null)
            {
                return;
            }
            int num = 0;
            foreach (S item in list)
            {
                if (filterMethod != null && filterMethod(item))
                {
                    continue;
                }
                else
                {
                    List<T> tmp = new List<T>();
                    convertMethod(item, tmp);
                    output.AddRange(tmp);
                    num += tmp.Count;
                }
            }
        }

        //
        // 摘要:
        //     将列表转换为列表
        //
        // 参数:
        //   list:
        //     列表实例（源）
        //
        //   output:
        //     列表实例（目标），传入ref保证对象本身重用
        //
        //   convertMethod:
        //     转换方法，源列表元素和索引转换为目标列表元素（可用于获取目标列表元素的位置）
        //
        //   filterMethod:
        //     过滤方法，若返回true则转换时会跳过该元素
        //
        // 类型参数:
        //   S:
        //     源列表中的元素类型
        //
        //   T:
        //     目标列表元素类型
        public static void ConvertToListWithIndex<S, T>(this List<S> list, ref List<T> output, Action<S, T, int> convertMethod, Func<S, int, bool> filterMethod = null) where T : class, new()
        {
            if (list == null)
            {
                output.Clear();
                return;
            }
            int num = 0;
            // As in the dictionary version, index is the source position (filtered items included)
            // and num is the next output slot.
            int index = 0;
            foreach (S item in list)
            {
                if (filterMethod != null && filterMethod(item, index))
                {
                    index++;
                    continue;
                }
                if (num >= output.Count)
                {
                    output.Add(new T());
                }
                convertMethod(item, output[num], index);
                index++;
                num++;
            }
            for (int i = output.Count - 1; i >= num; i--)
            {
                output.RemoveAt(i);
            }
        }
    }
}
