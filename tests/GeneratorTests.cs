/*
 * Exercises the generator views of chapter 1. It covers unlocking generator 101, collecting its
 * loop money and buying posts with the top menu's post count. It also covers the rooms, cat and
 * camera that follow the generator, and the cost and milestone numbers from the config. View finds
 * a generator view by id in its chapter's mini list, and Unlock101 clicks the locked view and
 * returns the full view that replaces it. NumberTextTests checks how big numbers are split into a
 * figure and a scale word.
 */
using System.Linq;
using System.Threading;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GeneratorTests : GameTest
{
    /// <summary>
    /// The list index is id / 100 - 1, so 101 gives 0. The exact type match keeps
    /// View&lt;CGenerator&gt; from returning a CLockedGenerator, which the type constraint shows
    /// derives from CGenerator.
    /// </summary>
    static T View<T>(int id) where T : CGenerator
    {
        return CCanvas.instance.listMiniGenerator[id / 100 - 1].container.GetComponentsInChildren<T>(true).First(g => g.id == id && g.GetType() == typeof(T));
    }

    static CGenerator Unlock101()
    {
        View<CLockedGenerator>(101).UnlockClicked();
        Host.Run(0.2f);
        return View<CGenerator>(101);
    }

    [Fact]
    public void UnlockTakesCostAndShowsFullView()
    {
        View<CLockedGenerator>(102).UnlockClicked();
        View<CLockedGenerator>(102).btnCollectMoney.OnPointerClick(null); // a locked room has nothing to collect
        Assert.Null(Data.GetGeneratorData(1, 102));
        CGenerator gen = Unlock101();
        Assert.NotNull(Data.GetGeneratorData(1, 101));
        Assert.Equal("0", Data.GetMoney(1).ToString());
        Assert.True(gen.gameObject.activeInHierarchy);
        Assert.False(View<CLockedGenerator>(101).gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CollectAddsLoopMoneyAfterCollectTime()
    {
        CGenerator gen = Unlock101();
        gen.btnCollectMoney.OnPointerClick(null);
        Host.Run(0.2f);
        Assert.Equal("0", Data.GetMoney(1).ToString());
        // Collect time runs on the real clock, so the test sleeps past 101's one-second collect
        // before stepping frames; one loop pays 5.
        Thread.Sleep(1000);
        Host.Run(0.5f);
        Assert.Equal("5", Data.GetMoney(1).ToString());
        Assert.Equal("5", CCanvas.instance.topMenu.heartValue.text);
        AudioSource.Played.Clear();
        gen.BigCatClicked();
        gen.RoomClicked();
        Assert.StartsWith("cat", AudioSource.Played[0]);
        Assert.Equal("generator0", AudioSource.Played[1]);
        Thread.Sleep(1000);
        Host.Run(0.5f);
        Assert.Equal("10", Data.GetMoney(1).ToString());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuyPostsTakesCostAndShowsMilestone()
    {
        CGenerator gen = Unlock101();
        CCanvas.instance.popupTutorial.curStep = StepTutorial.Ended;
        // With 1000 money and a buy count of 10, posts 2 to 11 cost 175, leaving 825; 11 posts at
        // 5 each give 55 per loop.
        Data.GetChapter(1).Money = 1000;
        Host.Run(0.1f);
        CTopMenu top = CCanvas.instance.topMenu;
        Assert.Equal("Post 1", top.numPost.GetComponentInChildren<Text>().text);
        top.PostMaxClicked();
        Assert.Equal("Post 10", top.numPost.GetComponentInChildren<Text>().text);
        AudioSource.Played.Clear();
        gen.btnBuyPost.OnPointerClick(null);
        Host.Run(0.2f);
        CPlayerGenerator data = Data.GetGeneratorData(1, 101);
        Assert.Equal(11, data.NumberGenerator);
        Assert.Equal("825", Data.GetMoney(1).ToString());
        Assert.Equal("55", data.MoneyInLoop.ToString());
        Assert.Contains("> 55 ", gen.revenue.text);
        // The next ten posts would cost 455.
        Assert.StartsWith("<sprite index=1> 455\n", gen.cost.text);
        Assert.True(CCanvas.instance.achievementNotify.gameObject.activeSelf);
        Assert.StartsWith("Cat Nap: profit x2", CCanvas.instance.achievementNotify.desc.text);
        Assert.Contains("button3", AudioSource.Played);

        top.PostMaxClicked();
        top.PostMaxClicked();
        // Two more presses bring the count to 0, at which a buy takes as many posts as the money
        // covers: 14 more posts, 11 to 25, for 798 of the 825.
        Assert.Equal(0, top.CurrentNumPostBuy);
        gen.BuyPostClicked();
        Assert.Equal(25, data.NumberGenerator);
        Assert.Equal(825 - 798, int.Parse(Data.GetMoney(1).ToString()));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RoomsFollowGeneratorsPopupsScrollAndChapter()
    {
        CRoomManager rooms = CRoomManager.instance;
        CCat cat = rooms.listRoomC1[0].GetComponentInChildren<CCat>(true);
        cat.transform.position = new Vector3(3, 0, 0);
        // A long break keeps the cat at its set place until the break is cut to 2 s.
        cat.breakTime = 600f;
        Unlock101();
        Assert.True(rooms.listRoomC1[0].activeSelf);
        Assert.False(rooms.listRoomC1[1].activeSelf);
        Assert.DoesNotContain(rooms.listRoomC2, r => r.activeSelf);
        Assert.Same(rooms.listRoomC1[0].transform.GetChild(3).GetChild(0), rooms.GetGeneratorBigCat(101));

        Assert.Equal(new Vector3(3, 0, 0), cat.transform.position); // resting before its first path, the cat stays where it stands
        cat.breakTime = 2f;
        Vector3 start = cat.transform.position;
        Assert.True(Host.RunUntil(() => cat.catAnimator.GetBool("WalkBool"), 5f));
        Host.Run(0.3f);
        Assert.NotEqual(start, cat.transform.position);

        Transform cam = rooms.listRoomC1[0].GetComponentInChildren<Camera>().transform;
        float tilt = cam.eulerAngles.z;
        // Scrolling the list container changes the room camera's tilt.
        CCanvas.instance.listMiniGenerator[0].container.anchoredPosition = new Vector2(0, 900);
        Host.Run(0.1f);
        Assert.NotEqual(tilt, cam.eulerAngles.z);

        CCanvas.instance.popupAbout.SetActive(true);
        Host.Run(0.1f);
        Assert.False(rooms.listRoomC1[0].activeSelf);
        CCanvas.instance.popupAbout.SetActive(false);
        Host.Run(0.1f);
        Assert.True(rooms.listRoomC1[0].activeSelf);

        CGenerator gen = View<CGenerator>(101);
        Assert.False(gen.bestRevIcon.activeSelf);
        // Enabling the GD setting and recomputing marks 101, the only owned generator here, as the
        // best one.
        CPlayerController.instance.GdSetting.IsEnable = true;
        CCanvas.instance.UpdateBestGeneratorStatus();
        Assert.True(gen.bestRevIcon.activeSelf);

        CDynamicSkinByChapter skin = CDynamicSkinByChapter.listDynamicSkinItem[0];
        CCanvas.instance.SelectChapter(2);
        Host.Run(0.1f);
        Assert.Same(skin.listSkinByChapter[1], skin.GetComponent<Image>().overrideSprite);
        Assert.DoesNotContain(rooms.listRoomC1.Concat(rooms.listRoomC2), r => r.activeSelf);
        CCanvas.instance.SelectChapter(1);
        Host.Run(0.1f);
        Assert.Same(skin.listSkinByChapter[0], skin.GetComponent<Image>().overrideSprite);
        Assert.True(rooms.listRoomC1[0].activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PostCostAndMaxAffordable()
    {
        GeneratorInfo info = SystemController.instance.ConfigManager.ChapterConstInfo.GetGeneratorInfo(101);
        // Per the cases, with one post owned the next post costs 11 and the next ten cost 175, and
        // a third argument of 50 brings those ten down to 88. GetMaxPostCanBuy gives the count the
        // money covers: 0 for 10, 1 for 11 and 10 for 176.
        Assert.Equal("10", info.GetCostNewPost(0, 1, 0).ToString());
        Assert.Equal("11", info.GetCostNewPost(1, 1, 0).ToString());
        Assert.Equal("175", info.GetCostNewPost(1, 10, 0).ToString());
        Assert.Equal("88", info.GetCostNewPost(1, 10, 50).ToString());
        Assert.Equal(0, info.GetMaxPostCanBuy(1, 10, 0));
        Assert.Equal(1, info.GetMaxPostCanBuy(1, 11, 0));
        Assert.Equal(10, info.GetMaxPostCanBuy(1, 176, 0));
        Assert.Equal(10, info.GetMaxPostCanBuy(1, 88, 50));
        // beyond 10^300 the costs are summed as big integers
        BigInteger sum = 0;
        for (int i = 0; i < 10; i++) sum += info.GetCostNextPost(8000 + i, 0);
        // Both totals are compared as a mantissa and a power of ten, the power exactly and the
        // mantissa to six decimals; a tenth of a percent above the sum still buys exactly ten.
        double[] a = BigInteger.ToDoubleWithPower(sum), b = BigInteger.ToDoubleWithPower(info.GetCostNewPost(8000, 10, 0));
        Assert.Equal(a[1], b[1]);
        Assert.Equal(a[0], b[0], 6);
        Assert.Equal(10, info.GetMaxPostCanBuy(8000, sum * 1001 / 1000, 0));
    }

    [Fact]
    public void BuyingSeveralPostsNotifiesEachMilestonePassed()
    {
        Unlock101();
        // 10^120 money covers every purchase. The counts go from 1 to 9, 60, 1200 and 2200, so the
        // first buy passes no milestone. The later buys pass 10, 25 and 50, then 100, 200 and
        // 1200, then 2200.
        Data.GetChapter(1).Money = new BigInteger("1" + new string((char)48, 120));
        GameAnalyticsSDK.GameAnalytics.DesignEvents.Clear();
        Assert.True(Data.BuyGenerator(1, 101, 8));
        Assert.True(Data.BuyGenerator(1, 101, 51));
        Assert.True(Data.BuyGenerator(1, 101, 1140));
        Assert.True(Data.BuyGenerator(1, 101, 1000));
        Assert.Equal(new[] { "Post0010", "Post0025", "Post0050", "Post0100", "Post0200", "Post1200", "Post2200" },
            GameAnalyticsSDK.GameAnalytics.DesignEvents.Where(e => e.StartsWith("GABuyPost")).Select(e => e.Split(':')[2]));
    }

    [Fact]
    public void MilestoneSound()
    {
        CDataMiscConst misc = SystemController.instance.ConfigManager.MiscConst;
        Assert.True(misc.IsSoundReachMilestone(9, 10));
        Assert.True(misc.IsSoundReachMilestone(1, 60));
        Assert.False(misc.IsSoundReachMilestone(10, 24));
        Assert.False(misc.IsSoundReachMilestone(30, 30));
        Assert.False(misc.IsSoundReachMilestone(200, 5000));
    }
}

public class NumberTextTests
{
    [Theory]
    [InlineData("999999", "999,999", "")]
    [InlineData("1234567", "1.23", "million")]
    [InlineData("1234567890", "1.23", "billion")]
    [InlineData("1000000000000000000000000000000", "1.00", "nonillion")]
    [InlineData("1000000000000000000000000000000000", "1.00", "decillion")]
    [InlineData("12000000000000000000000000000000000000000", "12.00", "duodecillion")]
    [InlineData("1000000000000000000000000000000000000000000000000000000000000000", "1.00", "vigintillion")]
    public void ScaleWords(string number, string text, string scale)
    {
        // Number2Text returns the figure with two decimals and the scale word; below a million the
        // figure is grouped with commas and the word is empty.
        Assert.Equal(new[] { text, scale }, StringUtils.Number2Text(new BigInteger(number)));
    }
}
