/*
 * Gives each subclass one shared component: Instance finds an active object of type T on first use
 * and caches it, and Awake destroys any other copy, keeps the kept one across scene loads, then
 * calls AwakeAtOnce for setup.
 */
using UnityEngine;

/// <summary>
/// 継承先がシングルトンになるMonoBehaviour
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// インスタンス
	/// </summary>
	static T localInstance;

	/// <summary>
	/// シングルトンのインスタンスを返す
	/// </summary>
	public static T Instance
	{
		get
		{
			if (localInstance == null)
			{
				localInstance = (T)FindObjectOfType(typeof(T));

				if (localInstance == null)
				{
					Debug.LogError("not found: " + typeof(T));
				}
				else
				{
					Debug.Log(string.Format("{0} instance created in {1}.", localInstance.GetType().Name, Application.loadedLevelName));
				}
			}

			return localInstance;
		}
	}

	protected SingletonMonoBehaviour()
	{
	}

	public void Awake()
	{
		if (this != Instance)
		{
			Debug.Log(string.Format("{0} duplicate instance destoryed in {1}.", GetType().Name, Application.loadedLevelName));
			// Destroy(this) removes only this component, not its GameObject.
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(this);
		AwakeAtOnce();
	}

	virtual protected void AwakeAtOnce()
	{
	}
}
