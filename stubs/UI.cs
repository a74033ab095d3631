// Stand-in for Unity's UI (UnityEngine.UI, CanvasGroup, Canvas): not the real Unity. Widgets keep
// their state; nothing is drawn and input arrives from the host.
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;

        public float alpha
        {
            get => groupAlpha;
            set => groupAlpha = Mathf.Clamp01(value);
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        // Its own flag and every enabled CanvasGroup on it or above it allow interaction.
        public bool IsInteractable()
        {
            // Walks up to the root without stopping. Unity's CanvasGroup also has
            // ignoreParentGroups, and a group with that flag set ends the walk.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                }
            }
            return interactable;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // The value always stays within minValue..maxValue.
    public class Slider : Selectable
    {
        float min, max = 1f, current;

        public float minValue
        {
            get => min;
            set
            {
                min = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, min, max);
        }
    }

    public class Toggle : Selectable
    {
        public Graphic graphic;
        /// <summary>
        /// A plain flag: setting it raises no event, unlike Unity's Toggle, which calls
        /// onValueChanged.
        /// </summary>
        public bool isOn { get; set; }
    }
}
