using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Start and Update are empty, so this component does nothing per frame.
/// </summary>
public class FairyInit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
