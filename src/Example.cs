/*
 * Inspector buttons call debug to log a line and change to set text.
 */
using BasicTools.ButtonInspector;
using UnityEngine;

public class Example : MonoBehaviour
{
    [Button("Button: Hello World", "debug")] public bool button_1;
    [Button("Button: Undo register", "change", true)] public bool button_2;
    public string text;

    public void debug()
    {
        Debug.Log("Hello World!");
    }

    public void change()
    {
        // Integer Random.Range excludes 26, so the index stays within the 26 letters.
        text = "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[Random.Range(0, 26)].ToString();
    }
}
