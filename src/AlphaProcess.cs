/*
 * Fades every UISprite and UILabel under a game object, inactive ones included, from a start alpha
 * to a target alpha over a duration. Start must run before Update, since it collects the widgets
 * and sets them to the start value.
 */
using UnityEngine;

public class AlphaProcess : Process {
	
	protected GameObject mGO;
    protected float mFrom;
    protected float mTo;
	protected float mCurrent;
	protected UISprite[] mSprites;
	protected UILabel[] mLabels;

    public AlphaProcess(GameObject go, float from,float to, float duration)
    {
        mGO = go;
        mFrom = from;
        mTo = to;
        mTimeout = duration;
    }

	public AlphaProcess(GameObject go, float to, float duration)
	{
		mGO = go;
		// The start alpha comes from a UIWidget on the object itself, not from its children.
		mFrom = mGO.GetComponent<UIWidget>().color.a;
		mTo = to;
		mTimeout = duration;
	}

	public override void Start(){
		base.Start ();
		mCurrent = mFrom;
		mSprites = mGO.GetComponentsInChildren<UISprite> (true);
		mLabels = mGO.GetComponentsInChildren<UILabel>(true);
		for(int index=0;index<mSprites.Length;index++)
		{
			mSprites[index].alpha = mFrom;
		}
		for (int index=0; index<mLabels.Length; index++) {
			mLabels[index].alpha = mFrom;
		}
	}

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // Lerp clamps the fraction: fading from 1 to 0 over 2 seconds, 0.5 seconds elapsed gives
        // 0.75.
        mCurrent = Mathf.Lerp(mFrom, mTo, mElapsed / mTimeout);
		
		for(int index=0;index<mSprites.Length;index++)
		{
			mSprites[index].alpha =mCurrent;
		}

		for (int index=0; index<mLabels.Length; index++) {
			mLabels[index].alpha = mCurrent;
		}
    }
	
	public override bool IsFinished(){
		return base.IsFinished () && mElapsed>mTimeout;
	}

	
}
