/*
 * Base component whose virtual SetArgs and SetLogic do nothing; effects override whichever hook
 * they need.
 */
using UnityEngine;

public class PaAutoEffect : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
    public virtual void SetArgs(float magic1, float magic2, GameObject _go1, GameObject _go2)
    {

    }
    public virtual void SetLogic(float magic1, float magic2)
    {

    }
}
