/*
 * Fills five group units with group ids 100 to 500. It sums each unit's maxNum and curNum into an
 * overall count label and a fill bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveMainView : MonoBehaviour
{

    public UILabel progress_val;

    public UISprite progress;

    public List<AchieveUnit> units;

    public void RefreshView()
    {
        int totalMark = 0;
        int totalNum = 0;
        for (int i = 0; i < 5; i++)
        {
            // i = 0..4 gives group ids 100, 200, 300, 400 and 500.
            int groupId = (i + 1) * 100;
            units[i].SetInfo(groupId);
            totalMark += units[i].maxNum;
            totalNum += units[i].curNum;
        }

        // Fraction used for the bar; e.g. 12 of 48 gives 0.25.
        float p = (float)totalNum / (float)totalMark;

        Debug.Log(">>>>>>>>>>>totalCompNum:" + totalNum);
        Debug.Log(">>>>>>>>>>>totalNum:" + totalMark);

        progress_val.text = totalNum + "/" + totalMark;
        progress.fillAmount = p;
    }
}
