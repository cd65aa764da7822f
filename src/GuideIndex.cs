/*
 * Shows the dialog at start when GuideController.Valid() returns true and hides it otherwise, with
 * the finger and its mask always hidden; tapping the dialog swaps it for the finger and mask.
 */
using UnityEngine;

public class GuideIndex : MonoBehaviour
{
    public GameObject Fingure;
    public GameObject FingureMask;
    public GameObject Dialog;

    void Start()
    {
        if (GuideController.Valid())
        {
            Dialog.SetActive(true);
            Fingure.SetActive(false);
            FingureMask.SetActive(false);
        }
        else
        {
            Dialog.SetActive(false);
            Fingure.SetActive(false);
            FingureMask.SetActive(false);
        }

        // The component turns itself off once the start state is set; OnTapDialog still works as a
        // plain call.
        enabled = false;
    }

    public void OnTapDialog()
    {
        Dialog.SetActive(false);
        Fingure.SetActive(true);
        FingureMask.SetActive(true);
    }
}
