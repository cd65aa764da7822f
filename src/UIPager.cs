/*
 * Horizontal pager driven by the primary mouse button. A press inside the Canvas rect starts a
 * drag, and each later frame moves Content by the pointer's x change. Release snaps Content to a
 * page with a 0.3 s eased tween. Pages sit at x = 0, −w, −2w, −3w, so page_ runs from 0 to −3 and
 * the indicator index is −page_. On a page change the old and new indicators swap sprites, moving
 * the highlight.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DigitalRuby.Tween;
using UnityEngine.UI;

public class UIPager : MonoBehaviour
{
    public RectTransform Content;
    public Image[] PageIndicators;

    private RectTransform trans_;
    private Canvas canvas_;
    private int page_ = 0;
    private float pageWidth_;
    private bool mouseDown_;
    private Vector2 mousePos0_;
    private Vector2 mousePosPrv_;

    // Use this for initialization
    void Start ()
    {
        // Pointer positions use the Canvas's local space; the page width is this object's own rect
        // width.
        canvas_ = GameObject.Find("Canvas").GetComponent<Canvas>();
        trans_ = canvas_.transform as RectTransform;
        pageWidth_ = (transform as RectTransform).rect.width;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Holds only this frame's x motion, so the release check sees the last frame's delta.
        float lastMoveX = 0;

	    // Presses are ignored while a UI element is selected; a new drag stops any running snap
	    // tween without moving Content.
	    if(Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null)
        {
            TweenFactory.RemoveTweenKey("UIPagerAnimation", TweenStopBehavior.DoNotModify);
            if (RectTransformUtility.RectangleContainsScreenPoint(trans_, Input.mousePosition))
            {
                mouseDown_ = true;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(trans_, Input.mousePosition, canvas_.worldCamera, out mousePos0_);
                mousePosPrv_ = mousePos0_;
            }
        }
        else if (mouseDown_)
        {
            Vector2 mousePos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(trans_, Input.mousePosition, canvas_.worldCamera, out mousePos);

            Vector2 diff = mousePos - mousePosPrv_;
            diff.y = 0;
            lastMoveX = diff.x;
            Content.anchoredPosition = Content.anchoredPosition + diff;

            mousePosPrv_ = mousePos;
        }

        if (mouseDown_ && Input.GetMouseButtonUp(0))
        {
            mouseDown_ = false;
            float from = Content.anchoredPosition.x;
            // Nearest page by position: with width 600 and Content at x −700, RoundToInt(−1.17)
            // gives −1.
            int target = Mathf.RoundToInt(from / pageWidth_);

            // If the drag did not reach another page, a last-frame move over 5 units flips it:
            // rightward to target+1, leftward to target−1.
            if(target == page_)
            {
                if (lastMoveX > 5)
                    target++;
                if (lastMoveX < -5)
                    target--;
            }
            // Clamped to the four pages, −3 to 0.
            if (target < -3)
                target = -3;
            if (target > 0)
                target = 0;

            float to = target * pageWidth_;
            if (page_ != target)
            {
                Sprite tmp = PageIndicators[-target].sprite;
                PageIndicators[-target].sprite = PageIndicators[-page_].sprite;
                PageIndicators[-page_].sprite = tmp;
                page_ = target;
            }

            TweenFactory.Tween("UIPagerAnimation", from, to, 0.3f, TweenScaleFunctions.QuadraticEaseOut, v =>
             {
                 Content.anchoredPosition = new Vector2(v.CurrentValue, 0);
             }, null);
        }
    }
}
