/*
 * Setting Status stores the value and then tells every registered NeedStatus to show or hide
 * itself; because the value is written first, each one compares against the new status.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusHolder : MonoBehaviour
{
    [SerializeField, ReadOnly]
    private string _status;
    public List<NeedStatus> list = new List<NeedStatus>();

    public void Register(NeedStatus statusReader)
    {
        list.Add(statusReader);
    }

    public string Status
    {
        get { return _status; }
        set
        {
            _status = value;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                list[i].NotifyStatusChanged();
            }
        }
    }
}
