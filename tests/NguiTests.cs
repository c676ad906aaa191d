// The NGUI stand-in as the program's own scripts drive it: a click on a button runs the
// delegate that the script bound with its parameter, the grid lines up the active entries, and
// the text tables appended at start give the program's strings by key.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NguiTests
{
    /// <summary>
    /// Builds a button with a child UILabel, the shape that the selecter clones for each entry and
    /// each group.
    /// </summary>
    static GameObject Button(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<UIButton>();
        GameObject label = new GameObject("Label");
        label.transform.parent = go.transform;
        label.AddComponent<UILabel>();
        return go;
    }

    /// <summary>
    /// Wires the panel by hand: the entries are cloned under the grid, the groups under the panel
    /// itself, from the two button prefabs.
    /// </summary>
    static ToolUiSelecterPanel Selecter()
    {
        GameObject panel = new GameObject("Selecter");
        ToolUiSelecterPanel sel = panel.AddComponent<ToolUiSelecterPanel>();
        GameObject grid = new GameObject("Grid");
        grid.transform.parent = panel.transform;
        sel.m_grid = grid.AddComponent<UIGrid>();
        sel.m_unit_root = grid.transform;
        sel.m_group_root = panel.transform;
        sel.m_unit_pref = Button("Unit");
        sel.m_group_pref = Button("Group");
        return sel;
    }

    [Fact]
    public void ClickingAnEntryCallsTheSelectionWithItsIndex()
    {
        ToolUiSelecterPanel sel = Selecter();
        // Starts at -1 so that a click that reached no delegate would show.
        int picked = -1;
        sel.SetInfo(new List<string> { "a", "b", "c" }, i => picked = i, false, 0);
        // The entries are children of the unit root in list order, so child 1 is "b".
        GameObject second = sel.m_unit_root.GetChild(1).gameObject;
        Assert.Equal("b", second.GetComponentInChildren<UILabel>().text);

        UICamera.Notify(second, "OnClick", null);
        Assert.Equal(1, picked);

        second.GetComponent<UIButton>().isEnabled = false;
        UICamera.Notify(sel.m_unit_root.GetChild(1).gameObject, "OnClick", null);
        // The third entry's delegate still runs after the second is disabled, passing its index 2.
        UICamera.Notify(sel.m_unit_root.GetChild(2).gameObject, "OnClick", null);
        Assert.Equal(2, picked);
    }

    [Fact]
    public void PickingAGroupLinesUpOnlyItsEntries()
    {
        ToolUiSelecterPanel sel = Selecter();
        // Each group covers the entries from bindex to eindex: "1-2" covers indexes 0 and 1, and
        // "3-4" covers 2 and 3.
        var groups = new List<TuspInfo> { new TuspInfo { tip = "1-2", bindex = 0, eindex = 1 }, new TuspInfo { tip = "3-4", bindex = 2, eindex = 3 } };
        sel.SetInfo(new List<string> { "a", "b", "c", "d" }, i => { }, false, 0, groups);
        Transform units = sel.m_unit_root;
        // The grid places entries 200 apart along x, so the second entry sits at x 200.
        Assert.Equal(new Vector3(200, 0, 0), units.GetChild(1).localPosition);

        // Child 0 of the group root is the Grid, so child 2 is the second group, "3-4".
        UICamera.Notify(sel.m_group_root.GetChild(2).gameObject, "OnClick", null);
        Assert.False(units.GetChild(0).gameObject.activeSelf);
        // Once entry 0 is hidden, the grid lines up only entries 2 and 3, at x 0 and x 200.
        Assert.Equal(Vector3.zero, units.GetChild(2).localPosition);
        Assert.Equal(new Vector3(200, 0, 0), units.GetChild(3).localPosition);
    }

    [Fact]
    public void TextTablesAppendedAtStartResolveByKey()
    {
        TextReference tr = Resources.Load<TextReference>("LocalDynamicRes/MsgListRef");
        // Appends each table the reference lists, in its order, before any key is looked up.
        foreach (TextAsset ta in tr.targetList) Localization.Append(ta);
        // GetStr returns a missing key unchanged, as the next line shows, so any other result
        // means the key was found.
        Assert.NotEqual("4024", StaticDataMgr.GetStr(4024));
        Assert.Equal("NoSuchKey", StaticDataMgr.GetStr("NoSuchKey"));
    }
}
