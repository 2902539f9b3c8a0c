using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Container for Sprites
/// </summary>
public class SpriteHolder : MonoBehaviour
{ 
	[HideInInspector]
	public List<Sprite> sprites = new List<Sprite>();
	public List<SpriteValues> spriteValues = new List<SpriteValues>();

	/// <summary>
	/// Moves the sprites into the sprite values list.
	/// </summary>
	public void Convert()
	{
		// Converted entries keep spriteID 0 and info "Info" until they are edited; running this
		// twice appends again.
		foreach (Sprite s in sprites)
		{
			spriteValues.Add(new SpriteValues(s));
		}
		
		sprites.Clear();
	}

	/// <summary>
	/// Gets the sprite with a given ID from the list.
	/// </summary>
	/// <param name="id">Identifier</param>
	/// <returns>A sprite.</returns>
	public Sprite GetSpriteWithID(int id)
	{
		foreach (SpriteValues sV in spriteValues)
		{
			// First match wins; a missing ID returns null.
			if (sV.spriteID == id)
				return sV.sprite;
		}
		
		return null;
	}
	
	public string GetInfoWithID(int id)
	{
		foreach (SpriteValues sV in spriteValues)
		{
			if (sV.spriteID == id)
				return sV.info;
		}
		
		// Null here also means that no entry has this ID.
		return null;
	}
	
	public List<SpriteValues> GetAllSprites()
	{
		// A shallow copy: the list can be changed freely, but the entries are shared.
		List<SpriteValues> spriteV = new List<SpriteValues>();
		foreach (SpriteValues sprite in spriteValues)
		{
			spriteV.Add(sprite);
		}
		
		return spriteV;
	}
}

[System.Serializable]
public class SpriteValues
{
	public Sprite sprite;
	public string info;

    public int spriteID;
	
	/// <summary>
	/// The parameterless constructor keeps the "Info" default for entries created by serialization
	/// or the Inspector.
	/// </summary>
	public SpriteValues ()
	{
		info = "Info";
	}
	public SpriteValues(Sprite s)
	{
		sprite = s;
		info = "Info";
	}
}
