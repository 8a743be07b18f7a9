/*
 * Lets callers set UI elements that may be unassigned without checks of their own; a missing
 * element makes each setter a silent no-op.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UnityLibrary.Additions
{
    /// <summary>
    /// Setters for UI elements that do nothing when the element is missing.
    /// </summary>
    public static class GUIHelper
    {
        public static void SetText(Text text, string value)
        {
            // Unity's overloaded inequality also treats a destroyed Text as null, so a label that
            // is already destroyed is skipped as well.
            if (text != null)
            {
                text.text = value;
            }
        }

        public static void SetText(Text text, int value)
        {
            // Converts with ToString and passes the result on, so the null check lives only in the
            // string overload.
            SetText(text, value.ToString());
        }

        public static void SetImageSprite(Image image, Sprite sprite)
        {
            if (image != null)
            {
                image.sprite = sprite;
            }
        }

        public static void SetButtonInteractable(Button button, bool interactable)
        {
            if (button != null)
            {
                button.interactable = interactable;
            }
        }

        public static void SetSlider(Slider slider, float value)
        {
            if (slider != null)
            {
                slider.value = value;
            }
        }
    }
}
