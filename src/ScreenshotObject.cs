/*
 * Inspector tool for capturing models: it fills each category's model list from a Resources
 * folder, instantiates the selected prefab under modelGenPos, and lets buttons move the instance
 * or rotate its parent. The selection is a category number plus an index into that category's
 * list; both setters wrap around, and GenModel rebuilds from the current pair. Navigation methods
 * change the selection, rebuild the instance, then refresh the name fields shown in the Inspector.
 * petCapture switches both the placement of a new instance and the rotation axis.
 */
using System.Collections.Generic;
using UnityEngine;
using BasicTools.ButtonInspector;
using System.IO;
using System;

public class ScreenshotObject : MonoBehaviour {
    [Header("ScreenShot Path")]
    public string screenShotPath = null;

    [Space]
    [Header("Manager Info")]
    public string currentCategoryName = null;
    public string currentModelName = null;
    public GameObject currentGameObj = null;

    [SerializeField]
    private int currentCategoryNum = 0;
    [SerializeField]
    private int currentIndex = 0;

    [Header("Model Object")]
    public Transform modelGenPos = null;
    public List<CategoryClass> categoryClasses;

    [Serializable]
    public class CategoryClass {
        public string categoryName;
        public List<GameObject> model;
        public string modelPath;
    }

    [SerializeField]
    private float rotSpeed = 1f;
    [SerializeField]
    private float moveSpeed = 1f;
    [Header("Option")]
    public bool petCapture = false;

    [Button("Load Resource", "LoadResource")]
    public bool loadResource = false;

    /// <summary>
    /// Categories whose modelPath is not the empty string get their model list replaced by every
    /// GameObject in that Resources folder; others keep the models assigned in the Inspector.
    /// </summary>
    public void LoadResource() {
        foreach (CategoryClass category in categoryClasses) {
            if (category.modelPath != string.Empty)
            {
                GameObject[] prefabs = Resources.LoadAll<GameObject>(category.modelPath);
                category.model.Clear();
                foreach (GameObject prefab in prefabs)
                {
                    category.model.Add(prefab);
                }
            }
        }
    }

    public int CurrentIndex {
        get {
            return currentIndex;
        }
        set {
            // Wraps only one step past either end, not by modulo: with 25 models, 20 + 10 = 30
            // becomes 0 and 3 - 10 = -7 becomes 24. The count comes from the current category, so
            // set the category first.
            currentIndex = value;

            int totalCategoryCnt = categoryClasses[CurrentCategoryNum].model.Count;
            if (currentIndex < 0) {
                currentIndex = totalCategoryCnt - 1;
            }

            if (currentIndex > totalCategoryCnt - 1) {
                currentIndex = 0;
            }
        }
    }

    public int CurrentCategoryNum {
        get {
            return currentCategoryNum;
        }
        set {
            // Same end-wrap as CurrentIndex, over the number of categories.
            currentCategoryNum = value;

            int totalCategoryCnt = categoryClasses.Count;  
            if (currentCategoryNum < 0) {
                currentCategoryNum = totalCategoryCnt - 1;
            }

            if (currentCategoryNum > totalCategoryCnt - 1) {
                currentCategoryNum = 0;
            }
        }
    }

    /// <summary>
    /// Unity also calls this when Inspector values change; those edits write the fields directly
    /// and bypass the wrapping setters.
    /// </summary>
    public void OnValidate() {
        if (categoryClasses.Count != 0) {
            currentCategoryName = categoryClasses[CurrentCategoryNum].categoryName; 
            currentModelName = categoryClasses[CurrentCategoryNum].model[CurrentIndex].name;
        }
    }

    public void GenModel() {
        DestroyImmediate(currentGameObj);
        currentGameObj = null;

        // The new instance is parented with its world position kept, then its local transform is
        // set below.
        GameObject tempGameObj = Instantiate(categoryClasses[CurrentCategoryNum].model[CurrentIndex]);
        tempGameObj.transform.SetParent(modelGenPos);

        Vector3 tempPos = categoryClasses[CurrentCategoryNum].model[CurrentIndex].transform.localPosition;
        Quaternion tempRot = categoryClasses[CurrentCategoryNum].model[CurrentIndex].transform.localRotation;

        // Pet mode resets rotation, position and scale to the parent's origin; otherwise the
        // prefab's own local rotation and position are copied and scale is left as SetParent made
        // it.
        if (petCapture) {
            tempGameObj.transform.localRotation = Quaternion.identity;
            tempGameObj.transform.localPosition = Vector3.zero;
            tempGameObj.transform.localScale = Vector3.one;
        }
        else {
            tempGameObj.transform.localRotation = Quaternion.identity;
            tempGameObj.transform.localRotation = tempRot;

            tempGameObj.transform.localPosition = Vector3.zero;
            tempGameObj.transform.localPosition = tempPos;

         }

        currentGameObj = tempGameObj;
    }

    /// <summary>
    /// Moves the instance by moveSpeed world units per call along world x; the other moves use
    /// world x or z the same way.
    /// </summary>
    public void LeftMove() {
        if (currentGameObj != null) {
            currentGameObj.transform.Translate(Vector3.left * moveSpeed, Space.World);
        }
    }

    public void RightMove() {
        if (currentGameObj != null) {
            currentGameObj.transform.Translate(Vector3.right * moveSpeed, Space.World);
        }
    }

    public void UpMove() {
        if (currentGameObj != null) {
            currentGameObj.transform.Translate(Vector3.forward * moveSpeed, Space.World);
        }
    }

    public void DownMove() {
        if (currentGameObj != null) {
            currentGameObj.transform.Translate(-Vector3.forward * moveSpeed, Space.World);
        }
    }

    /// <summary>
    /// Rotates the parent modelGenPos, not the instance, by rotSpeed degrees per call: around world
    /// up in pet mode, world forward otherwise. Does nothing when no instance exists.
    /// </summary>
    public void LeftRot() {
        if (currentGameObj != null) {
            if (petCapture) {
                modelGenPos.transform.Rotate(Vector3.up * rotSpeed, Space.World);
            }
            else {
                modelGenPos.transform.Rotate(Vector3.forward * rotSpeed, Space.World);
            }
        }
    }

    public void RightRot() {
        if (currentGameObj != null) {
            if (petCapture) {
                modelGenPos.transform.Rotate(-Vector3.up * rotSpeed, Space.World);
            }
            else {
                modelGenPos.transform.Rotate(-Vector3.forward * rotSpeed, Space.World);
            }
        }
    }

    public void NextModel(bool faster = false) {
        if (faster) {
            CurrentIndex += 10;
        }
        else {
            CurrentIndex++;
        }
        GenModel();
        
        // Refreshes the Inspector names; Prev and category moves refresh them through OnValidate.
        currentCategoryName = categoryClasses[CurrentCategoryNum].categoryName;
        currentModelName = categoryClasses[CurrentCategoryNum].model[CurrentIndex].name;
    }

    public void PrevModel(bool faster = false) {
        if (faster) {
            CurrentIndex -= 10;
        }
        else {
            CurrentIndex--;
        }
        GenModel();
        OnValidate();
    }

    public void NextCategory() {
        CurrentCategoryNum++;
        // The category changes first so that the index reset checks against the new category's
        // count.
        CurrentIndex = 0;
        GenModel();
        OnValidate();
    }

    public void PrevCategory() {
        CurrentCategoryNum--;
        CurrentIndex = 0;
        GenModel();
        OnValidate();
    }

    public void RemoveModel()
    {
        if (currentGameObj != null)
        {
            DestroyImmediate(currentGameObj);
            currentGameObj = null;
        }
    } 

}
