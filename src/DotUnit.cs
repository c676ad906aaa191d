/*
 * Keeps a pool of Dot instances cloned from the hidden model, shows and indexes the first MAX of
 * them in the grid, and passes a state id to each one shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class DotUnit : Node
{

	public GameObject model;
	public UIGrid grid;
	public List<Dot> dots = new List<Dot>();
	public int MAX = 10;

	/// <summary>
	/// Reuses existing dots and clones only the shortfall, so a smaller max hides the extras
	/// instead of destroying them; e.g. Init(3) after Init(5) leaves dots 3 and 4 inactive. It must
	/// run before UpdateState so that dots holds at least MAX entries.
	/// </summary>
	public void Init (int max=10)
	{
		MAX = max;
		model.SetActive(false);
                int index = 0;
		for (int i = 0; i < MAX; ++i) {
                    if (i >= dots.Count) {
					dots.Add (UIHandler.Instance.Instantiate (model, Trans).GetComponent<Dot> ());
                    }
                        dots[i].NodeIndex = i;
                        ++index;
                        dots[i].Go.SetActive(true);
		}
                for (; index < dots.Count; ++index)
                {
                    dots[index].Go.SetActive(false);
		}
		grid.Reposition ();
	}

	public void UpdateState (int id)
	{
		for (int i = 0; i < MAX; ++i) {
			dots [i].UpdateState (id);
		}
	}
}
