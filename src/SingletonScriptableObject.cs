/*
 * Gives a ScriptableObject type a static Instance, found on first use among loaded objects of type
 * T and then cached.
 */
using System.Linq;
using UnityEngine;

public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    public static T Instance
    {
        get
        {
            // Searches again whenever the cached instance is missing or destroyed, and returns
            // null when none is loaded.
            if (!_instance)
                _instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault ();
            return _instance;
        }
    }
    static T _instance;

}
