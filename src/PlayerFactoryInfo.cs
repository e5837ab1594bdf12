/*
 * Stores a factory's level, generation time, storage amount, animation step and heart generation
 * level, exposing them through BuildData's getter, setter and adder overrides. Each override reads
 * or writes one backing field directly, with no range checks.
 */
using UnityEngine;

[System.Serializable]
public class PlayerFactoryInfo : BuildData {

    private int level;
    public int FactoryLevel { get { return level; } set { level = value; } }
    private float genTime;
    public float GenTime { get { return genTime; } set { genTime = value; } }
    private int storageAmount;
    public int StorageAmount { get { return storageAmount; } set { storageAmount = value; } }
    /// <summary>
    /// Starts at -1; the constructor does not change it.
    /// </summary>
    private int animationProcess = -1;
    public int AnimationProcess { get { return animationProcess; } set { animationProcess = value; } }
    /// <summary>
    /// The initializer's 1 is overwritten by the constructor, so a new instance reports 0.
    /// </summary>
    private int heartGenLevel = 1;
    public int HeartGenLevel { get { return heartGenLevel; } set { heartGenLevel = value; } }

    public PlayerFactoryInfo() {
        FactoryLevel = 0;
        GenTime = 0;
        HeartGenLevel = 0;
    }

    public override int GetLevel() {
        return FactoryLevel;
    }

    /// <summary>
    /// Adds without clamping, so a negative value lowers the level.
    /// </summary>
    public override void AddLevel(int value) {
        FactoryLevel += value;
    }

    public override int GetHeartLevel() {
        return HeartGenLevel;
    }

    public override void AddHeartLevel(int value) {
        HeartGenLevel += value;
    }

    public override void SetHeartLevel(int val) {
        HeartGenLevel = val;
    }

    public override int GetAmount() {
        return StorageAmount;
    }

    public override void SetAmount(int val) {
        StorageAmount = val;
    }

    public override void SetLevel(int val) {
        FactoryLevel = val;
    }

    public override float GetTime() {
        return GenTime;
    }

    public override void SetTime(float time) {
        GenTime = time;
    }

    public override void SetAnim(int process) {
        AnimationProcess = process;
    }

    /// <summary>
    /// Returns the same field as GetHeartLevel.
    /// </summary>
    public override int GetHeartGenLevel() {
        return HeartGenLevel;
    }
}
