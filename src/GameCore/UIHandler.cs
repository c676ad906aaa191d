/*
 * Runs the interface: pages, controls, dialogs, pop-up messages and units, all loaded by name from
 * Resources (pages, controls and dialogs from Prefabs/CustomUI/, units from Prefabs/Unit/) and put
 * under one UI root.
 *
 * Pages form a back stack: ShowPage puts a page on top ("Name&arg" hands it arg), ShowLastPage
 * drops the top and shows the one below again. The pages on the screen are the top one and those
 * below it down to the first full-screen one; the others are hidden. A page that is not kept in
 * History leaves the stack once another page comes over it, and a hidden page out of the stack is
 * destroyed after LIFE_TIMES page switches. Controls are overlay views shown by name at a depth;
 * AddControl ties a control to a page so that it comes and goes with it. Pop-up messages are
 * queued and shown one after another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ResourceLoad;
using Object = UnityEngine.Object;

namespace GameCore
{
    public class UIHandler : Single<UIHandler>
    {
        public enum TraceModeEnum
        {
            Trace = 0,
            NotTrace = 1,
            NotStore = 4,
        }

        /// <summary>
        /// Depths for controls and units given by anchor, flag or option names.
        /// </summary>
        public static class EAnchor
        {
            public const int BOTTOM = 1;
            public const int TOP = 4;
        }

        public static class E_ControlFlag
        {
            public const int Top = 1;
            public const int FullFill = 4;
        }

        public static class E_DestroyOption
        {
            public const int None = 0;
            public const int DestroyOther = 4;
        }

        public static class Order
        {
            public const int E_Effect = 980;
        }

        public static int LIFE_TIMES = 5;

        const string UI_PATH = "Prefabs/CustomUI/";
        const string UNIT_PATH = "Prefabs/Unit/";
        const int PAGE_DEPTH = 10;
        const int PAGE_DEPTH_STEP = 20;
        const int DIALOG_DEPTH = 2100;

        Transform mRoot;
        Camera mCamera;
        Dictionary<string, PageInfo> mPages = new Dictionary<string, PageInfo>();
        List<PageInfo> mPageStack = new List<PageInfo>();
        Dictionary<string, ControlInfo> mControls = new Dictionary<string, ControlInfo>();
        List<GameObject> mDialogs = new List<GameObject>();
        Dictionary<string, GameObject> mUnitPrefabs = new Dictionary<string, GameObject>();
        RenderTextureManager mRenderTextureManager = new RenderTextureManager();

        public Queue<PopViewProcess> PopViewQueue = new Queue<PopViewProcess>();

        public RenderTextureManager RenderTextureManager
        {
            get { return mRenderTextureManager; }
        }

        /// <summary>
        /// The UI root that every page, control and dialog hangs under; made on first use with its
        /// camera.
        /// </summary>
        public Transform MainPanel
        {
            get
            {
                if (mRoot == null)
                {
                    GameObject root = GameObject.Find("UI Root");
                    if (root == null)
                    {
                        root = new GameObject("UI Root");
                        root.AddComponent<UIRoot>();
                        root.AddComponent<UIPanel>();
                        GameObject cam = new GameObject("Camera");
                        cam.transform.parent = root.transform;
                        cam.AddComponent<Camera>().orthographic = true;
                        cam.AddComponent<UICamera>();
                    }
                    Object.DontDestroyOnLoad(root);
                    mRoot = root.transform;
                    mCamera = root.GetComponentInChildren<Camera>();
                }
                return mRoot;
            }
        }

        public Camera UICamera
        {
            get
            {
                if (mRoot == null) mRoot = MainPanel;
                return mCamera;
            }
        }

        static void Split(string nameWithArg, out string name, out string arg)
        {
            int i = nameWithArg.IndexOf('&');
            name = i < 0 ? nameWithArg : nameWithArg.Substring(0, i);
            arg = i < 0 ? string.Empty : nameWithArg.Substring(i + 1);
        }

        #region loading
        GameObject LoadView(string name)
        {
            GameObject prefab = null;
            Single<ResourceHandler>.Instance.LoadRes(UI_PATH + name, (res) => { prefab = res as GameObject; }, false);
            if (prefab == null)
            {
                Debug.LogWarning("[UIHandler] no view " + name);
                return null;
            }
            GameObject go = Instantiate(prefab, MainPanel, Vector3.zero);
            go.name = name;
            if (go.GetComponent<View>() == null)
            {
                Type type = Type.GetType(name);
                go.AddComponent(type != null && type.IsSubclassOf(typeof(View)) ? type : typeof(View));
            }
            return go;
        }

        public GameObject Instantiate(Object prefab, Transform parent)
        {
            return Object.Instantiate(prefab, parent) as GameObject;
        }

        public GameObject Instantiate(Object prefab, Transform parent, Vector3 localPosition)
        {
            GameObject go = Instantiate(prefab, parent);
            go.transform.localPosition = localPosition;
            return go;
        }
        #endregion

        #region pages
        public string CurrentPageName
        {
            get { return mPageStack.Count > 0 ? mPageStack[mPageStack.Count - 1].name : string.Empty; }
        }

        public string LastPageName
        {
            get { return mPageStack.Count > 1 ? mPageStack[mPageStack.Count - 2].name : string.Empty; }
        }

        /// <summary>
        /// The record of a page, made on first request even before the page is loaded.
        /// </summary>
        public PageInfo GetPageInfo(string name)
        {
            PageInfo info;
            if (!mPages.TryGetValue(name, out info))
            {
                info = new PageInfo();
                info.name = name;
                mPages[name] = info;
            }
            return info;
        }

        public PageInfo GetCurrentPageInfo()
        {
            return mPageStack.Count > 0 ? mPageStack[mPageStack.Count - 1] : null;
        }

        public GameObject GetCurrentPage()
        {
            PageInfo info = GetCurrentPageInfo();
            return info != null && info.view != null ? info.view.gameObject : null;
        }

        public GameObject GetPage(string name)
        {
            PageInfo info;
            return mPages.TryGetValue(name, out info) && info.view != null ? info.view.gameObject : null;
        }

        public bool PageStackContains(string name)
        {
            return mPageStack.Exists(p => p.name == name);
        }

        View LoadPage(PageInfo info)
        {
            if (info.view == null)
            {
                GameObject go = LoadView(info.name);
                if (go == null) return null;
                info.view = go.GetComponent<View>();
                info.life = LIFE_TIMES;
            }
            return info.view;
        }

        public void PreLoadPage(string name, GameObjectCallBack callback, bool active)
        {
            PageInfo info = GetPageInfo(name);
            View view = LoadPage(info);
            if (view == null) return;
            if (!active && !mPageStack.Contains(info))
            {
                view.gameObject.SetActive(false);
            }
            if (callback != null)
            {
                callback(view.gameObject);
            }
        }

        public T ShowPage<T>() where T : View
        {
            ShowPage(typeof(T).Name);
            PageInfo info = GetPageInfo(typeof(T).Name);
            return info.view as T;
        }

        public void ShowPage(string page, string arg)
        {
            ShowPage(string.IsNullOrEmpty(arg) ? page : page + "&" + arg);
        }

        public void ShowPage(string page, GameObjectCallBack callback = null)
        {
            string name, arg;
            Split(page, out name, out arg);
            PageInfo info = GetPageInfo(name);
            View view = LoadPage(info);
            if (view == null) return;
            PageInfo cur = GetCurrentPageInfo();
            if (cur != null && cur != info && cur.view != null)
            {
                cur.view.UnFocusView();
                if (!cur.view.History) mPageStack.Remove(cur);
            }
            mPageStack.Remove(info);
            mPageStack.Add(info);
            info.arg = arg;
            info.pop = false;
            ShowTop(callback);
        }

        /// <summary>
        /// Shows the page that a system-open entry names (its uiName may carry "&arg").
        /// </summary>
        public void ShowPage(int id, string arg = null)
        {
            JDSystemOpen data = StaticDatar.G.m_SystemOpen_dic.GetElement(id);
            if (data != null) ShowPage(data.uiName, arg);
        }

        public void ShowPageDelay(string page, GameObjectCallBack callback = null)
        {
            Single<TimerMgr>.Instance.Wait(0, () => ShowPage(page, callback));
        }

        /// <summary>
        /// Shows the page with only the main page under it, where its back leads.
        /// </summary>
        public void ShowDirectionalPage(string page, GameObjectCallBack callback = null)
        {
            mPageStack.Clear();
            if (!page.StartsWith("MainPage")) mPageStack.Add(GetPageInfo("MainPage"));
            ShowPage(page, callback);
        }

        public void ShowLastPage()
        {
            if (mPageStack.Count <= 1)
            {
                return;
            }
            mPageStack.RemoveAt(mPageStack.Count - 1);
            GetCurrentPageInfo().pop = true;
            ShowTop(null);
        }

        public void HidePage(string name)
        {
            PageInfo info = GetPageInfo(name);
            bool top = info == GetCurrentPageInfo();
            mPageStack.Remove(info);
            UpdatePages();
            if (top && GetCurrentPageInfo() != null)
            {
                SendPageSwitch();
            }
        }

        public void RemovePageInStack(string name)
        {
            mPageStack.RemoveAll(p => p.name == name);
        }

        public void RefreshCurrentPage(string name)
        {
            PageInfo info = GetCurrentPageInfo();
            if (info != null && info.name == name && info.view != null)
            {
                Refresh(info.view);
            }
        }

        void ShowTop(GameObjectCallBack callback)
        {
            PageInfo info = GetCurrentPageInfo();
            View view = LoadPage(info);
            UpdatePages();
            view.arg = info.arg;
            view.SetDepth(PAGE_DEPTH + PAGE_DEPTH_STEP * (mPageStack.Count - 1));
            Action<View> step = (v) =>
            {
                if (v.UISound) SoundMgr.GetSingle().play_se("ui_sheetopen");
                // The callback hands the page its data (SetInfo) before it draws.
                if (callback != null) callback(v.gameObject);
                Refresh(v);
            };
            if (!Single<HotfixManager>.Instance.TryDoHotfix(HotfixPoint.ShowPageCallback, info.name, step, view))
            {
                step(view);
            }
            SendPageSwitch();
        }

        void SendPageSwitch()
        {
            Single<EventManager>.Instance.SendEvent<string>(EVENTTYPE.SWITCH_PAGE.ToString(), CurrentPageName);
        }

        void Refresh(View view)
        {
            if (!Single<HotfixManager>.Instance.TryDoHotfix(HotfixPoint.RefreshView, view.name, (Action<View>)(v => v.RefreshView()), view))
            {
                view.RefreshView();
            }
        }

        /// <summary>
        /// Shows the pages from the top of the stack down to the first full-screen one with their
        /// controls, hides every other page, and destroys hidden pages out of the stack whose life
        /// has run out.
        /// </summary>
        void UpdatePages()
        {
            HashSet<PageInfo> visible = new HashSet<PageInfo>();
            for (int i = mPageStack.Count - 1; i >= 0; i--)
            {
                visible.Add(mPageStack[i]);
                if (mPageStack[i].view == null || mPageStack[i].view.FullScreen) break;
            }
            HashSet<string> controls = new HashSet<string>();
            foreach (PageInfo info in visible)
            {
                foreach (ControlInfo c in info.controls) controls.Add(c.name);
            }
            List<string> dead = new List<string>();
            foreach (PageInfo info in mPages.Values)
            {
                if (info.view == null) continue;
                GameObject go = info.view.gameObject;
                if (visible.Contains(info))
                {
                    info.life = LIFE_TIMES;
                    if (!go.activeSelf) go.SetActive(true);
                    continue;
                }
                if (go.activeSelf)
                {
                    go.SetActive(false);
                    info.view.CloseView();
                    foreach (ControlInfo c in info.controls)
                    {
                        if (!controls.Contains(c.name)) HideControl(c.name);
                    }
                }
                if (!mPageStack.Contains(info) && --info.life <= 0) dead.Add(info.name);
            }
            foreach (string name in dead)
            {
                Object.Destroy(mPages[name].view.gameObject);
                mPages[name].view = null;
            }
            for (int i = mPageStack.Count - 1; i >= 0; i--)
            {
                if (!visible.Contains(mPageStack[i])) continue;
                foreach (ControlInfo c in mPageStack[i].controls)
                {
                    ShowControl(c.name, PAGE_DEPTH + PAGE_DEPTH_STEP * i + c.depth, c.callBack);
                }
            }
        }
        #endregion

        #region controls
        public ControlInfo GetControlInfo(string name)
        {
            ControlInfo info;
            return mControls.TryGetValue(name, out info) ? info : null;
        }

        public GameObject GetControl(string name)
        {
            ControlInfo info = GetControlInfo(name);
            return info != null && info.view != null ? info.view.gameObject : null;
        }

        public bool LoadedControlAndActive(string name)
        {
            GameObject go = GetControl(name);
            return go != null && go.activeSelf;
        }

        public void ShowControl(string control, GameObjectCallBack callback)
        {
            ShowControl(control, -1, callback);
        }

        /// <summary>
        /// Loads the control on first use and shows it ("Name&arg" hands it control_arg); a
        /// negative depth keeps the depth it has.
        /// </summary>
        public void ShowControl(string control, int depth = -1, GameObjectCallBack callback = null)
        {
            if (string.IsNullOrEmpty(control)) return;
            string name, arg;
            Split(control, out name, out arg);
            ControlInfo info = GetControlInfo(name);
            if (info == null)
            {
                info = new ControlInfo();
                info.name = name;
                mControls[name] = info;
            }
            if (info.view == null)
            {
                GameObject go = LoadView(name);
                if (go == null) return;
                info.view = go.GetComponent<View>();
            }
            View view = info.view;
            if (depth >= 0)
            {
                info.depth = depth;
                view.SetDepth(depth);
            }
            view.control_arg = arg;
            info.callBack = callback;
            if (!view.gameObject.activeSelf) view.gameObject.SetActive(true);
            Action<View> step = (v) =>
            {
                if (callback != null) callback(v.gameObject);
                Refresh(v);
            };
            if (!Single<HotfixManager>.Instance.TryDoHotfix(HotfixPoint.ShowControlCallback, name, step, view))
            {
                step(view);
            }
        }

        public void HideControl(string name)
        {
            GameObject go = GetControl(name);
            if (go != null && go.activeSelf)
            {
                go.SetActive(false);
                go.GetComponent<View>().CloseView();
            }
        }

        public void DestroyControl(string name)
        {
            GameObject go = GetControl(name);
            mControls.Remove(name);
            if (go != null) Object.Destroy(go);
        }

        /// <summary>
        /// Hides every control except the global ones.
        /// </summary>
        public void HideAllControl()
        {
            foreach (ControlInfo info in new List<ControlInfo>(mControls.Values))
            {
                if (info.view != null && !info.view.isGlobal) HideControl(info.name);
            }
        }

        /// <summary>
        /// Ties a control to a page: it is shown at depth (above the page) with the page and hidden
        /// with it; callback runs each time it is shown for the page.
        /// </summary>
        public void AddControl(string page, string control, int depth = 0, GameObjectCallBack callback = null)
        {
            PageInfo info = GetPageInfo(page);
            info.controls.RemoveAll(c => c.name == control);
            ControlInfo ci = new ControlInfo();
            ci.name = control;
            ci.depth = depth;
            ci.callBack = callback;
            info.controls.Add(ci);
            int index = mPageStack.IndexOf(info);
            if (index >= 0 && info.view != null && info.view.gameObject.activeInHierarchy)
            {
                ShowControl(control, PAGE_DEPTH + PAGE_DEPTH_STEP * index + depth, callback);
            }
        }
        #endregion

        #region dialogs and pop-up messages
        public void ShowDialog(DialogStyle style, string title, string content, StringCallBack callback = null, string detail = "")
        {
            ShowDialog(style, title, content, callback, false, detail);
        }

        public void ShowDialog(DialogStyle style, string title, int msgId, StringCallBack callback = null)
        {
            ShowDialog(style, title, Localization.Get(msgId), callback);
        }

        /// <summary>
        /// Opens a dialog above everything; onTop puts it above the other open dialogs' tier.
        /// </summary>
        public void ShowDialog(DialogStyle style, string title, string content, StringCallBack callback, bool onTop, string detail = "")
        {
            GameObject go = LoadView("Dialog");
            if (go == null) return;
            mDialogs.RemoveAll(d => d == null);
            mDialogs.Add(go);
            Dialog dialog = go.GetComponent<Dialog>();
            dialog.SetDepth(DIALOG_DEPTH + (onTop ? 50 : 0) + 5 * mDialogs.Count);
            dialog.SetInfo(style, title, content, callback, detail);
        }

        public void DestroyDialog(GameObject dialog)
        {
            mDialogs.Remove(dialog);
            Object.Destroy(dialog);
        }

        public void ShowPopView(int id, float delay = 0)
        {
            ShowPopView(Localization.Get(id), delay);
        }

        /// <summary>
        /// Queues a short message; with a positive delay it joins the queue after that many seconds.
        /// </summary>
        public void ShowPopView(string msg, float delay = 0)
        {
            if (delay > 0) Single<TimerMgr>.Instance.Wait(delay, () => AddPopViewChain(msg));
            else AddPopViewChain(msg);
        }

        public Process AddPopViewChain(string msg)
        {
            PopViewProcess process = new PopViewProcess(msg);
            if (PopViewQueue.Count == 0)
            {
                Single<ProcessManager>.Instance.Add(process);
            }
            PopViewQueue.Enqueue(process);
            return process;
        }
        #endregion

        #region units
        /// <summary>
        /// The prefab of a unit, loaded once and kept.
        /// </summary>
        public GameObject GetUnit(string name)
        {
            GameObject prefab;
            if (!mUnitPrefabs.TryGetValue(name, out prefab) || prefab == null)
            {
                Single<ResourceHandler>.Instance.LoadRes(UNIT_PATH + name, (res) => { prefab = res as GameObject; }, false);
                mUnitPrefabs[name] = prefab;
            }
            return prefab;
        }

        public GameObject GetUnitInstance(string name, Transform parent = null, Vector3 scale = default(Vector3))
        {
            GameObject prefab = GetUnit(name);
            if (prefab == null) return null;
            GameObject go = Instantiate(prefab, parent, Vector3.zero);
            go.name = name;
            go.transform.localScale = scale == Vector3.zero ? Vector3.one : scale;
            return go;
        }

        /// <summary>
        /// Makes a unit under parent with a component of the given type at depth, and joins its
        /// objects to the index of the view that holds it.
        /// </summary>
        public Component CreateUnit(string name, Type type, Transform parent, int depth = 0, UIComponentDict parentDict = null)
        {
            GameObject go = GetUnitInstance(name, parent, Vector3.one);
            if (go == null) return null;
            Component component = go.GetComponent(type) ?? go.AddComponent(type);
            View view = component as View;
            if (view != null)
            {
                view.SetDepth(depth);
                view.ComponentsParent = parentDict;
            }
            return component;
        }
        #endregion

        #region check-in
        static JDSystemOpen FindSystem(string name, string arg)
        {
            JDSystemOpen data;
            if (!string.IsNullOrEmpty(arg) && GameInfo.PageRightDic.TryGetValue(name + "&" + arg, out data)) return data;
            return GameInfo.PageRightDic.TryGetValue(name, out data) ? data : null;
        }

        static string CheckIn(JDSystemOpen data)
        {
            bool open = data == null || data.IsOpen();
            return (open ? "true" : "false") + "&" + (data != null ? data.id : 0) + "&" + (data != null ? data.msg : string.Empty);
        }

        /// <summary>
        /// "true&id&condition" when the system behind the page is open for the player, else
        /// "false&id&condition"; pages with no system-open entry are open.
        /// </summary>
        public string PageCheckIn(string page, string arg = "")
        {
            string name, inner;
            Split(page, out name, out inner);
            return CheckIn(FindSystem(name, string.IsNullOrEmpty(arg) ? inner : arg.TrimEnd('&')));
        }

        public string PageCheckIn(int id)
        {
            return CheckIn(StaticDatar.G.m_SystemOpen_dic.ContainsKey(id) ? StaticDatar.G.m_SystemOpen_dic.GetElement(id) : null);
        }

        /// <summary>
        /// Empty when the page's system is open, else the condition the player has yet to meet.
        /// </summary>
        public string CheckInPage(string target, string arg = "")
        {
            string[] parts = PageCheckIn(target, arg).Split(new char[] { '&' }, 3);
            return parts[0] == "true" ? string.Empty : parts[2];
        }

        public string CheckInPage(int id, string arg)
        {
            string[] parts = PageCheckIn(id).Split(new char[] { '&' }, 3);
            return parts[0] == "true" ? string.Empty : parts[2];
        }

        public bool IsPageCheckIn(string page)
        {
            return string.IsNullOrEmpty(CheckInPage(page));
        }

        public bool IsPageCheckInWithMsg(string page, string arg = "")
        {
            string msg = CheckInPage(page, arg);
            if (string.IsNullOrEmpty(msg)) return true;
            ShowPopView(msg);
            return false;
        }
        #endregion

        #region memory
        /// <summary>
        /// Destroys hidden pages that are out of the back stack and hidden controls that are not
        /// global.
        /// </summary>
        public void ReleaseResource()
        {
            foreach (PageInfo info in mPages.Values)
            {
                if (info.view != null && !info.view.gameObject.activeSelf && !mPageStack.Contains(info))
                {
                    Object.Destroy(info.view.gameObject);
                    info.view = null;
                }
            }
            foreach (ControlInfo info in new List<ControlInfo>(mControls.Values))
            {
                if (info.view != null && !info.view.gameObject.activeSelf && !info.view.isGlobal)
                {
                    DestroyControl(info.name);
                }
            }
            mUnitPrefabs.Clear();
        }

        public void ReleaseResourceByMemory()
        {
            ReleaseResource();
            ClearMemory();
        }

        /// <summary>
        /// Destroys every page, dialog and non-global control and empties the back stack.
        /// </summary>
        public void ReleaseImmediately()
        {
            mPageStack.Clear();
            foreach (PageInfo info in mPages.Values)
            {
                if (info.view != null) Object.Destroy(info.view.gameObject);
            }
            mPages.Clear();
            foreach (GameObject dialog in mDialogs)
            {
                if (dialog != null) Object.Destroy(dialog);
            }
            mDialogs.Clear();
            foreach (ControlInfo info in new List<ControlInfo>(mControls.Values))
            {
                if (info.view == null || !info.view.isGlobal) DestroyControl(info.name);
            }
            PopViewQueue.Clear();
            mUnitPrefabs.Clear();
            ClearMemoryImmediately();
        }

        public void ClearMemory()
        {
            Resources.UnloadUnusedAssets();
        }

        public void ClearMemoryImmediately()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        #endregion
    }
}
