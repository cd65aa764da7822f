/*
 * Instantiates the persistent prefab once; the static flag stops later scene loads from
 * duplicating it.
 */
using UnityEngine;

public class NeverDestroyPlug : MonoBehaviour
{
    public GameObject ObjectNeverDestroy;

    private static bool launched_;

    void Awake()
    {
        if (!launched_)
        {
            launched_ = true;

            DontDestroyOnLoad(Instantiate(ObjectNeverDestroy));
        }
    }
}
