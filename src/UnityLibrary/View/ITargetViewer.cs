/*
 * Viewer bound to a target Type that shows a given object or hides.
 */
namespace UnityLibrary.View
{
	public interface ITargetViewer
	{
		System.Type TargetType { get; }

		bool HideOnAwake { get; }

		void Show(object target);

		void Hide();
	}
}
