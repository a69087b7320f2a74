/*
 * Runs a tapping mini-game in which each Tap advances progress toward requiredTaps and, once that
 * is reached, notifies parent through FinishMiniGameTap. Progress shrinks the mask's right inset
 * like a fill bar and moves a vertical border from the container's left edge to its right.
 * Negative icons drift left from the right and positive icons right from the left, each wrapping
 * back to its start when it crosses that border, so positive icons claim more width as taps
 * accumulate. Start measures the container and must run before ResetGame rebuilds the icons;
 * Update separately pulses the screen image's alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameTap : MonoBehaviour
{
	public CGenerator parent;
    public Image screen;
	public RectTransform mask;
	public Animator animator;
	public RectTransform iconsContainer;
	public Image iconPrefab;
	public Sprite[] iconSprites;

	private List<Emoticon> negativeIcons;
	private List<Emoticon> positiveIcons;

	private float leftBorder;
	private float rightBorder;
	private float itemWidth;

	private float startingXr;
	private float startingXl;

	private float speedMin = 100.0f;
	private float speedMax = 250.0f;

	private System.Random random;

	[HideInInspector]
	public int maxIconsCount = 20;
	private float alphaChangeRate = 0.4f;

	private bool isReady;

	private bool isFading;
	private float deltaTime;

	private int positiveEmoticonCount;

	private float beginningTime;
	private float emoIncSpeed = 10.0f;

	public int requiredTaps;
	private int tapCount;

	/// <summary>
	/// One moving icon; its Update advances x by speed per fixed step in the sign of direction and
	/// adds a sine term to y each step, so it belongs in FixedUpdate.
	/// </summary>
	public class Emoticon
	{
		public Image icon;
		public int spriteId;
		public float speed;
		public float phase;
		public float frequency = 3.0f;
		public float magnitude = 2.0f;
		public float direction = 1.0f;

		public void SetActive(bool val)
		{
			icon.gameObject.SetActive(val);
		}

		public void SetIconPosX(float x)
		{
			RectTransform rect = icon.GetComponent<RectTransform>();
			Vector2 pos = rect.localPosition;
			pos.x = x;
			rect.localPosition = pos;
		}

		public Vector2 GetLocalPos()
		{
			RectTransform rect = icon.GetComponent<RectTransform>();
			return rect.localPosition;
		}

		public void SetLocalPos(Vector2 pos)
		{
			RectTransform rect = icon.GetComponent<RectTransform>();
			rect.localPosition = pos;
		}

		public void Update()
		{
			RectTransform rect = icon.GetComponent<RectTransform>();
			Vector2 pos = rect.localPosition;

			float step = speed * Time.fixedDeltaTime;
			pos.x += Mathf.Sign(direction) * step;
			float bobOffset = Mathf.Sin(Time.fixedTime * frequency + phase) * magnitude;
			pos.y += bobOffset;

			rect.localPosition = pos;
		}
	}
	void Start ()
    {


        // Borders lie half the container width either side of its centre, e.g. width 400 gives
        // -200 and 200.
        rightBorder = iconsContainer.rect.width /2f;
        leftBorder = - rightBorder;

		itemWidth = iconPrefab.GetComponent<RectTransform>().rect.width;

	    animator.Play("anim_mini_tab_bar_active");
	    if (!isReady)
	    {
	        isReady = true;
	    }
	    ResetGame();
    }

	void Update()
	{
		deltaTime += Time.deltaTime;
		// With alphaChangeRate 0.4 this reduces to deltaTime / 0.4 - 0.6: it stays at or below 0
		// for the first 0.24 s and reaches 1 at 0.64 s, e.g. 0.44 s gives 0.5.
		float fadeProgress = alphaChangeRate - (alphaChangeRate - deltaTime) / alphaChangeRate;
		float alpha = Mathf.Clamp01(fadeProgress);

		if (isFading)
		{
		    alpha = 1.0f - fadeProgress;
		}

		// Once progress passes 1 the timer restarts and isFading flips, so alpha alternates
		// between rising and falling.
		if (fadeProgress >  1.0f)
		{
		    fadeProgress = 1.0f;
			deltaTime =  0.0f;
			isFading = !isFading;
		}

		Color c = screen.color;
		c.a  = alpha;
		screen.color = c;
		
    }

	public void FixedUpdate()
	{
		if (negativeIcons == null)
		{
			return;
		}

		float deltaTime = Time.fixedDeltaTime;
		float progress = GetTappingProgress();
		
		int maxNegativeIcons = (int)(negativeIcons.Count * progress);
		// Border x: with borders -200 and 200 and progress 0.25 it sits at -100.
		float borderOx = leftBorder + (progress * (rightBorder - leftBorder));

        // Active icon pairs grow linearly from 0 to maxIconsCount over emoIncSpeed seconds, e.g. 5
        // s of 10 with max 20 moves 10 pairs; the rest stay parked at their start x beyond the
        // borders.
        float newIconsRatio = (Time.time - beginningTime) / emoIncSpeed;
		
        int newIconsValue = (int)(newIconsRatio * maxIconsCount);

        if (newIconsValue > maxIconsCount)
        {
            newIconsValue = maxIconsCount;
        }

        int i;
        for (i= 0; i < newIconsValue; ++i)
		{
			Emoticon negativeIcon = negativeIcons[i];
			negativeIcon.Update();

			Vector2 pos = negativeIcon.GetLocalPos();
			if (pos.x < borderOx)
			{
				pos.x = startingXr;
				negativeIcon.SetLocalPos(pos);
			}

			Emoticon positiveIcon = positiveIcons[i];
			positiveIcon.Update();
			
			pos = positiveIcon.GetLocalPos();
			if (pos.x > borderOx)
			{
				pos.x = startingXl;
				positiveIcon.SetLocalPos(pos);
			}			
		}
	}

	public void Tap()
	{
	    tapCount++;

	    // FinishMiniGameTap fires on every tap from requiredTaps onward, not just the first.
	    if (tapCount >= requiredTaps)
	    {
	        parent.FinishMiniGameTap();
	    }
	    
	    UpdateProgress();
	    
	}

	private float GetTappingProgress()
	{
		if (requiredTaps == 0)
		{
			return 1.0f;
		}
		// doneTaps equals tapCount; the ratio is not capped at 1, e.g. 3 of 12 taps gives 0.25.
		float doneTaps = requiredTaps - (requiredTaps - tapCount);
		return doneTaps /requiredTaps;
	}

	private void UpdateProgress()
	{
		// The inset is first reset to 5 so mask.rect.width is read at full width; otherwise the
		// already shrunk width would compound. Example: width 300 at progress 0.25 gives a right
		// inset of 5 + 300 * 0.75 = 230.
		Vector2 offsetMax = mask.offsetMax;
		offsetMax.x = -5.0f;
		mask.offsetMax = offsetMax;
		float progressInv = 1.0f - GetTappingProgress();

		float maskWidth = mask.rect.width;
		float rightInset = 5.0f + maskWidth * progressInv;

		offsetMax.x = -rightInset;
		mask.offsetMax = offsetMax;
	}

	public void ResetGame()
	{
		// Calls made before Start has measured the container return early.
		if (!isReady)
		{
			return;
		}


		tapCount = 0;

		positiveEmoticonCount = 0;

		beginningTime = Time.time;
		for (int i = 0, count = iconsContainer.transform.childCount; i < count; ++i)
		{
			// Old icons are destroyed before fresh lists are built.
			GameObject.Destroy(iconsContainer.transform.GetChild(i).gameObject);
		}

		if (negativeIcons == null)
		{
			negativeIcons = new List<Emoticon>();
		}
		else
		{
			negativeIcons.Clear();
		}

		if (positiveIcons == null)
		{
			positiveIcons = new List<Emoticon>();
		}
		else
		{
			positiveIcons.Clear();
		}

		random = new System.Random();
		// Start positions are 1.5 icon widths outside each border.
		startingXr = rightBorder + itemWidth * 1.5f;
		startingXl = leftBorder - itemWidth * 1.5f;

		for (int i = 0; i < maxIconsCount; ++i)
		{
			Emoticon negativeEmoticon = new Emoticon();
			negativeEmoticon.icon = Instantiate(iconPrefab, iconsContainer);
			// System.Random.Next excludes its upper bound: sprites 0-1 are negative and 2-3
			// positive, y ranges -50 to 49, speed 100 to 249, magnitude 1 to 2 and frequency 1 to
			// 4.
			negativeEmoticon.spriteId = random.Next(0, 2);
			negativeEmoticon.icon.sprite = iconSprites[negativeEmoticon.spriteId];

			Vector2 pos = negativeEmoticon.GetLocalPos();
			pos.x = startingXr;
			pos.y = random.Next(-50, 50);
			negativeEmoticon.SetLocalPos(pos);

			negativeEmoticon.SetActive(true);
			negativeEmoticon.speed = random.Next((int)speedMin, (int)speedMax);
			negativeEmoticon.magnitude = random.Next(1,3);
			negativeEmoticon.frequency = random.Next(1, 5);
			negativeEmoticon.direction = -1;
			negativeIcons.Add(negativeEmoticon);

			Emoticon positiveEmoticon = new Emoticon();
			positiveEmoticon.icon = Instantiate(iconPrefab, iconsContainer);

			positiveEmoticon.spriteId = random.Next(2, 4);
			positiveEmoticon.icon.sprite = iconSprites[positiveEmoticon.spriteId];

			pos = positiveEmoticon.GetLocalPos();
			pos.x = startingXl;
			pos.y = random.Next(-50, 50);
			positiveEmoticon.SetLocalPos(pos);

			positiveEmoticon.SetActive(true);
			positiveEmoticon.speed = random.Next((int) speedMin, (int) speedMax);
			positiveEmoticon.magnitude = random.Next(1, 3);
			positiveEmoticon.frequency = random.Next(1, 5);
			positiveEmoticon.direction = 1;			
			positiveIcons.Add(positiveEmoticon);			
		}
		
		UpdateProgress();
	}

}
