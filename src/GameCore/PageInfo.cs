/*
 * What UIHandler keeps about a page: its argument, its view once loaded, and pop, which is set
 * when the page comes back through ShowLastPage and cleared when it is shown afresh, so a page can
 * keep its scroll position on the way back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class PageInfo
    {
        public string name;
        public string arg = string.Empty;
        public View view;

        public GameObject go
        {
            get { return view != null ? view.gameObject : null; }
        }

        public bool pop;
        /// <summary>
        /// Page switches left before a hidden page out of the back stack is destroyed.
        /// </summary>
        public int life;
        /// <summary>
        /// Controls shown with the page: name, depth and the callback AddControl was given.
        /// </summary>
        public List<ControlInfo> controls = new List<ControlInfo>();
    }
}
