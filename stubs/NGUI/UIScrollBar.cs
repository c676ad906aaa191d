// Stand-in for NGUI's UIScrollBar: the progress bar beside a scroll view.
public class UIScrollBar : UIProgressBar
{
}
