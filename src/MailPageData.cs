/*
 * Keeps the mail list in one shared instance, together with a notification flag. The flag is set
 * to true when rows are added or the data is released. Rows are found by _id or swept in full, and
 * their states are changed through SetState.
 */
using System.Collections.Generic;
using NetworkFrame;
using UnityEngine;

public class MailPageData :Single<MailPageData>{
    public List<MailRowData> rows = new List<MailRowData>();
    public bool showNotification = true;
    public void  Release() {
        showNotification = true;
        rows.Clear();
    }

    /// <summary>
    /// Updates only the first row whose _id matches; an unknown id changes nothing.
    /// </summary>
    public void SetMailState(string id, int state) {
        for (int i = 0; i < MailPageData.Instance.rows.Count; i++)
        {
            if (MailPageData.Instance.rows[i]._id == id)
            {
                Debug.Log("MailPageData.Instance.rows [i]._id" + MailPageData.Instance.rows[i]._id + "state"+state);
                MailPageData.Instance.rows[i].SetState(state);
                break;
            }
        }
    }
    /// <summary>
    /// Rows with a state above 1 are set to state 9 but stay in the list.
    /// </summary>
    public void RemoveAll() {
        for (int i = 0; i < MailPageData.Instance.rows.Count; i++)
        {
            if (MailPageData.Instance.rows[i].GetState() > 1)
            {
                MailPageData.Instance.rows[i].SetState(9);
            }
        }
    }
    /// <summary>
    /// Only rows with a non-empty attr list are set to state 2.
    /// </summary>
    public void ReceiveAll() {
        for (int i = 0; i < MailPageData.Instance.rows.Count; i++)
        {
            if (MailPageData.Instance.rows[i].attr != null && MailPageData.Instance.rows[i].attr.Count > 0)
            {
                MailPageData.Instance.rows[i].SetState(2);
            }
        }
    }

    /// <summary>
    /// Returns false, leaving the list and flag unchanged, if a row with the same _id already
    /// exists.
    /// </summary>
    public bool Add(NetworkFrame.MailRowData data) {
        for (int i = 0; i < rows.Count; i++) {
            if (rows[i]._id == data._id) {
                return false;
            }
        }
        rows.Add(data);
        showNotification = true;
        return true;
    }

    /// <summary>
    /// Unlike Add, duplicates are not checked here.
    /// </summary>
    public void AddRange(List<NetworkFrame.MailRowData> data) {
        rows.AddRange(data);
        showNotification = true;
    }
}
