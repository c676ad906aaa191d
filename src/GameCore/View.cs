/*
 * Base of every page, control, dialog and unit of the interface. UIHandler sets arg (the text after
 * the first '&' of the name it was shown with) or control_arg before it calls RefreshView. The
 * flags tell UIHandler how to treat the view: FullScreen hides the page below it, History keeps it
 * in the back stack, isGlobal keeps a control up across page changes, UISound plays the open
 * sound. Components is the index of the view's objects; a unit created into a view adds its own
 * index to the view's through ComponentsParent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class View : MonoBase
    {
        public string arg = string.Empty;
        public string control_arg = string.Empty;

        UIComponentDict mParentDict;

        int mDepth;
        Dictionary<UIPanel, int> mPanelDepths;

        public UIComponentDict Components
        {
            get { return GetComponent<UIComponentDict>(); }
        }

        protected UIComponentDict components
        {
            get { return Components; }
        }

        /// <summary>
        /// The index of the view that holds this one as a unit.
        /// </summary>
        public UIComponentDict ComponentsParent
        {
            get { return mParentDict; }
            set
            {
                mParentDict = value;
                if (value != null) value.AddChild(Components);
            }
        }

        public Transform Trans
        {
            get { return transform; }
        }

        public int Depth
        {
            get { return mDepth; }
        }

        /// <summary>
        /// The page's pop flag (see PageInfo.pop), for a view that is a page.
        /// </summary>
        public bool Pop
        {
            get { return Single<UIHandler>.Instance.GetPageInfo(name).pop; }
            set { Single<UIHandler>.Instance.GetPageInfo(name).pop = value; }
        }

        public virtual bool FullScreen
        {
            get { return true; }
        }

        public virtual bool History
        {
            get { return true; }
        }

        public virtual bool isGlobal
        {
            get { return false; }
        }

        public virtual bool UISound
        {
            get { return true; }
        }

        public virtual void RefreshView()
        {
        }

        /// <summary>
        /// Called when UIHandler takes the view off the screen.
        /// </summary>
        public virtual void CloseView()
        {
        }

        /// <summary>
        /// Called when the view stops being the one the player works in.
        /// </summary>
        public virtual void UnFocusView()
        {
        }

        public virtual void ShowLastPage()
        {
            Single<UIHandler>.Instance.ShowLastPage();
        }

        /// <summary>
        /// Lets a running guide step that waits on this view go on once the view is drawn.
        /// </summary>
        public void AfterRefreshView()
        {
            Single<GuideCenter>.Instance.CheckPoint();
        }

        /// <summary>
        /// Back navigation is allowed only while the given frame is on the screen.
        /// </summary>
        public bool CheckBack(GameObject frame)
        {
            return frame == null || frame.activeInHierarchy;
        }

        /// <summary>
        /// Sets the alpha of the view's own panel or widget (of the first one below it when it has
        /// none), the one that TweenAlpha fades.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect == null) rect = GetComponentInChildren<UIRect>();
            if (rect != null) rect.alpha = alpha;
        }

        /// <summary>
        /// Moves the view's panels to start at depth, keeping their order among themselves.
        /// </summary>
        public virtual void SetDepth(int depth)
        {
            if (mPanelDepths == null)
            {
                mPanelDepths = new Dictionary<UIPanel, int>();
                UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
                int min = int.MaxValue;
                foreach (UIPanel p in panels) min = Mathf.Min(min, p.depth);
                foreach (UIPanel p in panels) mPanelDepths[p] = p.depth - min;
            }
            mDepth = depth;
            foreach (KeyValuePair<UIPanel, int> kv in mPanelDepths)
            {
                if (kv.Key != null) kv.Key.depth = depth + kv.Value;
            }
        }
    }
}
