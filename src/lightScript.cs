using UnityEngine;

/// <summary>
/// A light that jumps to intensity 7 on start, fades out, and destroys its own GameObject once the
/// intensity reaches zero.
/// </summary>
public class lightScript : MonoBehaviour {

    private bool Impact;
    public float Sqr;
    // Use this for initialization
    void Start ()
    {
        Impact = true;
        gameObject.GetComponent<Light>().intensity = 7.0f;
        // Intensity squared, keeping the sign; with 7 this gives 49.
        Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
    }
	
    // Update is called once per frame
    void Update ()
    {
        if (Impact == true)
        {
            // The per-frame drop scales with deltaTime; at deltaTime 0.02 it is
            // 49 * 0.0001 / 0.02 = 0.245.
            gameObject.GetComponent<Light>().intensity -= Time.deltaTime * Sqr * 0.0001f / (0.02f * 0.02f);

            if (gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
