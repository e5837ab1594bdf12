// Replacement for RedBlueGames.Tools.TextTyper, written from its callers in src/: types a text into the Text on its GameObject, one character per print delay.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RedBlueGames.Tools.TextTyper {
    public class TextTyper : MonoBehaviour {
        const float DefaultPrintDelay = 0.02f;

        public UnityEvent PrintCompleted = new UnityEvent();

        string fullText = "";
        int printed;
        float delay;
        float timer;
        bool typing;

        public void TypeText(string text, float printDelay = -1f) {
            fullText = text ?? "";
            printed = 0;
            delay = printDelay > 0f ? printDelay : DefaultPrintDelay;
            timer = 0f;
            typing = true;
            Show();
            if (fullText.Length == 0) Complete();
        }

        public void Skip() {
            if (!typing) return;
            printed = fullText.Length;
            Show();
            Complete();
        }

        public void Clear() {
            typing = false;
            fullText = "";
            printed = 0;
            Show();
        }

        void Update() {
            if (!typing) return;
            timer += Time.deltaTime;
            // Every character waits the same delay, and rich-text tags count as characters, so the
            // shown text can end inside a tag; RedBlueGames' TextTyper pauses longer after
            // punctuation and shows tags whole.
            while (timer >= delay && printed < fullText.Length) {
                timer -= delay;
                printed++;
            }
            Show();
            if (printed >= fullText.Length) Complete();
        }

        void Show() {
            Text label = GetComponent<Text>();
            if (label != null) label.text = fullText.Substring(0, printed);
        }

        void Complete() {
            typing = false;
            PrintCompleted.Invoke();
        }
    }
}
