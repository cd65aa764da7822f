/*
 * Persistent host object that records itself as Inst on Awake and then requests user info.
 * CallDelay defers an action by one frame through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class NeverDestroy : MonoBehaviour
{
    private static NeverDestroy inst_;

    void Awake()
    {
        // Must come before GameInit, because SendMsg drops requests while Inst is null.
        NeverDestroy.inst_ = this;
        this.enabled = false;

        GameInit();
    }

    public static NeverDestroy Inst
    {
        get
        {
            return inst_;
        }
    }

    private void GameInit()
    {
        print("GameInit");
        PlayerManager.Inst.GetUserInfo();
    }

    void OnDestroy()
    {
    }

    public void CallDelay(System.Action action)
    {
        StartCoroutine(CallNextFrame_(action));
    }

    IEnumerator CallNextFrame_(System.Action action)
    {
        yield return null;
        action();
    }
}
