/*
 * Tab button group: each direct child's Button is one tab. The first starts selected
 * (non-interactable, SelectedTextColor) and the rest start normal. A click selects that button,
 * resets any other non-interactable button to normal and invokes OnSelectTab at the button's child
 * index. OnSelectTab therefore needs one entry per child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISwitchButtons : MonoBehaviour
{
    public Color SelectedTextColor;
    public Color NormalTextColor;
    public UnityEngine.Events.UnityEvent[] OnSelectTab;
    private List<Button> buttons_;

    // Use this for initialization
    void Start ()
    {
        buttons_ = new List<Button>();
        foreach(Transform i in transform)
        {
            Button btn = i.GetComponent<Button>();
            // index is captured per iteration, so each click handler invokes its own OnSelectTab
            // entry.
            int index = buttons_.Count;
            buttons_.Add(btn);
            if(index == 0)
            {
                // Selection is shown by disabling interaction, so the current tab cannot be
                // clicked again.
                btn.interactable = false;
                btn.GetComponentInChildren<Text>().color = SelectedTextColor;
            }
            else
            {
                btn.interactable = true;
                btn.GetComponentInChildren<Text>().color = NormalTextColor;
            }
            btn.onClick.AddListener(() =>
            {
                btn.interactable = false;
                btn.GetComponentInChildren<Text>().color = SelectedTextColor;
                foreach(var vv in buttons_)
                {
                    if(vv != btn && vv.interactable == false)
                    {
                        vv.interactable = true;
                        vv.GetComponentInChildren<Text>().color = NormalTextColor;
                    }
                }

                OnSelectTab[index].Invoke();
            });
        }
    }
}
