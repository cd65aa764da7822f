/*
 * Caps input length with each character in the 一-龥 range counting as two; once the weighted length
 * passes MAX_CHARS, the last character is cut.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class InputChecker : MonoBehaviour
{
    public int MAX_CHARS = 32;

    InputField input_;

	void Awake ()
    {
        input_ = GetComponent<InputField>();

        input_.onValueChanged.AddListener(OnInputChange);
	}

    public void OnInputChange(string text)
    {
        // At or below half the cap, even all double-width text fits, so the regex is skipped.
        if (text.Length > MAX_CHARS/2)
        {
            var num = Regex.Replace(text, @"[一-龥]", "ab");
            if (num.Length > MAX_CHARS)
            {
                input_.text = text.Substring(0, text.Length - 1);
            }
        }
    }
}
