/*
 * One bottom-bar button that shows an on or off look and an optional alert mark. On click it asks
 * the menu to toggle it, then opens or closes its own panel to match the new state. A click is
 * ignored within 1.5 seconds of the button's last state change, which acts as a cooldown against
 * rapid clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBottomMenuItem : MonoBehaviour
{
    public enum Item
    {
        Moderators,
        Upgrades,
        Achievements,
        Reset,
        Shop
    }
    
    public Item item;
    public UiBottomMenu menu;
    public Image highlight;
    public Image iconActive;
    public Image iconInactive;
    public Text caption;
    public Image iconExclaim;
    
    private bool isActive;
    private bool hasNotification;

    /// <summary>
    /// Set at construction and reset by every SetActive, so the cooldown runs from the last state
    /// change, including the one made in Start.
    /// </summary>
    private System.DateTime lastClicked = System.DateTime.Now;

    //----------------------------
    // Start is called before the first frame update
    void Start()
    {
        Notify(false);
        SetActive(false);
    }

    //----------------------------
    public void SetActive(bool value) {
        isActive = value;
        highlight.gameObject.SetActive(isActive);
        iconActive.gameObject.SetActive(isActive);
        iconInactive.gameObject.SetActive(!isActive);
        caption.gameObject.SetActive(isActive);

        // SelectItem and TurnOffItem also call this, so turning a button off from elsewhere
        // restarts its cooldown too.
        lastClicked = System.DateTime.Now;
    }

    public void Notify(bool value) {
        hasNotification = value;
        iconExclaim.gameObject.SetActive(hasNotification);
    }

    public bool IsActive {
        get {
            return isActive;
        }
    }

    public bool HasNotification {
        get {
            return hasNotification;
        }
    }
    
    public void OnClicked() {
        if (menu == null)
            return;

        // Example: a button turned on 1.0 seconds ago ignores this click, while at 1.6 seconds the
        // click is handled.
        if ((System.DateTime.Now - lastClicked).TotalSeconds < 1.5)
        {
            return;
        }
        
        // This must run first because it flips isActive. The switch below then opens the panel
        // when the button is now on and closes it when it is now off.
        menu.SelectItem(item);

        switch(item) {
            case Item.Moderators: {
                    var m = CCanvas.instance.menuModerators;
                
                    if (m != null) {
                        if (isActive) {
                            m.IsActivated = isActive;
                            m.InitItems();
                        } else {
                            m.Close();
                        }
                    }
                
                    break;
                }

            case Item.Upgrades: {
                    var m = CCanvas.instance.upgradesPopup;
                
                    if (m != null) {
                        if (isActive) {
                            m.SetActive(isActive);
                            m.InitTabs();
                        } else {
                            m.Close();
                        }
                    }
                
                    break;
                }

            case Item.Achievements: {
                    var m = CCanvas.instance.achievementsPopup;
                
                    if (m != null) {
                        if (isActive) {
                            m.SetActive(isActive);
                        } else {
                            m.Close();
                        }
                    }
                
                    break;
                }

            case Item.Reset: {
                    var m = CCanvas.instance.resetMainScreen;
                
                    if (m != null) {
                        // The chapter is passed in before both opening and closing.
                        m.SetChapterId(CCanvas.instance.chapterId);
                        
                        if (isActive) {
                            m.SetActive(isActive);
                        } else {
                            m.Close();
                        }
                        
                    }
                
                    break;
                }
            
            case Item.Shop: {
                    var m = CCanvas.instance.shop;
                
                    if (m != null) {
                        
                        if (isActive) {
                            // The shop is initialised before it is shown, whereas upgrades are
                            // shown first and have their tabs built after.
                            m.Init();
                            m.SetActive(isActive);
                        } else {
                            m.Close();
                        }
                    }
                
                    break;
                }
        }
    }
}
