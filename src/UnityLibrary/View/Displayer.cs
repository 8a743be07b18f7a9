using System;
using System.Collections.Generic;
using System.Linq;


namespace UnityLibrary.View
{
    /// <summary>
    /// Shows data in the scene's target viewers whose TargetType is the data's type.
    /// </summary>
    public sealed class Displayer
    {
        public void Display(object data)
        {
            foreach (var viewer in FindViewers(data.GetType()))
            {
                viewer.Show(data);
            }
        }

        /// <summary>
        /// Shows target.Target in the viewers of target.TargetType.
        /// </summary>
        public void DisplayViewerWithTarget(IViewerTarget target)
        {
            foreach (var viewer in FindViewers(target.TargetType))
            {
                viewer.Show(target.Target);
            }
        }

        public void Hide(Type targetType)
        {
            foreach (var viewer in FindViewers(targetType))
            {
                viewer.Hide();
            }
        }

        /// <summary>
        /// Viewers are looked up in the scene on each call, also on inactive objects, so a viewer
        /// that hid its own GameObject is still found.
        /// </summary>
        private static List<ITargetViewer> FindViewers(Type targetType)
        {
            return UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>(true)
                .OfType<ITargetViewer>()
                .Where(v => v.TargetType == targetType)
                .ToList();
        }
    }
}
