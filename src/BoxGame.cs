/*
 * Each press of Space places two copies of m_box_pref, 2 units to its left and 2 units to its
 * right on the x axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxGame : MonoBehaviour
{

    public GameObject m_box_pref;
    List<GameObject> m_go_list = new List<GameObject>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Play();
        }
    }
    void Play()
    {

        // Clear only empties the list, so clones made on earlier presses stay in the scene. Index
        // 0 is the prefab itself, which makes its position the origin for both clones.
        m_go_list.Clear();
        m_go_list.Add(m_box_pref);

        for (int i = 0; i < 2; ++i)
        {
            GameObject cloned = GameObject.Instantiate(m_box_pref) as GameObject;
            m_go_list.Add(cloned);
        }
        m_go_list[1].transform.position = m_go_list[0].transform.position + new Vector3(-2f, 0);
        m_go_list[2].transform.position = m_go_list[0].transform.position + new Vector3(2f, 0);
    }
}
