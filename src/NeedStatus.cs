/*
 * Registers with the nearest parent StatusHolder on Awake, then is shown only while the holder's
 * status equals needStatus and hidden otherwise.
 */
using UnityEngine;

public class NeedStatus : MonoBehaviour
{
    public string needStatus;
    StatusHolder holder;

    void Awake()
    {
        holder = GetComponentInParent<StatusHolder>();
        holder.Register(this);
    }

    public void NotifyStatusChanged()
    {
        if (holder.Status == needStatus)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
