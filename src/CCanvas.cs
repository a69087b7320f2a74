/*
 * Runs the main game canvas: it holds the menus and popups, shows the generator list of the
 * selected chapter, and slides between chapter lists while moving the tab highlight with them. It
 * also schedules "mini game tap" waves. A wave picks a chapter with at least five generators, one
 * of its generators and a random delay. Once Time.time passes that delay, Update starts the list's
 * mini game and pulses the tab covers until FinishMiniGameTap is called. The chosen chapter and
 * generator are saved in player data, so a restart resumes the wave in Start. On start it also
 * checks the daily reward, and a coroutine shows queued achievement unlock messages one at a time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ScottGarland;

/// <summary>
/// Tab buttons, captions and the highlight background for the chapter tabs; the code in CCanvas
/// treats index i as chapter i+1.
/// </summary>
public class CChapterButtonGroup:MonoBehaviour{
	public Button[] listTab;
	public Text[] listCaption;
	public Button tabBG;
}

public class CCanvas : MonoBehaviour{

	public const int TARGET_WIDTH = 750;
	public const int TARGET_HEIGHT = 1334;
	/// <summary>
	/// Singleton reference, assigned in Awake; CheckDailyReward and CheckRatingAppear reach their
	/// popups through it.
	/// </summary>
	public static CCanvas instance;

	/// <summary>
	/// Currently selected chapter, 1-based; tab arrays are indexed with chapterId-1.
	/// </summary>
	public int chapterId;
	
	public CTopMenu topMenu;
	public UiBottomMenu bottomMenu;
	public UiMiniGeneratorsList[] listMiniGenerator;
	public CDebugSetting debugSetting;

	public UiShop shop;
	public CPopupSetting popUpSetting;
	public UiModerators menuModerators;
	public UiAchievements achievementsPopup;
    public UiUpgrades upgradesPopup;
	public CUiWelcomeBack welcomeBackPopup;
	public UiDailyRewardPopup dailyRewardPopup;
	public UiRecoverDailyRewardPopup dailyRewardRecoverPopup;
	public CUiResetMainScreen resetMainScreen;
	public CUiResetPopup resetPopup;
	public CUiResetPopupWithAds resetPopupWithAds;
	public CPopupRating popupRating;
	public CPopupChapter popupChapter;
	public CPopup popupAbout;
	public CPopupAdsReward popupAdsReward;
	public CPopupAdsBoost popupAdsBoost;
	public CPopupTutorial popupTutorial;

	public Text txtHideAll;
	public Text txtShowAll;
	public Sprite imgHideAll;
	public Sprite imgShowAll;
	public Image btnHideAll;

	/// <summary>
	/// Filled by AddAchievementNotify and drained by ShowAchievementNotify.
	/// </summary>
	private Queue<string> queueAchievementNotify = new Queue<string>();
	public CUiAchievementUnlock achievementNotify;
	
	// Tutorial
	private bool runTutorial = false;

    // Mini game tap
    public Image tabBackgroundCover;
    public Image tabCoverRed;
    public Image tabCover;

    /// <summary>
    /// Only these chapters can be chosen for a mini game tap wave.
    /// </summary>
    private int[] chapterIds = {1, 2};
    private bool isPlayingMiniGameTap = false;
    private bool hasMiniGameTap = false;
    private int miniGameTapChapter; // which chapter with mini game tap wave
    private int miniGameTapGenId; // which generator with mini game tap wave
    private int miniGameTapNumGen; // how many gen in the chapter will pop to gray screen in the next wave
    /// <summary>
    /// Absolute Time.time at which the wave starts; set to 0 when resuming from save, so the wave
    /// fires on the first Update.
    /// </summary>
    private float miniGameTapNextWave; // wave time
    private int miniGameTapBreakSecondMin = 300; // min wave time
    private int miniGameTapBreakSecondMax = 1200; // max wave time
    private System.Random random;

    /// <summary>
    /// Clears hasMiniGameTap, then collects the chapters from chapterIds that have five or more
    /// generators. If none qualify, the flag stays false and no wave is scheduled until
    /// CheckMiniGameTap runs again.
    /// </summary>
    void CalculateMiniGameTapNextWave(){
        hasMiniGameTap = false;
        List<int> idChapterFilteringValid = new List<int>();
        for(int i=0;i<chapterIds.Length;i++){
            int _chapterId = chapterIds[i];
            int _numGen = 0;
            if(CPlayerController.instance.PlayerData.GetChapter(_chapterId) != null)
                _numGen = CPlayerController.instance.PlayerData.GetChapter(_chapterId).Generators.Count;
            if(_numGen >= 5){
                idChapterFilteringValid.Add(_chapterId);
            }
        }
        if(idChapterFilteringValid.Count != 0){
            miniGameTapChapter = idChapterFilteringValid[random.Next(0, idChapterFilteringValid.Count)];
            // Half ones, half twos: by default a wave covers one or two generators with equal
            // odds. With 9 or fewer generators, index 5 becomes 1 (60% one generator). With 7 or
            // fewer, indices 5 to 7 are also 1 (80% one generator); for example, 6 generators
            // leave only two 2s in ten.
            int[] randomPool = new int[]{1,1,1,1,1,2,2,2,2,2};
            int numGenerator = CPlayerController.instance.PlayerData.GetChapter(miniGameTapChapter).Generators.Count;
            if(numGenerator <= 9) randomPool[5] = 1;
            if(numGenerator <= 7){
                randomPool[6] = 1;
                randomPool[7] = 1;
            }
            miniGameTapNumGen = randomPool[random.Next(0, 10)];
            miniGameTapGenId = PickGenerator4MiniGameTap(miniGameTapChapter);
            // A generator id of 0 means the chapter had no generators, so no wave is armed.
            if(miniGameTapGenId != 0) hasMiniGameTap = true;

            // Next's upper bound is exclusive, so the delay is 300 to 1199 seconds after now.
            miniGameTapNextWave = Time.time + random.Next(miniGameTapBreakSecondMin, miniGameTapBreakSecondMax);
        }

        // Runs only on the first call, even when no chapter qualified. With a one in ten chance,
        // the wave time is multiplied by 0, so the first wave starts on the next Update; otherwise
        // the time is unchanged.
        if(firstblood){
            firstblood = false;
            int[] firstWavePool = new int[]{0,1,1,1,1,1,1,1,1,1};
            miniGameTapNextWave *= firstWavePool[random.Next(0, 10)];
        }
    }

    private bool firstblood = true; // first time
    /// <summary>
    /// Returns a uniformly random generator key of the chapter, or 0 when it has none; callers
    /// treat 0 as "no generator".
    /// </summary>
    int PickGenerator4MiniGameTap(int chapId){
        int _genId = 0;
        Dictionary<int, CPlayerGenerator> genDict = CPlayerController.instance.PlayerData.GetChapter(chapId).Generators;
        List<int> _keys = new List<int>();
        foreach (int key in genDict.Keys) {
            _keys.Add(key);
        }
        if(_keys.Count == 0)
            return _genId;
        _genId = _keys[random.Next(0, _keys.Count)];
        return _genId;
    }

    /// <summary>
    /// Counts down the generators left in the current wave. With some left, it picks another
    /// generator in the same chapter; since isPlayingMiniGameTap is now false and the wave time has
    /// already passed, Update starts it on the next frame. Example: a wave of 2 goes to 1 after the
    /// first finish, then to 0 after the second, which schedules a new wave and hides the covers.
    /// </summary>
    public void FinishMiniGameTap() {
        miniGameTapNumGen -= 1;
        isPlayingMiniGameTap = false;
        if (miniGameTapNumGen > 0) {
            miniGameTapGenId = PickGenerator4MiniGameTap(miniGameTapChapter);
        } else {
            CalculateMiniGameTapNextWave();
            tabBackgroundCover.gameObject.SetActive(false);
            tabCoverRed.gameObject.SetActive(false);
            tabCover.gameObject.SetActive(false);
        }

        // The saved ids are cleared and saved in both branches; Update writes them again when the
        // next generator starts.
        CPlayerController.instance.PlayerData.miniGameTapChapterId = 0;
        CPlayerController.instance.PlayerData.miniGameTapGenId = 0;
        CPlayerController.instance.Save(true);
    }

    // a room was unlocked: with no wave yet, a chapter may now have five rooms
    public void CheckMiniGameTap() {
        // Only recalculates while no wave is armed, so a scheduled wave is not reset by this call.
        if (!hasMiniGameTap) CalculateMiniGameTapNextWave();
    }

	/// <summary>
	/// Assigns the singleton during Awake, which Unity runs before any Start.
	/// </summary>
	void Awake () {
		instance = this;
		runTutorial = false;

		CFacebook.Instance.Init();
	}

    void Start() {
        UpdateShowAllButton();
        
        // Daily Reward
        if (!CheckDailyReward()){
            CPlayerController.instance.ShowWelcomeBack();
        }

        CAdsManager.instance.RecalculateAllGeneratorsInfoAllChapters();

        StartCoroutine(DelayShowTutorial(0.1f));
        // random must exist before CalculateMiniGameTapNextWave, which draws from it.
        random = new System.Random();
        // A nonzero saved chapter id means a wave was interrupted. Its chapter and generator are
        // restored, with a wave time of 0 so it restarts at once.
        if (CPlayerController.instance.PlayerData.miniGameTapChapterId == 0) {
            CalculateMiniGameTapNextWave();
        } else {
            hasMiniGameTap = true;
            miniGameTapChapter = CPlayerController.instance.PlayerData.miniGameTapChapterId;
            miniGameTapGenId = CPlayerController.instance.PlayerData.miniGameTapGenId;
            miniGameTapNextWave = 0;
            isPlayingMiniGameTap = false;
        }
    }

    /// <summary>
    /// Starts the tutorial if it has not reached Ended; otherwise hides its popup.
    /// </summary>
    IEnumerator DelayShowTutorial(float delay= 1f){
        yield return new WaitForSeconds(delay);
        if(popupTutorial.curStep < StepTutorial.Ended){
            popupTutorial.StartTutorial();
        }
        else{
            popupTutorial.gameObject.SetActive(false);
        }
    }

    void Update() {
        // The tutorial advances only while no popup is listed as open.
        if(SystemController.listPopup.Count <= 0){
            popupTutorial.UpdateTutorial();
        }
        // Slides chapterB toward x = 0 at switchingSpeed units per second. Example: x = -300 with
        // dt = 0.016 gives a step of +32, so x becomes -268. Once a step would reach or pass 0,
        // the switch finishes through SelectChapter instead.
        if(isSwitchingChapter){
            float _deltaTime = Time.deltaTime;

            float _chapBx = chapterB.GetX();
            if(Math.Abs(_chapBx) > 0){
                float _direction = -_chapBx / Math.Abs(_chapBx);
                float _stepForward = _direction * switchingSpeed * _deltaTime;
                if(Math.Abs(_stepForward) >= Math.Abs(_chapBx)){
                    SelectChapter(chapterB.chapterId);
                    isSwitchingChapter = false;
                }else{
                    _chapBx += _stepForward;
                    chapterB.SetX(_chapBx);
                    Rearrange(chapterB.chapterId);
                }
            }else{
                SelectChapter(chapterB.chapterId);
                isSwitchingChapter = false;
            }
        }

        // Mini game tap
        if (hasMiniGameTap) {
            float _myTime = Time.time;
			
            // Waits for the wave time, then finds the list of the wave's chapter.
            // isPlayingMiniGameTap is set before that lookup.
            if(!isPlayingMiniGameTap){
                if (_myTime >= miniGameTapNextWave) {
                    isPlayingMiniGameTap = true;
                    UiMiniGeneratorsList _ml = null;
                    for (int i = 0; i < listMiniGenerator.Length; i++) {
                        if (listMiniGenerator[i].chapterId == miniGameTapChapter) {
                            _ml = listMiniGenerator[i];
                            break;
                        }
                    }

                    if (_ml != null) {
                        _ml.PlayMiniGameTap(miniGameTapGenId);

                        // Places tabCover over the tab of the wave's chapter (tab index
                        // chapter-1).
                        RectTransform _rtl = groupChapterButton.listTab[miniGameTapChapter-1].GetComponent<RectTransform>();
                        Vector2 _pos = _rtl.localPosition;
                        _rtl = tabCover.GetComponent<RectTransform>();
                        _rtl.localPosition = _pos;
						
						
                        tabCover.gameObject.SetActive(true);

                        // Saves the active wave so a restart resumes it in Start.
                        CPlayerController.instance.PlayerData.miniGameTapChapterId = miniGameTapChapter;
                        CPlayerController.instance.PlayerData.miniGameTapGenId = miniGameTapGenId;
                        CPlayerController.instance.Save(true);
                    }
                }
            }else{
                // The background and red covers show only while the wave's chapter is selected;
                // tabCover stays on the tab either way.
                if (chapterId == miniGameTapChapter) {
                    tabBackgroundCover.gameObject.SetActive(true);
                    tabCoverRed.gameObject.SetActive(true);
                }
                else {
                    tabBackgroundCover.gameObject.SetActive(false);
                    tabCoverRed.gameObject.SetActive(false);
                }

                float _speed = 5;
                // |sin(5t)| pulses alpha between 0 and 1, about every 0.63 seconds, and the same
                // alpha goes to all three covers.
                float _alpha = Math.Abs(Mathf.Sin(_myTime * _speed));
                Color _itemBgC = tabBackgroundCover.color;
                _itemBgC.a = _alpha;
                tabBackgroundCover.color = _itemBgC;
                _itemBgC = tabCoverRed.color;
                _itemBgC.a = _alpha;
                tabCoverRed.color = _itemBgC;

                _itemBgC = tabCover.color;
                _itemBgC.a = _alpha;
                tabCover.color = _itemBgC;
            }
        }
    }

	public UiMiniGeneratorsList[] ListGeneratorUI{
		get{ 
			return listMiniGenerator;
		}
	}
    
    /// <summary>
    /// Shows the current chapter's list and hides the others; the list is set to Full mode only
    /// when it was inactive before.
    /// </summary>
    public void RefreshListGeneratorUI(){
		for (int i = 0; i < listMiniGenerator.Length; i++) {
			if(listMiniGenerator[i].chapterId == chapterId){
				if(!listMiniGenerator[i].gameObject.activeInHierarchy){
					listMiniGenerator[i].gameObject.SetActive(true);
					listMiniGenerator[i].SetGeneratorsMode(UiMiniGeneratorsList.GeneratorMode.Full);
				}
			}else{
				listMiniGenerator[i].gameObject.SetActive(false);
			}
		}
    }

	/// <summary>
	/// Decides whether to open the daily reward popup and returns true if it did; Start shows the
	/// welcome back popup on false. A first-time player gets day 1 directly with no popup. A gap of
	/// more than 2 days resets the streak so today is 1. A gap between 1 and 2 days passes the
	/// streak as missingDay and streak+1 as today; for example, a streak of 3 gives missingDay 3
	/// and today 4. Otherwise the popup opens only if HasDailyReward reports a reward, using the
	/// current streak.
	/// </summary>
	public bool CheckDailyReward(){
		bool isFirstTimer = CPlayerController.instance.PlayerData.IsFirstTimer;
		bool needCheckDailyReward = false;
		int _missingDay = 0;
		int _continuous = 0;
        
		if(isFirstTimer){
			CPlayerController.instance.PlayerData.ReceiveDailyReward(1);
			needCheckDailyReward = false;
		}else{
			double _days = CPlayerController.instance.PlayerData.DaysSinceReceiveDailyReward;
			if(_days > 2){
				CPlayerController.instance.PlayerData.ContinuousLoginCount = 1;
				_continuous = CPlayerController.instance.PlayerData.ContinuousLoginCount;
				needCheckDailyReward = true;
			}else if(_days > 1){
				needCheckDailyReward = true;
				_missingDay = CPlayerController.instance.PlayerData.ContinuousLoginCount;
				_continuous = _missingDay + 1;
			}else {
				if(CPlayerController.instance.PlayerData.HasDailyReward()){
					needCheckDailyReward = true;
					_continuous = CPlayerController.instance.PlayerData.ContinuousLoginCount;
				}
			}
		}

        if(needCheckDailyReward){
			instance.dailyRewardPopup.missingDay = _missingDay;
			instance.dailyRewardPopup.today = _continuous;
			instance.dailyRewardPopup.SetActive(true);
			instance.dailyRewardPopup.Init();
		}
		return needCheckDailyReward;
	}

	/// <summary>
	/// Shows the rating popup once: it needs a streak above 1 and a zero appear counter, which it
	/// then increments.
	/// </summary>
	public bool CheckRatingAppear(){
		if (CPlayerController.instance.PlayerData.ContinuousLoginCount >1
			&& CPlayerController.instance.PlayerData.NumberOfRateAppear == 0){
			CPlayerController.instance.PlayerData.NumberOfRateAppear++;
			instance.popupRating.SetActive(true);
			return true;
		}
		return false;
	}

	public void ActivePopupChapter(){
        popupChapter.SetActive(true);
        popupChapter.SetValueOfChapters();
	}

	public void ActivePopupSetting(){
		topMenu.infoIcon.gameObject.SetActive(false);
		popUpSetting.SetActive(true);
	}

	public void ActivePopupRating(){
		popupRating.SetActive(true);
	}

	public void ButFaceBookLogin() {
		CFacebook.Instance.FacebookLogIn();
	}

	public void ShowDebugSettings(){
		debugSetting.SetActive(true);
	}

	private bool isExpanded = true;
	/// <summary>
	/// Flips isExpanded and swaps the button sprite. It then shows the current chapter's list in
	/// Full mode and hides every other list.
	/// </summary>
	public void MinimizePosts(){
		isExpanded = !isExpanded;
		UiMiniGeneratorsList.GeneratorMode _mode = UiMiniGeneratorsList.GeneratorMode.Full;
		UpdateShowAllButton();
		for (int i = 0; i < listMiniGenerator.Length; i++) {
			if(listMiniGenerator[i].chapterId == chapterId){
				if(!listMiniGenerator[i].gameObject.activeInHierarchy){
					listMiniGenerator[i].gameObject.SetActive(true);
				}
				listMiniGenerator[i].SetGeneratorsMode(_mode);
			}else{
				listMiniGenerator[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// While collapsed, the button shows the "show all" sprite; while expanded, the "hide all"
	/// sprite.
	/// </summary>
	private void UpdateShowAllButton(){
		if(!isExpanded){
			btnHideAll.sprite = imgShowAll;
		}else{
			btnHideAll.sprite = imgHideAll;
		}
	}

    bool isAchievementNotifyRunning;
    /// <summary>
    /// Builds the unlock text: a speed message when SpeedMultiplier is above 1, otherwise an
    /// earnings message.
    /// </summary>
    public void AddAchievementNotify(UnlockInfo.Item item){
        TextManager _tm = SystemController.instance.GetTextManager();
        string unlockMsg = _tm.GetTextString("TXT_ACHIEVE_UNLOCK_EARNING", TextManager.Lang.MAX);
        if(item.SpeedMultiplier > 1){
            unlockMsg = _tm.GetTextString("TXT_ACHIEVE_UNLOCK_SPEED_UP", TextManager.Lang.MAX);
            unlockMsg = unlockMsg.Replace("[value]", item.SpeedMultiplier.ToString());
        }else{
            // The profit multiplier is cast through long to BigInteger for Number2Text, whose
            // first two entries are joined as number and suffix; anything after a '.' in the
            // number is cut off.
            string[] boostEarningText = StringUtils.Number2Text((BigInteger)(long)item.ProfitMultiplier);
            int dotIndex = boostEarningText[0].IndexOf('.');
            if(dotIndex > 0)
                boostEarningText[0] = boostEarningText[0].Substring(0, dotIndex);
            unlockMsg = unlockMsg.Replace("[value]", boostEarningText[0]+" "+boostEarningText[1]);
            unlockMsg = unlockMsg.Replace("[currency_icon]", CGenerator.GetChapterId(item.GeneratorType)+"");
        }
        unlockMsg = unlockMsg.Replace("[post_name]", _tm.GetTextString("TXT_GEN"+item.GeneratorType+"_NAME", TextManager.Lang.MAX));
        // Only one drain coroutine runs at a time; messages added while it runs are picked up by
        // its loop.
        queueAchievementNotify.Enqueue(unlockMsg);
        if(!isAchievementNotifyRunning)
            StartCoroutine(ShowAchievementNotify());

        // Logged only on the player's first day.
        if(CPlayerController.instance.PlayerData.dayCount == 1){
            GALog.GABuyPostGeneratorOnFirstDay(item.GeneratorType, item.Goal);
        }

    }

    /// <summary>
    /// Shows queued messages one at a time. Before each one it polls every 0.5 seconds until the
    /// previous notification has deactivated itself, and it clears the running flag when the queue
    /// is empty.
    /// </summary>
    IEnumerator ShowAchievementNotify(){
        isAchievementNotifyRunning = true;
        while(queueAchievementNotify.Count > 0){
            while(achievementNotify.gameObject.activeInHierarchy){
                yield return new WaitForSeconds(0.5f);
            }
            achievementNotify.SetInfo(queueAchievementNotify.Dequeue());
            achievementNotify.gameObject.SetActive(true);
        }
        isAchievementNotifyRunning = false;
    }

	/// <summary>
	/// Updates one generator in the first list whose chapterId matches; an unknown chapter does
	/// nothing.
	/// </summary>
	public void UpdateGeneratorInfo(int cId, int genId){
		UiMiniGeneratorsList _mglToUp = null;
		for (int i = 0; i < listMiniGenerator.Length; i++) {
			if(listMiniGenerator[i].chapterId == cId){
				_mglToUp = listMiniGenerator[i];
				break;
			}
		}
		if(_mglToUp != null){
			_mglToUp.UpdateGeneratorInfo(genId);
		}
	}

    /// <summary>
    /// Indexes the list by chapId-1, so it assumes the array order matches chapter ids; ids outside
    /// 1..Length are ignored.
    /// </summary>
    public void UpdateChapterInfo(int chapId){
        if(chapId > 0 && chapId <= listMiniGenerator.Length){
			UiMiniGeneratorsList _mglToUp = listMiniGenerator[chapId-1];
			if(_mglToUp != null){
                _mglToUp.UpdateAllGeneratorInfo();
			}

        }
    }

    /// <summary>
    /// Rebuilds the list of the given chapter; ids outside 1..Length are ignored.
    /// </summary>
    public void ReloadChapterInfo(int chapId){
        if(chapId > 0 && chapId <= listMiniGenerator.Length){
            listMiniGenerator[chapId-1].CreateList();
        }
    }

    public UiMiniGeneratorsList chapterB;

    /// <summary>
    /// The clip name is built from both ids; for example, 1 to 2 plays "anim_chapter_switch_1_2".
    /// The Animator is re-enabled because Rearrange disables it while dragging.
    /// </summary>
    public void PlayAnimChangeChapter(int fromChapterId, int toChapterId){
		string _animName = "anim_chapter_switch_"+fromChapterId+"_"+toChapterId;
		Animator _anim = groupChapterButton.GetComponent<Animator>();
		if(_anim != null){
			_anim.enabled = true;
			_anim.Play(_animName);
		}
    }

    /// <summary>
    /// The loop does not stop early, so if several lists hold the id, the last one wins; the result
    /// is null when none does.
    /// </summary>
    public CGenerator GetGeneratorById(int id) {
        CGenerator foundGen = null;
        foreach (UiMiniGeneratorsList gl in listMiniGenerator) {
            if (gl.HasGenerator(id)) {
                foundGen = gl.GetGeneratorById(id);
            }
        }

        return foundGen;
    }
    
    /// <summary>
    /// Order matters: chapterId is set first, and Recenter and RefreshListGeneratorUI read it to
    /// show only the new list at x = 0. A direct select plays the tab animation, while the end of a
    /// slide recolours the captions (white for the selected tab, grey for the rest). Menus, skins,
    /// rooms and the tab background then follow the new chapter.
    /// </summary>
    public void SelectChapter(int id){
        int _oldChap = chapterId;
        chapterId = id;

        Recenter();

        RefreshListGeneratorUI();

        if(!isSwitchingChapter){
            PlayAnimChangeChapter(_oldChap, id);
        }else{
            for(int i=0, n=groupChapterButton.listCaption.Length;i<n;++i){
                groupChapterButton.listCaption[i].color = i == chapterId-1 ? Color.white : new Color(0.44f, 0.44f, 0.44f, 1f);
            }
        }
        topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, true);

        CDynamicSkinByChapter.UpdateAllSkin();
        CRoomManager.instance.SetActiveRoomsChapter(chapterId);
        
        UpdateChapterTab();
    }
    
    /// <summary>
    /// Snaps the highlight background onto the selected chapter's tab.
    /// </summary>
    public void UpdateChapterTab(){
        
        RectTransform _itemRTF = groupChapterButton.listTab[chapterId-1].GetComponent<RectTransform>();
        RectTransform _bgRTF = groupChapterButton.tabBG.GetComponent<RectTransform>();
        
        _bgRTF.anchoredPosition3D = _itemRTF.anchoredPosition3D;
    }
    
    public bool isSwitchingChapter = false;
    /// <summary>
    /// Units per second used by Update to slide chapterB.
    /// </summary>
    private float switchingSpeed = 2000f;
    public CChapterButtonGroup groupChapterButton;
	/// <summary>
	/// Arms the slide that Update performs. chapterB is the last list matching the target chapter,
	/// or null if none matches.
	/// </summary>
	public void StartSwitchChapter(int targetChapterId){
		isSwitchingChapter = true;
		chapterB = null;

		for (int i = 0; i < listMiniGenerator.Length; i++) {
			if(listMiniGenerator[i].chapterId == targetChapterId){
				chapterB = listMiniGenerator[i];
			}
		}
	}
	
    /// <summary>
    /// Keeps the neighbouring chapter lists one ItemWidth left and right of the given list, so they
    /// move with it, and activates them if needed.
    /// </summary>
    public void Rearrange(int chapId){
		UiMiniGeneratorsList _chapCur = null;
		UiMiniGeneratorsList _chapPrev = null;
		UiMiniGeneratorsList _chapNext = null;
        
        for(int i=0;i<listMiniGenerator.Length;i++){
			if(listMiniGenerator[i].chapterId == chapId){
				_chapCur = listMiniGenerator[i];
			}else if(listMiniGenerator[i].chapterId == chapId-1){
				_chapPrev = listMiniGenerator[i];
			}else if(listMiniGenerator[i].chapterId == chapId+1){
				_chapNext = listMiniGenerator[i];
			}
		}

		if(_chapCur == null) return;
		float _chapCurX = _chapCur.GetX();
		
		if(_chapPrev != null){
			_chapPrev.SetX(_chapCurX - UiMiniGeneratorsList.ItemWidth);
			if(!_chapPrev.gameObject.activeInHierarchy){
				_chapPrev.gameObject.SetActive(true);
			}
		}
		
		if(_chapNext != null){
			_chapNext.SetX(_chapCurX + UiMiniGeneratorsList.ItemWidth);
			if(!_chapNext.gameObject.activeInHierarchy){
				_chapNext.gameObject.SetActive(true);
			}
		}
	        
		// Moves the tab highlight along with the slide. The direction is the sign that takes
		// chapterB's x toward 0; Update calls this only when x is nonzero, so the division is
		// defined. Example: chapterB is chapter 2 at x = 375 on a 750-wide screen. The direction
		// is -1, the other tab index is 0, and tLerp is 0.5, so the highlight sits halfway between
		// tabs 1 and 2 and reaches tab 2 as x reaches 0.
		if(chapterB != null){
			float _chapBx = chapterB.GetX();

			float _direction = -_chapBx / Math.Abs(_chapBx);
			int _nextChapter = chapterB.chapterId-1 + (int)_direction;

			float _tLerp = 1.0f - Mathf.Abs(_chapBx) / Screen.width;

			if(0 <= _nextChapter && _nextChapter < groupChapterButton.listTab.Length) {
                Animator _anim = groupChapterButton.GetComponent<Animator>();
                // The Animator is disabled so it cannot override the lerped position.
                _anim.enabled = false;
				RectTransform _itemRTF = groupChapterButton.listTab[chapterB.chapterId-1].GetComponent<RectTransform>();
				RectTransform _nextItemRTF = groupChapterButton.listTab[_nextChapter].GetComponent<RectTransform>();
                
				RectTransform _bgRTF = groupChapterButton.tabBG.GetComponent<RectTransform>();
                
				_bgRTF.anchoredPosition3D = Vector3.Lerp(_nextItemRTF.anchoredPosition3D, _itemRTF.anchoredPosition3D, _tLerp);
			}
		}
	}

	/// <summary>
	/// Puts every list back at x = 0 and leaves only the current chapter's list active.
	/// </summary>
	public void Recenter(){
		for(int i=0;i<listMiniGenerator.Length;i++){
			listMiniGenerator[i].SetX(0);
			if(listMiniGenerator[i].chapterId == chapterId && !listMiniGenerator[i].gameObject.activeInHierarchy){
				listMiniGenerator[i].gameObject.SetActive(true);
			}
			if(listMiniGenerator[i].chapterId != chapterId && listMiniGenerator[i].gameObject.activeInHierarchy){
				listMiniGenerator[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Refreshes best revenue info only for the current chapter's list.
	/// </summary>
	public void UpdateBestGeneratorStatus(){
		UiMiniGeneratorsList _chapterCur = null;
		for(int i=0;i<listMiniGenerator.Length;i++){
			if(listMiniGenerator[i].chapterId == chapterId){
				_chapterCur = listMiniGenerator[i];
				break;
			}
		}
		if(_chapterCur != null){
			_chapterCur.UpdateBestRevenueInfo();
		}
	}

    /// <summary>
    /// Offers the collect action to each list in turn and stops at the first one that reports
    /// handling it.
    /// </summary>
    public void GenCollectAction(int chapId, int genId, bool isFinished = true){
		foreach (UiMiniGeneratorsList generatorList in listMiniGenerator) {
			if(generatorList.GenCollectAction(chapId, genId, isFinished)){
				break;
			}
		}
    }
}
