/*
 * Setting Position tweens only the x of the underline to the new value over 0.3 seconds with
 * quadratic ease-out, keeping the y it had when set.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class TabUnderline : MonoBehaviour
{
    public Vector2 Position
    {
        set
        {
            var t = transform as RectTransform;
            var y = t.anchoredPosition.y;
            TweenFactory.Tween(null, t.anchoredPosition.x, value.x, 0.3f, TweenScaleFunctions.QuadraticEaseOut,
                (x) =>
                {
                    t.anchoredPosition = new Vector2(x.CurrentValue, y);
                }, null);
        }
    } 
}
