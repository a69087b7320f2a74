/*
 * Rebuilds, each time the panel opens, one row for each generator of the current chapter, showing
 * the owned count against the next achievement goal and that goal's profit and speed multipliers.
 * Rows are stacked downward at the prefab's height and the container is sized to fit them. The
 * container is then scrolled toward the last row whose goal is already met. Closing the panel also
 * clears the matching bottom-bar highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiAchievements : CMenu
{
    private int chapterId;
    public RectTransform container;
    public UiPostAchievementItem itemPrefab;
    
    private List<UiPostAchievementItem> items;

    private float itemHeight;
    
    //-----------------------------------
    public override void SetActive(bool v)
    {
        base.SetActive(v);
		
        if(v) {
            // Row height is read from the prefab before InitItems runs, because InitItems uses it
            // for every row offset and for the container size.
            RectTransform rt = itemPrefab.GetComponent<RectTransform>();
            itemHeight = rt.rect.height;

            chapterId = CCanvas.instance.chapterId;

            InitItems();
        }
    }

//-----------------------------------
    public void InitItems() {
        if(items == null) {
            items = new List<UiPostAchievementItem>();
        } else {
            items.Clear();
        }

        // Old rows are removed through the container's children. Destroy is deferred to the end of
        // the frame, so indexes stay valid through the loop, and the count is fixed before new
        // rows are added.
        var rt = container.GetComponent<RectTransform>();

        // destroy all old item
        for (int i=0, cnt = rt.transform.childCount; i<cnt; i++) {
            Destroy(rt.transform.GetChild(i).gameObject);
        }

        float totalHeight = 0;
        float posY = 0;

        // Scroll target: -1 means no row has met its goal yet, and 0 flags the current row until
        // it is replaced by the running height.
        float pos = -1;

        var cm = SystemController.instance.ConfigManager;
        var unlockInfo = cm.GetUnlockInfo();

        CPlayerChapter playerChapter = CPlayerController.instance.PlayerData.GetChapter(chapterId);

        CPlayerGenerator playerGen;

        int numGenerator = 0;
        
        // Generator ids are chapterId * 100 + 1 to 10, e.g. chapter 2 gives 201 to 210. A
        // generator the player doesn't own shows count 0 and searches from goal 1.
        for (var i = 0; i < 10; i++) {
            // create gen id
            int genId = chapterId * 100 + i + 1;

            numGenerator = 0;
            int lastAchievementGoal = 0;
            
            if(playerChapter.Generators.TryGetValue(genId, out playerGen)) {
                numGenerator = playerGen.NumberGenerator;
                lastAchievementGoal = playerGen.LastAchievementGoal;
            } else {
                playerGen = null;
            }

            // find the next achievement goal
            // get the unlock info

            var itemGame = Instantiate(itemPrefab, rt);
            itemGame.name = itemPrefab.name + "(" + genId + ")";

            itemGame.GenId = genId;

            
            itemGame.SetTitle(cm.GetGenTextById(genId));

            var unlockItem = unlockInfo.GetNextUnlockItem(genId, lastAchievementGoal+1);
            if(unlockItem != null) {
                itemGame.SetInfo(numGenerator, unlockItem.Goal, unlockItem.ProfitMultiplier, unlockItem.SpeedMultiplier);
                if (numGenerator >= unlockItem.Goal) {
                    pos = 0;
                }
            } else {
                // last one
                itemGame.SetInfo(numGenerator, 10, 1d, 1d);
            }

            itemGame.UpdateIcon();          // need to update icon after info is set
            items.Add(itemGame);

            RectTransform rtItem = itemGame.GetComponent<RectTransform>();
            Vector2 p = rtItem.anchoredPosition;
            p.y = posY;
            rtItem.anchoredPosition = p;

            posY -= itemHeight;
            totalHeight += itemHeight;

            // A later row that meets its goal sets pos back to 0, so the final target is the
            // bottom edge of the last such row.
            if(pos == 0) {
                pos = totalHeight;
            }
        }
        
        Vector2 s = rt.sizeDelta;
        s.y = totalHeight + itemHeight;
        rt.sizeDelta = s;

        if (pos < 0) {
            pos = totalHeight * 0.5f;
        }

        Vector3 pp = rt.anchoredPosition3D;
        // Example with rows 100 high, so totalHeight is 1000. If the third row is the last one
        // met, pos is 300 and the container moves to y = -700. If none is met, pos is 500 and y is
        // -500.
        pp.y = -(totalHeight - pos);
        rt.anchoredPosition3D = pp;
    }

    public void OnButtonClosedClicked() {
        Close();

        CCanvas.instance.bottomMenu.TurnOffItem(UiBottomMenuItem.Item.Achievements);
    }
}
