/*
 * Animates a bar's width from its current width to the one given to SetNewWidth over 0.6 seconds.
 * The square root makes it move fast at first. A width2_ of zero marks no animation running;
 * Update clears it after snapping to the target.
 */
using UnityEngine;

public class SUIRankBarAnimation : MonoBehaviour
{
    RectTransform trans_;

    float width2_;
    float width1_;
    float elapsed_;
    float Duration = 0.6f;

    void Awake()
    {
        trans_ = GetComponent<RectTransform>();
    }

    public void SetNewWidth(float w)
    {
        width1_ = trans_.rect.width;
        width2_ = w;
        elapsed_ = 0;
    }

    void Update ()
    {
        if (width2_ != 0)
        {
            elapsed_ += Time.deltaTime;
            float w;

            if (elapsed_ > Duration)
            {
                w = width2_;
                width2_ = 0;
            }
            else
            {
                // Example: at 0.3 s, sqrt(0.5) ≈ 0.71, so the bar is about 71% of the way.
                w = Mathf.Lerp(width1_, width2_, Mathf.Sqrt(elapsed_ / Duration));
            }

            trans_.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
        }
    }
}
