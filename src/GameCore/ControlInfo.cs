/*
 * What UIHandler keeps about a control (an overlay view shown by name beside the pages): its view
 * once loaded, its depth, and the callback of the page that showed it last.
 */
namespace GameCore
{
    public class ControlInfo
    {
        public string name;
        public View view;
        public int depth;
        public GameObjectCallBack callBack;
    }
}
