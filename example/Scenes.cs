// The two scenes of the game, built in code as the saved Unity scenes would hold them: the objects,
// the serialized fields (filled by the stand-in's SceneData helper), the sizes of the arrays the
// code indexes, blank placeholder art and sound, the animator states the code plays (the popups'
// close states carry CPopupAnimClose), and the listeners of the buttons the code clicks itself.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BuildLoading and BuildMain are what Host.Start registers for the scene names "loading" and
/// "scene1". The private helpers below make named child objects, arrays of them, sound clips and
/// one-pixel sprites.
/// </summary>
public static class Scenes
{
    /// <summary>Loading scene: the persistent system object and the loading screen with the intro.</summary>
    public static void BuildLoading()
    {
        // Fill runs only after every component of the object has been added. The sound fields are
        // set after Fill, so these clips replace whatever Fill put there.
        var system = new GameObject("System");
        system.AddComponent<SystemController>();
        system.AddComponent<CPlayerController>();
        var sound = system.AddComponent<CSoundManager>();
        for (int i = 0; i < 3; i++) system.AddComponent<AudioSource>();
        SceneData.Fill(system);
        sound.soundBg = Clip("bg_music");
        // Clips numbers each name from 0, so this gives "button0" to "button6", then 20 generator
        // clips and 3 cat clips.
        sound.soundButtons = Clips("button", 7);
        sound.soundGenerators = Clips("generator", 20);
        sound.soundCats = Clips("cat", 3);

        var canvas = new GameObject("LoadingCanvas");
        // Add puts the component on a new child, "LoadingScreen", under "LoadingCanvas". Fill is
        // then run on the canvas root, and IntroPrefab is read only after it.
        var loading = Add<CLoadingScene>(canvas, "LoadingScreen");
        SceneData.Fill(canvas);
        // The second argument is the state's length as AddState takes it, here 3f.
        loading.IntroPrefab.runtimeAnimatorController.AddState("anim_story_board", 3f);
    }

    /// <summary>Main scene "scene1": the canvas with its menus and popups, the rooms, the camera.</summary>
    public static void BuildMain()
    {
        var canvasGo = new GameObject("Canvas");
        var canvas = canvasGo.AddComponent<CCanvas>();
        canvas.chapterId = 1;
        Add<Image>(canvasGo, "Background").gameObject.AddComponent<CDynamicSkinByChapter>().listSkinByChapter = Sprites(4);

        // There are two lists, for chapters 1 and 2, and chapter c goes at index c - 1, so
        // "GeneratorsChapter1" is listMiniGenerator[0].
        canvas.listMiniGenerator = new UiMiniGeneratorsList[2];
        for (int c = 1; c <= 2; c++)
        {
            var list = Add<UiMiniGeneratorsList>(canvasGo, "GeneratorsChapter" + c);
            list.chapterId = c;
            list.offsetTop = 10; list.itemsGap = 10; list.offsetBottom = 10;
            list.gameObject.AddComponent<ScrollRect>();
            ((RectTransform)list.transform).sizeDelta = new Vector2(750, 1100);
            list.transform.localPosition = new Vector3(0, -275, 0); // IsOverlapping then sees the first four rows
            canvas.listMiniGenerator[c - 1] = list;
        }
        // chapterB points at the chapter-1 list only while SceneData.Fill(canvasGo) runs. It is
        // set back to null right after, so once the build ends it holds null.
        canvas.chapterB = canvas.listMiniGenerator[0];

        var bottom = Add<UiBottomMenu>(canvasGo, "BottomMenu");
        canvas.bottomMenu = bottom;
        // There are five items, and each one's enum value is the one numbered by its index; for
        // example, i = 2 gives (UiBottomMenuItem.Item)2. Each item's child "Button" calls that
        // item's OnClicked.
        bottom.items = new UiBottomMenuItem[5];
        for (int i = 0; i < 5; i++)
        {
            var item = Add<UiBottomMenuItem>(bottom.gameObject, "BottomMenuItem" + i);
            item.item = (UiBottomMenuItem.Item)i;
            Add<Button>(item.gameObject, "Button").onClick.AddListener(item.OnClicked);
            bottom.items[i] = item;
        }

        var group = Add<CChapterButtonGroup>(canvasGo, "ChapterTabs");
        group.gameObject.AddComponent<Animator>();
        // listCaption follows listTab's order, so caption i is the child of tab i.
        group.listTab = new[] { Add<Button>(group.gameObject, "Tab1"), Add<Button>(group.gameObject, "Tab2") };
        group.listCaption = new[] { Add<Text>(group.listTab[0].gameObject, "Caption"), Add<Text>(group.listTab[1].gameObject, "Caption") };
        // The second tab sits 200 units right of the first, so the two tabs do not share a
        // position.
        group.listTab[1].transform.localPosition = new Vector3(200, 0, 0);
        canvas.groupChapterButton = group;

        // Every later step that reads a canvas field (topMenu, the popups, achievementNotify, the
        // tab covers) runs after this Fill.
        SceneData.Fill(canvasGo);
        canvas.chapterB = null;

        // The templates are built per list after Fill, because they use the prefab and container
        // fields that this file does not set itself.
        foreach (UiMiniGeneratorsList list in canvas.listMiniGenerator) BuildGeneratorTemplates(list);
        Add<Text>(canvas.topMenu.numPost.gameObject, "Label").text = "Post 1";
        BuildPopups(canvas);
        // This is the notify's default state, with length 2f and the event name "DisableObject".
        // The object is then deactivated.
        canvas.achievementNotify.gameObject.AddComponent<Animator>().runtimeAnimatorController.AddState("anim_achievement_show", 2f, "DisableObject").isDefault = true;
        canvas.achievementNotify.gameObject.SetActive(false);
        foreach (Image cover in new[] { canvas.tabBackgroundCover, canvas.tabCoverRed, canvas.tabCover }) cover.gameObject.SetActive(false);

        // The capture's list is the chapter-1 list's container.
        var capture = new GameObject("RoomCapture").AddComponent<CRoomCapture>();
        capture.contentList = canvas.listMiniGenerator[0].container;
        capture.gameObject.SetActive(false); // a developer's tool: Escape would capture every room, locked ones too

        BuildRooms();

        var camera = new GameObject("MainCamera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CCamera>();
        SceneData.Fill(camera);

        var fps = new GameObject("FPS");
        fps.AddComponent<Text>();
        fps.AddComponent<CTestFPS>();

        // The bottom list is filled before its prefab is used. The prefab gets nine sprites, a
        // CDynamicText on its caption and a "Button" child that calls clickHandle.
        var bottomList = new GameObject("BottomItemList").AddComponent<CBottomItemList>();
        SceneData.Fill(bottomList.gameObject);
        bottomList.prefab.listSprite = Sprites(9);
        bottomList.prefab.caption.gameObject.AddComponent<CDynamicText>();
        Add<Button>(bottomList.prefab.gameObject, "Button").onClick.AddListener(bottomList.prefab.clickHandle);

        // This runs last, so it also covers the CDynamicText components added above on templates,
        // moderator items, settings labels and the bottom list prefab.
        GiveTextsToDynamicTexts();
    }

    static void BuildGeneratorTemplates(UiMiniGeneratorsList list)
    {
        CGenerator full = list.normalFullGeneratorPrefab;
        list.container.anchoredPosition = new Vector2(0, 550); // the content's top at the list's top
        CLockedGenerator locked = list.lockedMiniGeneratorPrefab;
        // The full and locked templates get the same setup, and the array type needs
        // CLockedGenerator to be a CGenerator. Each template is 700 by 200.
        foreach (CGenerator g in new CGenerator[] { full, locked })
        {
            ((RectTransform)g.transform).sizeDelta = new Vector2(700, 200);
            var anim = g.gameObject.AddComponent<Animator>().runtimeAnimatorController;
            // The appear state lasts 0.5f and carries a CGeneratorAnim.
            anim.AddState("anim_generator_appear", 0.5f, null, new CGeneratorAnim());
            foreach (var t in new Component[] { g.title, g.content, g.generatorName }) t.gameObject.AddComponent<CDynamicText>();
            g.buyPostFlying.SetActive(false);
            g.buyPostAnim.gameObject.AddComponent<CFlyingText>();
            // With false, the flying object keeps its local position, rotation and scale under
            // buyPostAnim. buyPostFlying was deactivated just before this.
            g.buyPostFlying.transform.SetParent(g.buyPostAnim.transform, false);
            Add<TextMeshProUGUI>(g.buyPostFlying, "FlyingText");
            // The flying text state lasts 1f and raises "EndFlying".
            g.buyPostAnim.runtimeAnimatorController.AddState("anim_flying_text", 1f, "EndFlying");
            g.bestRevIcon.SetActive(false);
            // The tap mini game gets four sprites and starts hidden. Its "TapArea" button calls
            // Tap.
            g.miniGameTap.iconSprites = Sprites(4);
            g.miniGameTap.gameObject.SetActive(false);
            Add<Button>(g.miniGameTap.gameObject, "TapArea").onClick.AddListener(g.miniGameTap.Tap);
        }
        // Collect is wrapped in a lambda, while BuyPostClicked and UnlockClicked are passed as
        // methods.
        full.btnCollectMoney.onClick.AddListener(() => full.CollectMoneyClicked());
        full.btnBuyPost.onClick.AddListener(full.BuyPostClicked);
        locked.btnBuyPost.onClick.AddListener(locked.UnlockClicked);
        // The full template has collect at x = -250 and buy post at (250, -50). The locked
        // template's unlock button is at (250, 0).
        full.btnCollectMoney.transform.localPosition = new Vector3(-250, 0, 0);
        full.btnBuyPost.transform.localPosition = new Vector3(250, -50, 0);
        locked.btnBuyPost.transform.localPosition = new Vector3(250, 0, 0);
    }

    static void BuildPopups(CCanvas canvas)
    {
        // Passing true includes popups that are already inactive. Each popup reuses its Animator
        // if it has one and gets two close states of length 0 with a CPopupAnimClose. All popups
        // end up deactivated, and the configuring below does not need them active.
        foreach (CPopup popup in canvas.GetComponentsInChildren<CPopup>(true))
        {
            var anim = popup.gameObject.GetComponent<Animator>() ?? popup.gameObject.AddComponent<Animator>();
            anim.runtimeAnimatorController.AddState("anim_ResetPopup_close", 0f, null, new CPopupAnimClose());
            anim.runtimeAnimatorController.AddState("anim_mainmenu_close", 0f, null, new CPopupAnimClose());
            popup.gameObject.SetActive(false);
        }

        CUiWelcomeBack wb = canvas.welcomeBackPopup;
        // This makes three screens, Screen0 to Screen2, and four groups, Chapter0 to Chapter3,
        // under each screen. Each has one money and one scale label, so chaptersMoney[i] belongs
        // to grpChapters[i]. Program prints chaptersMoney[0].
        wb.screenObjects = Children(wb.gameObject, "Screen", 3);
        wb.grpChapters = Children(wb.screenObjects[0], "Chapter", 4);
        wb.grpChapters2 = Children(wb.screenObjects[1], "Chapter", 4);
        wb.grpChapters3 = Children(wb.screenObjects[2], "Chapter", 4);
        wb.chaptersMoney = Each(wb.grpChapters, g => Add<TextMeshProUGUI>(g, "Money"));
        wb.chaptersMoney2 = Each(wb.grpChapters2, g => Add<TextMeshProUGUI>(g, "Money"));
        wb.chaptersMoney3 = Each(wb.grpChapters3, g => Add<TextMeshProUGUI>(g, "Money"));
        wb.chaptersScale = Each(wb.grpChapters, g => Add<Text>(g, "Scale"));
        wb.chaptersScale2 = Each(wb.grpChapters2, g => Add<Text>(g, "Scale"));
        wb.chaptersScale3 = Each(wb.grpChapters3, g => Add<Text>(g, "Scale"));
        wb.watchAdsButton.gameObject.AddComponent<Image>();
        Add<TextMeshProUGUI>(wb.cashPayButton.gameObject, "Price");
        canvas.resetMainScreen.btnReset.gameObject.AddComponent<Image>();

        UiModerators mods = canvas.menuModerators;
        // The top item and the regular item templates each get a "BuyButton" that calls
        // OnButtonBuyClicked.
        foreach (UiModeratorItem item in new[] { mods.topItemPrefab, mods.itemPrefab })
        {
            Add<Button>(item.gameObject, "BuyButton").onClick.AddListener(item.OnButtonBuyClicked);
            item.moderatorName.gameObject.AddComponent<CDynamicText>();
        }
        mods.btnClose.onClick.AddListener(mods.OnButtonClosedClicked);

        UiUpgrades up = canvas.upgradesPopup;
        // The names Tab, TabOn and TabOff give distinct children: Tab0, TabOn0, TabOff0 and so on.
        // Upgrades has three tabs and five icons, and the shop below has two tabs.
        up.tabs = Children(up.gameObject, "Tab", 3);
        up.activeTabs = Children(up.gameObject, "TabOn", 3);
        up.inactiveTabs = Children(up.gameObject, "TabOff", 3);
        up.tabIcons = Sprites(5);

        UiShop shop = canvas.shop;
        shop.tabs = Children(shop.gameObject, "Tab", 2);
        shop.activeTabs = Children(shop.gameObject, "TabOn", 2);
        shop.inactiveTabs = Children(shop.gameObject, "TabOff", 2);

        canvas.achievementsPopup.itemPrefab.listIconSprite = Sprites(5);

        CPopupSetting setting = canvas.popUpSetting;
        setting.tabs = Children(setting.gameObject, "Tab", 2);
        // Those labels get a Text later from GiveTextsToDynamicTexts, if they have none.
        foreach (Text t in new[] { setting.SoundText, setting.MusicText, setting.NotifyText }) t.gameObject.AddComponent<CDynamicText>();

        CPopupChapter chapters = canvas.popupChapter;
        // There are two chapter entries under the popup's content, and each holds an empty child
        // named "Selected".
        foreach (GameObject entry in Children(chapters.content, "Chapter", 2)) new GameObject("Selected").transform.SetParent(entry.transform, false);

        canvas.popupAdsReward.remainTime.textID = "TXT_ADS_POPUP1_REMAIN";
        canvas.popupAdsBoost.remainTime.textID = "TXT_ADS_POPUP2_REMAIN";
        canvas.popupAdsBoost.boostDetail.textID = "TXT_ADS_POPUP2_DETAIL";
    }

    /// <summary>One room per generator of chapters 1 and 2: camera (with its render texture), scene, walking cat, big cat.</summary>
    static void BuildRooms()
    {
        var manager = new GameObject("Rooms").AddComponent<CRoomManager>();
        manager.listRoomC1 = Rooms(manager.gameObject, 1);
        manager.listRoomC2 = Rooms(manager.gameObject, 2);
        // Chapters 3 and 4 get empty arrays, not null.
        manager.listRoomC3 = new GameObject[0];
        manager.listRoomC4 = new GameObject[0];
    }

    static GameObject[] Rooms(GameObject parent, int chapter)
    {
        var rooms = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            // The name is chapter * 100 + i + 1, so chapter 1 runs from Room101 to Room110 and
            // chapter 2 from Room201 to Room210.
            var room = Child(parent, "Room" + (chapter * 100 + i + 1));
            room.AddComponent<CRoomItem>().upDownMinMax = new Vector2(0, 10);
            // The room camera renders into a 256 by 256 texture with a 24-bit depth buffer.
            Add<Camera>(Child(room, "CameraRoot"), "CameraRoom").targetTexture = new RenderTexture(256, 256, 24);
            Child(room, "Scenery");
            var cat = Add<CCat>(Child(room, "Cats"), "Cat");
            cat.catAnimator = cat.gameObject.AddComponent<Animator>();
            cat.breakTime = 2f;
            // Paths is made under the Cat's parent, "Cats", so it is the Cat's sibling.
            cat.pathsTransform = Child(cat.transform.parent.gameObject, "Paths").transform;
            for (int p = 0; p < 2; p++)
            {
                var path = Add<CCatPath>(cat.pathsTransform.gameObject, "Path" + p);
                for (int m = 0; m < 3; m++)
                {
                    var marker = Add<CMarker>(path.gameObject, "Marker" + m);
                    // The markers sit at x = -2, 0 and 2, with z = 0 for Path0 and z = 2 for
                    // Path1. The third marker (m = 2) is a Jump, and the others are Walk.
                    marker.transform.localPosition = new Vector3(m * 2 - 2, 0, p * 2);
                    marker.moveAnimType = m == 2 ? CMarker.CatAnimType.Jump : CMarker.CatAnimType.Walk;
                }
            }
            // The big cat is a separate "Cat" child under "BigCat", with an idle state of length
            // 1f.
            var bigCat = Add<Animator>(Child(room, "BigCat"), "Cat");
            bigCat.runtimeAnimatorController.AddState("anim_cat_idle", 1f);
            rooms[i] = room;
        }
        return rooms;
    }

    /// <summary>Every CDynamicText label gets the Text it writes to, as the scene's labels carry one.</summary>
    static void GiveTextsToDynamicTexts()
    {
        // The true argument reaches inactive objects too, such as the hidden popups and templates.
        // A Text is added only where neither a Text nor a TextMeshProUGUI is present.
        foreach (GameObject root in Engine.Roots())
            foreach (CDynamicText t in root.GetComponentsInChildren<CDynamicText>(true))
                if (t.GetComponent<Text>() == null && t.GetComponent<TextMeshProUGUI>() == null) t.gameObject.AddComponent<Text>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var g = new GameObject(name);
        // false keeps the new child's local values, so positions set afterwards are relative to
        // the parent.
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// The component always goes on a new child, never on parent itself.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

    static GameObject[] Children(GameObject parent, string name, int n)
    {
        var list = new GameObject[n];
        // Each child is named name plus its index; for example, ("Tab", 3) gives Tab0, Tab1 and
        // Tab2.
        for (int i = 0; i < n; i++) list[i] = Child(parent, name + i);
        return list;
    }

    /// <summary>
    /// The output keeps the input's order: result[i] is made from items[i].
    /// </summary>
    static T[] Each<T>(GameObject[] items, System.Func<GameObject, T> make) { return System.Array.ConvertAll(items, g => make(g)); }

    /// <summary>
    /// The arguments are 1 sample, 1 channel and 44100 Hz, not streamed, which makes a one-sample
    /// mono clip.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 1, 1, 44100, false); }

    static List<AudioClip> Clips(string name, int n)
    {
        var list = new List<AudioClip>();
        for (int i = 0; i < n; i++) list.Add(Clip(name + i));
        return list;
    }

    /// <summary>Blank placeholder sprites: the art is not part of the scripts.</summary>
    static Sprite[] Sprites(int n)
    {
        var list = new Sprite[n];
        // Each sprite covers its whole 1x1 texture, with the pivot at the centre.
        for (int i = 0; i < n; i++) list[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        return list;
    }
}
