/*
 * Shows one player's portrait, name, level and a loading percentage that animates toward a target.
 * SetInfo resets the unit and picks a random fill speed. UpdatePross can only raise the target,
 * and Update moves the shown value toward it each frame at mSpeed per second. Finish sets the
 * target to 100 and recomputes the speed so the bar arrives in a given time.
 */
using UnityEngine;
using GameCore;

public class NetPlayerUnit : MonoBehaviour
{
    public UISprite mHeadSprite;
    public UILabel mNameLabel;
    public UILabel mProssLabel;
    public UILabel mLevelLabel;
    public UISprite mBackSprite;
    public UISprite mFrameSprite;

    /// <summary>
    /// Update only moves the value upward, so a target below the current value is never shown.
    /// </summary>
    private float mTargetPross = 0f;
    private float mCurrentPross = 0f;
    private float mSpeed = 20f;


    private string m_pname;
    private string m_uid;

    private void Start()
    {

    }

    private void Update()
    {
        if (mCurrentPross < mTargetPross)
        {
            // At 20 per second and 0.05 seconds per frame the value rises by 1 each frame. It is
            // clamped so it never passes the target.
            mCurrentPross += mSpeed * Time.deltaTime;
            if (mCurrentPross > mTargetPross)
            {
                mCurrentPross = mTargetPross;
            }
            mProssLabel.text = ((int)mCurrentPross).ToString() + "%";
        }
    }

    public void SetInfo(R3HeroInfo _info)
    {
        SetInfo(_info.uid,_info.sid, _info.name, _info.level,_info.head_frame);
        // Robots, and all players in a robot arena fight, animate from zero up to 100.
        if (_info.is_robot || FightState.Instance.currentFightType == FightType.ARENA_ROBOT)
        {
            mTargetPross = 100f;
            mProssLabel.text = ((int)mCurrentPross).ToString() + "%";
        }
    }

    public void SetInfo(RecPlayerInfo _info)
    {
        SetInfo(_info.uid,_info.sid, _info.name, _info.level,_info.frame_id);
        // Any player whose name differs from the local player's jumps straight to 100%.
        if (_info.name != GameInfo.Name)
        {
            mCurrentPross = mTargetPross = 100f;
            mProssLabel.text = ((int)mCurrentPross).ToString() + "%";
        }
    }

    public void SetInfo(string _uid ,int _sid, string _name, int _level,int _frame_id)
    {
        m_uid = _uid;
        mHeadSprite.spriteName = "zhiye0" + _sid;
        mNameLabel.text = _name;
        mLevelLabel.text = _level.ToString();
        mProssLabel.text = "0%";
        mCurrentPross = mTargetPross = 0f;
        m_pname = _name;
        // The local player is recognised by name and gets a green background; everyone else gets
        // white.
        if (m_pname == GameInfo.Name)
        {
            mBackSprite.color = Color.green;
        }
        else
        {
            mBackSprite.color = Color.white;
        }
        // With int arguments Random.Range returns 18 to 29, so bars fill at slightly different
        // rates.
        mSpeed = Random.Range(18, 30);
  
        if (mFrameSprite != null)
        {
            mFrameSprite.spriteName = StaticDatar.G.m_HeadFrame_dic[_frame_id].icon;
        }
    }

    public void UpdatePross(int _pross)
    {
        if (_pross > mTargetPross)
            mTargetPross = _pross;
    }

    public void Finish(float _time)
    {
        mTargetPross = 100;
        // The speed is chosen so the remaining gap closes in _time seconds. For example, from 40
        // with 0.5 seconds the speed becomes 120 per second.
        mSpeed = (mTargetPross - mCurrentPross) / _time;
    }

    public string GetPlayerName()
    {
        return m_pname;
    }

    public string GetUid()
    {
        return m_uid;
    }
}
