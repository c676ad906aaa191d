/*
 * Fills one team row on a battle result screen. It chooses between the own-side and enemy-side
 * name strings, shows either the win label or the lose label, and prints the score.
 */
using UnityEngine;

/// <summary>
/// Both flags default to true, so a row whose flags are never set shows as our side and as a win.
/// </summary>
public class ZcResultTeamInfo
{
    public bool self = true;
    public bool win = true;
    public int score;
}
public class ZcResultUnit : MonoBehaviour {
    public UILabel name_label;

    public UILabel win_label;
    public UILabel lose_label;
    public UILabel score_labe;

    void Start()
    {

    }

    void Update()
    {

    }
    /// <summary>
    /// Exactly one of the win and lose labels is enabled after each call, so reusing a row for
    /// another result leaves nothing stale behind.
    /// </summary>
    public void SetInfo(ZcResultTeamInfo _info)
    {
        if (_info.self)
        {
            name_label.text = StaticDataMgr.GetStr("WoFang");
        }
        else
        {
            name_label.text = StaticDataMgr.GetStr("DiFang");
        }

        if (_info.win)
        {
            win_label.enabled = true;
            lose_label.enabled = false;
        }
        else
        {
            win_label.enabled = false;
            lose_label.enabled = true;
        }
        score_labe.text = _info.score.ToString();
    }
}
