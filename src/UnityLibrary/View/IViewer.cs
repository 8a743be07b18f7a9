/*
 * View that can be shown and hidden, with a flag for hiding on Awake.
 */
namespace UnityLibrary.View
{
    public interface IViewer
    {
        bool HideOnAwake { get; }

        void Show();

        void Hide();
    }
}
