using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round's rank list: a row per top-six place with the actor's name and share of the map,
/// and a bar that grows with the share.
/// </summary>
public class SUIRank : MonoBehaviour
{
    public Text[] Labels;
    public SUIRankBarAnimation[] Bars;
    public float BarMinWidth = 60;
    public float BarMaxWidth = 260;

    void Start()
    {
        ActorController.OnRankChange += OnRankChange;
    }

    void OnRankChange(List<Actor> ranks)
    {
        for (int i = 0; i < Bars.Length; ++i)
        {
            // Rounds with fewer actors, such as the tutorial, hide the rows left over.
            Bars[i].gameObject.SetActive(i < ranks.Count);
            if (i >= ranks.Count)
            {
                continue;
            }

            float share = (float)ranks[i].GetRealm().Count / Stage.Inst.TileArea;
            Labels[i].text = string.Format("{0}. {1} {2:P}", i + 1, ranks[i].GetName(), share);
            Bars[i].SetNewWidth(BarMinWidth + (BarMaxWidth - BarMinWidth) * share);
        }
    }
}
