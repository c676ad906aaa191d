/*
 * Shows only the child object at the given index in baoxiang_list, hides the rest, and plays the
 * Idle clip on the attached Animation; an index outside the array hides all of them.
 */
using UnityEngine;

public class UiAwardBaoXiang : MonoBehaviour
{
    int m_index = 0;
    public GameObject[] baoxiang_list;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetInfo(int _index)
    {
        for (int i = 0; i < baoxiang_list.Length; i++)
        {
            if (_index == i)
            {
                baoxiang_list[i].SetActive(true);
            }
            else
            {
                baoxiang_list[i].SetActive(false);
            }
        }

        m_index = _index;

        GetComponent<Animation>().Play("Idle");
    }
}
