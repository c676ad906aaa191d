/*
 * Loads the game's scenes one at a time; the scene loaded already is kept. LoadAsync shows the loader control when asked, loads the
 * scene through the engine while reporting Progress to the loader, puts in the scene's objects
 * (the view Resources/Scenes/<name>), hides the loader it showed and calls back once it is in.
 * Tasks pushed meanwhile wait for the load and then run one after another, each handing on to the
 * next through its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class SceneMgr : Single<SceneMgr>
    {
        string mCurrent = string.Empty;
        bool mLoading = false;
        bool mTaskRunning = false;
        Queue<Action<Action>> mTasks = new Queue<Action<Action>>();

        public float Progress { get; private set; }

        public bool Loaded(string name)
        {
            return !mLoading && mCurrent == name;
        }

        public void SetTip(string tip)
        {
            GameObject go = Single<UIHandler>.Instance.GetControl("LoaderControl");
            if (go != null)
            {
                go.GetComponent<LoaderControl>().SetTip(tip);
            }
        }

        public void LoadAsync(string name, CallBack onLoaded = null, bool needTip = true, bool needBlackCover = true, bool unloadUnused = true)
        {
            // The scene that stands loaded is kept, with what was put in it since (the lobby's players).
            if (Loaded(name))
            {
                if (onLoaded != null)
                {
                    onLoaded();
                }
                RunTasks();
                return;
            }
            CoroutineService.Start(Load(name, onLoaded, needTip, unloadUnused));
        }

        IEnumerator Load(string name, CallBack onLoaded, bool needTip, bool unloadUnused)
        {
            mLoading = true;
            Progress = 0;
            LoaderControl loader = null;
            if (needTip)
            {
                Single<UIHandler>.Instance.ShowControl("LoaderControl", (GameObject go) => { loader = go.GetComponent<LoaderControl>(); });
            }
            AsyncOperation op = Application.LoadLevelAsync(name);
            while (op != null && !op.isDone)
            {
                Progress = op.progress;
                if (loader != null) loader.UpdateProgress(Progress);
                yield return null;
            }
            GameObject scene = Resources.Load<GameObject>("Scenes/" + name);
            if (scene != null)
            {
                UnityEngine.Object.Instantiate(scene).name = name;
            }
            if (unloadUnused)
            {
                Resources.UnloadUnusedAssets();
            }
            mCurrent = name;
            Progress = 1;
            if (loader != null) loader.UpdateProgress(1);
            mLoading = false;
            if (needTip)
            {
                Single<UIHandler>.Instance.HideControl("LoaderControl");
            }
            if (onLoaded != null)
            {
                onLoaded();
            }
            RunTasks();
        }

        public void PushTask(Action<Action> task)
        {
            mTasks.Enqueue(task);
            RunTasks();
        }

        void RunTasks()
        {
            if (mLoading || mTaskRunning || mTasks.Count == 0)
            {
                return;
            }
            mTaskRunning = true;
            Action<Action> task = mTasks.Dequeue();
            task(() =>
            {
                mTaskRunning = false;
                RunTasks();
            });
        }
    }
}
