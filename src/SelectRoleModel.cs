/*
 * Holds one role's display data; the role counts as selected when its UID equals
 * SelectServerState's CurUID.
 */
using UnityEngine;

public class SelectRoleModel
{
    public string UID;
    public string Name;
    public int Level;
    public string career;

    public bool IsSelected
    {
        get
        {
            return UID == Single<SelectServerState>.Instance.CurUID;
        }
    }
}
