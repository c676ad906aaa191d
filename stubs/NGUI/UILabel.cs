// Stand-in for NGUI's UILabel: a widget showing text, with its font size, effect and gradient
// settings kept. Text is measured, not drawn: a character below 128 is half the font size wide,
// any other a whole font size, and colour codes such as [ff0000] and [-] take no room.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    static readonly Regex sSymbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisu]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public int spacingX;
    public int spacingY;
    // Whether colour codes in the text are read as colours rather than shown.
    public bool supportEncoding = true;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            Resize();
        }
    }

    public int fontSize { get { return mFontSize; } set { mFontSize = value; Resize(); } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Resize(); } }

    // The size the text takes, in pixels.
    public Vector2 printedSize
    {
        get
        {
            string[] lines = sSymbols.Replace(mText, "").Split('\n');
            float w = 0f;
            foreach (string line in lines)
            {
                float lw = 0f;
                foreach (char c in line) lw += (c < 128 ? mFontSize * 0.5f : mFontSize) + spacingX;
                w = Mathf.Max(w, lw);
            }
            return new Vector2(w, lines.Length * (mFontSize + spacingY));
        }
    }

    // Shows the item just picked in the popup list that is running its onChange.
    public void SetCurrentSelection()
    {
        if (UIPopupList.current != null) text = UIPopupList.current.value;
    }

    public void UpdateNGUIText()
    {
        NGUIText.finalLineHeight = mFontSize + spacingY;
    }

    void Resize()
    {
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight)
        {
            Vector2 size = printedSize;
            if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(size.x);
            height = Mathf.CeilToInt(size.y);
        }
    }
}
