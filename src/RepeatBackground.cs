/*
 * Tiles a background texture so it covers the screen along one axis. Awake reads the UIRoot's
 * active height and derives the visible width in UI units from the screen aspect. DoReposition
 * runs directly, or once from Update when Reposition is set. It hides the template BgTexture,
 * clones it into Backgrounds as needed, and lays the tiles edge to edge starting at one screen
 * edge. Clones are kept in Backgrounds and reused on later calls.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class RepeatBackground : MonoBehaviour 
{
    public UITexture BgTexture;
    public List<UITexture> Backgrounds = new List<UITexture>();
    public bool Reposition;
    public UIGrid.Arrangement Direction;
    private int mHeight;
    private int mWidth;
    void Awake()
    {
        // Requires a GameObject named "UI Root" that has a UIRoot component.
        UIRoot root = GameObject.Find("UI Root").GetComponent<UIRoot>();
        mHeight = root.activeHeight;
        // Example: an active height of 720 on a 1080x2340 screen gives 720/1080*2340 = 1560 UI
        // units of width.
        mWidth = Mathf.CeilToInt((float)root.activeHeight /(float)Screen.height * Screen.width);
    }
    public void DoReposition()
    {
        switch (Direction)
        {
            case UIGrid.Arrangement.Horizontal:
                {
                    BgTexture.MakePixelPerfect();
                    BgTexture.height = mHeight;
                    BgTexture.pivot = UIWidget.Pivot.Center;

                    BgTexture.gameObject.SetActive(false);

                    // Rounded up so the last tile may overhang; 1560 wide with 512-wide tiles
                    // gives 4 tiles.
                    int count = Mathf.CeilToInt(mWidth/ (float)BgTexture.width);

                    // Places the first tile's centre half a tile in from the left edge:
                    // (-1560+512)/2 = -524, then each tile steps by one width (-524, -12, 500,
                    // 1012).
                    Vector3 startPos = (Vector3.left * mWidth + Vector3.right * BgTexture.width) / 2;
                    for (int i = 0; i < count; i++)
                    {
                        if (i >= Backgrounds.Count)
                        {
                            // New tiles are cloned from the template only when the list is shorter
                            // than the count needed.
                            UITexture clone = Single<UIHandler>.Instance.Instantiate(BgTexture.gameObject, transform).GetComponent<UITexture>();
                            Backgrounds.Add(clone);
                        }
                        Backgrounds[i].MakePixelPerfect();
                        Backgrounds[i].height = mHeight;
                        Backgrounds[i].pivot = UIWidget.Pivot.Center;

                        Backgrounds[i].transform.localPosition = startPos + Vector3.right * BgTexture.width * i;
                        Backgrounds[i].gameObject.SetActive(true);
                    }
                }
                break;
            case UIGrid.Arrangement.Vertical:
                {
                    BgTexture.MakePixelPerfect();
                    BgTexture.width = mWidth;
                    BgTexture.pivot = UIWidget.Pivot.Center;

                    BgTexture.gameObject.SetActive(false);

                    int count = Mathf.CeilToInt(mHeight / (float)BgTexture.height);

                    // Mirrors the horizontal case: the first tile's top edge meets the top of the
                    // screen and tiles step downward.
                    Vector3 startPos = (Vector3.up * mHeight + Vector3.down * BgTexture.height) / 2;
                    for (int i = 0; i < count; i++)
                    {
                        if (i >= Backgrounds.Count)
                        {
                            UITexture clone = Single<UIHandler>.Instance.Instantiate(BgTexture.gameObject, transform).GetComponent<UITexture>();
                            Backgrounds.Add(clone);
                        }
                        Backgrounds[i].MakePixelPerfect();
                        Backgrounds[i].width = mWidth;
                        Backgrounds[i].pivot = UIWidget.Pivot.Center;

                        Backgrounds[i].transform.localPosition = startPos + Vector3.down * BgTexture.height * i;
                        Backgrounds[i].gameObject.SetActive(true);
                    }
                }
                break;

        }
        
    }
    void Update()
    {
        // Reposition acts as a one-shot request, cleared after a single layout pass.
        if (Reposition)
        {
            DoReposition();
            Reposition = false;
        }
    }
}
