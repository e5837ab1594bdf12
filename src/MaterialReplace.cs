/*
 * Inspector buttons that swap renderer materials by name using a MaterialInfoNode list, then
 * remove this component. ChangeMat handles this object's MeshRenderer, or its SkinnedMeshRenderer
 * when there is no MeshRenderer. ChangeMatChild walks every MeshRenderer found by
 * GetComponentsInChildren, and changeInstance writes each slot's shared material back unchanged.
 * Each method fills a new array the length of sharedMaterials and assigns it whole, because
 * Unity's sharedMaterials getter returns a copy, so writing into a single slot of it would not
 * change the renderer.
 */
using UnityEngine;
using BasicTools.ButtonInspector;


/// <summary>
/// 에디터 전용 - 별도 수정 사항
/// </summary>
public class MaterialReplace : MonoBehaviour
{
    /// <summary>
    /// Working references set by each button method before use; none of the methods relies on a
    /// value left from an earlier call.
    /// </summary>
    MeshRenderer renderObj;
    SkinnedMeshRenderer skinedMesh;

    // ScriptableObject 사용
    public MaterialInfoNode matInfo;

    /// <summary>
    /// The second argument matches a method name in this class, so renaming a method means updating
    /// this string too; the same holds for the two buttons below.
    /// </summary>
    [Button("Change Mat", "ChangeMat", true)]
    public bool changeMat;

    [Button("Change Mat Child ALL", "ChangeMatChild", true)]
    public bool changeMatChildALL;

    [Button("Change Instance All", "changeInstance", true)]
    public bool changeIns;

    /// <summary>
    /// Each slot takes the first list entry whose matName equals the slot material's name;
    /// unmatched slots keep their material. For example, slots [A, B] with one entry mapping B to
    /// B2 give [A, B2].
    /// </summary>
    public void ChangeMat()
    {
        // Placeholder only; replaced by a correctly sized array once a renderer is found.
        Material[] replaceMat = new Material[] { };

        // renderObj이 먼저임
        renderObj = GetComponent<MeshRenderer>();

        // 메터리얼 체인지 준비
        if (renderObj != null)
        {
            // Only the shared materials are read: reading materials in edit mode creates instances,
            // whose names carry a suffix and never match the asset names in the list.
            replaceMat = new Material[renderObj.sharedMaterials.Length];

            // Each access to sharedMaterials yields a fresh copy, so the renderer stays untouched
            // until the single assignment after the loop.
            for (int i = 0; i < renderObj.sharedMaterials.Length; i++)
            {
                foreach (var iMat in matInfo.matInfoList)
                {
                    if (renderObj.sharedMaterials[i].name == iMat.matName)
                    {
                        replaceMat[i] = iMat.mat;
                        break;
                    }
                }

                // A null here means no entry matched, or the matching entry had no material;
                // either way, the current material is kept.
                if (replaceMat[i] == null)
                {
                    replaceMat[i] = renderObj.sharedMaterials[i];
                }
            }

            // 매터리얼 교체
            renderObj.sharedMaterials = replaceMat;
        }
        else
        {
            // renderObj 아니면 skinedMesh
            skinedMesh = GetComponent<SkinnedMeshRenderer>();

            // With neither renderer type present, nothing changes, but the component is still
            // destroyed below.
            if (skinedMesh != null)
            {
                replaceMat = new Material[skinedMesh.sharedMaterials.Length];

                for (int i = 0; i < skinedMesh.sharedMaterials.Length; i++)
                {
                    foreach (var iMat in matInfo.matInfoList)
                    {
                        if (skinedMesh.sharedMaterials[i].name == iMat.matName)
                        {
                            replaceMat[i] = iMat.mat;
                            break;
                        }
                    }

                    if (replaceMat[i] == null)
                    {
                        replaceMat[i] = skinedMesh.sharedMaterials[i];
                    }
                }

                // 매터리얼 교체
                skinedMesh.sharedMaterials = replaceMat;
            }
        }


        // Destroys this MaterialReplace component, not the GameObject, so each added instance can
        // apply its swap only once.
        DestroyImmediate(this);
    }

    /// <summary>
    /// Applies the same name matching to each MeshRenderer that GetComponentsInChildren returns,
    /// including one on this object; loopCount indexes the same array the foreach walks.
    /// </summary>
    public void ChangeMatChild()
    {
        var allChild = GetComponentsInChildren<MeshRenderer>();

        int loopCount = 0;

        foreach (var iObj in allChild)
        {
            Material[] replaceMat = new Material[] { };

            // renderObj이 먼저임
            renderObj = allChild[loopCount];

            // 메터리얼 체인지 준비
            if (renderObj != null)
            {
                replaceMat = new Material[renderObj.sharedMaterials.Length];

                for (int i = 0; i < renderObj.sharedMaterials.Length; i++)
                {
                    foreach (var iMat in matInfo.matInfoList)
                    {
                        if (renderObj.sharedMaterials[i].name == iMat.matName)
                        {
                            replaceMat[i] = iMat.mat;
                            break;
                        }
                    }

                    if (replaceMat[i] == null)
                    {
                        replaceMat[i] = renderObj.sharedMaterials[i];
                    }
                }

                // 매터리얼 교체
                renderObj.sharedMaterials = replaceMat;
            }
            else
            {
                // renderObj 아니면 skinedMesh
                skinedMesh = GetComponent<SkinnedMeshRenderer>();

                if (skinedMesh != null)
                {
                    replaceMat = new Material[skinedMesh.sharedMaterials.Length];
                }

                for (int i = 0; i < skinedMesh.sharedMaterials.Length; i++)
                {
                    foreach (var iMat in matInfo.matInfoList)
                    {
                        if (skinedMesh.sharedMaterials[i].name == iMat.matName)
                        {
                            replaceMat[i] = iMat.mat;
                            break;
                        }
                    }

                    if (replaceMat[i] == null)
                    {
                        replaceMat[i] = skinedMesh.sharedMaterials[i];
                    }
                }

                // 매터리얼 교체
                skinedMesh.sharedMaterials = replaceMat;
            }

            DestroyImmediate(this);
            loopCount++;
        }
    }

    /// <summary>
    /// Puts the shared materials back in every slot; only sharedMaterials is read, so no instances
    /// are created.
    /// </summary>
    public void changeInstance()
    {
        Material[] replaceMat = new Material[] { };

        // renderObj이 먼저임
        renderObj = GetComponent<MeshRenderer>();

        // 메터리얼 체인지 준비
        if (renderObj != null)
        {
            replaceMat = new Material[renderObj.sharedMaterials.Length];

            for (int i = 0; i < renderObj.sharedMaterials.Length; i++)
            {
                // A freshly allocated array is all null, so every slot copies the matching shared
                // material.
                if (replaceMat[i] == null)
                {
                    replaceMat[i] = renderObj.sharedMaterials[i];
                }
            }

            // 매터리얼 교체
            renderObj.sharedMaterials = replaceMat;
        }
        else
        {
            // renderObj 아니면 skinedMesh
            skinedMesh = GetComponent<SkinnedMeshRenderer>();

            if (skinedMesh != null)
            {
                replaceMat = new Material[skinedMesh.sharedMaterials.Length];

                for (int i = 0; i < skinedMesh.sharedMaterials.Length; i++)
                {
                    if (replaceMat[i] == null)
                    {
                        replaceMat[i] = skinedMesh.sharedMaterials[i];
                    }
                }

                // 매터리얼 교체
                skinedMesh.sharedMaterials = replaceMat;
            }
        }


        // Removes this component, just as ChangeMat does.
        DestroyImmediate(this);
    }
}
