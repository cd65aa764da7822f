/*
 * Shows and hides a panel by toggling its GameObject, and can grow it from 30% to full scale with
 * an elastic tween. Open and Close wrap Show and Hide with the OnOpen and OnClose hooks for
 * subclasses.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class PanelBase : MonoBehaviour
{
	[SerializeField] Transform animatedTrans_ = null;

	[SerializeField] bool animatedShow_ = true;

    private void Awake()
    {
        // Disabling the component stops its per-frame callbacks, so the panel is driven only
        // through its public methods.
        this.enabled = false;

        /// not set by inspector, use self root
        if (animatedTrans_ == null)
        {
            animatedTrans_ = this.transform;
        }
    }


	public void Open()
    {
        Show();

        if (animatedShow_)
        {
            // Shrinks the panel to the tween's start scale before the deferred AnimateShow runs.
            animatedTrans_.localScale = new Vector2(0.3f, 0.3f);
            GOUtil.CallAfter(AnimateShow);
        }
			
        OnOpen();
    }

    public void Close()
    {
        Hide();
        OnClose();
    }

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

    protected virtual void OnOpen()
    {
        
    }

    protected virtual void OnClose()
    {

    }

    public void OnTapClose()
    {
        UIMgr.Inst.Close();
    }

    protected void AnimateShow()
    {
        TweenFactory.Tween("PanelShow", new Vector2(0.3f, 0.3f), new Vector2(1, 1), 0.4f, TweenScaleFunctions.ElasticOut, (progress) =>
            {
                animatedTrans_.localScale = progress.CurrentValue;
            }, progress =>
            {
                // The completion callback also writes the scale, so the panel finishes at the end
                // value of 1.
                animatedTrans_.localScale = progress.CurrentValue;
            });
    }
}
