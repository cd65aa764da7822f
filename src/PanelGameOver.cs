/*
 * Game-over panel: on open it reads the main player's alive stats, shows the share of the stage
 * area occupied, the kills and an estimated share of players beaten, and reports the score; its
 * buttons share the result, retry the game scene or return to login.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelGameOver : PanelBase
{
    [SerializeField]
    private Text textOccupied_;
    [SerializeField]
    private Text textKilled_;
    [SerializeField]
    private Text textRank_;

    Actor player_;
    int rank;
    float percent;

    private struct RankLevelInfo
    {
        public float threashold;
        public float baseValue;
        public float incrValue;

        public RankLevelInfo(float t, float b, float i)
        {
            threashold = t;
            baseValue = b;
            incrValue = i;
        }
    }

    /// <summary>
    /// Piecewise linear map from occupied fraction to beaten fraction: the highest threshold not
    /// above p picks a row, and the result is base plus (p minus threshold) times 100 times incr.
    /// Example: p=0.25 uses row 0.2, giving 0.05*100*0.025+0.35 = 0.475; p=0.95 gives 0.995.
    /// Segments meet at each threshold, and p below 0 returns 0.
    /// </summary>
    float GetRank(float p)
    {
        RankLevelInfo[] infos = new RankLevelInfo[] {
                new RankLevelInfo(0,0,0.015f),
                new RankLevelInfo(0.1f,0.15f,0.02f),
                new RankLevelInfo(0.2f,0.35f,0.025f),
                new RankLevelInfo(0.3f,0.6f,0.015f),
                new RankLevelInfo(0.4f,0.75f,0.01f),
                new RankLevelInfo(0.5f,0.85f,0.005f),
                new RankLevelInfo(0.6f,0.9f,0.004f),
                new RankLevelInfo(0.7f,0.94f,0.003f),
                new RankLevelInfo(0.8f,0.97f,0.002f),
                new RankLevelInfo(0.9f,0.99f,0.001f),
        };
        for (int i = 9; i >= 0; --i)
        {
            if (p >= infos[i].threashold)
            {
                return (p - infos[i].threashold) * 100 * infos[i].incrValue + infos[i].baseValue;
            }
        }
        return 0;
    }

    protected override void OnOpen()
    {
        player_ = ActorController.Inst().GetActor(OID.MainPlayer);
        rank = player_.RankAlive;
        // Fraction of the stage's tiles held, from 0 to 1 while RealmAlive is at most TileArea;
        // {0:P} multiplies it by 100 for display.
        percent = (float)player_.RealmAlive / Stage.Inst.TileArea;
        textOccupied_.text = string.Format("{0:P}", percent);
        textKilled_.text = player_.AmountKilled.ToString();
        textRank_.text = string.Format("打败了<color=#FD6666>{0:P}</color>的玩家", GetRank(percent));
        PlayerManager.Inst.UpdateScore(percent, player_.AmountKilled);
    }

    public void OnTapShare()
    {
        ShareManager.Inst.ShareBattle(rank, percent, player_.AmountKilled);
    }

    public void OnTapRetry()
    {
        Hide();
        SceneManager.LoadSceneAsync((int)SceneIndex.Game, LoadSceneMode.Single);
    }

    public void OnTapExit()
    {
        Hide();
        SceneManager.LoadSceneAsync((int)SceneIndex.Login, LoadSceneMode.Single);
    }
}
