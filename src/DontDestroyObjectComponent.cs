using UnityEngine;
/// <summary>
/// Keeps this GameObject alive when later scenes load instead of unloading it.
/// </summary>
public class DontDestroyObjectComponent : MonoBehaviour
{
	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
