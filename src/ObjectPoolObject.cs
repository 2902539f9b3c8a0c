using UnityEngine;

public class ObjectPoolObject : MonoBehaviour
{
    public float lifetime;
    public string objectName;

    /// <summary>
    /// Sets all the necessary pool data for the object.
    /// </summary>
    /// <param name="name">The name of this object</param>
    /// <param name="lifetime">The amount of time (in seconds) the GameObject will stay active</param>
    public void SetPoolData(string name, float lifetime)
    {
        objectName = name;
        this.lifetime = lifetime;
        // After lifetime seconds the object goes back to its pool; Invoke finds the method by
        // name, so renaming it breaks the timer silently.
        Invoke("DestroyPooledObject", this.lifetime);
    }

    private void DestroyPooledObject()
    {
        ObjectPool.DestroyPooledObject(gameObject, objectName);
        // Only this component is destroyed, so the pooled GameObject can be handed out again and
        // get a new timer.
        Destroy(this);
    }
}
