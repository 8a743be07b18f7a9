using System;


namespace UnityLibrary.View
{
    /// <summary>
    /// A view shown for a target of type T; it keeps the target it shows.
    /// </summary>
    public abstract class BaseTargetViewer<T> : BaseViewer, ITargetViewer
    {
        public T Target { get; protected set; }

        public Type TargetType
        {
            get
            {
                return typeof(T);
            }
        }

        /// <summary>
        /// Keeps the target (null included) and shows the view.
        /// </summary>
        public virtual void Show(T target)
        {
            Target = target;
            Show();
        }

        void ITargetViewer.Show(object target)
        {
            Show((T)target);
        }
    }
}
