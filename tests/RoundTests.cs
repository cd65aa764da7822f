/*
 * Drives whole rounds from the menu with scripted taps, swipes and waits, then checks the game's
 * live state and the text on screen. Each test starts a free or timed round with StartRound,
 * advances simulated time with Run, and reads labels through Screen or the full screen listing
 * from Host.Show. Private fields such as an actor's trail are read by name through Field, so
 * renaming those fields breaks these tests. Relaunch restarts the game when one test needs two
 * rounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The round's jobs, played from the menu.</summary>
public class RoundTests : RoundTest
{
    [Fact]
    public void RoundsStartInEitherMode()
    {
        StartRound("PlayFree");
        // A free round holds fifteen actors and has no Timer object.
        Assert.Equal(15, ActorController.Inst().ActorCount);
        Assert.Null(GameObject.Find("Timer"));
        Relaunch();
        StartRound("PlayLimit");
        Assert.Equal(GameMode.Limit, PlayerManager.Inst.CurrentGameMode);
        // A timed round's clock starts with 4 in its minutes digit.
        Assert.Equal("4", Screen("Canvas/Timer/Minutes/0"));
    }

    [Fact]
    public void SwipesOutAndBackEncloseLand()
    {
        StartRound("PlayFree");
        int before = Player.GetRealm().Count;
        float size = Camera.main.orthographicSize;
        // Away from the nearer side wall, round a rectangle and home again.
        bool right = Player.GetTile().x < 40;
        Run("wait 1", "swipe " + (right ? "right" : "left"), "wait 1.5", "swipe down", "wait 1.5", "swipe " + (right ? "left" : "right"), "wait 2");
        // The loop must add more than 20 tiles. The rank row then shows the new share through
        // {0:P}.
        Assert.True(Player.GetRealm().Count > before + 20);
        string share = string.Format("{0:P}", (float)Player.GetRealm().Count / Stage.Inst.TileArea);
        Assert.Contains(Host.Show(), l => l.StartsWith("Canvas/RankList/Row") && l.EndsWith(Player.GetName() + " " + share));
        // Gaining land zooms the camera out, and the actor with the most land wears the crown as
        // its first child.
        Assert.True(Camera.main.orthographicSize > size);
        var first = ActorController.Inst().GetActors().Cast<Actor>().OrderByDescending(a => a.GetRealm().Count).First();
        Assert.Equal("Crown(Clone)", first.transform.GetChild(0).name);
        Run("wait 4");
        // Four seconds later, the FPS label and the broadcast label are checked.
        Assert.Matches("^FPS:[0-9]+$", Screen("Canvas/FPS"));
        Assert.Contains("</color>完成", Screen("Canvas/Broadcast/Label"));
    }

    [Fact]
    public void CrossingATrailKillsItsOwner()
    {
        StartRound("PlayFree");
        Actor bot = null;
        // Polls up to 120 times at 0.05 s, about 6 s in all, for a bot other than the player (ID
        // 1) whose path_ holds more than two tiles.
        for (int i = 0; i < 120 && bot == null; i++)
        {
            Run("wait 0.05");
            bot = ActorController.Inst().GetActors().Cast<Actor>().FirstOrDefault(a => a.ID != 1 && Field<List<Tile>>(a, "path_").Count > 2);
        }
        // A tile of the bot's trail lies two tiles ahead of the player.
        var ahead = Player.GetTile() + new Tile(0, 2);
        // The tile gets the bot as its passenger and goes to the front of the bot's trail. The
        // player's straight run over it then counts as crossing that trail.
        Stage.Inst.data.GetTile(ahead).passenger = bot.ID;
        Field<List<Tile>>(bot, "path_").Insert(0, ahead);
        // Log captures the output written during the wait, where the kill cue must appear.
        string log = Log(() => Run("wait 0.8"));
        // Threatening is false for the dead bot. The player's first kill shows the kill float with
        // the bot's name.
        Assert.False(bot.Threatening());
        Assert.Equal(1, Player.AmountKilled);
        Assert.Contains("[speaker] kill-1", log);
        Assert.Equal("首杀", Screen("Canvas/KillingFloat/StyleBg/Style"));
        Assert.Equal(bot.GetName(), Screen("Canvas/KillingFloat/Name2Bg/Name2"));
        // Reborn after 3 seconds, or 5 more when no free place was found.
        Run("wait 8.5");
        // 3 + 5 = 8 s covers both rebirth delays, and the extra half second is margin. The bot
        // must be alive again with land of its own.
        Assert.True(bot.Threatening());
        Assert.NotEmpty(bot.GetRealm());
    }

    [Fact]
    public void PlayersDeathShowsGameOverAndSendsBestScores()
    {
        StartRound("PlayFree");
        // With no input for 15 s, the player dies. The game-over panel then shows RealmAlive as a
        // share of the stage area.
        Run("wait 15");
        float percent = (float)Player.RealmAlive / Stage.Inst.TileArea;
        Assert.Equal(string.Format("{0:P}", percent), Screen("Canvas/GameOver/Occupied"));
        Assert.Equal("0", Screen("Canvas/GameOver/Killed"));
        Assert.StartsWith("打败了<color=#FD6666>", Screen("Canvas/GameOver/RankText"));
        Run("wait 0.5");
        // Half a second later, BestPercent for mode 0 holds that same share.
        Assert.Equal(percent, PlayerManager.Inst.BestPercent[0]);
        Assert.Contains("[share]", Log(() => Run("tap Share", "wait 0.1")));
        // Retry starts a fresh round with the player alive. Exit, after another death, returns to
        // the index screen with its nickname field.
        Run("tap Retry", "wait 0.2");
        Assert.Null(Screen("Canvas/GameOver/Occupied"));
        Assert.True(Player.Threatening());
        Run("wait 15", "tap Exit", "wait 0.2");
        Assert.NotNull(Screen("Canvas/UIMgr/Index/Nickname"));
    }

    [Fact]
    public void TimedRoundCountsDownAndEndsEveryone()
    {
        StartRound("PlayLimit");
        Run("wait 64.5");
        // The digits are minutes, tens of seconds and seconds. After 64.5 s they read 3:55, that
        // is 235.5 s left of 300. After 236 s more, the clock holds at 0:00.
        Assert.Equal(new[] { "3", "5", "5" }, new[] { "Minutes/0", "Seconds/0", "Seconds/1" }.Select(s => Screen("Canvas/Timer/" + s)));
        Run("wait 236");
        Assert.Equal(new[] { "0", "0", "0" }, new[] { "Minutes/0", "Seconds/0", "Seconds/1" }.Select(s => Screen("Canvas/Timer/" + s)));
        Run("wait 6");
        // Six seconds after time runs out, every actor has lost its land and the game-over panel
        // is up.
        Assert.All(ActorController.Inst().GetActors().Cast<Actor>(), a => Assert.Empty(a.GetRealm()));
        Assert.NotNull(Screen("Canvas/GameOver/Occupied"));
    }

    [Fact]
    public void FirstRoundRunsTheTutorialThenANormalRound()
    {
        // The first free round runs the tutorial. The loop polls every 0.25 s, up to 200 times,
        // while GuideController reports it valid.
        Run("tap PlayFree");
        var tips = new List<string>();
        string[] swipes = { "up", "right", "down", "left" };
        bool rejected = false;
        for (int i = 0; i < 200 && GuideController.Valid(); i++)
        {
            Run("wait 0.25");
            string tip = Screen("Canvas/Guide/Dialog/Tip");
            // The finger line's direction is the text after '='. It indexes swipes: 0 up, 1 right,
            // 2 down, 3 left.
            string finger = Host.Show().Where(l => l.StartsWith("Canvas/Guide/Fingure: dir=")).Select(l => l.Split('=')[1]).FirstOrDefault();
            if (tip != null)
            {
                tips.Add(tip);
                Run("tap Dialog");
            }
            else if (finger != null)
            {
                Assert.True(Stage.Inst.Paused);
                int dir = int.Parse(finger);
                // Once only, a wrong swipe is tried first: the next direction clockwise, so 0
                // gives right. It must leave the stage paused, and only the shown direction
                // resumes play.
                if (!rejected)
                {
                    rejected = true;
                    Run("swipe " + swipes[(dir + 1) % 4]);
                    Assert.True(Stage.Inst.Paused);
                }
                Run("swipe " + swipes[dir]);
                Assert.False(Stage.Inst.Paused);
            }
        }
        // Five tips are read and the tutorial ends with one kill. 2.5 s later the normal round has
        // its fifteen actors.
        Assert.Equal(5, tips.Count);
        Assert.Equal(1, Player.AmountKilled);
        Run("wait 2.5");
        Assert.Equal(15, ActorController.Inst().ActorCount);
    }
}
