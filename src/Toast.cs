/*
 * Single on-screen toast: the last Toast to wake is kept in a static, and Show forwards to it or
 * does nothing. ShowMsg sets the text, pads the background around it and restarts a phase machine.
 * Update advances that machine each frame: fade in over 0.1 s, hold 1 s, fade out over 0.3 s, then
 * hide. A new message in any phase starts again from the fade-in.
 */
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    private static Toast inst_;
    private Text text_;
    private Image bg_;
    private float FadeInTime = 0.1f;
    private float StayTime = 1.0f;
    private float FadeOutTime = 0.3f;
    private float elapsed_;
    /// <summary>
    /// 0 idle, 1 fading in, 2 holding, 3 fading out.
    /// </summary>
    private int phase_;
    

    private void Awake()
    {
        inst_ = this;
        bg_ = GetComponent<Image>();
        text_ = transform.GetChild(0).GetComponent<Text>();
        text_.enabled = false;
        bg_.enabled = false;
    }
	
	private void Update () {
        if (phase_ == 0)
            return;
        if(phase_ == 1)
        {
            elapsed_ += Time.deltaTime;
            float opc = elapsed_ / FadeInTime;
            if (opc > 1)
            {
                // The overshoot carries into the next phase instead of resetting; an elapsed time
                // of 0.12 leaves 0.02 toward the hold.
                elapsed_ -= FadeInTime;
                phase_ = 2;
                SetOpacity(1);
            }
            else
            {
                SetOpacity(opc);
            }
        }
        else if (phase_ == 2)
        {
            elapsed_ += Time.deltaTime;
            if(elapsed_ > StayTime)
            {
                elapsed_ -= StayTime;
                phase_ = 3;
            }
        }
        else if (phase_ == 3)
        {
            elapsed_ += Time.deltaTime;
            if(elapsed_ > FadeOutTime)
            {
                phase_ = 0;
                text_.enabled = false;
                bg_.enabled = false;
            }
            else
            {
                float opc = elapsed_ / FadeOutTime;
                SetOpacity(1 - opc);
            }
        }
	}

    private void SetOpacity(float alpha)
    {
        // The black background and white text share one alpha.
        bg_.color = new Color(0, 0, 0, alpha);
        text_.color = new Color(1, 1, 1, alpha);
    }

    private void ShowMsg(string msg)
    {
        text_.text = msg;
        bg_.rectTransform.sizeDelta = new Vector2(text_.preferredWidth + 20, text_.preferredHeight + 10);
        elapsed_ = 0;
        phase_ = 1;
        text_.enabled = true;
        bg_.enabled = true;
    }

    public static void Show(string msg)
    {
        // A destroyed Unity object converts to false, so Show does nothing once the toast object
        // is gone.
        if (inst_)
            inst_.ShowMsg(msg);
    }
}
