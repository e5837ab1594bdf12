using System.Collections.Generic;
using UnityEngine;
using System;
using MessagePack;
#region Serializable Class

// Warning:: BuildBluePrint.cs 로부터 파생된 Class를 IgnoreMember로 상속받은 Class로 구성할 것.
[System.Serializable]
[MessagePackObject(true)]
public class BuildData
{
    #region PrivateVariables
    private int uid = 0;
    private int id = 0;
    private int type = 0;
    private int level = 0;
    private int skinUID = 0;

    private string mainCakeUID = "";
    #endregion

    #region GetterSetter
    /// <summary>
    /// UID
    /// </summary>
    public int UID
    {
        get
        {
            return uid;
        }
        set
        {
            uid = value;
        }
    }
    /// <summary>
    /// 건축물 종류
    /// </summary>
    public int CreateType
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }
    /// <summary>
    /// 건축물 순번
    /// </summary>
    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    /// <summary>
    /// 건축물 레벨
    /// </summary>
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }
    /// <summary>
    /// 적용 중인 스킨 UID
    /// </summary>
    public int SkinUID
    {
        get
        {
            return skinUID;
        }
        set
        {
            skinUID = value;
        }
    }
    /// <summary>
    /// 메인 케이크 UID
    /// </summary>
    public string MainCakeUID
    {
        get
        {
            return mainCakeUID;
        }
        set
        {
            mainCakeUID = value;
        }
    }
    #endregion

    #region PublicMethod
    /// <summary>
    /// Local position, rotation (Euler degrees) and scale relative to the cake model, applied by
    /// LoadLevelCakeBuild.
    /// </summary>
    public BuildObject buildPosition;

    /// <summary>
    /// 현재 레벨을 가져옵니다
    /// </summary>
    /// <returns></returns>
    public virtual int GetLevel()
    {
        return 0;
    }
    /// <summary>
    /// 현재 레벨을 증가시킵니다.
    /// </summary>
    public virtual void AddLevel(int value)
    {

    }
    /// <summary>
    /// 변경할 때 쓰이는 것
    /// 현재 레벨을 변경합니다.
    /// </summary>
    /// <param name="val"></param>
    public virtual void SetLevel(int val)
    {

    }
    /// <summary>
    /// 현재 하트 레벨을 가져옵니다.
    /// </summary>
    /// <returns></returns>
    public virtual int GetHeartLevel()
    {
        return 0;
    }
    /// <summary>
    /// 현재 하트 레벨을 증가시킵니다.
    /// </summary>
    public virtual void AddHeartLevel(int value)
    {

    }
    /// <summary>
    /// 변경할 때 쓰이는 것
    /// 현재 하트 레벨을 변경합니다.
    /// </summary>
    /// <param name="val"></param>
    public virtual void SetHeartLevel(int val)
    {

    }
    /// <summary>
    /// 현재 상태를 가져옵니다.
    /// </summary>
    /// <returns></returns>
    public virtual int GetAmount()
    {
        return 0;
    }
    /// <summary>
    /// 변경할 때 쓰이는 것
    /// 현재 상태를 변경합니다.
    /// </summary>
    public virtual void SetAmount(int val)
    {

    }
    /// <summary>
    /// 현재 재생 시간을 가져옵니다.
    /// </summary>
    /// <returns></returns>
    public virtual float GetTime()
    {
        return 0;
    }
    /// <summary>
    /// 변경한 재생 시간을 설정합니다.
    /// </summary>
    public virtual void SetTime(float time)
    {

    }
    ///원대한 시나리오.. 및 애니메이션을 위해 사용되는 YATTA..
    public virtual void SetAnim(int process)
    {

    }
    public virtual int GetHeartGenLevel()
    {
        return 0;
    }

    #endregion
}

/// <summary>
/// Plain value struct, so each copy is independent and edits to a copy are not stored back.
/// </summary>
[System.Serializable]
[MessagePackObject(true)]
public struct BuildObject
{
    #region PrivateVariables
    private float posX;
    private float posY;
    private float posZ;
    private float rotX;
    private float rotY;
    private float rotZ;
    private float scaleX;
    private float scaleY;
    private float scaleZ;

    #endregion

    #region GetterSetter

    public float PosX
    {
        get
        {
            return posX;
        }
        set
        {
            posX = value;
        }
    }
    public float PosY
    {
        get
        {
            return posY;
        }
        set
        {
            posY = value;
        }
    }
    public float PosZ
    {
        get
        {
            return posZ;
        }
        set
        {
            posZ = value;
        }
    }
    public float RotZ
    {
        get
        {
            return rotZ;
        }
        set
        {
            rotZ = value;
        }
    }
    public float RotY
    {
        get
        {
            return rotY;
        }
        set
        {
            rotY = value;
        }
    }
    public float RotX
    {
        get
        {
            return rotX;
        }
        set
        {
            rotX = value;
        }
    }
    public float ScaleX
    {
        get
        {
            return scaleX;
        }
        set
        {
            scaleX = value;
        }
    }
    public float ScaleY
    {
        get
        {
            return scaleY;
        }
        set
        {
            scaleY = value;
        }
    }
    public float ScaleZ
    {
        get
        {
            return scaleZ;
        }
        set
        {
            scaleZ = value;
        }
    }

    #endregion
}

/// <summary>
/// Not marked for MessagePack. BuffState is a percentage; mission reward type 8 stores the parsed
/// reward amount here.
/// </summary>
[Serializable]
public class PlayerBuff
{
    /// <summary>
    /// 버프 상태
    /// 하트 생성 버프 : 50 => 레벨 별로 설정해둔 별의 개수에 50% 늘림
    /// </summary>
    public float BuffState
    {
        get;
        set;
    }
}

[Serializable]
[MessagePackObject(true)]
public class CharactersData
{
    /// <summary>
    /// 캐릭터 UID ( 이름 )
    /// </summary>
    public int UID
    {
        get;
        set;
    }
    /// <summary>
    /// 생성된 ID
    /// </summary>
    public int ID
    {
        get;
        set;
    }

    /// 0이면 비활성화
    public int Active
    {
        get;
        set;
    }
}
#endregion

#region DailyClass

[Serializable]
public class DailyBouns
{
    public int dayNum;
    public string dayTime = "";
}
#endregion

[Serializable]
[MessagePackObject(true)]
public class CakeMainData
{
    #region PrivateVariables
    private string uid;
    private int isCheck;
    #endregion

    #region GetterSetter
    public string Uid
    {
        get
        {
            return uid;
        }
        set
        {
            uid = value;
        }
    }
    /// <summary>
    /// 열어본 적 있는지 여부 ( 1 = 열어본 것 ) 
    /// </summary>
    public int IsCheck
    {
        get
        {
            return isCheck;
        }
        set
        {
            isCheck = value;
        }
    }
    #endregion
}

[System.Serializable]
[MessagePackObject(true)]
public class CakeMissionData
{
    #region PrivateVariables
    public string uid;
    private int isClear;
    private int isCheck;
    #endregion

    // 0:House, 1:Flower, 2:Furniture
    public Better.Dictionary<int, Better.Dictionary<int, BuildData>> missionBuildDic = new Better.Dictionary<int, Better.Dictionary<int, BuildData>>();

    #region GetterSetter
    /// <summary>
    /// 미션 클리어 여부 ( 1 = 특정 동작 완료 )
    /// </summary>
    public int IsClear
    {
        get
        {
            return isClear;
        }
        set
        {
            isClear = value;
        }
    }
    /// <summary>
    /// 열어본 적 있는지 여부 ( 1 = 열어본 것 ) 
    /// </summary>
    public int IsCheck
    {
        get
        {
            return isCheck;
        }
        set
        {
            isCheck = value;
        }
    }
    #endregion
}

[System.Serializable]
[MessagePackObject(true)]
public class SkinCount
{
    private int storageCount = 0;
    private int useCount = 0;

    public int StorageCount
    {
        get
        {
            return storageCount;
        }
        set
        {
            storageCount = value;
        }
    }
    public int UseCount
    {
        get
        {
            return useCount;
        }
        set
        {
            useCount = value;
        }
    }
}
