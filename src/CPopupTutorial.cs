/*
 * Runs the guided tutorial as an overlay. A cat character types out each step's text, a viewport,
 * circle and pointer highlight a target, and a tap on the overlay either forwards a click to the
 * highlighted button or moves to the next step. ShowStep is the one place the step changes: it
 * positions the hints, picks the text by step number and saves the step to player data, which
 * StartTutorial later reads back. UpdateTutorial polls game state to leave waiting steps,
 * OnPointerUp handles taps, and Update reveals text and shows menu buttons as steps are passed.
 * Step comparisons depend on the declared numeric order of StepTutorial.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CPopupTutorial : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public CanvasGroup group;
    public Animator character;
    public TextMeshProUGUI contentText;
    public RectTransform hintViewport;
    public Animator hintCircle;
    public RectTransform hintPointer;
    public Animator effectHeart;
    public Animator effectTouch;
    public RectTransform nextArrow;

    /// <summary>
    /// Current step, saved as an int in PlayerData.tutorStep by ShowStep.
    /// </summary>
    public StepTutorial curStep;
    /// <summary>
    /// Full text being typed out, and how many characters are shown so far. The counter is a float
    /// but advances one character per frame.
    /// </summary>
    private string targetText = string.Empty;
    private float curLengthText;
    /// <summary>
    /// Button that a tap inside the hint circle is forwarded to; null when the step only marks a
    /// position or shows text.
    /// </summary>
    private Button waitingBtn;

    private Vector3 halfScreen;

    private void Start() {
        halfScreen = new Vector3(CCanvas.TARGET_WIDTH / 2f, CCanvas.TARGET_HEIGHT / 2f, 0);
        curStep = (StepTutorial)CPlayerController.instance.PlayerData.tutorStep;
    }

    /// <summary>
    /// The next arrow is shown every frame and hidden again only while text is still being typed,
    /// so it appears once the whole text is on screen.
    /// </summary>
    private void Update() {
        nextArrow.gameObject.SetActive(true);
        if (contentText.gameObject.activeInHierarchy && curLengthText < targetText.Length) {
            curLengthText += 1f;
            int targetPos = Mathf.RoundToInt(curLengthText);
            // Counts open rich-text tags so the cut never falls inside one: while the last visible
            // character is inside a tag, targetPos grows until the tag closes. With targetText "Hi
            // <b>cat</b>" and targetPos 4, index 3 is '<', so targetPos becomes 5, then 6 at index
            // 4, and index 5 closes the tag. "Hi <b>" is shown and curLengthText jumps to 6.
            int lenSymbolOpen = 0;
            for (int i = 0, len = targetText.Length; i < targetPos || lenSymbolOpen > 0; ++i) {
                if (targetText[i] == '<')
                    lenSymbolOpen += 1;
                else if(targetText[i] == '>') {
                    lenSymbolOpen -= 1;
                }
                if(i == targetPos - 1 && lenSymbolOpen > 0) {
                    targetPos += 1;
                }
            }
            if(targetPos > curLengthText) {
                curLengthText = targetPos;
            }

            contentText.text = targetText.Substring(0, targetPos);
            nextArrow.gameObject.SetActive(false);
        }
        // The top menu extras and bottom menu items 1 to 4 appear only after ShowHintBuyPostButton
        // is passed, and item 0 only after ShowhintUnlockButton.
        CCanvas.instance.topMenu.infoIcon.gameObject.SetActive(curStep > StepTutorial.ShowHintBuyPostButton);
        CCanvas.instance.topMenu.numPost.gameObject.SetActive(curStep > StepTutorial.ShowHintBuyPostButton);
        CCanvas.instance.topMenu.freeRewardButton.gameObject.SetActive(curStep > StepTutorial.ShowHintBuyPostButton);
        CCanvas.instance.bottomMenu.items[0].gameObject.SetActive(curStep > StepTutorial.ShowhintUnlockButton);
        CCanvas.instance.bottomMenu.items[1].gameObject.SetActive(curStep > StepTutorial.ShowHintBuyPostButton);
        CCanvas.instance.bottomMenu.items[2].gameObject.SetActive(curStep > StepTutorial.ShowHintBuyPostButton);
        CCanvas.instance.bottomMenu.items[3].gameObject.SetActive(curStep > StepTutorial.ShowHintBuyPostButton);
        CCanvas.instance.bottomMenu.items[4].gameObject.SetActive(curStep > StepTutorial.ShowHintBuyPostButton);
    }

    /// <summary>
    /// Does nothing while any popup is open. A waiting step moves on only when the game allows it:
    /// generator 101's buy button becomes interactable, generator 102's does, or the first
    /// moderator becomes affordable. WaitForResetable ends the tutorial once the chapter can be
    /// reset. ShowClickCloseButton always moves on to ShowHintHireMoreManager.
    /// </summary>
    public void UpdateTutorial() {
        if (SystemController.listPopup.Count > 0)
            return;
        switch (curStep) {
            case StepTutorial.ShowClickBAR3:
                if (CCanvas.instance.GetGeneratorById(101).btnBuyPost.interactable) {
                    ShowStep(StepTutorial.ShowHintBuyPostButton);
                }
                break;
            case StepTutorial.WaitForUnlockable2ndGen:
                if (CCanvas.instance.GetGeneratorById(102).btnBuyPost.interactable) {
                    ShowStep(StepTutorial.ShowHintUnlock2ndGen);
                }
                break;
            case StepTutorial.WaitForHireable:
                if (CheckHireable()) {
                    ShowStep(StepTutorial.ShowHintHireManager);
                }
                break;
            case StepTutorial.WaitForResetable:
                if (CheckResetable()) {
                    ShowStep(StepTutorial.Ended);
                }
                break;
            case StepTutorial.ShowClickCloseButton:
                ShowStep(StepTutorial.ShowHintHireMoreManager);
                break;
        }
    }

    /// <summary>
    /// The overlay is reactivated and the chat box intro replayed only when the overlay was hidden
    /// or faded out.
    /// </summary>
    public void ShowStep(StepTutorial step) {
        if (!gameObject.activeInHierarchy || group.alpha < 1) {
            gameObject.SetActive(true);
            character.Play("anim_cat_chat_box_init");
        }
        // This tests the step being left, because curStep is assigned only afterwards.
        if (curStep >= StepTutorial.ShowHintHireManager) {
            CCanvas.instance.menuModerators.Initialize();
        }
        group.alpha = 1;
        curStep = step;
        waitingBtn = null;
        // Text ids follow the step's numeric value, so a step with value 5 reads TXT_TUTOR_STEP5.
        string tempTextID = "TXT_TUTOR_STEP" + (int)curStep;
        string tempText = CUtils.GetTextByID(tempTextID);
        Vector3 offsetText = Vector3.zero;
        Debug.Log("curStep: " + curStep);
        // Every step first resets the hints to the covered state, and the cases below then move
        // them onto their target.
        CoverDarkAll();
        switch (curStep) {
            case StepTutorial.ShowHintWelcome:
                CoverDarkAll();
                break;
            case StepTutorial.ShowHintLove:
                ShowHintViewport(CCanvas.instance.topMenu.heartIcon.transform.position);
                break;
            case StepTutorial.ShowhintUnlockButton:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnBuyPost.transform.position);
                break;
            case StepTutorial.ShowClickUnlockButton:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnBuyPost);
                break;
            case StepTutorial.ShowHintBAR:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnCollectMoney.transform.position + Vector3.left * 1);
                break;
            case StepTutorial.ShowClickBAR:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnCollectMoney);
                break;
            case StepTutorial.ShowClickBAR2:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnCollectMoney);
                break;
            case StepTutorial.ShowClickBAR3:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnCollectMoney);
                break;
            case StepTutorial.ShowHintBuyPostButton:
                CoverDarkAll();
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnBuyPost.transform.position);
                break;
            case StepTutorial.ShowClickBuyPostButton:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnBuyPost);
                break;
            case StepTutorial.ShowHintMorePost:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnCollectMoney.transform.position);
                break;
            case StepTutorial.ShowClickBAR4:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(101).btnCollectMoney);
                break;
            case StepTutorial.ShowHintUnlock2ndGen:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(102).btnBuyPost);
                // Raises the character box 450 units for the second generator's steps.
                offsetText += Vector3.up * 450;
                break;
            case StepTutorial.ShowClickBAR5:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(102).btnCollectMoney);
                offsetText += Vector3.up * 450;
                break;
            case StepTutorial.WaitForHireable:
                // Fades the overlay out while waiting. OnPointerUp ignores taps while alpha is
                // below 1, and the next ShowStep restores full alpha.
                group.alpha = 0;
                break;
            case StepTutorial.ShowHintHireManager:
                CoverDarkAll();
                break;
            case StepTutorial.ShowClickManagerIcon:
                ShowHintViewport(CCanvas.instance.bottomMenu.items[0].GetComponentInChildren<Button>());
                break;
            case StepTutorial.ShowClickHireButton:
                ShowHintViewport(CCanvas.instance.menuModerators.GetItemByIndex(0).GetComponentInChildren<Button>());
                break;
            case StepTutorial.ShowClickCloseButton:
                ShowHintViewport(CCanvas.instance.menuModerators.btnClose);
                break;
            case StepTutorial.ShowHintHireMoreManager:
                CoverDarkAll();
                break;
            case StepTutorial.ShowHintEndTutorialPart1:
                CoverDarkAll();
                break;
            case StepTutorial.ShowHintRemindTap:
                ShowHintViewport(CCanvas.instance.GetGeneratorById(102).btnCollectMoney);
                hintPointer.gameObject.SetActive(true);
                character.gameObject.SetActive(false);
                hintViewport.gameObject.SetActive(false);
                break;
            // A step without a case, including Ended, hides the overlay, but the text and saving
            // below still run.
            default:
                gameObject.SetActive(false);
                break;
        }

        // A lookup that returns the id itself or an empty string counts as no text, and the
        // character is hidden.
        if (tempText != tempTextID && tempText.Length > 0) {
            ShowCharacter(tempText, offsetText);
            if (!character.gameObject.activeInHierarchy) {
                character.gameObject.SetActive(true);
            }
        } else {
            character.gameObject.SetActive(false);
        }
        // Saved on every step, so a restart resumes here through StartTutorial.
        CPlayerController.instance.PlayerData.tutorStep = (int)curStep;
        CPlayerController.instance.Save(true);
        GALog.GATutorial(CPlayerController.instance.PlayerData.tutorStep);
    }

    /// <summary>
    /// True when the reset reward for the current chapter's accumulated money is above zero.
    /// </summary>
    public bool CheckResetable() {
        CPlayerData player = CPlayerController.instance.PlayerData;
        ScottGarland.BigInteger accum = player.GetAccumMoney(CCanvas.instance.chapterId);
        return SystemController.instance.ConfigManager.MiscConst.GetClaimResetValue(CCanvas.instance.chapterId, accum) > 0;
    }

    /// <summary>
    /// True when the current chapter's money covers the cost of the first moderator in the list.
    /// </summary>
    public bool CheckHireable() {
        CPlayerData player = CPlayerController.instance.PlayerData;
        ScottGarland.BigInteger crrMoney = player.GetMoney(CCanvas.instance.chapterId);
        CCanvas.instance.menuModerators.Initialize();
        ScottGarland.BigInteger costManager = CCanvas.instance.menuModerators.GetItemByIndex(0).GetCost();
        return costManager <= crrMoney;
    }

    /// <summary>
    /// Moves the character box and starts typing s from its first character. Text identical to what
    /// is already fully shown is not restarted.
    /// </summary>
    public void ShowCharacter(string s, Vector3 pos) {
        character.GetComponent<RectTransform>().anchoredPosition3D = pos;
        bool hasText = s.Length > 0;
        contentText.gameObject.SetActive(hasText);
        if (hasText && s != contentText.text) {
            targetText = s;
            curLengthText = 0;
            contentText.text = string.Empty;
            Debug.Log("targetText: " + targetText);
        }
    }

    /// <summary>
    /// Moves the hint viewport to a fixed position with no pointer or circle shown.
    /// </summary>
    public void CoverDarkAll() {
        ShowHintViewport(new Vector3(6, 196, 7));
    }

    public void ShowHintViewport(Vector3 targetPos) {
        waitingBtn = null;
        hintViewport.transform.position = targetPos;
        hintPointer.transform.position = targetPos;
        hintCircle.transform.position = targetPos;

        // The pointer is mirrored when its anchored x is beyond 70 percent of half the 750-unit
        // canvas width, that is x above 262.5.
        if (hintPointer.anchoredPosition3D.x / halfScreen.x > 0.7f) {
            hintPointer.transform.localScale = new Vector3(-1, 1, 1);
        } else {
            hintPointer.transform.localScale = new Vector3(1, 1, 1);
        }

        // The pointer, circle and effects start hidden, and only the Button overload shows the
        // pointer and circle again.
        hintPointer.gameObject.SetActive(false);
        hintCircle.gameObject.SetActive(false);

        effectHeart.gameObject.SetActive(false);
        effectTouch.gameObject.SetActive(false);
    }

    public void ShowHintViewport(Button btn) {
        if (btn != null) {
            Vector3 pos = btn.transform.position;
            if (btn == CCanvas.instance.GetGeneratorById(101).btnCollectMoney ||
               btn == CCanvas.instance.GetGeneratorById(102).btnCollectMoney) {
                // The collect buttons of generators 101 and 102 get the same one-unit left shift
                // that the ShowHintBAR step uses.
                pos += Vector3.left * 1;
            }
            ShowHintViewport(pos);
            // Set after the Vector3 overload because that overload clears waitingBtn.
            waitingBtn = btn;
            hintPointer.gameObject.SetActive(true);
            hintCircle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Resumes from the saved step, or hides the overlay when the tutorial has ended.
    /// </summary>
    public void StartTutorial() {
        curStep = (StepTutorial)CPlayerController.instance.PlayerData.tutorStep;
        if (curStep < StepTutorial.Ended)
            ShowStep(curStep);
        else
            gameObject.SetActive(false);
    }

    public void PauseTutorial() {
        character.Play("anim_cat_chat_box_close");
        // Coroutines run only on an active object, so the delayed hide is started only when the
        // overlay is active.
        if (gameObject.activeInHierarchy)
            StartCoroutine(HideGameObject(gameObject, 0.3f));
        CPlayerController.instance.Save(true);
    }


    IEnumerator HideGameObject(GameObject obj, float delay = 0.3f) {
        yield return new WaitForSeconds(delay);
        obj.SetActive(false);
    }

    IEnumerator DelayNextStep(float delay = 0.3f) {
        yield return new WaitForSeconds(delay);
        ShowStep(curStep + 1);
    }

    public void OnPointerDown(PointerEventData eventData) {
        Vector3 pos = Vector3.zero;
        // Maps screen pixels to a 750 by 1334 space centred on zero: a tap at the middle of any
        // screen gives (0, 0), and a tap at the right edge gives x 375.
        pos.x = (eventData.position.x / Screen.width * CCanvas.TARGET_WIDTH) - CCanvas.TARGET_WIDTH / 2;
        pos.y = (eventData.position.y / Screen.height * CCanvas.TARGET_HEIGHT) - CCanvas.TARGET_HEIGHT / 2;
        effectTouch.gameObject.SetActive(true);
        effectTouch.Play("anim_touch_effect");
        effectTouch.GetComponent<RectTransform>().anchoredPosition3D = pos;
        StartCoroutine(HideGameObject(effectTouch.gameObject, 1));
    }

    public void OnPointerUp(PointerEventData eventData) {
        // Taps are ignored while the overlay is faded out.
        if (group.alpha < 1)
            return;
        Vector3 pos = Vector3.zero;
        pos.x = (eventData.position.x / Screen.width * CCanvas.TARGET_WIDTH) - CCanvas.TARGET_WIDTH / 2;
        pos.y = (eventData.position.y / Screen.height * CCanvas.TARGET_HEIGHT) - CCanvas.TARGET_HEIGHT / 2;
        RectTransform hintRect = hintCircle.GetComponent<RectTransform>();
        // Hit area around the hint circle's anchored position, 250 wide and from 100 below to 75
        // above. With the circle at (0, 0), a tap at (100, 50) hits and one at (0, 80) misses.
        Rect rectBtn = new Rect(
            hintRect.anchoredPosition3D.x - 125,
            hintRect.anchoredPosition3D.y - 100,
            250,
            175
        );
        if (waitingBtn != null) {
            if (rectBtn.Contains(pos)) {
                // The tap is passed to the waiting button as a click, and then the step advances.
                // BAR2 moves on after a short delay, BAR3 only once buying is possible, and the
                // unlock steps fade out and move on after one second.
                waitingBtn.OnPointerClick(eventData);
                switch (curStep) {
                    case StepTutorial.ShowClickBAR2:
                        StartCoroutine(DelayNextStep(0.5f));
                        break;
                    case StepTutorial.ShowClickBAR3:
                        if (CCanvas.instance.GetGeneratorById(101).btnBuyPost.interactable) {
                            ShowStep(StepTutorial.ShowHintBuyPostButton);
                        }
                        break;
                    case StepTutorial.ShowClickUnlockButton:
                        group.alpha = 0;
                        StartCoroutine(DelayNextStep(1.0f));
                        break;
                    case StepTutorial.ShowHintUnlock2ndGen:
                        group.alpha = 0;
                        StartCoroutine(DelayNextStep(1.0f));
                        break;
                    default:
                        ShowStep(curStep + 1);
                        break;
                }
            } else if (curStep >= StepTutorial.ShowHintLove) {
                ShowStep(curStep + 1);
            }
        } else if (contentText.gameObject.activeInHierarchy && curLengthText < targetText.Length) {
            contentText.text = targetText;
            curLengthText = targetText.Length;
        } else {
            ShowStep(curStep + 1);
        }
    }

    public bool IsTutorial() {
        return curStep < StepTutorial.Ended;
    }
}
