// Stand-in for Unity's UI controls (Selectable, Button, Toggle, Slider, InputField); the host or a test acts on them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Selectable : UIBehaviour {
        Image targetImage;

        public bool interactable { get; set; } = true;

        // The button's own Image, as the target graphic is set up in Unity's editor.
        public Image image {
            get {
                if (targetImage == null) targetImage = GetComponent<Image>();
                return targetImage;
            }
            set { targetImage = value; }
        }

        // Unity's check plus what a pointer needs to reach it: active, enabled, no CanvasGroup above
        // that is non-interactable or lets raycasts through.
        public bool IsInteractable() {
            if (!interactable || !enabled || !gameObject.activeInHierarchy) return false;
            for (Transform t = transform; t != null; t = t.parent) {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && (!group.interactable || !group.blocksRaycasts)) return false;
            }
            return true;
        }
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Stand-in only: a user's click. Runs onClick only when the button can be pressed.
        public bool Click() {
            if (!IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Selectable {
        public class SliderEvent : UnityEvent<float> { }

        float current;

        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value {
            get { return current; }
            set {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class InputField : Selectable {
        public class SubmitEvent : UnityEvent<string> { }

        string content = "";

        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text {
            get { return content; }
            set { content = value ?? ""; }
        }

        // Stand-in only: the user types text (ignored when the field cannot be used).
        public bool SetText(string s) {
            if (!IsInteractable()) return false;
            text = s;
            return true;
        }

        // Stand-in only: the user ends editing; onEndEdit gets the text.
        public bool Submit() {
            if (!IsInteractable()) return false;
            onEndEdit.Invoke(content);
            return true;
        }
    }
}
