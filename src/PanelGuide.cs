/*
 * Guide panel with nothing to do on open; Awake disables its component.
 */
using UnityEngine;

public class PanelGuide : PanelBase
{
    void Awake()
    {
        enabled = false;
    }

    protected override void OnOpen()
    {
    }
}
