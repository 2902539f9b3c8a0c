/*
 * Generic singleton. Each Awake calls CleanUp on the previous instance, replaces it, and calls
 * Init on the new one.
 */
using UnityEngine;

public class SingletonMonobehaviour<T> : SingletonMonobehaviourBase where T : SingletonMonobehaviourBase
{
    private static SingletonMonobehaviour<T> m_instance;

    public static T Instance
    {
        get
        {
            // The cast through object yields null when the stored instance is not a T.
            return (object)m_instance as T;
        }
    }

    protected virtual void Awake()
    {
        if (m_instance != null)
        {
            m_instance.CleanUp();
            m_instance = null;
        }

        m_instance = this;

        if (m_instance != null)
        {
            m_instance.Init();
        }
    }

    protected virtual void OnDestroy()
    {
        // A non-current duplicate that is destroyed leaves the stored instance untouched.
        if (m_instance == this)
        {
            m_instance.CleanUp();
            m_instance = null;
        }
    }
}
