/*
 * Lays out the bottom navigation buttons in equal slots and keeps at most one of them highlighted.
 * SelectItem toggles the clicked button, switches every other button off, and closes the panel of
 * a button it switched off. Opening the clicked panel is left to the caller. TurnOffItem only
 * clears a highlight, for panels that close themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBottomMenu : MonoBehaviour
{
    public RectTransform container;
    public UiBottomMenuItem[] items;

    private float gap;

    //-----------------------
    // Start is called before the first frame update
    void Start()
    {
        // The bar is split into five equal slots, whatever the number of items.
        gap = container.rect.width / 5;
        
        if(items != null) {
            for(int i = 0; i < items.Length; ++i) {
                var item = items[i];
                item.gameObject.SetActive(true);
            }

            AdjustItemsPosition();
        }
    }

    void AdjustItemsPosition() {
        // Each button is centred in its slot: with a bar 1000 wide, the gap is 200 and buttons
        // land at x = 100, 300, 500, 700 and 900.
        float pos = gap / 2;

        for (int i = 0; i < items.Length; ++i) {
            var item = items[i];

            var rt = item.GetComponent<RectTransform>();
            Vector2 p = rt.anchoredPosition;
            p.x = pos;
            rt.anchoredPosition = p;

            pos += gap;
        }
    }

    //-----------------------
    public void SelectItem(UiBottomMenuItem.Item eItem) {
        if(items == null) {
            return;
        }

        UiBottomMenuItem oldSelection = null;
        for(int i = 0; i < items.Length; ++i) {
            var item = items[i];
            if (item.item == eItem) {
                // Toggling means that clicking the button that is already highlighted turns it
                // off.
                item.SetActive(!item.IsActive);
            } else {
                // be sure all other item is off
                if (item.IsActive) {
                    item.SetActive(false);
                    // oldSelection keeps the last other button that was on, and only its panel is
                    // closed below.
                    oldSelection = item;
                }
            }
        }

        // turn off the old one
        if(oldSelection != null) {
            switch (oldSelection.item) {
                case UiBottomMenuItem.Item.Moderators: {
                        var m = CCanvas.instance.menuModerators;
                        if (m != null) {
                            // The moderators panel is hidden through its IsActivated flag instead
                            // of SetActive.
                            m.IsActivated = false;
                        }
                        
                        break;
                    }

                case UiBottomMenuItem.Item.Upgrades: {
                        var m = CCanvas.instance.upgradesPopup;
                        if (m != null) {
                            m.SetActive(false);
                        }
                        
                        break;
                    }

                case UiBottomMenuItem.Item.Achievements: {
                        var m = CCanvas.instance.achievementsPopup;
                        if (m != null) {
                            m.SetActive(false);
                        }
                        
                        break;
                    }
                
                case UiBottomMenuItem.Item.Reset: {
                        var m = CCanvas.instance.resetMainScreen;
                        if (m != null) {
                            m.SetActive(false);
                        }
                        
                        break;
                    }
                
                case UiBottomMenuItem.Item.Shop: {
                        var m = CCanvas.instance.shop;
                        if (m != null) {
                            m.SetActive(false);
                        }
                        
                        break;
                    }
            }
        }
    }

    public void TurnOffItem(UiBottomMenuItem.Item eItem) {
        if (items == null) {
            return;
        }

        for (int i = 0; i < items.Length; ++i) {
            var item = items[i];
            if (item.item == eItem) {
                // Only the button state changes and no panel is touched, so callers close their
                // own panel first.
                item.SetActive(false);
            }
        }
    }
}
