/*
 * Provides an in-game Lua console toggled by releasing backquote or pressing Escape. Each frame
 * while enabled, it shows the history of run scripts in a 600×200 scroll view, with an input area
 * below. The DoString button runs the input through LuaEngine.Interpret, appends it to the history
 * and clears the box.
 */
using LuaInterfaceWrapper;
using UnityEngine;

/// <summary>
/// Lua控制台
/// </summary>
public class LuaConsole : MonoBehaviour
{

    bool mEnable = false;

    string mInputScript = string.Empty;

    string mOutputScript = string.Empty;

    public bool Enable
    {
        get { return mEnable; }
        set { mEnable = value; }
    }
	
    void OnGUI()
    {
        if (!mEnable)
            return;

        scrollViewVector = GUILayout.BeginScrollView(scrollViewVector, GUILayout.Width(600), GUILayout.Height(200));
        GUILayout.Label(mOutputScript);
        GUILayout.EndScrollView();

        mInputScript = GUI.TextArea(new Rect(0, 200, 600, 200), mInputScript);

        if (GUI.Button(new Rect(0, 400, 600, 50), "DoString"))
        {
            LuaEngine.Instance.Interpret(mInputScript);

            mOutputScript += mInputScript + "\n";
            mInputScript = string.Empty;
        }
    }

    private Vector2 scrollViewVector = Vector2.zero;

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.BackQuote) || Input.GetKeyDown(KeyCode.Escape))
        {
            mEnable = !mEnable;
        }
    }
}
