/*
 * Checks the rules under the rounds one at a time: enclosing land, border sprites, rank order, bot
 * steering, camera zoom, score bands and saving, the border walk, messaging, nickname cutting,
 * name dealing, network retries and the tutorial's input lock. RoundTest cases start a real round,
 * then call game methods directly or set private fields by reflection to stage an exact situation.
 * GameTest cases work from the menu or on bare objects. The player is actor ID 1, and tiles are
 * addressed by x and y through Stage.Inst.data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class LandTests : RoundTest
{
    /// <summary>
    /// Lists the border tiles of the rectangle from (minX, minY) to (maxX, maxY), each corner once.
    /// The x loop covers the top and bottom rows, and the y loop covers only the rows between them.
    /// For 0..2 by 0..2 that gives 6 + 2 = 8 tiles. If minY equals maxY, that row is added twice.
    /// </summary>
    static List<Tile> Ring(int minX, int minY, int maxX, int maxY)
    {
        var ring = new List<Tile>();
        for (int x = minX; x <= maxX; x++) { ring.Add(new Tile(x, minY)); ring.Add(new Tile(x, maxY)); }
        for (int y = minY + 1; y < maxY; y++) { ring.Add(new Tile(minX, y)); ring.Add(new Tile(maxX, y)); }
        return ring;
    }

    [Fact]
    public void EnclosingTakesEverythingInsideTheLoopAndMovesTheCrown()
    {
        StartRound("PlayFree");
        // Picks a bot whose land lies well inside the stage, so a ring one tile beyond its bounds
        // stays on the map.
        var bot = ActorController.Inst().GetActors().Cast<Actor>().First(a => a.ID != 1 && a.GetRealmMinX() > 5 && a.GetRealmMaxX() < 70 && a.GetRealmMinY() > 5 && a.GetRealmMaxY() < 70);
        int minX = bot.GetRealmMinX() - 1, minY = bot.GetRealmMinY() - 1, maxX = bot.GetRealmMaxX() + 1, maxY = bot.GetRealmMaxY() + 1;
        var botTiles = bot.GetRealm().ToList();
        var outside = Stage.Inst.data.GetTile(maxX + 1, maxY);
        int outsideOwner = outside.owner;
        // gained counts every tile in the box, ring included, that is not yet the player's.
        // Filling must add exactly that many.
        int gained = 0;
        for (int y = minY; y <= maxY; y++)
            for (int x = minX; x <= maxX; x++)
                if (Stage.Inst.data.GetTile(x, y).owner != 1) gained++;
        int before = Player.GetRealm().Count;

        Stage.Inst.FillNewRealm(Ring(minX, minY, maxX, maxY), Player);

        Assert.Equal(before + gained, Player.GetRealm().Count);
        Assert.All(botTiles, t => Assert.Equal(1, t.owner));
        Assert.Empty(bot.GetRealm());
        Assert.False(bot.Threatening());
        // The tile just past the ring's corner keeps its owner.
        Assert.Equal(outsideOwner, outside.owner);
        // After a short wait the crown has moved to the player, and only one actor holds a crown.
        Run("wait 0.02");
        Assert.Equal("Crown(Clone)", Player.transform.GetChild(0).name);
        Assert.Single(ActorController.Inst().GetActors().Cast<Actor>(), a => a.transform.childCount > 0);
    }

    [Fact]
    public void LandOutsideTheLoopWhereTheFloodGetsInStaysItsOwners()
    {
        StartRound("PlayFree");
        // A U-shaped trail open at the top encloses nothing but itself.
        var path = new List<Tile>();
        // Columns x 38 and x 42 run from y 40 to 44 and are joined along y 40 by x 39 to 41.
        for (int y = 40; y <= 44; y++) { path.Add(new Tile(38, y)); path.Add(new Tile(42, y)); }
        for (int x = 39; x <= 41; x++) path.Add(new Tile(x, 40));
        var inside = Stage.Inst.data.GetTile(40, 42);
        int owner = inside.owner;
        Stage.Inst.FillNewRealm(path, Player);
        // The tile (40, 42) between the arms keeps its owner, while trail tiles such as (38, 44)
        // become the player's.
        Assert.Equal(owner, inside.owner);
        Assert.Equal(1, Stage.Inst.data.GetTile(38, 44).owner);
    }

    [Fact]
    public void BordersShowTheBottomEdgeWhereTheTileBelowIsAnothers()
    {
        StartRound("PlayFree");
        var realm = Player.GetRealm();
        // low lies on the player's lowest row, so the tile below it belongs to someone else. inner
        // has player land directly below it.
        var low = realm.First(t => t.tile.y == Player.GetRealmMinY());
        var inner = realm.First(t => Stage.Inst.data.GetTile(t.tile.x, t.tile.y - 1).owner == 1);
        Assert.Equal(Player.Avatar.SpGroundBot, Stage.Inst.GetTile(low.tile).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Player.Avatar.SpGround, Stage.Inst.GetTile(inner.tile).GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void RanksStayOrderedByLand()
    {
        StartRound("PlayFree");
        Run("wait 20");
        // ranks_ is read by name, and land counts along it must never rise.
        var ranks = Field<List<Actor>>(ActorController.Inst(), "ranks_");
        var sizes = ranks.Select(a => a.GetRealm().Count).ToList();
        Assert.Equal(sizes.OrderByDescending(s => s), sizes);
        // The first six rank labels show place, name and the {2:P} share, in the same order,
        // matching the text after ': '.
        Assert.Equal(ranks.Take(6).Select((a, i) => string.Format("{0}. {1} {2:P}", i + 1, a.GetName(), (float)a.GetRealm().Count / Stage.Inst.TileArea)),
            Host.Show().Where(l => l.StartsWith("Canvas/RankList/Row") && l.Contains("/Label: ")).Select(l => l.Split(": ")[1]));
    }

    [Fact]
    public void BotsTurnBeforeAWallOrTheirOwnTrail()
    {
        StartRound("PlayFree");
        var bot = ActorController.Inst().GetActor(2);
        // Heading for a tile two rows from the Height edge, the bot's next direction must be a
        // turn, 1 or 3.
        bot.OnUpdateNextTile(new Tile(40, Stage.Inst.Height - 2), 0);
        int turn = Field<int>(bot, "dirNext_");
        Assert.True(turn == 1 || turn == 3);
        // Marking (50, 41) with the bot's own ID puts its trail one tile ahead of (50, 40), which
        // must also force a turn.
        Stage.Inst.data.GetTile(50, 41).passenger = 2;
        bot.OnUpdateNextTile(new Tile(50, 40), 0);
        turn = Field<int>(bot, "dirNext_");
        Assert.True(turn == 1 || turn == 3);
        // Every sixth tile a bot heads for a living actor found within five tiles, whatever its own state.
        var ai = bot.GetComponent<RobotAI>();
        // attackCD_ is forced to 1 by reflection and the bot is killed. Actor 3 is then placed at
        // (32, 30), two tiles right of the bot at (30, 30). The bot must turn to direction 1 and
        // set waiting_ to 2.
        typeof(RobotAI).GetField("attackCD_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ai, 1);
        bot.Die();
        Stage.Inst.data.GetTile(32, 30).passenger = 3;
        bot.OnUpdateNextTile(new Tile(30, 30), 0);
        Assert.Equal(1, Field<int>(bot, "dirNext_"));
        Assert.Equal(2, Field<int>(ai, "waiting_"));
    }

    [Fact]
    public void CameraZoomsOutByShareLevelsAndBackIn()
    {
        StartRound("PlayFree");
        var camera = Camera.main;
        int area = Stage.Inst.TileArea;
        // Land counts are taken from the stage area, and the second argument, 1 or -1, picks
        // zooming out or in. 6% out gives a size of about 4.114, and 2% in gives 30 / 9.375 = 3.2.
        // 0.1% out leaves 3.2 unchanged.
        SgFocus.Inst().WetherFocusInOut((int)(area * 0.06f), 1);
        Run("wait 0.5");
        Assert.Equal(4.114286f, camera.orthographicSize, 3);
        SgFocus.Inst().WetherFocusInOut((int)(area * 0.02f), -1);
        Run("wait 0.5");
        Assert.Equal(30f / 9.375f, camera.orthographicSize, 3);
        SgFocus.Inst().WetherFocusInOut((int)(area * 0.001f), 1);
        Run("wait 0.5");
        Assert.Equal(30f / 9.375f, camera.orthographicSize, 3);
    }
}

public class BurnTests : RoundTest
{
    /// <summary>
    /// Marks the tile two ahead of the player as the owner's trail: the passenger is set and the
    /// tile goes first in path_.
    /// </summary>
    static void TrailTileAhead(Actor owner)
    {
        var ahead = Player.GetTile() + new Tile(0, 2);
        Stage.Inst.data.GetTile(ahead).passenger = owner.ID;
        Field<List<Tile>>(owner, "path_").Insert(0, ahead);
    }

    [Fact]
    public void AnOwnerAtHomeSurvivesTheBurnOfItsTrail()
    {
        StartRound("PlayFree");
        // A bot with an empty path_ is at home. A stray trail tile must neither kill it nor credit
        // the player.
        var bot = ActorController.Inst().GetActors().Cast<Actor>().First(a => a.ID != 1 && Field<List<Tile>>(a, "path_").Count == 0);
        TrailTileAhead(bot);
        Run("wait 0.8");
        Assert.True(bot.Threatening());
        Assert.Equal(0, Player.AmountKilled);
    }

    [Fact]
    public void CrossingYourOwnTrailKillsWithoutCredit()
    {
        StartRound("PlayFree");
        // Waits, up to 200 polls of 0.05 s, until the player has a trail.
        for (int i = 0; i < 200 && Field<List<Tile>>(Player, "path_").Count == 0; i++) Run("wait 0.05");
        TrailTileAhead(Player);
        Run("wait 0.8");
        // Running over its own trail ends the player's round, with no kill counted and the trail
        // cleared.
        Assert.Equal(0, Player.AmountKilled);
        Assert.NotNull(Screen("Canvas/GameOver/Occupied"));
        Assert.Empty(Field<List<Tile>>(Player, "path_"));
    }
}

public class BorderWalkTests : GameTest
{
    [Fact]
    public void TheWalkHomeFollowsTheBorderOfOwnedLand()
    {
        // A 6 by 6 block from (2, 2) to (7, 7), owned by actor 3, on a 12 by 12 map.
        var data = new SgTerrainData(12, 12);
        for (int y = 2; y <= 7; y++)
            for (int x = 2; x <= 7; x++)
                data.GetTile(x, y).owner = 3;
        var walker = new BorderWalker(data, 3);
        // Walking from corner (2, 7) to corner (7, 2) must take steps that change x or y by
        // exactly one and stay on the block's border. A goal at (9, 9), off the land, fails.
        Assert.True(walker.Execute(new Tile(2, 7), new Tile(7, 2)));
        var path = walker.GetPath();
        Assert.Equal(new Tile(2, 7), path.First());
        Assert.Equal(new Tile(7, 2), path.Last());
        Assert.All(path.Zip(path.Skip(1)), p => Assert.Equal(1, System.Math.Abs(p.First.x - p.Second.x) + System.Math.Abs(p.First.y - p.Second.y)));
        Assert.All(path, t => Assert.True(t.x == 2 || t.x == 7 || t.y == 2 || t.y == 7));
        Assert.False(walker.Execute(new Tile(2, 7), new Tile(9, 9)));
    }
}

public class ScoreTests : RoundTest
{
    [Fact]
    public void GameOverBandsMapShareToPlayersBeaten()
    {
        StartRound("PlayFree");
        var over = Stage.Inst.GameOver;
        // GetRank is private and called by reflection. It maps shares to fractions beaten: 0.05
        // gives 0.075, 0.25 gives 0.475, 0.3 gives 0.6, 0.95 gives 0.995, 1 gives 1, and a
        // negative share gives 0.
        var rank = typeof(PanelGameOver).GetMethod("GetRank", BindingFlags.Instance | BindingFlags.NonPublic);
        float Band(float p) => (float)rank.Invoke(over, new object[] { p });
        Assert.Equal(0.075f, Band(0.05f), 4);
        Assert.Equal(0.475f, Band(0.25f), 4);
        Assert.Equal(0.6f, Band(0.3f), 4);
        Assert.Equal(0.995f, Band(0.95f), 4);
        Assert.Equal(1f, Band(1f), 4);
        Assert.Equal(0f, Band(-0.1f), 4);
    }

    [Fact]
    public void OnlyBetterScoresAreSentAndKeptAfterTheServerAccepts()
    {
        // BestPercent[0] changes only half a second later, then holds 0.5 with 3 kills. A lower
        // 0.4 in the same mode sends nothing. Limit mode keeps its own best in slot 1, and slot 0
        // survives a relaunch.
        PlayerManager.Inst.UpdateScore(0.5f, 3);
        Assert.Equal(0f, PlayerManager.Inst.BestPercent[0]);
        Run("wait 0.5");
        Assert.Equal(0.5f, PlayerManager.Inst.BestPercent[0]);
        Assert.Equal(3, PlayerManager.Inst.BestKill[0]);
        Assert.DoesNotContain("msg data", Log(() => { PlayerManager.Inst.UpdateScore(0.4f, 3); Run("wait 0.5"); }));
        PlayerManager.Inst.CurrentGameMode = GameMode.Limit;
        PlayerManager.Inst.UpdateScore(0.4f, 0);
        Run("wait 0.5");
        Assert.Equal(0.4f, PlayerManager.Inst.BestPercent[1]);
        Relaunch();
        Assert.Equal(0.5f, PlayerManager.Inst.BestPercent[0]);
    }
}

public class MenuRulesTests : GameTest
{
    [Fact]
    public void MessengerCallsListenersByNameAndType()
    {
        var heard = new List<string>();
        System.Action<int> onInt = v => heard.Add("int " + v);
        // Listeners are keyed by name and argument types. Removing onInt silences the later Ping.
        // A broadcast with no listener is ignored unless REQUIRE_LISTENER is passed. Adding a
        // no-argument listener under Pair, already used with two arguments, throws.
        Messenger<int>.AddListener("Ping", onInt);
        Messenger<int, string>.AddListener("Pair", (a, b) => heard.Add(a + b));
        Messenger<int>.Broadcast("Ping", 4);
        Messenger<int, string>.Broadcast("Pair", 2, "x");
        Messenger<int>.RemoveListener("Ping", onInt);
        Messenger<int>.Broadcast("Ping", 5);
        Messenger.Broadcast("Nobody");
        Assert.Equal(new[] { "int 4", "2x" }, heard);
        Assert.Throws<System.InvalidOperationException>(() => Messenger.Broadcast("Nobody", MessengerMode.REQUIRE_LISTENER));
        Assert.Throws<System.ArgumentException>(() => Messenger.AddListener("Pair", () => { }));
    }

    [Fact]
    public void LongNicknamesAreCutWithChineseCountingDouble()
    {
        // Names are cut to 32 units, with a Chinese character counting two. 17 characters (34
        // units) become 16, 33 letters become 32, and 10 letters plus 11 characters (10 + 22 = 32)
        // stay whole.
        Run("tap BtnPersonal", "tap Wechat", "type NameInput " + new string('龙', 17));
        Assert.Equal(new string('龙', 16), Screen("Canvas/UIMgr/Personal2/NameInput"));
        Run("type NameInput " + new string('a', 33));
        Assert.Equal(new string('a', 32), Screen("Canvas/UIMgr/Personal2/NameInput"));
        Run("type NameInput " + new string('a', 10) + new string('龙', 11));
        Assert.Equal(new string('a', 10) + new string('龙', 11), Screen("Canvas/UIMgr/Personal2/NameInput"));
    }

    [Fact]
    public void NamesAreDealtWithoutRepeatsAndRenewedOnRebirth()
    {
        // Init(15) deals 15 names, and actor 1 gets the nickname. All fifteen differ, and asking
        // again for actor 5 gives a name outside the first list. Clean resets the controller
        // afterwards.
        NameController.Init(15);
        var names = Enumerable.Range(1, 15).Select(id => NameController.Inst().GetActorName(id)).ToList();
        Assert.Equal(PlayerManager.Inst.NickName, names[0]);
        Assert.Equal(15, names.Distinct().Count());
        Assert.Equal(PlayerManager.Inst.NickName, NameController.Inst().GetActorName(1));
        Assert.DoesNotContain(NameController.Inst().GetActorName(5), names);
        NameController.Clean();
    }

    [Fact]
    public void AFailedRetryAsksAgainUntilTheNetworkIsBack()
    {
        // With the network off, the rank request fails, and OK retries and fails again with the
        // same message. Once the network is back, OK loads the rank rows.
        Run("net off", "tap BtnRank", "wait 1.5", "tap OK", "wait 1.5");
        Assert.Equal("网络连接已断开，请稍后重试", Screen("Canvas/UIMgr/Others/Confirm/Root/Text"));
        Run("net on", "tap OK", "wait 0.5");
        Assert.Null(Screen("Canvas/UIMgr/Others/Confirm/Root/Text"));
        Assert.NotNull(Screen("Canvas/UIMgr/Rank/List/Row(Clone)/Name"));
    }
}

public class TutorialTests : GameTest
{
    [Fact]
    public void SwipesDoNotSteerUntilTheFingerShowsTheWay()
    {
        // At the tutorial's start a swipe right is ignored: actor 1 keeps direction 0 and its x
        // stays at 20.
        Run("tap PlayFree", "wait 0.3", "swipe right", "wait 0.3");
        Assert.Equal(0, ActorController.Inst().GetActor(1).GetDir());
        Assert.Equal(new Tile(20, 20).x, ActorController.Inst().GetActor(1).GetTile().x);
    }
}
