/*
 * Disables its own updates on start and destroys its whole GameObject when OnPlayOver is invoked.
 */
using UnityEngine;

public class ActorDieFx : MonoBehaviour
{
    void Start()
    {
        enabled = false;
    }

    void OnPlayOver()
    {
        Destroy(gameObject);
    }
}
