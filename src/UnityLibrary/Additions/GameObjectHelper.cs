using UnityEngine;


namespace UnityLibrary.Additions
{
    /// <summary>
    /// Activation that does nothing when the object is missing.
    /// </summary>
    public static class GameObjectHelper
    {
        public static void SetActive(GameObject gameObject, bool active)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Activates or deactivates the GameObject the component sits on.
        /// </summary>
        public static void SetActive(this Component component, bool active)
        {
            if (component != null)
            {
                component.gameObject.SetActive(active);
            }
        }
    }
}
