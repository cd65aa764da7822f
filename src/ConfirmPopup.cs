/*
 * Shows one confirmation dialog at a time from a static queue of requests. Show enqueues each
 * request but only displays it when the queue was empty, so the head of the queue is always the
 * request on screen. A button tap runs that request's callback, then Close dequeues it and either
 * shows the next request or hides the panel. Awake must have run so the static instance exists;
 * otherwise Show drops the request.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DigitalRuby.Tween;
using UnityEngine.UI;

class ConfirmInfo
{
    public string text;
    public Action onOK;
    public Action onCancel;
    public bool showCancel;
}

public class ConfirmPopup : MonoBehaviour
{
    static ConfirmPopup inst_;

    bool showCancel_ = true;

    static Queue<ConfirmInfo> queue_ = new Queue<ConfirmInfo>();

    public Button OKBtn;
    public Button CancelBtn;

    GameObject root_;
    Text text_;

    ConfirmInfo info_;

    void Awake()
    {
        inst_ = this;
        // A new scene's popup has nothing on screen, so requests still queued in the scene left are
        // dropped.
        queue_.Clear();
        root_ = transform.GetChild(0).gameObject;
        text_ = root_.transform.GetChild(0).GetComponent<Text>();
        enabled = false;
        root_.SetActive(false);
    }

    static Func<float, float> bf;

    protected void AnimateShow()
    {
        TweenFactory.Tween("PanelShow", new Vector2(0.3f, 0.3f), new Vector2(1, 1), 0.4f, TweenScaleFunctions.ElasticOut, (progress) =>
        {
            transform.localScale = progress.CurrentValue;
        }, (progress) =>
        {
            transform.localScale = progress.CurrentValue;
        });
    }

    void Show_()
    {
        info_ = queue_.Peek();

        text_.text = info_.text;

        // The layout is redone only when the setting differs from the last request shown: with
        // cancel hidden the OK button is centred at x 0, otherwise it moves to x 120.
        if (showCancel_ != info_.showCancel)
        {
            showCancel_ = info_.showCancel;

            if (showCancel_)
            {
                CancelBtn.gameObject.SetActive(true);
                ((OKBtn.transform) as RectTransform).anchoredPosition = new Vector2(120, -74);
            }
            else
            {
                CancelBtn.gameObject.SetActive(false);
                ((OKBtn.transform) as RectTransform).anchoredPosition = new Vector2(0, -74);
            }
        }

        root_.SetActive(true);
        AnimateShow();
    }

    public void OnTapButton(int index)
    {
        // Index 0 means cancel; any other index counts as OK.
        if (index == 0)
        {
            if (info_.onCancel != null)
            {
                info_.onCancel();
            }
            Close();
        }
        else
        {
            if (info_.onOK != null) 
            { 
                info_.onOK(); 
            }
            Close();
        }
    }

    void Close()
    {
        // Dequeuing happens after the callback, so a Show called from inside the callback sees a
        // count above 1 and only queues, appearing next.
        queue_.Dequeue();
        if(queue_.Count > 0)
        {
            Show_();
        }
        else
        {
            root_.SetActive(false);
        }
    }

    public static void Show(string text, Action onOK, Action onCancel, bool showCancel = true)
    {
        if (inst_ == null)
        {
            return;
        }

        ConfirmInfo info = new ConfirmInfo();
        info.text = text;
        info.onOK = onOK;
        info.onCancel = onCancel;
        info.showCancel = showCancel;

        queue_.Enqueue(info);

        // A count of 1 means nothing else was showing.
        if(queue_.Count == 1)
        {
            inst_.Show_();
        }
    }
}
