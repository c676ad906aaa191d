/*
 * Shows or hides an activity badge with the open task count from ActivityPage.GetTaskNum(). When
 * the count is positive the badge is shown with that number; otherwise it is hidden. The SinScale
 * pulse is turned on or off from the same local flag.
 */
using UnityEngine;
    public class ActivityTaskNum : MonoBehaviour
    {
        public UILabel number;
        public GameObject go;
        public SinScale mSinScale;
        public void RefreshState()
        {
            int num = ActivityPage.GetTaskNum();
            bool flag = false;
            if (num > 0)
            {
                go.SetActive(true);
                number.text = num.ToString();
            }
            else if (flag)
            {
                go.SetActive(true);
                number.text = "!";
            }
            else 
                go.SetActive(false);
            if (flag)
            {
                mSinScale.enabled = true;
            }
            else
            {
                mSinScale.enabled = false;
                // With the pulse off, the scale is put back to one so the badge does not keep
                // whatever size the pulse last gave it.
                go.transform.localScale = Vector3.one;
            }
        }
    }
