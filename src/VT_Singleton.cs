using UnityEngine;

public abstract class VT_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    protected VT_Singleton()
    {
    }

    /// <summary>
    /// This is static and only set on quit, so from then on Instance returns null.
    /// </summary>
    static bool applicationIsQuitting = false;


    [System.Obsolete("instance is deprectaed, plase use Instance instaed")]
    public static T instance
    {
        get { return Instance; }
    }

    public static T Instance
    {
        get
        {
            //- As on unity, when you stop PLay over the editor coll will be 
            // sequence as OnDestroy, OnApplicationQuit and again OnApplicationQuit
            // causing gameobject creation out side play mode
            //- In editor, when OnDestroy called, application is not actually quit
            //  so placing in build
            if(applicationIsQuitting)
            {
                return null;
            }


            if (_instance == null)
            {
                // Looks for an existing scene object first; a new GameObject, named after the
                // type, is made only if none exists.
                _instance = FindObjectOfType(typeof (T)) as T;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<T>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// returns true if this instance has been initialized.
    /// Useful for scripts that may make (unassured) calls in OnDestroy.
    /// </summary>
    public static bool HasInstance
    {
        // IsDestroyed just means _instance is null, so it is also true before Instance has ever
        // been read.
        get { return !IsDestroyed; }
    }

    /// <summary>
    /// returns true if this instance was destroyed.
    /// </summary>
    public static bool IsDestroyed
    {
        get
        {
            if (_instance == null)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Clearing the field lets the next Instance read find or create a fresh one.
    /// </summary>
    protected virtual void OnDestroy()
    {
        _instance = null;
    }

    protected virtual void OnApplicationQuit()
    {
        _instance = null;
        applicationIsQuitting = true;
    }
}
