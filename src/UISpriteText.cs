/*
 * Draws a short string with one sprite per character. Start creates MaxLength child Images, spaced
 * by the width of the '0' sprite plus 6, then shows 0. SetText looks up each character through
 * UISpriteTextInitializer and sizes its image to the sprite. Slots past the string, or whose
 * character has no sprite, are hidden; characters beyond MaxLength are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISpriteText : MonoBehaviour
{
    private UISpriteTextInitializer helper_;
    private List<Image> children_ = new List<Image>();

    [SerializeField]
    private int MaxLength = 3;
    
    private string text_;

	// Use this for initialization
	private void Start ()
    {
        // No per-frame work is needed, so the component turns itself off; SetText still runs when
        // called.
        enabled = false;
        helper_ = FindObjectOfType<UISpriteTextInitializer>();
        Vector2 currentSize = helper_.GetSprite('0').rect.size;
        for (int i = 0; i < MaxLength; ++ i)
        {
            GameObject go = new GameObject(i.ToString());
            go.transform.SetParent(transform);
            Image img = go.AddComponent<Image>();
            children_.Add(img);
            // Fixed spacing from the '0' sprite: with a 40-wide '0', slots sit at x = 0, 46, 92.
            img.rectTransform.anchoredPosition = new Vector2(i * (currentSize.x + 6), 0);
        }

        SetText(0);
	}

    public void SetText(int n)
    {
        SetText(n.ToString());
    }

    public void SetText(string s)
    {
        // Repeating the same string is a no-op; text_ starts null, so the first call always draws.
        if (text_ == s)
            return;

        text_ = s;

        for (int i = 0; i < MaxLength; ++i)
        {
            if (i >= s.Length)
            {
                children_[i].enabled = false;
                continue;
            }

            Sprite sp = helper_.GetSprite(s[i]);
            Image img = children_[i];
            if (!sp)
            {
                img.enabled = false;
                continue;
            }

            img.enabled = true;
            img.sprite = sp;
            img.SetNativeSize();
        }
    }
}
