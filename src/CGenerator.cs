/*
 * Drives one generator tile. Each frame it reads the generator's record from CPlayerData to fill
 * the collect progress bar and countdown, and it recomputes the buy button's cost and state when
 * chapter money or the top menu's buy quantity changes. Start wires up the tap mini-game, plays
 * the entry animation once, registers with the top menu for quantity changes and, for auto-tap
 * generators, starts the collect animation. Clicks go to BuyPostClicked and CollectMoneyClicked,
 * which update player data, play sounds, save and refresh CCanvas. Parent must be set before
 * Update sees a money change, because Update reaches the top menu through it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using ScottGarland;

// class to control each generator
public class CGenerator : MonoBehaviour {

	/// <summary>
	/// Auto-tap generators whose CollectDuration is at most this many milliseconds show a full
	/// progress bar and the top-bar animation instead of a filling bar.
	/// </summary>
	private static int MIN_COLLECT = 300; //miliseconds

	// In general:
	// Money = Gain
	// Post = Genertator
	// Gen = Stage

	// data from constant file
	public int id;
	
	// Buy button
	public Button btnBuyPost;
	public Image BtnBuyPostBg;
	
	// Collect
	public Button btnCollectMoney;

	public RawImage viewArena;
	
	public TMPro.TextMeshProUGUI cost;    	// at LOCKED state
	public Image heartProgressBar;	    	// at UNLOCKED

	public TMPro.TextMeshProUGUI revenue;	// at UNLOCKED
	public Text levelNumber;				// number in Vip up
	public Image levelProgressBar;			// progress of unlock image
	public Image levelBarExt;
	
	public Text generatorName;
	public TextMeshProUGUI title;	
	public Text content;
	public Text countDown;
	public Text postCount;
	
	public Animator animator;
	
	// link to generator avatar
	public Image	genAvatar;
    public GameObject buyPostFlying;
    public Animator buyPostAnim;
    public MiniGameTap miniGameTap;


	protected UiMiniGeneratorsList parent;
	
	// status of this generator (LOCKED, UNLOCKED)
	private STATUS status;
	public enum STATUS {
		LOCKED,
		UNLOCKED
	}

	protected int chapterId;
	
	// Details info
	protected ScottGarland.BigInteger	unlockCost;			// the cost to activate a generator
	
	/// <summary>
	/// Chapter money seen at the last buy-state refresh; Update compares against it so the refresh
	/// happens only when money changes.
	/// </summary>
	protected ScottGarland.BigInteger savedMoney;

	/// <summary>
	/// Guards the one-time scale capture and entry animation in Start.
	/// </summary>
	bool isStarted = false;

    public GameObject bestRevIcon;

    public GameObject barActive;
    public GameObject barActiveTop;

    /// <summary>
    /// When set, Start plays the appear animation whatever the chapter.
    /// </summary>
    public bool unlocking;

    public int ChapterId {
          set{chapterId = value;}
      }


    /// <summary>
    /// Generator ids hold the chapter in the hundreds: 305 gives chapter 3.
    /// </summary>
    public static int GetChapterId(int genId)
    {
        return genId / 100;
    }

	public STATUS Status {
		set {status = value;}		
		get {return status;}
	}
	
	public UiMiniGeneratorsList Parent {
		set {parent = value;}
	}

    /// <summary>
    /// Locked generators toggle their own tile and always hide the room prefab; other generators
    /// leave the tile alone and toggle the prefab.
    /// </summary>
    public void SetArenaActive(bool v)
    {
        if (this is CLockedGenerator)
        {
            gameObject.SetActive(v);
            CRoomManager.instance.SetGeneratorPrefabActive(id, false);
            return;
        }
        else
        {
            CRoomManager.instance.SetGeneratorPrefabActive(id, v);
        }
    }

    public void PlayMiniGameTap()
    {
        // Requires 20 taps and resets the game before showing it.
        if (miniGameTap != null)
        {
            isMiniGameOn = true;
            miniGameTap.requiredTaps = 20;
            miniGameTap.ResetGame();
            miniGameTap.gameObject.SetActive(isMiniGameOn);
        }
    }

    public void FinishMiniGameTap()
    {
        if (miniGameTap != null)
        {
            isMiniGameOn = false;
            miniGameTap.gameObject.SetActive(isMiniGameOn);
        }
        // The canvas is notified even when no mini-game is attached.
        CCanvas.instance.FinishMiniGameTap();
    }

	void Start () {
        if (miniGameTap != null)
        {
            miniGameTap.parent = this;
            miniGameTap.gameObject.SetActive(isMiniGameOn);
        }
        
        ShowInfo();

		if(!isStarted) {

            // Base scale for the pulsing best-revenue icon in Update, captured only on the first
            // Start.
            startBestRevScale = bestRevIcon.transform.localScale;

            animator = transform.GetComponent<Animator>();
            if(animator != null) {
                if(unlocking) {
                    animator.Play("anim_generator_appear");
                } else {
                    // Chapter 1 generators always play the appear animation; later chapters go
                    // straight to idle unless unlocking is set.
                    if(chapterId == 1) {
                        animator.Play("anim_generator_appear");
                    } else {
                        animator.Play("anim_generator_idle");
                    }
                
                }
            }
       
			isStarted = true;
		}
	

        // Kept in a field so that this same delegate instance is the one registered with the top
        // menu, keyed by id.
        onNumPostChanged = delegate (int curNumPost) {
            UpdateBuyPostState(curNumPost);
        };
        
        // this is to listening SetNumBuyPost function update UpdateBuyPostState
        if (CCanvas.instance.topMenu != null) {
            CCanvas.instance.topMenu.RegisterPostChangedHandler(id, onNumPostChanged);
            UpdateBuyPostState(CCanvas.instance.topMenu.CurrentNumPostBuy);
        }

        if (viewArena != null) {
            // Resizes the render texture to the RawImage's rect, rounded to whole pixels, so the
            // arena is drawn at its displayed size.
            RenderTexture rt = viewArena.texture as RenderTexture;
            if(rt != null) {
                rt.width = Mathf.RoundToInt(viewArena.rectTransform.rect.width);
                rt.height = Mathf.RoundToInt(viewArena.rectTransform.rect.height);
                viewArena.texture = rt;
            }
        }

        CPlayerGenerator gen = CPlayerController.instance.PlayerData.GetGeneratorData(chapterId, id); 
        // Auto-tap generators start the active-bar animation right away, because no click starts a
        // collection for them.
        if (gen != null && gen.IsAutoTap()) { 
            CollectAction(false); 
        } 
    }

    public CTopMenu.NumPostChangedHandler onNumPostChanged;

    //variable to check if minigame is On

    public bool isMiniGameOn = false;
	
	

    void Update() {


        CPlayerData playerData = CPlayerController.instance.PlayerData;

        float percent = playerData.CompletePercent(chapterId, id);

        CPlayerGenerator gen = playerData.GetGeneratorData(chapterId, id);
        
        

      
        if (gen != null)
        {
            if(gen.CollectDuration > MIN_COLLECT || !gen.IsAutoTap())
            {
                heartProgressBar.fillAmount = percent;
            }else
            {
                heartProgressBar.fillAmount = 1;
            }
            // Remaining time is the unfinished share of one cycle: a percent of 0.25 with a
            // CollectDuration of 4000 gives 3000, and a percent of 0 shows 0.
            double vRemain = percent > 0 ? (1 - percent) * gen.CollectDuration : 0;
            countDown.text = StringUtils.TimeToString(vRemain);
        }

		// The buy-button state is recomputed only when chapter money differs from the last value
		// seen, not on every frame.
		if(gen != null && savedMoney != playerData.GetChapter(chapterId).Money) {
			UpdateBuyPostState(parent.canvasParent.topMenu.CurrentNumPostBuy);
			
			savedMoney = playerData.GetChapter(chapterId).Money;			
		}

        if (bestRevIcon.activeInHierarchy)
        {
            newBestRevScale = startBestRevScale;
            // Adds sin(4t) times 0.4 to x and y, so the icon swings 0.4 above and below its base
            // scale roughly every 1.57 seconds.
            float popVal = Mathf.Sin(Time.time * 4.0f) * 0.4f;
            newBestRevScale.y += popVal;
            newBestRevScale.x += popVal;
            bestRevIcon.transform.localScale = newBestRevScale;
        }

    }

    public void UpdateData() {
        
    }
    
    Vector3 startBestRevScale;
    Vector3 newBestRevScale;

    protected void LateUpdate() {
        

    }

    bool is1stShowTime() {
        // A tile with id 305 gives focus_id 4, so this is true from 4 to 7 seconds after startup.
        int focus_id = (id % 100) - 1;
        return focus_id < Time.realtimeSinceStartup && Time.realtimeSinceStartup < focus_id + 3;
    }

	private void UpdateBuyPostState(int curNumPost) {
		// it's both for updating when number of post to buy changed, and when MoneyInHand changed
		CPlayerData playerData = CPlayerController.instance.PlayerData;		
		CPlayerGenerator gen = playerData.GetGeneratorData(chapterId, id);
		if(gen == null) return;
		
		ConfigurationManager cfgManager = SystemController.instance.ConfigManager;
		GeneratorInfo genInfo = cfgManager.ChapterConstInfo.GetGeneratorInfo(id);
		
		// use current number of post when possible
		double decr = gen.GetDecreasePostCostPercent();
        Color curColor = BtnBuyPostBg.color;

		int cur_count = curNumPost;
		// A quantity of 0 means buy as many as can be afforded, clamped to at least 1 so that a
		// cost is always shown.
		if(curNumPost == 0) {
			cur_count = genInfo.GetMaxPostCanBuy(gen.NumberGenerator, playerData.GetChapter(chapterId).Money, decr);
			cur_count = cur_count > 0? cur_count : 1;
		}
		BigInteger cur_cost = genInfo.GetCostNewPost(gen.NumberGenerator, cur_count, decr);
		SetCost(cur_cost);
		
		// When the cost cannot be afforded, the button is disabled and its background made fully
		// transparent.
		if(playerData.GetChapter(chapterId).Money < cur_cost) {
			curColor.a = 0;
			BtnBuyPostBg.color = curColor;
			btnBuyPost.interactable = false;

		} else {

            curColor.a = 1;
            btnBuyPost.interactable = true;
            BtnBuyPostBg.color = curColor;
		}

        double left_percent = 0;

        if (cfgManager.GetUnlockInfo() != null)
        {
            UnlockInfo.Item next_unlock = cfgManager.GetUnlockInfo().GetNextUnlockItem(id, gen.NumberGenerator);
            // Progress toward the next unlock counts the posts about to be bought: 20 owned, 5 to
            // buy and a goal of 50 give 0.5, capped at 1.
            left_percent = Math.Min((gen.NumberGenerator + cur_count) * 1.0 / next_unlock.Goal, 1);
        }
        levelBarExt.fillAmount = (float)left_percent;
        postCount.text = "+" + cur_count;
	}
	
    public void BuyPostClicked() {
		Debug.Log("Buy Post Clicked - id = " + id);
        CPlayerData playerData = CPlayerController.instance.PlayerData;
        CPlayerGenerator gen = playerData.GetGeneratorData(chapterId, id);
		ConfigurationManager cfgManager = SystemController.instance.ConfigManager;
		GeneratorInfo genInfo = cfgManager.ChapterConstInfo.GetGeneratorInfo(id);
		
		// use current number of post when possible
		double decr = gen.GetDecreasePostCostPercent();
		int numToBuy = parent.canvasParent.topMenu.CurrentNumPostBuy; 
		// Unlike UpdateBuyPostState, this max-affordable count is not clamped, so it can be 0.
		if(numToBuy == 0) {
			numToBuy = genInfo.GetMaxPostCanBuy(gen.NumberGenerator, playerData.GetChapter(chapterId).Money, decr);
		} 	
		
		// Captured before the purchase so the milestone check can tell whether the purchase
		// crossed a milestone.
		int prev_num = gen.NumberGenerator;

        if(playerData.BuyGenerator(chapterId, id, numToBuy)) {
			PlayBuyPostEffect(numToBuy);

            if (cfgManager.MiscConst.IsSoundReachMilestone(prev_num, gen.NumberGenerator))
            {
                CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyReachMilestone);
            }
            else {
                CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.StartBuyMoreGen);
            }

            CCanvas.instance.topMenu.UpdateDisplayInfo(playerData);
            CCanvas.instance.UpdateGeneratorInfo(chapterId, id);
            CPlayerController.instance.Save(true);

            CCanvas.instance.UpdateBestGeneratorStatus();

        }
    }

    public void CollectMoneyClicked(bool playSound = true) {
        CPlayerGenerator gen = CPlayerController.instance.PlayerData.GetGeneratorData(chapterId, id);

        // Only manual generators collect on click; for auto-tap ones the click does nothing.
        if (!gen.IsAutoTap())
        {
            // avoid spam
            if (gen.NextCollectTime.Subtract(DateTime.UtcNow).TotalMilliseconds > gen.CollectDuration)
            {
                // Collection goes ahead only while NextCollectTime is more than one
                // CollectDuration ahead of UtcNow; resetting it to exactly one duration ahead
                // makes an immediate repeat click fail that strict test.
                gen.NextCollectTime = DateTime.UtcNow.AddMilliseconds(gen.CollectDuration);
                CollectAction(false);
                if (playSound)
                {
                    CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.StartBuyMoreGen);
                }
            }
        }
    }
    

	/// <summary>
	/// Room and big-cat clicks collect without the button sound, then play their own sound.
	/// </summary>
	public void RoomClicked() {
        CollectMoneyClicked(false);
		CSoundManager.instance.PlayGeneratorEffect(id);
	}
	
	public void BigCatClicked() {
        CollectMoneyClicked(false);

		CSoundManager.instance.PlayBigCatEffect();
	}
	
    public void SetCost(BigInteger unlockCost) {
		this.unlockCost = unlockCost;
		string[] arrCost = StringUtils.Number2Text(unlockCost);
        // Shows the first Number2Text part on one line and the second below it at size 20, after
        // the chapter's sprite.
        cost.text = "<sprite index=" + chapterId + "> " + arrCost[0] + "\n<size=20>" + arrCost[1] + "</size>";
    }

    /// <summary>
    /// Refreshes revenue, owned count, progress to the next unlock (0 when there is no unlock info)
    /// and then the buy state; does nothing for a generator with no player record.
    /// </summary>
    public void ShowInfo() {
        CPlayerGenerator gen = CPlayerController.instance.PlayerData.GetGeneratorData(chapterId, id);
        if (gen != null) {
            string[] arrRevenue = StringUtils.Number2Text(gen.MoneyInLoop);
            revenue.text = "<sprite index=" + chapterId + "> " +  arrRevenue[0] + "  <size=20>" + arrRevenue[1] + "</size>";
            levelNumber.text = gen.NumberGenerator.ToString();

            double left_percent = 0;

            if (SystemController.instance.ConfigManager.GetUnlockInfo() != null)
            {
                left_percent = SystemController.instance.ConfigManager.GetUnlockInfo().GetPercentToNextItem(id, gen.NumberGenerator);
            }

            levelProgressBar.fillAmount = (float)left_percent;

            UpdateBuyPostState(CCanvas.instance.topMenu.CurrentNumPostBuy);

        }
    }
	
	// To support multi-language
	public void SetTextID(string titleID, string contentID, string genNameID) {
			
		if (title != null) {
			CDynamicText txt = title.GetComponent<CDynamicText>();
			if (txt != null) {
				txt.SetTextID(titleID);
			}
		}
		
		if(content != null) {
			CDynamicText txt = content.GetComponent<CDynamicText>();
			if(txt != null) {
				txt.SetTextID(contentID);
			}
		}
		
		if (generatorName != null) {
			CDynamicText txt = generatorName.GetComponent<CDynamicText>();
			if (txt != null) {
				txt.SetTextID(genNameID);
			}			
		}

		// This runs after the CDynamicText updates, so the title shows the genNameID text until
		// the next CDynamicText refresh rewrites it from titleID.
		if(title != null) {
			TextManager tm = SystemController.instance.GetTextManager();
			title.text = tm.GetText(genNameID).ToString(tm.currentLanguage);
		}		
	}

	public void UpdateIcon() {
		if (genAvatar != null) {
			// Loads the sprite by id from Resources; id 305 reads PostIcons/IconPost305.
			genAvatar.sprite = Resources.Load<Sprite>("PostIcons/IconPost" + id);
    	}   
	}

    public void SetActiveBestRevenue(bool v)
    {
        bestRevIcon.SetActive(v);
    }

    // Collect
    // -----------------------------------------------------

    public void CollectAction(bool isFinished = true) {
    // true ends a collect cycle by stopping the animator and hiding both active bars; false starts
    // one, choosing the top bar for fast auto-tap generators and the normal bar otherwise.
    if(isFinished) {			
		if (animator != null) {
			animator.enabled = false;
		}
        if (barActive != null) {
            
            barActive.SetActive(false);
        }

        if(barActiveTop != null) {

            barActiveTop.SetActive(false);
        }
			

	} else {

		// Nothing is shown when there is no animator.
		if (animator != null) {
            animator.enabled = true;
            CPlayerGenerator gen = CPlayerController.instance.PlayerData.GetGeneratorData(chapterId, id); 
            if (gen.CollectDuration <= MIN_COLLECT && gen.IsAutoTap() && barActiveTop != null) 
            {
                barActiveTop.SetActive(true);
                animator.Play("anim_generator_active_bar_top");
            } else if(barActive != null) {
                barActive.SetActive(true);
                animator.Play("anim_generator_active_bar");
            }
		}	
	}
}

    private void PlayBuyPostEffect(int count) {
        // Shows the flying text with the bought count and plays its animation; EndFlying hides it
        // again.
        buyPostFlying.SetActive(true);
        TMPro.TextMeshProUGUI textEffect = buyPostFlying.transform.GetComponentInChildren<TMPro.TextMeshProUGUI>();

	   if(buyPostAnim != null && textEffect != null) {
           textEffect.text = "+ " + count;
			
		   buyPostAnim.Play("anim_flying_text");
		}
    }

	
    /// <summary>
    /// Reachable by name through SendMessage, for example from a child's CFlyingText.
    /// </summary>
    public void EndFlying() {
        buyPostFlying.SetActive(false);
    
    }
}
