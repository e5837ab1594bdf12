using UnityEngine;

/// <summary>
/// 設定ファイル.
/// </summary>
[CreateAssetMenu]
public sealed class iPhoneXSafeAreaDrawerSettings : ScriptableObject 
{
	/// <summary>
	/// 有効になっているかどうか
	/// </summary>
	public bool IsEnable
	{
		get { return m_isEnable; }
	}
	/// <summary>
	/// 縦向きかどうか
	/// </summary>
	public bool IsPortrait
	{
		get { return m_isPortrait; }
	}
    /// <summary>
    /// Set in the inspector; the properties expose them read-only to code.
    /// </summary>
    [SerializeField] bool m_isEnable;
    [SerializeField] bool m_isPortrait;
}
