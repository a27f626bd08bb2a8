/*
 * Tests that Level.Completed keeps score, time and orb progress in PlayerPrefs keyed by scene
 * name, so a fresh Level with the same SceneName reads it back when it wakes.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : Scene
{
    [Fact]
    public void CompletedProgressIsKeptAndReadBackByANewLevel()
    {
        Level level = NewLevel("Mars");
        Assert.False(level.HasBeenUnlocked);
        level.HasBeenPlayed = true;
        level.Completed(100, new[] { OrbId.Red, OrbId.Blue });
        // Highscore keeps the larger score, 100, the all-time score sums both, 150, and orbs merge
        // in first-found order: Red, Blue, Green.
        level.Completed(50, new[] { OrbId.Blue, OrbId.Green });
        level.Completed(30f);
        level.Completed(20f);
        // Best time keeps the smallest of 30, 20 and 40.
        level.Completed(40f);

        Level again = NewLevel("Mars");

        Assert.Equal(100, again.Highscore);
        Assert.Equal(150, again.AllTimeScore);
        Assert.Equal(20f, again.BestTime);
        Assert.Equal(new[] { OrbId.Red, OrbId.Blue, OrbId.Green }, again.OrbsFound);
        Assert.True(again.HasOrbBeenFound(OrbId.Green));
        Assert.Equal("Red,Blue,Green,", PlayerPrefs.GetString("KEY_ORBSFOUND_Mars", null));
        Assert.True(again.HasBeenCompleted);
        Assert.True(again.HasBeenPlayed);
        Assert.Equal(0, NewLevel("Venus").Highscore);
    }

    [Fact]
    public void LevelWithoutOrbsKeepsNone()
    {
        Level level = NewLevel("Moon");
        level.HasOrbs = false;
        // With HasOrbs false the reported orbs are neither kept nor saved.
        level.Completed(10, new[] { OrbId.Red });

        Assert.Empty(level.OrbsFound);
        Assert.Empty(NewLevel("Moon").OrbsFound);
    }

    [Fact]
    public void StartLevelIsUnlockedOnAwakeAndSavedSo()
    {
        Assert.True(NewLevel("Earth", isStartLevel: true).HasBeenUnlocked);
        // The unlock saved when the start level woke makes a later Earth without the start flag
        // unlocked too.
        Assert.True(NewLevel("Earth").HasBeenUnlocked);
        Assert.False(NewLevel("Mars").HasBeenUnlocked);
    }
}
