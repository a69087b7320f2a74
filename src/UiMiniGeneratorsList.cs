/*
 * Builds one chapter's list of generator views inside a scroll container, keeps it laid out, and
 * turns horizontal swipes into chapter switches. Start measures the prefab heights and the
 * viewport rect, then CreateList makes two views per configured generator: a mini view for locked
 * generators and a full view marked unlocked when the player owns that generator.
 * SetGeneratorsMode and UpdateGeneratorsMode decide which view shows, stack the visible views from
 * top to bottom and resize the container. Each frame, Update refreshes the visible full views and
 * flags as arena-active the ones inside the viewport. The three sorted lists share the same
 * generator-type keys and stay null until CreateList runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UiMiniGeneratorsList : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

    /// <summary>
    /// The only mode is Full, and every assignment in this class stores Full, so which view shows
    /// depends on a generator's unlock status rather than on its mode.
    /// </summary>
    public enum GeneratorMode {
        Full = 0
    }

    #region Public Members

    public RectTransform container;
    public CGenerator normalFullGeneratorPrefab;
    public CLockedGenerator lockedMiniGeneratorPrefab;

    /// <summary>
    /// Spacing in container units, used by UpdateGeneratorsMode: offsetTop above the first view,
    /// offsetBottom below the last, and itemsGap between neighbouring views.
    /// </summary>
    public float offsetTop;
    public float offsetBottom;
    public float itemsGap;

    #endregion

    #region Private Members

    private float miniItemHeight;
    private float fullItemHeight;
    /// <summary>
    /// Viewport rectangle in the parent's local space, computed once in Start; IsOverlapping tests
    /// generator views against it.
    /// </summary>
    private Rect containerRect;
    /// <summary>
    /// The mini and full view lists are filled together in CreateList and keyed by generator type,
    /// so any key in one is expected in the others.
    /// </summary>
    private SortedList<int, CGenerator> lockedMiniGenerators;
    private SortedList<int, CGenerator> normalFullGenerators;
    /// <summary>
    /// Stays null until CreateList runs, which is why SetGeneratorsMode and HasGenerator check for
    /// null.
    /// </summary>
    private SortedList<int, GeneratorMode> generatorsMode = null;
    private GeneratorMode defaultMode = GeneratorMode.Full;

    /// <summary>
    /// Static, so it is shared by every list: the first Start that sees it below 1 stores its own
    /// width, and later instances keep that value.
    /// </summary>
    static public float ItemWidth = 0;

    #endregion

    #region Properties
    public int chapterId;
    public CCanvas canvasParent;
    /// <summary>
    /// Pointer x where a horizontal swipe began; OnDrag and OnEndDrag measure the swipe distance
    /// from it.
    /// </summary>
    float dragX;
    /// <summary>
    /// Static, so a swipe started on one list is seen by the drag handlers of every list instance.
    /// </summary>
    static bool IsDragging;
    #endregion


    #region Monobehaviour callbacks

    void Start () {
        // Heights come from the prefabs because CreateList lays views out before any instance
        // exists to measure.
        miniItemHeight = lockedMiniGeneratorPrefab.GetComponent<RectTransform>().rect.height;
        fullItemHeight = normalFullGeneratorPrefab.GetComponent<RectTransform>().rect.height;

        // Update the container rect
        RectTransform rect = GetComponent<RectTransform>();
        if (ItemWidth < 1)
        {
            ItemWidth = rect.rect.width;
        }

        float x = rect.localPosition.x;
        // The vertical origin combines the local position, the anchored offset and half the size
        // delta; IsOverlapping builds its item rects in the same local space.
        float y = rect.localPosition.y + rect.anchoredPosition.y + rect.sizeDelta.y / 2;
        containerRect = new Rect(x, y, rect.rect.width, rect.rect.height);

        // CreateList must come before UpdateBestRevenueInfo, which walks normalFullGenerators.
        CreateList();

        // Show "Best Revenue" icon
        UpdateBestRevenueInfo();
    }

    void Update () {
        // Every key here must exist in normalFullGenerators, or the indexer below throws.
        foreach (KeyValuePair<int, GeneratorMode> p in generatorsMode) {
            GeneratorMode mode = p.Value;
            int id = p.Key;

            // Reset every frame, and SetArenaActive is called for every generator. A view is
            // arena-active only when it is visible, in Full mode, in the chapter the canvas is
            // showing, overlapping the viewport, and no popup is open. Hidden views and views in
            // other chapters get false.
            bool isActiveArena = false;
            CGenerator gen = normalFullGenerators[id];
            if (gen.gameObject.activeInHierarchy && mode == GeneratorMode.Full) {
                if (chapterId == CCanvas.instance.chapterId) {
                    gen.UpdateData ();
                    if (IsOverlapping (gen)) {
                        isActiveArena = (SystemController.listPopup.Count <= 0);
                    }
                }
            }
            gen.SetArenaActive (isActiveArena);
            // The screen position is reported for every generator, including hidden ones.
            Vector3 screenPos = Camera.main.WorldToScreenPoint (gen.transform.position);
            CRoomManager.instance.SetRoomDeltaH (gen.id, screenPos);
        }
    }

    #endregion

    #region Public funcitons

    public void CreateList() {
        // Clear old list if any
        for (int i = 0, looptimes = container.transform.childCount; i < looptimes; ++i) {
            var child = container.transform.GetChild (i);
            CGenerator cg =  child.GetComponent<CGenerator>();
            if (cg != null) {
                CCanvas.instance.topMenu.UnregisterPostChangedHandler (cg.id);
            }
            Destroy(child.gameObject);
        }

        CPlayerData playerData = CPlayerController.instance.PlayerData;
        CPlayerChapter playerChapter = playerData.GetChapter(chapterId);
        // Stays null when the player has no data for this chapter, so every full view keeps the
        // LOCKED status set below.
        Dictionary<int, CPlayerGenerator> playerGenerators = null;
        if (playerChapter != null) {
            playerGenerators = playerChapter.Generators;
        }

        List<GeneratorInfo> generators = SystemController.instance.ConfigManager.ChapterConstInfo.GetGeneratorsByChapter(chapterId);
        lockedMiniGenerators = new SortedList<int, CGenerator>();
        normalFullGenerators = new SortedList<int, CGenerator>();
        generatorsMode = new SortedList<int, GeneratorMode>();

        // Each configured generator gets a mini view and a full view. SortedList.Add throws on a
        // repeated GenType.
        foreach (GeneratorInfo generator in generators) {
            int genType = generator.GenType;
            // mini
            CGenerator cgen  = Instantiate(lockedMiniGeneratorPrefab, container.transform);
            cgen.id = genType;
            cgen.ChapterId = chapterId;

            // The cost shown is the next post's cost with zero owned and zero discount.
            cgen.SetCost(generator.GetCostNextPost(0, 0d));
            cgen.Status = CGenerator.STATUS.UNLOCKED;
            cgen.SetTextID(generator.Subject, generator.Content, generator.TextIdName);
            cgen.UpdateIcon();
            cgen.Parent = this;
            // Thumbnail path comes from the type, e.g. type 3 loads "Thumbnails/Room3";
            // Resources.Load returns null when nothing is found at that path.
            cgen.viewArena.texture = Resources.Load<Texture>("Thumbnails/Room" + genType);

            lockedMiniGenerators.Add(genType, cgen);

            //  normal
            cgen  = Instantiate(normalFullGeneratorPrefab, container.transform);
            cgen.id = genType;
            cgen.ChapterId = chapterId;

            cgen.SetCost(generator.GetCostNextPost(0, 0d));
            // Full views start LOCKED and are promoted below only if the player's chapter data
            // contains this generator type.
            cgen.Status = CGenerator.STATUS.LOCKED;
            cgen.SetTextID(generator.Subject, generator.Content, generator.TextIdName);
            cgen.UpdateIcon();
            cgen.Parent = this;

            RawImage itemTexture = cgen.viewArena.GetComponent<RawImage>();
            if (itemTexture != null) {
                // The manager's texture replaces the prefab's only when one is returned.
                Texture tex = CRoomManager.instance.GetGeneratorTexture (cgen.id);
                if (tex != null)
                    itemTexture.texture = tex;
            }

            normalFullGenerators.Add(genType, cgen);

            GeneratorMode mode = GeneratorMode.Full;
            if (playerGenerators != null) {
                if (playerGenerators.ContainsKey(genType)) {
                    normalFullGenerators[genType].Status = CGenerator.STATUS.UNLOCKED;
                    mode = GeneratorMode.Full;
                }
            }

            // Both views are hidden here; SetGeneratorsMode below decides which one of each pair
            // shows.
            lockedMiniGenerators[genType].gameObject.SetActive(false);
            normalFullGenerators[genType].gameObject.SetActive(false);

            generatorsMode.Add(genType, mode);
        }
        SetGeneratorsMode(defaultMode);
    }

    /// <summary>
    /// Iterates over a copy because the loop writes into generatorsMode, and a SortedList being
    /// enumerated cannot be modified. Example with offsetTop 20, itemsGap 10, full height 200 and
    /// mini height 100, an unlocked view then a locked one: centres at -120 and -280, container
    /// height 20+200+10+100+offsetBottom.
    /// </summary>
    private void UpdateGeneratorsMode() {
        float newHeight = 0;
        float nextY = -offsetTop;
        newHeight = offsetTop;
        // Update the gameObjects in the list
        int count = 0;
        foreach (KeyValuePair<int, GeneratorMode> p in new List<KeyValuePair<int, GeneratorMode>>(generatorsMode)) {
            int genId = p.Key;
            // Always false here, so an unlocked generator shows its full view and a locked one
            // shows its mini view.
            bool bShowMini = false;

            bool bUnlock = normalFullGenerators[genId].Status == CGenerator.STATUS.UNLOCKED;

            lockedMiniGenerators[genId].gameObject.SetActive(!bUnlock);
            normalFullGenerators[genId].gameObject.SetActive(bUnlock && !bShowMini);

            //Update the items offset
            CGenerator generatorItem = lockedMiniGenerators[genId];
            float itemHeight = miniItemHeight;
            if (bUnlock) {
                generatorItem = normalFullGenerators[genId];
                itemHeight = fullItemHeight;
            } else {
                // Check for force fullmode
                generatorsMode[genId] = GeneratorMode.Full;
            }
            nextY -= itemHeight / 2;
            RectTransform rectTransform = generatorItem.GetComponent<RectTransform>();
            Vector2 vec = rectTransform.anchoredPosition;
            vec.y = nextY;
            rectTransform.anchoredPosition = vec;
            nextY -= itemHeight / 2;
            // The gap is only added between views, not before the first one.
            if (count == 0)
                newHeight += itemHeight;
            else
                newHeight += itemsGap + itemHeight;
            count++;
            nextY -= itemsGap;
        }
        newHeight += offsetBottom;
        Vector2 newSizeDelta = container.sizeDelta;
        newSizeDelta.y = newHeight;
        container.sizeDelta = newSizeDelta;
    }

    /// <summary>
    /// Adds the container's local position to the item's local position, so the rect is in the same
    /// space as containerRect before Rect.Overlaps tests it.
    /// </summary>
    public bool IsOverlapping(CGenerator item) {
        RectTransform t = item.GetComponent<RectTransform>();
        Rect itemRect = new Rect(t.localPosition.x + container.localPosition.x, t.localPosition.y + container.localPosition.y, t.rect.width, t.rect.height);
        if (item.id == 103) {
            Debug.Log("IsOverlapping => id: " + item.id + " -- rect: " + itemRect + " -- containerRect: " + containerRect + " -- is Overlap: " + (containerRect.Overlaps(itemRect)));
        }
        return containerRect.Overlaps(itemRect);
    }

    /// <summary>
    /// The mode is stored even before the list exists, so the later call from CreateList reapplies
    /// it. Locked generators are forced to Full. Iterating a copy is needed because the values are
    /// rewritten in the loop.
    /// </summary>
    public void SetGeneratorsMode(GeneratorMode mode) {
        defaultMode = mode;
        if (generatorsMode == null)
            return;

        var enumerator = new List<KeyValuePair<int, GeneratorMode>>(generatorsMode).GetEnumerator();
        while (enumerator.MoveNext()) {
            int id = enumerator.Current.Key;
            bool bUnlock = normalFullGenerators[id].Status == CGenerator.STATUS.UNLOCKED;
            if (!bUnlock) {
                generatorsMode[id] = GeneratorMode.Full;
            } else {
                generatorsMode[id] = mode;
            }
        }

        UpdateGeneratorsMode();
    }

    /// <summary>
    /// Returns false before CreateList has run or for an unknown id. Otherwise it shows the full
    /// view, flags it as unlocking, hides the mini view and restacks the list. The appear animation
    /// plays only while this list is active in the hierarchy.
    /// </summary>
    public bool UnlockGenerator(int genId) {
        bool success = false;

        if (lockedMiniGenerators != null && lockedMiniGenerators.ContainsKey(genId) && normalFullGenerators != null && normalFullGenerators.ContainsKey(genId)) {
            success = true;
            normalFullGenerators[genId].gameObject.SetActive(true);
            normalFullGenerators[genId].Status = CGenerator.STATUS.UNLOCKED;
            normalFullGenerators[genId].unlocking = true;
            lockedMiniGenerators[genId].gameObject.SetActive(false);
            generatorsMode[genId] = GeneratorMode.Full;
            UpdateGeneratorsMode();

            CGenerator gen = normalFullGenerators[genId];
            if (this.gameObject.activeInHierarchy)
            {
                var anim = gen.GetComponent<Animator>();
                if (anim != null)
                {
                    anim.Play("anim_generator_appear");
                }
            }
        }

        return success;
    }

    /// <summary>
    /// Skips locked generators; an id missing from the list makes the indexer throw.
    /// </summary>
    public void UpdateGeneratorInfo(int genId) {
        if (normalFullGenerators == null || normalFullGenerators[genId].Status == CGenerator.STATUS.LOCKED)
            return;
        normalFullGenerators[genId].ShowInfo();
    }

    public void UpdateAllGeneratorInfo() {
        if ((generatorsMode == null) || (generatorsMode.Count <= 0))
            return;
        foreach (var id in generatorsMode.Keys) {
            if (normalFullGenerators[id].Status == CGenerator.STATUS.LOCKED)
                continue;
            normalFullGenerators[id].ShowInfo();
        }
    }
    #endregion

    #region IDragHandler

    /// <summary>
    /// Ignored during a chapter switch. A vertical delta of at least 6.5 turns on vertical
    /// scrolling. A horizontal delta of at least 7 starts a swipe and turns it off; since the
    /// horizontal check comes second, it wins when both pass.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (CCanvas.instance.isSwitchingChapter)
            return;
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        if (Mathf.Abs(eventData.delta.y) >= 6.5f)
        {
            scrollRect.vertical = true;
        }

        if (Mathf.Abs(eventData.delta.x) >= 7f)
        {
            dragX = eventData.position.x;
            IsDragging = true;
            scrollRect.vertical = false;
        }
    }

    /// <summary>
    /// A swipe of 200 or more to the left targets chapterId + 1, and 200 or more to the right
    /// targets chapterId - 1. When the target is past the last or first chapter, the current
    /// chapter is switched to again. Shorter swipes also switch to the current chapter. Example:
    /// start 500, end 250 gives -250, the next chapter.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsDragging)
            return;

        IsDragging = false;
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        scrollRect.vertical = true;

        bool bSwitchToNext = true;
        float fDistance = (eventData.position.x - dragX);
        int nextChapterId = 0;

        if (fDistance <= -200)
        {
            int numMiniGen = CCanvas.instance.listMiniGenerator.Length;
            // The last entry's chapterId is the upper bound for a left swipe, and the first
            // entry's chapterId is the lower bound for a right swipe.
            int lastChapId = CCanvas.instance.listMiniGenerator[numMiniGen - 1].chapterId;
            nextChapterId = chapterId + 1;
            if (nextChapterId > lastChapId)
            {
                CCanvas.instance.StartSwitchChapter(chapterId);
                return;
            }
        }
        else if (fDistance >= 200)
        {
            int firstChapId = CCanvas.instance.listMiniGenerator[0].chapterId;
            nextChapterId = chapterId - 1;
            if (nextChapterId < firstChapId)
            {
                CCanvas.instance.StartSwitchChapter(chapterId);
                return;
            }
        }
        else
        {
            if (Mathf.Abs(GetX()) <= 1)
            {
                CCanvas.instance.StartSwitchChapter(chapterId);
                return;
            }
            else
            {
                bSwitchToNext = false;
            }
        }

        if (bSwitchToNext)
        {
            CCanvas.instance.StartSwitchChapter(nextChapterId);
        }
        else
        {
            CCanvas.instance.StartSwitchChapter(chapterId);
        }
    }

    /// <summary>
    /// Moves the list sideways by the swipe distance and sets chapterB to the neighbouring list,
    /// then rearranges. A zero distance, or a swipe past the first or last chapter, leaves
    /// everything unmoved.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!IsDragging)
            return;

        float fDistance = (eventData.position.x - dragX); int nextChapterId = 0;
        if (fDistance < 0)
        {
            int numMiniGen = CCanvas.instance.listMiniGenerator.Length;
            int lastChapId = CCanvas.instance.listMiniGenerator[numMiniGen - 1].chapterId;
            nextChapterId = chapterId + 1;

            if (nextChapterId > lastChapId)
            {
                return;
            }
                
        }
        else if(fDistance > 0)
        {
            int firstChapId = CCanvas.instance.listMiniGenerator[0].chapterId;
            nextChapterId = chapterId - 1;
            if (nextChapterId < firstChapId)
            {
                return;
            }
        }
        else
        {
            return;
        }

        RectTransform t = GetComponent<RectTransform>();
        t.anchoredPosition = new Vector2(fDistance, t.anchoredPosition.y);
        // The neighbour is looked up by index nextChapterId - 1, e.g. dragging chapter 3 to the
        // left gives nextChapterId 4 and index 3.
        CCanvas.instance.chapterB = CCanvas.instance.listMiniGenerator[nextChapterId - 1];
        CCanvas.instance.Rearrange(chapterId);
    }

    /// <summary>
    /// The horizontal offset that OnDrag sets; OnEndDrag reads it to check whether the list sits
    /// within 1 unit of its rest position.
    /// </summary>
    public float GetX()
    {
        RectTransform t = GetComponent<RectTransform>();
        return(t.anchoredPosition.x);
    }

    public void SetX(float x)
    {
        RectTransform t = GetComponent<RectTransform>();
        t.anchoredPosition = new Vector2(x, t.anchoredPosition.y);
    }
    #endregion

    #region Private functions
    #endregion

    #region General functions

    /// <summary>
    /// False until CreateList has built the lists.
    /// </summary>
    public bool HasGenerator (int id) {
        if (generatorsMode == null)
            return false;
        return generatorsMode.ContainsKey (id);
    }

    /// <summary>
    /// Returns whichever view is active in the hierarchy, checking the full view first. The result
    /// is null when neither is active, for example while the whole list is inactive. An unknown id
    /// throws.
    /// </summary>
    public CGenerator GetGeneratorById (int id) {
        CGenerator cgen = null;
        if (normalFullGenerators[id].gameObject.activeInHierarchy) {
            cgen = normalFullGenerators [id];
        } else if (lockedMiniGenerators [id].gameObject.activeInHierarchy) {
            cgen = lockedMiniGenerators [id];
        }
        return cgen;
    }

    /// <summary>
    /// Scores each unlocked generator as revenue per second divided by (count × next post cost),
    /// kept as a [mantissa, power] pair. The highest power wins, and ties go to the larger
    /// mantissa. Every highlight is cleared first, and only the winner gets it back. When the
    /// setting is disabled, all highlights are cleared and none is set.
    /// </summary>
    public void UpdateBestRevenueInfo() {
        CPlayerChapter playerChap = CPlayerController.instance.PlayerData.GetChapter (chapterId);
        if (playerChap == null)
            return;

        bool isGdActive = CPlayerController.instance.GdSetting.IsEnable;

        ChapterInfo chapInfo = SystemController.instance.ConfigManager.ChapterConstInfo;

        // The starting power of -1000 lets any real score beat it; bestGen 0 means no winner.
        double[] bestPerf = new double[2] { 0, -1000 };
        int bestGen = 0;

        foreach (KeyValuePair<int, CGenerator> p in normalFullGenerators) {
            if (p.Value.Status == CGenerator.STATUS.LOCKED)
                continue;

            int id = p.Key;
            if (!isGdActive) {
                p.Value.SetActiveBestRevenue (false);
                normalFullGenerators [id].SetActiveBestRevenue (false);
                continue;
            } 

            CPlayerGenerator playerGen = playerChap.Generators [id];

            double[] revenue = playerGen.GetRevenuePerSecond ();

            double[] costPerPost = ScottGarland.BigInteger.ToDoubleWithPower (chapInfo.GetGeneratorInfo (id).GetCostNextPost (playerGen.NumberGenerator, playerGen.GetDecreasePostCostPercent ()));
            // Only the mantissas are divided here; the powers are subtracted on the next line.
            // Example: revenue [5, 10] with count 1 and cost [2, 6] gives mantissa 2.5 and power
            // 4, before CUtils.DoubleBeautyDouble adjusts the pair.
            revenue [0] = revenue [0] / (playerGen.NumberGenerator * costPerPost [0]);

            int power = (int)revenue [1] - (int)costPerPost [1];
            CUtils.DoubleBeautyDouble (ref revenue [0], ref power);

            if (power > bestPerf [1] || (power == bestPerf [1] && bestPerf [0] < revenue [0])) {
                bestPerf [0] = revenue [0];
                bestPerf [1] = power;
                bestGen = id;
            }

            p.Value.SetActiveBestRevenue (false);
            normalFullGenerators [id].SetActiveBestRevenue (false);
        }

        // The highlight is shown only for a positive id.
        if (bestGen > 0) {
            normalFullGenerators [bestGen].SetActiveBestRevenue (true);
        }
    }

    /// <summary>
    /// Reports whether the chapter matches even if genId is not in this list.
    /// </summary>
    public bool GenCollectAction (int chapId, int genId, bool isFinished = true) {
        bool isInChapter = (chapId == chapterId);
        CGenerator cg;
        if (isInChapter && normalFullGenerators.TryGetValue (genId, out cg))
            cg.CollectAction (isFinished);
        return isInChapter;
    }

    /// <summary>
    /// Forces Full mode and restacks if needed, then forwards the tap; an unknown id throws.
    /// </summary>
    public void PlayMiniGameTap (int genId) {
        if (generatorsMode [genId] != GeneratorMode.Full) {
            generatorsMode [genId] = GeneratorMode.Full;
            UpdateGeneratorsMode ();
        }
        normalFullGenerators [genId].PlayMiniGameTap ();
    }

    #endregion
}
