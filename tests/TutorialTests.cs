/*
 * Walks the tutorial by tapping where its hint circle sits. Walk gives the chapter money for steps
 * that wait on earnings, records each step it passes, and stops at a target step or after 200
 * rounds; the tests check the full order, resuming after a restart and the tap hit area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TutorialTests : GameTest
{
    static CPopupTutorial T { get { return CCanvas.instance.popupTutorial; } }

    /// <summary>A tap at the hint circle's anchored position moved by (dx, dy), on the 750x1334 screen.</summary>
    static void Tap(float dx = 0, float dy = 0)
    {
        Vector3 a = T.hintCircle.GetComponent<RectTransform>().anchoredPosition3D;
        // Adds half of the 750x1334 screen, turning the centre-based anchored position into screen
        // coordinates.
        var e = new PointerEventData(null) { position = new Vector2(a.x + dx + 375, a.y + dy + 667) };
        T.OnPointerDown(e);
        T.OnPointerUp(e);
    }

    /// <summary>Taps the highlight while the overlay shows; the chapter earns what a waiting step waits for.</summary>
    static List<StepTutorial> Walk(StepTutorial until)
    {
        var seen = new List<StepTutorial> { T.curStep };
        for (int i = 0; i < 200 && T.curStep < until; i++)
        {
            StepTutorial s = T.curStep;
            // A step counts as shown only once the overlay has fully faded in. A shown step
            // without a visible hint circle waits for its next arrow instead of a step change.
            bool shown = T.gameObject.activeInHierarchy && T.group.alpha >= 1, hint = shown && !T.hintCircle.gameObject.activeSelf;
            if (s == StepTutorial.ShowClickBAR3 || s.ToString().StartsWith("Wait"))
                Data.GetChapter(1).Money += s == StepTutorial.WaitForResetable ? 100000 : 20;
            if (s == StepTutorial.ShowClickManagerIcon) System.Threading.Thread.Sleep(1600); // the bottom menu's click cooldown
            if (shown) Tap();
            Host.Run(Host.FrameTime);
            // Waits up to 1.5 s for the step to change or, on a hint step, for the next arrow to
            // appear.
            Host.RunUntil(() => T.curStep != s || hint && T.nextArrow.gameObject.activeSelf, 1.5f);
            // Records a step only when it differs from the last one, so repeats are not counted.
            if (seen[seen.Count - 1] != T.curStep) seen.Add(T.curStep);
        }
        return seen;
    }

    [Fact]
    public void TutorialRunsEveryStepInOrderToEndedForwardingTaps()
    {
        // Every StepTutorial value must be visited exactly once and in declaration order.
        Assert.Equal(Enum.GetValues<StepTutorial>(), Walk(StepTutorial.Ended));
        Assert.NotNull(Data.GetGeneratorData(1, 102));
        Assert.True(Data.GetGeneratorData(1, 101).NumberGenerator > 1);
        Assert.True(Data.GetGeneratorData(1, 101).IsAutoTap());
        Assert.Equal((int)StepTutorial.Ended, Data.tutorStep);
        Assert.False(T.gameObject.activeInHierarchy);
        StartGame(); // a finished tutorial leaves the menus shown after a restart
        Host.Run(1f);
        Assert.All(CCanvas.instance.bottomMenu.items, i => Assert.True(i.gameObject.activeSelf));
        Assert.True(CCanvas.instance.topMenu.numPost.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TutorialResumesAtSavedStepAfterRestart()
    {
        Walk(StepTutorial.WaitForHireable);
        StartGame();
        // The saved step must be restored on start, and walking from it must reach the hire hint
        // directly.
        Assert.Equal(StepTutorial.WaitForHireable, T.curStep);
        Assert.Equal(new[] { StepTutorial.WaitForHireable, StepTutorial.ShowHintHireManager }, Walk(StepTutorial.ShowHintHireManager));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TapIsForwardedOnlyInsideHitAreaAroundHintCircle()
    {
        Walk(StepTutorial.ShowHintBAR);
        // The hit area reaches from -125 to +125 in x and from -100 to +75 in y around the circle.
        foreach (var (dx, dy, hit) in new[] { (0f, 0f, true), (-124f, -99f, true), (124f, 74f, true), (126f, 0f, false), (-126f, 0f, false), (0f, 76f, false), (0f, -101f, false) })
        {
            // Rewinds to the same step each round, so every tap is tested from one state.
            T.ShowStep(StepTutorial.ShowClickBAR);
            int clicks = 0;
            CCanvas.instance.GetGeneratorById(101).btnCollectMoney.onClick.AddListener(() => clicks++);
            Tap(dx, dy);
            CCanvas.instance.GetGeneratorById(101).btnCollectMoney.onClick.RemoveAllListeners();
            Assert.Equal(hit ? 1 : 0, clicks);
            // The step advances even when a tap misses, and only a hit reaches the button.
            Assert.Equal(StepTutorial.ShowClickBAR2, T.curStep);
        }
    }
}
