/*
 * Two-tab switch. The Text children, in hierarchy order, are the tabs. The first tab's starting
 * colour becomes the selected colour and the second's the normal colour. A tab click recolours
 * both tabs, moves the slide image (child 0) to the new tab and fires OnSelectTab1 for index 0 or
 * OnSelectTab2 for any other index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISlideSwitchButton : MonoBehaviour
{
    private List<Text> buttons_ = new List<Text>();
    private Image slideBg_;
    private int selected_;
    private Color normalColor_;
    private Color selectedColor_;
    public UnityEngine.Events.UnityEvent OnSelectTab1;
    public UnityEngine.Events.UnityEvent OnSelectTab2;

    // Use this for initialization
    void Start ()
    {
        // GetComponentsInChildren returns Text on this object and all descendants in hierarchy
        // order; at least two are needed.
        foreach (var i in GetComponentsInChildren<Text>())
        {
            buttons_.Add(i);
        }
        selectedColor_ = buttons_[0].color;
        normalColor_ = buttons_[1].color;

        slideBg_ = transform.GetChild(0).GetComponent<Image>();
        slideBg_.rectTransform.anchoredPosition = buttons_[0].rectTransform.anchoredPosition;
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnClickTab(int i)
    {
        // Clicking the selected tab does nothing; selected_ starts at 0, matching the slide placed
        // on the first tab in Start.
        if (i != selected_)
        {
            buttons_[selected_].color = normalColor_;
            buttons_[i].color = selectedColor_;
            slideBg_.rectTransform.anchoredPosition = buttons_[i].rectTransform.anchoredPosition;
            selected_ = i;

            if (i == 0)
                OnSelectTab1.Invoke();
            else
                OnSelectTab2.Invoke();
        }
    }
}
