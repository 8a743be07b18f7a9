using UnityEngine;
using UnityLibrary.Additions;


namespace UnityLibrary.View
{
    /// <summary>
    /// A view that shows and hides objectToHide, its own GameObject when none is set.
    /// </summary>
    public abstract class BaseViewer : MonoBehaviour, IViewer
    {
        [SerializeField]
        private bool hideOnAwake;

        /// <summary>
        /// The object activated by Show and deactivated by Hide.
        /// </summary>
        [SerializeField]
        protected GameObject objectToHide;

        public bool HideOnAwake
        {
            get
            {
                return hideOnAwake;
            }
        }

        protected virtual void Awake()
        {
            CheckObjectToHide();
            if (HideOnAwake)
            {
                Hide();
            }
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void Show()
        {
            CheckObjectToHide();
            GameObjectHelper.SetActive(objectToHide, true);
        }

        public virtual void Hide()
        {
            CheckObjectToHide();
            GameObjectHelper.SetActive(objectToHide, false);
        }

        /// <summary>
        /// Falls back to the viewer's own GameObject when no objectToHide is set.
        /// </summary>
        protected void CheckObjectToHide()
        {
            if (objectToHide == null)
            {
                objectToHide = gameObject;
            }
        }
    }
}
