/*
 * Provides a lazily created host object named "GOUtil" that lets static code run coroutines, a
 * next-frame callback built on it, and a helper that toggles direct children.
 */
using System;
using System.Collections;
using UnityEngine;

public static class GOUtil
{

    private static GOUtilComponent component_;

    public static GOUtilComponent Component()
    {
        // Unity's overloaded null check makes this true after the host object is destroyed, so a
        // new one is created.
        if (component_ == null || component_.gameObject == null)
        {
            GameObject go = new GameObject();
            component_ = go.AddComponent<GOUtilComponent>();
            go.name = "GOUtil";
        }
        return component_;
    }

    public static void CallAfter(Action callback)
    {
        Component().StartCoroutine(CallAfter_(callback));
    }

    static IEnumerator CallAfter_(Action callback)
    {
        yield return null;
        callback();
    }

    public class GOUtilComponent : MonoBehaviour
    {

    }

    public static void SetActiveChildren(Transform t, bool active)
    {
        foreach (Transform c in t)
        {
            c.gameObject.SetActive(active);
        }
    }
}
