/*
 * A Node component exposing a list of UISprite icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomAnim : Node
{
	public List<UISprite> icons;

	public void SetInfo (ItemGroupInfo group){
	}


	private void Start ()
	{
	
	}
	
	private void Update ()
	{
	
	}
	public void PlayAnim ()
	{

	}
}
