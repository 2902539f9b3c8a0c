/*
 * Every TimeDelayToReactivate seconds, starting one delay after Start, switches this object off
 * and on so that OnDisable and OnEnable run again.
 */
using UnityEngine;

public class DemoReactivator : MonoBehaviour {

	public float TimeDelayToReactivate = 3.0f;

	void Start () {
		InvokeRepeating("Reactivate", TimeDelayToReactivate, TimeDelayToReactivate);
	}

	void Reactivate()
	{
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
	}
}
