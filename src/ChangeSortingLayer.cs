using UnityEngine;

public class ChangeSortingLayer : MonoBehaviour {

	//Change in editor with layer and order-----

	public int order;
	public string layerName = "Default";


	// Use this for initialization
	void Start () {
		
		// Runs once in Start, so changing order or layerName later has no effect.
		transform.GetComponent<Renderer> ().sortingOrder = order;
		transform.GetComponent<Renderer> ().sortingLayerName = layerName;
	}
}
