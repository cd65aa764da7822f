/*
 * Awake pairs chars[i] with sprites[i] in a map, and GetSprite returns null for unmapped
 * characters. sprites needs at least chars.Length entries, and Dictionary.Add throws on a repeated
 * character.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISpriteTextInitializer : MonoBehaviour
{
    public string chars;
    public Sprite[] sprites;
    public Dictionary<char, Sprite> Data = new Dictionary<char, Sprite>();

	// Use this for initialization
	private void Awake ()
    {
        enabled = false;

        for (int i = 0; i < chars.Length; ++i)
        {
            Data.Add(chars[i], sprites[i]);
        }
	}

    public Sprite GetSprite(char c)
    {
        return Data.ContainsKey(c) ? Data[c] : null;
    }
}
