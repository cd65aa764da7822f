/*
 * Generic MonoBehaviour singleton: Instance returns an object of T already in the scene, or
 * creates one on a new GameObject kept across scene loads. It returns null after any instance is
 * destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
  where T : MonoBehaviour
{
    private static T _instance;

    private static object _lock = new object();

    private static bool applicationIsQuitting = false;

    /// <summary>
    /// Access singleton instance through this property.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // With several objects of T in the scene, the first one found is returned and
                    // nothing is created.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }

    public void OnDestroy()
    {
        // The flag is static and is not reset here, so from now on Instance returns null.
        applicationIsQuitting = true;
    }
}
