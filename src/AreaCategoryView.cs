/*
 * Holds the slot GameObjects that a tab's controller creates and searches.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaCategoryView : MonoBehaviour
{
	public List<GameObject> buttons = new List<GameObject>();
}
