using UnityEngine;

/// <summary>
/// One live instance per type: Instance finds it in the scene, or creates a GameObject named after
/// the type that holds it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null)
			{
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		_instance = this as T;
		SingletonAwake();
	}

	public virtual void SingletonAwake()
	{
	}
}
