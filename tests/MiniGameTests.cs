/*
 * Checks that a tap mini-game wave appears during play, survives a restart, and closes after
 * exactly its required number of taps.
 */
using UnityEngine;
using Xunit;

public class MiniGameTests : GameTest
{
    [Fact]
    public void WaveShowsTapGameThatRequiredTapsFinishAndTheWaveIsSaved()
    {
        Data.GetChapter(1).Money += 1000000;
        foreach (int id in new[] { 101, 102, 103, 104, 105 }) Data.UnlockGenerator(1, id);
        CPlayerController.instance.Save(true);
        StartGame();
        var cover = CCanvas.instance.tabCover;
        Time.fixedDeltaTime = 10f; // waves come 300-1200 s of game time apart
        // At most 130 frames of 10 s each, 1300 s of game time, which covers the longest wave gap.
        // The finally block restores the normal step even if a frame throws.
        try { for (int i = 0; i < 130 && !cover.gameObject.activeSelf; i++) Engine.Frame(10f); }
        finally { Time.fixedDeltaTime = 0.02f; }
        Assert.True(cover.gameObject.activeSelf);
        Assert.Equal(1, Data.miniGameTapChapterId);
        int genId = Data.miniGameTapGenId;

        // The second start must bring the saved wave back on the generator whose id was recorded.
        StartGame();
        cover = CCanvas.instance.tabCover;
        MiniGameTap game = CCanvas.instance.GetGeneratorById(genId).miniGameTap;
        Assert.True(game.gameObject.activeInHierarchy);
        float alpha = cover.color.a;
        Host.Run(0.1f);
        Assert.NotEqual(alpha, cover.color.a);
        // One tap short of the required count must leave the game open. The next tap closes it,
        // hides the cover and clears the saved chapter id.
        for (int i = 1; i < game.requiredTaps; i++) game.Tap();
        Assert.True(game.gameObject.activeSelf);
        game.Tap();
        Assert.False(game.gameObject.activeSelf);
        Assert.False(cover.gameObject.activeSelf);
        Assert.Equal(0, Data.miniGameTapChapterId);
    }
}
