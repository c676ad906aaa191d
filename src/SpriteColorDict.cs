/*
 * Looks up a tint for a sprite name and a 1-based quality from a prefab-configured table of sprite
 * names and colour arrays. The table becomes a dictionary on first lookup, and unknown sprites or
 * out-of-range qualities fall back to white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteColorDict : PrefabSingleton<SpriteColorDict>
{

    [Serializable]
    public class Node
    {
        public string spriteName;
        public Color[] colors;
    }

    [SerializeField]
    private Node[] m_nodes;

    private Dictionary<string, Node> m_nodeDict;

    public static SpriteColorDict ins
    {
        get
        {
            return Instance("Prefabs/Others/SpriteColorDict");
        }
    }

    private Dictionary<string, Node> NodeDict
    {
        get
        {
            if (m_nodeDict == null)
            {
                m_nodeDict = new Dictionary<string, Node>();
                for (int i = 0; i < m_nodes.Length; i++)
                {
                    // Built once, lazily; Dictionary.Add throws if two nodes share a spriteName.
                    m_nodeDict.Add(m_nodes[i].spriteName, m_nodes[i]);
                }
            }
            return m_nodeDict;
        }
    }

    public Color GetColor(string spriteName, int quality)
    {
        // Quality is 1-based: quality 1 reads colors[0], and quality 0 or one above the array
        // length returns white.
        int index = quality - 1;

        Node node;
        if (!NodeDict.TryGetValue(spriteName, out node))
        {
            return Color.white;
        }

        if (index < 0 || index >= node.colors.Length)
        {
            return Color.white;
        }

        return node.colors[index];
    }
}
