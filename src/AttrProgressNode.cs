/*
 * AttrProgressModel holds one attribute's value, maximum and colours, and its copy constructor
 * snapshots the last shown state. AttrProgressNode is a list row that binds its widgets by child
 * name through UIComponentAttribute. On each Refresh it compares Data with the LastValue snapshot.
 * A first show or an unchanged value snaps both bars and labels at once. A change shows a signed
 * delta, plays the effect and sound, and animates the target bar. When that animation ends, the
 * main bar catches up, "Max" may replace the numbers, the glows flash and the delta fades. The
 * "AttrProgressEnd" and "ImmediatelyAttrProgressEnd" events mark the end of each path.
 */
using UnityEngine;
using System;
using GameCore;

/// <summary>
/// 属性进度数据模型
/// </summary>
public class AttrProgressModel
{
    public int Index; //列表下标
    public int ID;
    public string AttrName; //属性名称
    public int Max; //模块属性最大上限
    public int Value; //当前属性值
    //显示进度条的颜色
    public Color ProgressBarColor;
    /// <summary>
    /// The target colour, green by default, tints the animated bar and the delta label.
    /// </summary>
    public Color TargetProgressBarColor = Color.green;

    public AttrProgressModel(){}
    /// <summary>
    /// A null source leaves all defaults, so Value and Max are 0 and the target colour is green.
    /// </summary>
    public AttrProgressModel(AttrProgressModel source)
    {
        if (source == null)
            return;
        this.Index = source.Index;
        this.ID = source.ID;
        this.AttrName = source.AttrName;
        this.Max = source.Max;
        this.Value = source.Value;
        this.ProgressBarColor = source.ProgressBarColor;
        this.TargetProgressBarColor = source.TargetProgressBarColor;
    }
}

/// <summary>
/// 属性进度节点
/// 列表的数据对象为：AttrProgressModel
/// </summary>
public class AttrProgressNode : UIPoolListNode
{
    #region 显示控件

    [UIComponentAttribute("BgSprite", false)]
    private UISprite mBgSprite;

    [UIComponentAttribute("AttrLabel", UIComponentAttribute.E_KeyType.Name, true)]
    public UILabel AttrLabel; //属性名称文本
    [UIComponentAttribute("ProgressLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mProgressLabel;
    [UIComponentAttribute("MaxValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mMaxValueLabel;
    [UIComponentAttribute("AttrProgress", UIComponentAttribute.E_KeyType.Name, true)]
    private UIProgressBar mAttrProgress;
    [UIComponentAttribute("TargetAttrProgress", UIComponentAttribute.E_KeyType.Name, true)]
    private UIProgressBar mTargetAttrProgress;
    [UIComponentAttribute("ProgressSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mProgressSprite;
    [UIComponentAttribute("TargetProgressSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mTargetProgressSprite;
    [UIComponentAttribute("AttrMaxLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mAttrMaxLabel;
    [UIComponentAttribute("AddValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mAddValueLabel;
    [UIComponentAttribute("AttrEffectAnim", UIComponentAttribute.E_KeyType.Name, false)]
    private UIAnimController mAttrEffectAnim;
    [UIComponentAttribute("AttrProgress/lizi_glow", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mLiziGlowObj; //粒子特效、在进度条涨了以后要闪烁下的
    [UIComponentAttribute("2glow", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mBarGlowObj; //进度条增加后，闪烁的特效
    #endregion

    /// <summary>
    /// LastValue is the snapshot taken after each refresh, and its Value is the baseline for the
    /// next delta.
    /// </summary>
    public AttrProgressModel LastValue;
    public float DigitalDelay = 0.4f; //数字改变、透明度Tween动画的开始延迟时间
    public float DigitalFadeTime = 1f; //数字改变、透明度Tween动画的消失时间

    /// <summary>
    /// mAddGlowEffect is found under the child "Bar" and is used only to hide that object in
    /// OnEnable.
    /// </summary>
    private Animator mAddGlowEffect;

    private bool mIsInit = false;

    /// <summary>
    /// While this is true, values are snapped and ProgressBarIncrease does nothing.
    /// </summary>
    private bool Immediately;

    private void Awake()
    {
        // mIsInit records whether binding succeeded, and Refresh binds again while it is false.
        mIsInit = UIComponentAttribute.InitComponents(gameObject, this);
        Transform tf = MonoUtil.FindRecursively(transform, "Bar");
        if (tf != null)
        {
            mAddGlowEffect = tf.GetComponent<Animator>();
        }
    }

    public AttrProgressModel Data
    {
        get { return m_data as AttrProgressModel; }
    }

    public override void Refresh()
    {
        base.Refresh();

        if (!mIsInit)
        {
            UIComponentAttribute.InitComponents(gameObject, this);
        }

        // With no snapshot, this is a first show or the refresh after ClearLastValue, so nothing
        // is animated.
        if (LastValue == null)
        {
            Immediately = true;
            ImmediatelySetValue();
        }
        else
        {
            if (Data == null)
            {
                // Copying null gives a default model, so LastValue stays non-null and nothing is
                // drawn.
                LastValue = new AttrProgressModel(Data);
                return;
            }
            if(null != mBgSprite)
            {
                 // Only rows with an odd Index show the background, so rows 1, 3 and 5 are
                 // striped.
                 mBgSprite.gameObject.SetActive(Data.Index % 2 == 1);
            }
           
            mMaxValueLabel.text = string.Format("/{0}", Data.Max);
            AttrLabel.text = Data.AttrName;
            AttrLabel.color = Data.ProgressBarColor;
            mProgressSprite.color = Data.ProgressBarColor;

            // For example, a Value of 30 with a Max of 120 gives 0.25.
            float progressTargetValue = (float)Data.Value / (float)Data.Max;

            mTargetProgressSprite.color = Data.TargetProgressBarColor;
            mAddValueLabel.enabled = true;

            // For example, going from 25 to 30 gives 5, shown as "+5". Going from 30 to 25 gives
            // -5, and ToString already supplies the minus sign.
            int incValue = Data.Value - LastValue.Value;

            //显示数据改变（涨或跌）的数据
            if (incValue != 0)
            {
                mAddValueLabel.text = string.Format("{0}{1}", incValue > 0 ? "+" : string.Empty, incValue.ToString());
                Immediately = false;
                // The effect and sound need the anim controller, but the bar animation runs either
                // way.
                if (mAttrEffectAnim != null)
                {
                    mAttrEffectAnim.Play();

                    SoundMgr.GetSingle().play_se("ui_skillup");
                }
                ProgressBarIncrease(progressTargetValue);
            }
            else
            {
                ImmediatelySetValue();
            }
            // The snapshot is taken after the animation starts, so the next refresh measures its
            // delta from this value.
            LastValue = new AttrProgressModel(Data);
        }

    }

    /// <summary>
    /// 清除最后值
    /// 使用场景：关闭面板清除数据再次打开没有动画
    /// </summary>
    public void ClearLastValue()
    {
        LastValue = null;
    }

    private void ProgressBarIncrease(float progressTargetValue)
    {
        // Refresh sets Immediately to false just before calling this, so the animation runs only
        // on a changed value.
        if (!Immediately)
        {
            // The label counts up to the new value and the target bar springs to the fraction,
            // while the main bar waits for the callback.
            DigitalChangeEffect.Begin(mProgressLabel, Data.Value, 10, null);

            ProgressBarEffect.Begin(mTargetAttrProgress, progressTargetValue, 10, PanelMoveType.Spring, false, () =>
            {
                // Both bars now meet at the new fraction.
                mAttrProgress.value = progressTargetValue;
                // At maximum, the numbers are hidden and "Max" is shown, but only when that label
                // exists. Without it the numbers stay visible.
                bool isMax = (Data.Value == Data.Max);
                //隐藏进度数值
                mProgressLabel.gameObject.SetActive(!isMax || mAttrMaxLabel == null);
                mMaxValueLabel.gameObject.SetActive(!isMax || mAttrMaxLabel == null);
                //显示'Max'
                if (mAttrMaxLabel != null)
                {
                    mAttrMaxLabel.gameObject.SetActive(isMax);
                }

                //打开进度条闪烁特效
                if (mLiziGlowObj != null)
                {
                    // Turning the object off and on restarts the effect, even if it was still
                    // showing.
                    mLiziGlowObj.SetActive(false);
                    mLiziGlowObj.SetActive(true);
                }
                if (mBarGlowObj != null)
                {
                    mBarGlowObj.SetActive(false);
                    mBarGlowObj.SetActive(true);
                }

                // The delta fades from the target colour to the same colour with alpha 0. With the
                // defaults it waits 0.4 s, then fades over 1 s.
                if (mAddValueLabel.gameObject.activeInHierarchy)
                {
                    Color color = new Color(Data.TargetProgressBarColor.r, Data.TargetProgressBarColor.g, Data.TargetProgressBarColor.b, 0);

                    TweenColor tweenColor = TweenColor.Begin(mAddValueLabel.gameObject, DigitalFadeTime, color);
                    tweenColor.delay = DigitalDelay;
                    tweenColor.from = Data.TargetProgressBarColor;
                }
                EventManager.Instance.SendEvent("AttrProgressEnd");
            }
            );
        }
    }

    private void ImmediatelySetValue()
    {
        // Leftover glows from an earlier animation are hidden before the values are snapped.
        if (mLiziGlowObj != null)
        {
            mLiziGlowObj.SetActive(false);
        }
        if (mBarGlowObj != null)
        {
            mBarGlowObj.SetActive(false);
        }

        // The snapshot is taken before the null check, so null Data still leaves a default
        // LastValue.
        LastValue = new AttrProgressModel(Data);

        if (Data == null)
            return;
        if(null != mBgSprite)
        {
            mBgSprite.gameObject.SetActive(Data.Index % 2 == 1);
        }
        // Any count animation on the label is disabled, since the value is written directly below.
        DigitalChangeEffect effect = mProgressLabel.gameObject.GetComponent<DigitalChangeEffect>();
        if (effect != null)
        {
            effect.enabled = false;
        }
       
        mProgressLabel.text = Data.Value.ToString();
        mMaxValueLabel.text = string.Format("/{0}", Data.Max);
        bool isMax = (Data.Value == Data.Max);
        //隐藏进度数值
        mProgressLabel.gameObject.SetActive(!isMax || mAttrMaxLabel == null);
        mMaxValueLabel.gameObject.SetActive(!isMax || mAttrMaxLabel == null);
        //显示'Max'
        if (mAttrMaxLabel != null)
        {
            mAttrMaxLabel.gameObject.SetActive(isMax);
        }

        AttrLabel.text = Data.AttrName;
        AttrLabel.color = Data.ProgressBarColor;

        ProgressBarEffect barEffect = mAttrProgress.gameObject.GetComponent<ProgressBarEffect>();
        if (barEffect != null)
        {
            barEffect.enabled = false;
        }

        // Both bars get the same fraction, so no gain or loss gap is shown.
        mAttrProgress.value = (float)Data.Value / (float)Data.Max;
        mTargetAttrProgress.value = (float)Data.Value / (float)Data.Max;
        mProgressSprite.color = Data.ProgressBarColor;
        mTargetProgressSprite.color = Data.TargetProgressBarColor;
        // The delta label is hidden whenever the values are snapped.
        mAddValueLabel.enabled = false;
        EventManager.Instance.SendEvent("ImmediatelyAttrProgressEnd");
    }

    void OnEnable()
    {
        // On each enable every glow starts hidden, so a reused row shows no flash from its earlier
        // use.
        if (mAddGlowEffect != null)
        {
            mAddGlowEffect.gameObject.SetActive(false);
        }

        if (mLiziGlowObj != null)
        {
            mLiziGlowObj.SetActive(false);
        }
        if (mBarGlowObj != null)
        {
            mBarGlowObj.SetActive(false);
        }
    }
}
