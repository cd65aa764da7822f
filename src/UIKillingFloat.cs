/*
 * Shows a kill banner when ActorController raises OnPlayerKilling, filling in the main player's
 * and the victim's names and colours, playing the start animation and hiding the children three
 * seconds later. Each kill bumps animationID_, so only the latest kill's coroutine hides the
 * banner; earlier ones find the id changed and leave it showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIKillingFloat : MonoBehaviour
{
    public Text Name1;
    public Text Name2;
    public Text Style;
    public Image Name1Bg;
    public Image Name2Bg;
    public Image StyleBg;

    int animationID_;
    public int MinNameBgWidth = 181;

    void Start()
    {
        ActiveChildren(false);
        var animator = GetComponent<Animator>();

        ActorController.OnPlayerKilling += (Actor actor, int killed) =>
        {
            var player = ActorController.Inst().GetActor(OID.MainPlayer);
            Name1Bg.color = player.Avatar.ColorPower;
            Name1.text = player.GetName();
            Name2Bg.color = actor.Avatar.ColorPower;
            Name2.text = actor.GetName();

            // One kill gets the first-kill label; higher counts put the number before the streak
            // suffix.
            if (killed == 1)
            {
                Style.text = "首杀";
            }
            else
            {
                Style.text = killed + "连斩";
            }

            ActiveChildren(true);
            animator.Play("killing-float-start");
            StartCoroutine(Remove(++animationID_));
        };

        // Disabling the component does not unsubscribe the handler added above.
        enabled = false;
    }

    void ActiveChildren(bool v)
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(v);
        }
    }

    IEnumerator Remove(int index)
    {
        yield return new WaitForSeconds(3);
        if (index == animationID_)
        {
            ActiveChildren(false);
        }
    }
}
