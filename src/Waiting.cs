/*
 * Reference-counted spinner: Show and Hide change a static count. The spinner appears 0.2 s after
 * the count first reaches 1, if it is still positive, and hides when the count returns to 0. Start
 * registers the instance and sets visibility from the count; Update spins child 0 while active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Waiting : MonoBehaviour
{
    private Transform trans_;
    private static Waiting inst_;
    private static int show_;

    // Use this for initialization
    void Start ()
    {
        trans_ = transform.GetChild(0);
        inst_ = this;
        gameObject.SetActive(show_ >= 1);
	}
	
	// Update is called once per frame
	void Update ()
    {
        trans_.Rotate(new Vector3(Time.deltaTime * 150, Time.deltaTime * 300, 0));
	}

    public static void Show()
    {
        show_ ++;
        if(show_ == 1)
            NeverDestroy.Inst.StartCoroutine(Active());
    }

    private static IEnumerator Active()
    {
        yield return new WaitForSeconds(0.2f);
        if (show_ > 0 && inst_ != null)
            inst_.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        show_ --;
        // Each Show needs a matching Hide; hiding is immediate, with no delay.
        if (show_ == 0 && inst_ != null)
            inst_.gameObject.SetActive(false);
    }
}
