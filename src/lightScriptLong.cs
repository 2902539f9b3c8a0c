using UnityEngine;

/// <summary>
/// Same as lightScript, but it starts at intensity 5 and uses a smaller fade factor.
/// </summary>
public class lightScriptLong : MonoBehaviour {

    private bool Impact;
    public float Sqr;
    // Use this for initialization
    void Start()
    {
        Impact = true;
        gameObject.GetComponent<Light>().intensity = 5.0f;
        // Intensity squared, keeping the sign; with 5 this gives 25.
        Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (Impact == true)
        {
            // The per-frame drop is Sqr * 0.00005 scaled by deltaTime / (0.02 * 0.02); at deltaTime 0.02 that is
            // 25 * 0.00005 / 0.02 = 0.0625.
            gameObject.GetComponent<Light>().intensity -= Time.deltaTime / (0.02f * 0.02f) * Sqr * 0.00005f;

            if (gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
