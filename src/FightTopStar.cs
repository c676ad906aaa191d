/*
 * Shows the earned result stars with an animation. SetInfo lights the first _star sprites, hides
 * every effect and plays each lit star's animation with Shake as callback. Each Shake call shakes
 * the root, reveals the next effect and plays a sound.
 */
using UnityEngine;

public class FightTopStar : MonoBehaviour 
{
    public UISprite[] star_list;
    public UIAnimController[] ani_list;
    public GameObject[] fx_list;

    public GameObject m_shake_root;
    /// <summary>
    /// Counts Shake callbacks; effects are revealed in callback order starting from index 0.
    /// </summary>
    int m_drop_index = 0;

    // Use this for initialization
    void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetInfo(int _star)
    {
        m_drop_index = 0;
        for (int i = 0; i < star_list.Length; i++ )
        {
            if(i < _star)
            {
                star_list[i].enabled = true;
                // The index loop assumes ani_list and fx_list are at least as long as star_list.
                ani_list[i].Play(Shake);
            }
            else
            {
                star_list[i].enabled = false;
            }

            fx_list[i].SetActive(false);
        }
    }

    void Shake()
    {
        iTween.ShakePosition(m_shake_root, iTween.Hash("amount", new Vector3(0.01f, 0.05f, 0f), "islocal", true, "time", 0.1f));
        // Raises m_drop_index by one per call, so more callbacks than effects would run past
        // fx_list.
        fx_list[m_drop_index].SetActive(true);
        SoundMgr.GetSingle().play_se("ui_mainsuccess");
        m_drop_index++;
    }
}
