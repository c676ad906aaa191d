/*
 * Lazily creates one shared instance per type argument T on the first Instance read. The setter
 * can replace it, and Release resets it so the next read builds a new one.
 */
using System;

public class Single<T>where T:new()
{
    private static T mInstance = default(T);
	
	public Single()
	{
	}

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                T t = default(T); //C#中对所有类型的对象的默认值，也就是对象初始化后的属性值
                // default(T) is null for reference types, so that path constructs the object with
                // new T().
                if (t != null)
                {
                    t = default(T);
                    mInstance = t;
                }
                else
                {
                    mInstance = new T();
                }
            }
            return mInstance;
        }
        set
        {
            mInstance = value;
        }
    }

    public static T GetSingle()
    {
        return Instance;
    }

    public static void Release()
    {
        // After this the next Instance read creates a fresh object.
        mInstance = default(T);
    }
}
