using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses spawned objects by their Resources path, and holds the graveyard pictures of the
/// player's unit style.
/// </summary>
public class ResourcePool : Singleton<ResourcePool>
{
	private Dictionary<GameObject, string> _paths = new Dictionary<GameObject, string>();
	private List<GameObject> _despawned = new List<GameObject>();
	private Dictionary<string, Sprite> _graveyardLibrary = new Dictionary<string, Sprite>();

	public GameObject Spawn(string path)
	{
		GameObject go = _despawned.Find(o => _paths[o] == path);
		if (go != null)
		{
			_despawned.Remove(go);
			go.SetActive(true);
			return go;
		}

		go = Instantiate(Resources.Load<GameObject>(path));
		_paths.Add(go, path);
		return go;
	}

	public void Despawn(GameObject go)
	{
		go.SetActive(false);
		go.transform.parent = transform;
		_despawned.Add(go);
	}

	public void LoadGraveyardLibrary()
	{
		string folder = "Graveyard/" + MultiplayerManager.Profiles.UserProfileData.unitStyleId + "/";
		_graveyardLibrary.Clear();
		for (int rank = 0; rank <= 11; rank++)
		{
			_graveyardLibrary["red_" + rank] = Resources.Load<Sprite>(folder + "red_" + rank);
			_graveyardLibrary["blue_" + rank] = Resources.Load<Sprite>(folder + "blue_" + rank);
		}
	}

	public Sprite GetGraveyardSprite(string name)
	{
		if (_graveyardLibrary.Count == 0)
		{
			LoadGraveyardLibrary();
		}
		return _graveyardLibrary[name];
	}
}
