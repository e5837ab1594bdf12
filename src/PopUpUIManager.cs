/*
 * Holds the single-text and yes/no popup instances and registers itself as the singleton.
 */
using UnityEngine;

/// PopUp
public class PopUpUIManager : SingletonGeneric<PopUpUIManager> {

    public PopUpUI normalPopUpUI;
    public PopUpUIButton twoSelectPopUpUI;

    private void Awake()
    {
        Instance = this;
    }
}
