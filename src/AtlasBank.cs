/*
 * The shared sprite atlases by kind, loaded once from Resources/Atlas/<kind>. SetSprite shows a
 * sprite of a kind's atlas on a UISprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtlasBank
{
    /// <summary>
    /// Each name is also a resource name: GetAtlas loads COMMON from the Resources path
    /// "Atlas/COMMON".
    /// </summary>
    public enum ATALSTYPE
    {
        COMMON,
        COMMON1,
        COMMON2,
        FIGHTUI,
    }

    static AtlasBank mInstance;
    Dictionary<ATALSTYPE, UIAtlas> mAtlases = new Dictionary<ATALSTYPE, UIAtlas>();

    public static AtlasBank Instance
    {
        get
        {
            if (mInstance == null) mInstance = new AtlasBank();
            return mInstance;
        }
    }

    public UIAtlas GetAtlas(ATALSTYPE type)
    {
        UIAtlas atlas;
        if (!mAtlases.TryGetValue(type, out atlas))
        {
            GameObject go = Resources.Load<GameObject>("Atlas/" + type);
            atlas = go != null ? go.GetComponent<UIAtlas>() : null;
            // A failed load is cached as null as well, so a missing atlas is looked for only once
            // and later calls return null.
            mAtlases[type] = atlas;
        }
        return atlas;
    }

    public void SetSprite(UISprite sprite, string spriteName, ATALSTYPE type)
    {
        if (sprite == null) return;
        UIAtlas atlas = GetAtlas(type);
        // With no atlas found, the sprite keeps its present atlas but still takes the new sprite
        // name.
        if (atlas != null) sprite.atlas = atlas;
        sprite.spriteName = spriteName;
    }
}
