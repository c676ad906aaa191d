/*
 * Spawns a named UI unit under this transform in Awake, either as a View or as a plain GameObject.
 * It then scales the unit and hooks it to a scroll view if one is set. Get returns the View, and
 * UnitGameObject returns the GameObject in both cases.
 */
using UnityEngine;

namespace GameCore
{
    public class UnitCreator : MonoBehaviour
    {
        public bool noneViewType;
        public string unitName;
        public UIComponentDict parentCommentDict;

        private View instance;
        private GameObject _go;

        public UIScrollView scrollView;
        public float scale = 1;

        void Awake()
        {
            // A scale of 0 is treated as 1, so an unset value does not collapse the unit.
            if (scale == 0)
            {
                scale = 1;
            }
            if (!noneViewType)
            {
                instance = UIHandler.Instance.CreateUnit(unitName, typeof(View), transform, 1, parentCommentDict) as View;
                _go = instance.gameObject;
            }
            else
            {
                _go = UIHandler.Instance.GetUnitInstance(unitName, transform, Vector3.one);
            }
            _go.transform.localScale = new Vector3(scale, scale, scale);
            if (scrollView != null)
            {
                _go.AddComponent<UIDragScrollView>().scrollView = scrollView;
            }
        }

        /// <summary>
        /// Returns null when noneViewType is set or when the View is not of type T.
        /// </summary>
        public T Get<T>() where T : View
        {
            return instance as T;
        }

        public GameObject UnitGameObject
        {
            get { return _go; }
        }
    }
}
