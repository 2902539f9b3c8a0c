/*
 * Records particlesScale at Start. Runs in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleSystemScaler : MonoBehaviour {

	private float oldScale;

	public float particlesScale = 1;	

	void Start () {
		this.oldScale = particlesScale;
	}
	
	void Update () {	
	
	}
}
