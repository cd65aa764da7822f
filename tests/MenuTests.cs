/*
 * Drives the menu the way a user would, by sending type, tap, wait, swipe and net commands through
 * Host and reading back what show prints for a path, the toast text or the captured console log.
 * Each test starts from GameTest's fresh phone state, so server replies and prefs from one test
 * never reach another. A tap that goes to the server is followed by a wait so that the reply has
 * arrived before the screen is checked. Some tests swap the fake server for a host in
 * Engine.Servers to make a request fail, then put the original back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu's jobs, typed as a user would.</summary>
public class MenuTests : GameTest
{
    const string Index = "Canvas/UIMgr/Index/";
    /// <summary>
    /// Screen returns null for this path while no toast is shown, so an assertion on it also checks
    /// that a toast appeared.
    /// </summary>
    const string Toast = "Canvas/UIMgr/Others/Toast/Text";

    /// <summary>Types text into the input, taps Acquire and returns the toast the reply shows.</summary>
    static string Acquire(string input, string text)
    {
        // The half-second wait lets the server reply come back and raise its toast before Screen
        // reads it.
        Run("type " + input + " " + text, "tap Acquire", "wait 0.5");
        return Screen(Toast);
    }

    [Fact]
    public void LaunchShowsTheNicknameFromTheServer()
    {
        // The constructor's Relaunch already waited one second, so the nickname reply from the
        // server has been applied by now.
        Assert.StartsWith("游客", Screen(Index + "Nickname"));
    }

    [Fact]
    public void PanelsOpenWithHistoryAndPopIn()
    {
        Run("tap BtnPersonal");
        var panel = GameObject.Find("Personal").transform;
        Assert.Equal(0.3f, panel.localScale.x, 3);
        // Opening Personal2 from Personal hides Personal, and each Close steps back one panel:
        // first to Personal, then to the index.
        Run("wait 0.5", "tap Wechat");
        Assert.NotNull(Screen("Canvas/UIMgr/Personal2/Alter/Text"));
        Assert.Null(Screen("Canvas/UIMgr/Personal/QQ/Text"));
        Assert.Equal(1f, panel.localScale.x, 3);
        Run("wait 0.5", "tap Close");
        Assert.NotNull(Screen("Canvas/UIMgr/Personal/QQ/Text"));
        Run("tap Close");
        Assert.NotNull(Screen(Index + "PlayFree/Text"));
    }

    [Fact]
    public void QQSignInShowsItsNicknameAndPortrait()
    {
        Run("tap BtnPersonal");
        Assert.Equal(PlayerManager.Inst.NickName, Screen("Canvas/UIMgr/Personal/Nickname"));
        Run("tap QQ", "wait 0.5");
        Assert.Equal("QQ测试用户", Screen("Canvas/UIMgr/Personal/Nickname"));
        Assert.Equal("portrait.png", Screen("Canvas/UIMgr/Personal/Portrait"));
    }

    [Fact]
    public void NicknameChangesOnce()
    {
        // The trailing space in "type NameInput " sets an empty name, which is refused before any
        // server call.
        Run("tap BtnPersonal", "tap Wechat", "type NameInput ", "tap Alter");
        Assert.Equal("昵称不能为空", Screen(Toast));
        Run("type NameInput " + PlayerManager.Inst.NickName, "tap Alter");
        Assert.Equal("请输入新的昵称", Screen(Toast));
        Run("type NameInput 阿飞", "tap Alter", "tap OK", "wait 0.5");
        Assert.Equal("昵称已存在", Screen(Toast));
        Run("type NameInput 圈地王", "tap Alter", "tap Cancel", "wait 0.5");
        Assert.NotEqual("圈地王", PlayerManager.Inst.NickName);
        // The input still holds 圈地王 from the cancelled attempt, so this tap confirms that same
        // name.
        Run("tap Alter", "tap OK", "wait 0.5");
        Assert.Equal("修改成功！", Screen(Toast));
        // A second change is refused even with a new name, so only the first successful change
        // counts.
        Run("type NameInput 圈地王二", "tap Alter", "tap OK", "wait 0.5");
        Assert.Equal("您已经修改过昵称了，不能再修改了哦！", Screen(Toast));
        Run("tap Close", "tap Close");
        Assert.Equal("圈地王", Screen(Index + "Nickname"));
    }

    [Fact]
    public void ActivationCodeAddsCoinsAndHidesItsButton()
    {
        // The position is taken before the code is used, because hiding BtnAttention moves
        // BtnCrystal up by 100.
        float crystalY = GameObject.Find("BtnCrystal").GetComponent<RectTransform>().anchoredPosition.y;
        Run("tap BtnAttention", "tap Acquire");
        Assert.Equal("请输入激活码", Screen(Toast));
        Assert.Equal("激活码不存在", Acquire("CodeInput", "NOSUCH"));
        Assert.Equal("激活码已使用", Acquire("CodeInput", "SPRING"));
        Assert.Equal("恭喜您获得500金币", Acquire("CodeInput", "GIFT500"));
        // Only the GIFT500 reply adds money; the failed codes before it leave the start amount
        // unchanged.
        Assert.Equal(GameServer.StartMoney + 500, PlayerManager.Inst.Money);
        Assert.Equal("您已经使用过激活码了", Acquire("CodeInput", "WELCOME"));
        Run("tap Close");
        Assert.Null(Screen(Index + "BtnAttention/Text"));
        Assert.Equal(crystalY + 100, GameObject.Find("BtnCrystal").GetComponent<RectTransform>().anchoredPosition.y);
    }

    [Fact]
    public void QRCodeIsSavedToTheAlbum()
    {
        Run("tap BtnAttention", "tap Save");
        byte[] png = File.ReadAllBytes(Path.Combine(AndroidDevice.AlbumPath, "code2d.png"));
        // Bytes 16 to 19 of a PNG hold the IHDR width in big-endian order, so bytes 18 and 19 give
        // a width of 258 pixels.
        Assert.Equal(258, png[18] << 8 | png[19]);
    }

    [Fact]
    public void ShareRewardsShowLinkShareAndCopy()
    {
        Run("tap BtnCrystal");
        // The link label shows the first 30 characters of the share URL followed by "...".
        Assert.Equal(ShareManager.Inst.GetShareURL().Substring(0, 30) + "...", Screen("Canvas/UIMgr/Crystal/Url"));
        Assert.Equal("0", Screen("Canvas/UIMgr/Crystal/GainTotal"));
        string log = Log(() => Run("tap Share", "wait 0.1"));
        Assert.Contains("share result", log);
        Run("tap Copy");
        // EndsWith is used because the copied text can carry more than the URL, as long as the URL
        // comes last.
        Assert.EndsWith(ShareManager.Inst.GetShareURL(), AndroidDevice.Clipboard);
        Assert.Equal("复制成功", Screen(Toast));
    }

    [Fact]
    public void InviteSharesAndClaimsThePrizeOnce()
    {
        Run("tap BtnInvite");
        Assert.Contains(PlayerManager.Inst.NickName, Screen("Canvas/UIMgr/Invite/Desc"));
        Assert.Contains("[share] QQ", Log(() => Run("tap InviteQQ", "wait 0.1")));
        Assert.Contains("[share] WeChat", Log(() => Run("tap InviteWechat", "wait 0.1")));
        Run("tap Acquire");
        Assert.Equal("请输入好友的游戏昵称", Screen(Toast));
        // Your own nickname is refused, an unknown name is refused, and after one claim succeeds,
        // a claim for any other friend is refused.
        Assert.Equal("参数错误", Acquire("FriendInput", PlayerManager.Inst.NickName));
        Assert.Equal("玩家不存在", Acquire("FriendInput", "无此人"));
        Assert.Equal("领取成功，恭喜您获得50金币", Acquire("FriendInput", "Lily"));
        Assert.Equal("你已经领取过了，不能再领取了哦！", Acquire("FriendInput", "阿飞"));
    }

    [Fact]
    public void SkinShopBuysAndSwitchesTheSkinInUse()
    {
        // A failed price list leaves the shop empty, and the next open asks again.
        string host = new System.Uri(NetworkService.MsgUrl).Host;
        var server = Engine.Servers[host];
        // Only shopList requests get the error reply; every other path still goes to the saved
        // server.
        Engine.Servers[host] = (path, form) => path.EndsWith("shopList") ? "{\"error\":6}" : server(path, form);
        Run("tap BtnAvatar", "wait 0.5", "tap TabOwn", "tap Close");
        Assert.Null(Screen("Canvas/UIMgr/Avatar/Items/Item(Clone)/Price"));
        Engine.Servers[host] = server;
        // With the real server back, opening the shop again asks for the price list again, so the
        // earlier failure is not cached.
        Run("tap BtnAvatar", "wait 0.5");
        // The filter keeps only the lines that end in "/Price: " followed by their last word,
        // which gives one price for each shop row.
        var prices = Host.Show().Where(l => l.EndsWith("/Price: " + l.Split(' ').Last())).Select(l => l.Split(' ').Last()).ToList();
        // The priced rows number one fewer than the skins, so row 0 is skin 1, which is why the
        // cost checked below is Prices[1].
        Assert.Equal(AvatarManager.Inst.Items.Count - 1, prices.Count);
        Run("tap Item(Clone) 8", "tap OK", "wait 0.5");
        Assert.Equal("金币不足", Screen(Toast));
        Run("tap Item(Clone) 0", "tap OK", "wait 0.5");
        Assert.Equal("购买成功", Screen(Toast));
        Assert.Equal((GameServer.StartMoney - GameServer.Prices[1]).ToString(), Screen("Canvas/UIMgr/Avatar/Money"));
        Run("tap TabOwn", "tap Item(Clone) 1", "tap OK");
        // The owned row for the bought skin is printed last, and its status changes to "in use".
        Assert.Equal("使用中", Host.Show().Last(l => l.Contains("/Owned: ")).Split(' ').Last());
        Assert.Equal(1, PlayerPrefs.GetInt("avatar_using"));
        // Setting the guide as seen lets PlayFree start a round straight away, so the main actor's
        // colour can be compared with skin 1.
        PlayerPrefs.SetInt("stage_guide", 1);
        Run("tap Close", "tap PlayFree", "wait 0.2");
        Assert.Equal(AvatarManager.Inst.Items[1].AColor, ActorController.Inst().GetActor(1).Avatar.ColorPower);
    }

    [Fact]
    public void LeaderboardPerModeAndCategory()
    {
        Run("tap BtnRank", "wait 0.5");
        Assert.Equal(new[] { "小龙虾", "阿飞", "Lily" }, Rows("Name"));
        Assert.Equal("52.30 %", Rows("Value")[0]);
        Run("tap Kill");
        Assert.Equal(new[] { "阿飞", "小龙虾", "Lily" }, Rows("Name"));
        // Changing mode asks the server again, so a wait is needed before the values are read.
        Run("tap Limit", "wait 0.5");
        Assert.Equal(new[] { "9", "5", "3" }, Rows("Value"));
        // Reopened, the category not yet shown in this mode waits for the new reply.
        Run("tap Close", "tap BtnRank", "tap Percent", "wait 0.5");
        Assert.Equal(new[] { "Lily", "阿飞", "小龙虾" }, Rows("Name"));
    }

    static string[] Rows(string field)
    {
        // Rows come back in the order show prints them, which is the list order on screen.
        return Host.Show().Where(l => l.StartsWith("Canvas/UIMgr/Rank/List/Row(Clone)/" + field + ": ")).Select(l => l.Split(": ")[1]).ToArray();
    }

    [Fact]
    public void SettingsAreKeptAndReadWhenSoundManagerStarts()
    {
        // Closing and reopening the panel makes the labels come from the saved settings rather
        // than from the taps.
        Run("tap BtnSettings", "tap Music", "tap Sound", "tap Close", "tap BtnSettings");
        Assert.Equal("off", Screen("Canvas/UIMgr/Settings/Music"));
        Assert.Equal("off", Screen("Canvas/UIMgr/Settings/Sound"));
        // Relaunch keeps the prefs, so the SoundManager reads both switches as off when it starts:
        // the music source is disabled and the kill sound never reaches the speaker.
        Relaunch();
        Assert.False(SoundManager.Inst.GetComponents<AudioSource>()[0].enabled);
        Assert.DoesNotContain("[speaker]", Log(() => SoundManager.Inst.PlayKill(null, 1)));
    }

    [Fact]
    public void GuidePagesSwipeAndTheFirstRunHint()
    {
        Run("tap GuideIndex/Dialog");
        Assert.Equal("finger", Screen("Canvas/GuideIndex/Fingure"));
        // Two left swipes move from page 1 to page 3, so the content sits two screen widths to the
        // left, within a tolerance of 1.
        Run("tap BtnGuide", "swipe left", "wait 0.5", "swipe left", "wait 0.5");
        Assert.Equal("dot-on", Screen("Canvas/UIMgr/Guide/Dots/Dot3"));
        Assert.Equal(-2 * Engine.ScreenWidth, GameObject.Find("Content").GetComponent<RectTransform>().anchoredPosition.x, 1);
        Run("swipe right", "wait 0.5");
        Assert.Equal("dot-on", Screen("Canvas/UIMgr/Guide/Dots/Dot2"));
    }

    [Fact]
    public void LostConnectionShowsSpinnerThenRetries()
    {
        // After half a second the spinner is showing; the disconnect dialog appears only after the
        // full second-and-a-half wait, and no rows have loaded by then.
        Run("net off", "tap BtnRank", "wait 0.5");
        Assert.Equal("spinner", Screen("Canvas/UIMgr/Others/Waiting/Spinner"));
        Run("wait 1");
        Assert.Equal("网络连接已断开，请稍后重试", Screen("Canvas/UIMgr/Others/Confirm/Root/Text"));
        Assert.Null(Screen("Canvas/UIMgr/Rank/List/Row(Clone)/Name"));
        // Tapping OK with the network back retries the request, which clears the spinner and fills
        // the list.
        Run("net on", "tap OK", "wait 0.5");
        Assert.Null(Screen("Canvas/UIMgr/Others/Waiting/Spinner"));
        Assert.Equal("小龙虾", Screen("Canvas/UIMgr/Rank/List/Row(Clone)/Name"));
        // A dialog still open when the scene changes does not hold back the next scene's dialogs.
        PlayerPrefs.SetInt("stage_guide", 1);
        Run("net off", "tap Close", "tap BtnRank", "wait 1.5", "tap Close", "tap PlayFree", "wait 16");
        Assert.Equal("网络连接已断开，请稍后重试", Screen("Canvas/Confirm/Root/Text"));
        Run("net on", "tap OK", "wait 0.5");
        // Once the connection is back, the saved best percent for mode 0 equals the main actor's
        // live area divided by the stage's tile area.
        Assert.Equal((float)ActorController.Inst().GetActor(OID.MainPlayer).RealmAlive / Stage.Inst.TileArea, PlayerManager.Inst.BestPercent[0]);
    }
}
