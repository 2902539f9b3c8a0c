/*
 * On click, appends to newS each oldS entry whose info contains tagToConvert; clicking twice adds
 * duplicates.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CreatureSpritesConverter : MonoBehaviour {
    public SpriteHolder oldS;
    public SpriteHolder newS;
    public string tagToConvert;

    public void OnButtonClicked() {
        newS.spriteValues.AddRange(oldS.spriteValues.Where(s => s.info.Contains(tagToConvert)));
    }
}
