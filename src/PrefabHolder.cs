using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Container for GameObjects
/// </summary>
public class PrefabHolder : MonoBehaviour
{
	[SerializeField]
    private List<GameObjectValues> gameObjectValues = new List<GameObjectValues>();
	
	/// <summary>
	/// Gets the GameObject with a given ID from the list.
	/// </summary>
	/// <param name="id">Identifier</param>
	/// <returns>A GameObject.</returns>
	public GameObject GetGameObjectById(int id)
	{
		// Linear search; the first entry with a matching ID wins, and null is returned when none
		// matches.
		foreach (GameObjectValues go in gameObjectValues)
		{
			if (go.ID == id)
				return go.gameObject;
		}
		
		return null;
	}
}

[System.Serializable]
public class GameObjectValues
{
	public GameObject gameObject;
	public int ID;
	
	/// <summary>
	/// ID stays 0 unless it is set afterwards.
	/// </summary>
	public GameObjectValues( GameObject gameObject)
    {
        this.gameObject = gameObject;
    }
}
