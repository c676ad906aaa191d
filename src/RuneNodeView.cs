/*
 * Draws one rune node of a pooled list from a RuneNodeModel and replays an effect when that rune
 * is activated. Refresh names the GameObject after the rune's slot and then switches sprites, icon
 * tint and the level-limit display by State. Locked and Deactived tint the icon grey, while
 * Actived tints it white and shows decorators; only Locked shows the required level. The node
 * listens for "ActiveRune" from Awake to OnDestroy and restarts its effect only when the event's
 * id equals its own RuneId.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;

public class RuneNodeView : SelectableView 
{
    [UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    UISprite mBgSprite;
    [UIComponent("BallSprite", UIComponentAttribute.E_KeyType.Name)]
    UISprite mBallSprite;
    [UIComponent("DarkBg")]
    GameObject mDarkBg;
    [UIComponent("DarkBallSprite")]
    GameObject mDarkBallSpriteObj;
    [UIComponent("RuneSprite")]
    UITexture mRuneTexture;
    [UIComponent("Lock")]
    GameObject mLockObject;
    [UIComponent("SelectSprite")]
    GameObject mSelectObject;

    [UIComponent("LvLimit")]
    GameObject mLvObject;
    [UIComponent("LvNumLabel")]
    UILabel mLvNumLabel;
    [UIComponent("Decorators")]
    GameObject mDecoratorsObj;

    [UIComponent("NameLabel")]
    UILabel mNameLabel;

    /// <summary>
    /// This effect, like mDecoratorsObj and mNameLabel, is null-checked before each use.
    /// </summary>
    [UIComponent("UI_skillpage_fuwenqiehuan/UI_skillpage_fuwenqiehuan", UIComponentAttribute.E_KeyType.Hierarchy)]
    GameObject mActiveEffectObj;


    public override void Awake()
    {
        base.Awake();
        Single<EventManager>.Instance.AddListener<int>("ActiveRune", ActiveRune);
    }

    /// <summary>
    /// Null when m_data is not a RuneNodeModel.
    /// </summary>
    public RuneNodeModel Data { get { return m_data as RuneNodeModel; } }

    public override void Refresh()
    {
        base.Refresh();
        // E.g. slot 2 gives "RuneUnit2"; Pos reads the static table by RuneId, so RuneId must be
        // set.
        gameObject.name = "RuneUnit" + Data.Pos;

        switch(Data.State)
        {
            case RuneState.Locked:
                mLockObject.SetActive(false);
                mBgSprite.gameObject.SetActive(false);
                mBallSprite.gameObject.SetActive(false);
                mDarkBg.SetActive(true);
                mDarkBallSpriteObj.SetActive(true);
                mRuneTexture.gameObject.SetActive(true);
                // The icon arrives through a callback, so the texture can change after Refresh
                // returns; each state case starts its own load.
                Single<TextureHandler>.Instance.LoadSkillIcon(Data.Icon, (texture) => { mRuneTexture.mainTexture = texture; });
                mRuneTexture.color = Color.gray;
                mLvObject.SetActive(true);
                mLvNumLabel.text = Data.LimitLevel.ToString();
                if(mDecoratorsObj != null)
                    mDecoratorsObj.SetActive(false);
                break;
            case RuneState.Actived:
                mLockObject.SetActive(false);
                mBgSprite.gameObject.SetActive(true);
                mBallSprite.gameObject.SetActive(false);
                mDarkBg.SetActive(false);
                mRuneTexture.gameObject.SetActive(true);
                Single<TextureHandler>.Instance.LoadSkillIcon(Data.Icon, (texture) => { mRuneTexture.mainTexture = texture; });
                mRuneTexture.color = Color.white;
                mLvObject.SetActive(false);
                if(mDecoratorsObj != null)
                    mDecoratorsObj.SetActive(true);
                break;
            case RuneState.Deactived:
                mLockObject.SetActive(false);
                mBgSprite.gameObject.SetActive(true);
                mBallSprite.gameObject.SetActive(false);
                mDarkBg.SetActive(true);
                mDarkBallSpriteObj.SetActive(false);
                mRuneTexture.gameObject.SetActive(true);
                Single<TextureHandler>.Instance.LoadSkillIcon(Data.Icon, (texture) => { mRuneTexture.mainTexture = texture; });
                mRuneTexture.color = Color.gray;
                mLvObject.SetActive(false);
                if(mDecoratorsObj != null)
                    mDecoratorsObj.SetActive(false);
                break;
        }

        if (mNameLabel != null)
            mNameLabel.text = Data.Name;

        // IsSelected is set by SkillDetails, which marks only the clicked rune.
        mSelectObject.SetActive(Data.IsSelected);
    }

    void OnEnable()
    {
        // The effect starts hidden whenever the node is enabled, so it only appears through
        // PlayActiveEffect.
        if (mActiveEffectObj != null)
        {
            mActiveEffectObj.SetActive(false);
        }

    }

    public void PlayActiveEffect()
    {
        if (mActiveEffectObj != null)
        {
            // Turning it off and then on re-enables it even when it is already active, so its
            // enable-time playback runs again.
            mActiveEffectObj.SetActive(false);
            mActiveEffectObj.SetActive(true);
        }
    }

    void ActiveRune(int runeId)
    {
        if(runeId == Data.RuneId)
            PlayActiveEffect();
    }

    void OnDestroy()
    {
        // Pairs with the listener added in Awake.
        Single<EventManager>.Instance.RemoveListener<int>("ActiveRune", ActiveRune);
    }
}
