/*
 * Pools GameObjects by Resources path. Spawn reuses a despawned object loaded from that path, or
 * instantiates one and records its path; Despawn deactivates an object and parents it to the pool.
 * The class also caches the 24 graveyard sprites, red and blue for ranks 0 to 11, of one
 * unit-style folder.
 */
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
	private string _graveyardFolder;

	public GameObject Spawn(string path)
	{
		// Only objects made by Spawn may be despawned, because _paths[o] throws for any other
		// object in the list.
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
		_graveyardFolder = GraveyardFolder();
		_graveyardLibrary.Clear();
		for (int rank = 0; rank <= 11; rank++)
		{
			_graveyardLibrary["red_" + rank] = Resources.Load<Sprite>(_graveyardFolder + "red_" + rank);
			_graveyardLibrary["blue_" + rank] = Resources.Load<Sprite>(_graveyardFolder + "blue_" + rank);
		}
	}

	// The same style folder as StrategoUtil.GetUnit: 229 in a tutorial with no profile.
	private static string GraveyardFolder()
	{
		// In a tutorial with no profile the folder is 229; in any other case UserProfileData must
		// be set.
		if (GameModel.Instance.IsTutorial && MultiplayerManager.Profiles.UserProfileData == null)
		{
			return "Graveyard/229/";
		}
		return "Graveyard/" + MultiplayerManager.Profiles.UserProfileData.unitStyleId + "/";
	}

	public Sprite GetGraveyardSprite(string name)
	{
		// The first call always loads, since _graveyardFolder starts as null. After that, a
		// changed unit style, for example 229 to another id, reloads the sprites on the next
		// lookup.
		if (_graveyardFolder != GraveyardFolder())
		{
			LoadGraveyardLibrary();
		}
		// A name outside red_0 to blue_11 throws KeyNotFoundException; a sprite missing from
		// Resources is stored and returned as null.
		return _graveyardLibrary[name];
	}
}
