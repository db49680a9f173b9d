/*
 * Integration tests that drive a live game session through helpers inherited from Game. Start or
 * StartRunning opens a session, optionally with saved key=value preferences. Run feeds scripted
 * key, hold, wait and click commands, and Until keeps stepping until a condition holds or its time
 * runs out. Assertions then read UI text, visibility, spawned score popups, the Output log where
 * played sounds appear with a "♪" prefix, and the Saved preferences.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths the jobs rest on.
public class RuleTests : Game
{
    static float Peak(float seconds)
    {
        // Starting at float.MinValue lets the first sample replace it; the lambda always returns
        // false, so Until runs the full span and peak ends as the highest y seen.
        float peak = float.MinValue;
        Until(() => { peak = Mathf.Max(peak, Player.transform.position.y); return false; }, seconds);
        return peak;
    }

    /// <summary>
    /// True if any score popup currently on screen has exactly this title.
    /// </summary>
    static bool Popup(string title) => Engine.All<ScoreDisplay>().Any(d => d.title.text == title);

    [Fact]
    public void HeldJumpGoesHigherThanATap()
    {
        StartRunning();
        Run("key UpArrow");
        // Each jump is sampled over the same one-second window, so the two peaks compare fairly.
        float tap = Peak(1);
        Run("hold UpArrow");
        float held = Peak(1);
        Run("release UpArrow");
        // The held jump must clear the tap by more than 0.2 units: a tap peak of 2.0 needs a held
        // peak above 2.2.
        Assert.True(held > tap + 0.2f, held + " vs " + tap);
    }

    [Fact]
    public void TricksChainInOneJump()
    {
        StartRunning();
        // The first trick is done before jumping and the second in the air; the chained popup is
        // worth 60 of the final 90.
        Run("key T", "wait 0.45", "key UpArrow", "key T", "wait 0.45");
        Assert.Equal("90", Text("Score"));
        Assert.Contains(Engine.All<ScoreDisplay>(), d => d.title.text.EndsWith(" x2") && d.value.text == "+60");
    }

    [Fact]
    public void LandingMidTrickFallsAndAJumpGetsBackIn()
    {
        StartRunning();
        // T is pressed 0.55 s into the jump, and the player lands during the trick.
        Run("key UpArrow", "wait 0.55", "key T", "wait 0.3");
        Assert.True(Popup("Stunted!"));
        Assert.Equal("-30", Text("Score"));
        Assert.Contains("♪ Failed Trick", Output);
        Run("key UpArrow");
        Assert.True(Popup("Back in the Game!"));
        // The score goes from -30 to -5, so the recovery popup is worth +25.
        Assert.Equal("-5", Text("Score"));
    }

    [Fact]
    public void PopupColoursForGainLossAndPerfect()
    {
        StartRunning();
        // Scores are added directly, bypassing gameplay, so only the popup styling is under test.
        Level.AddScore(-30, "Stunted!");
        Level.AddScore(50, "Perfect! x5");
        ScoreDisplay loss = Engine.All<ScoreDisplay>().First(d => d.title.text == "Stunted!");
        ScoreDisplay perfect = Engine.All<ScoreDisplay>().First(d => d.title.text == "Perfect! x5");
        Assert.Equal("-30", loss.value.text);
        // A loss uses title colour slot 2 and shadow slot 3, while the "Perfect!" title uses slots
        // 4 and 5. Positive values get a "+" sign.
        Assert.Equal(loss.titleDisplayColours[2], loss.title.color);
        Assert.Equal(loss.valueDisplayColours[3], loss.valueShadow.effectColor);
        Assert.Equal("+50", perfect.value.text);
        Assert.Equal(perfect.titleDisplayColours[4], perfect.title.color);
        Assert.Equal(perfect.valueDisplayColours[5], perfect.valueShadow.effectColor);
    }

    [Fact]
    public void ComboPaysOnlyWhenAllAreTaken()
    {
        StartRunning();
        Assert.True(Until(() => Popup("Perfect! x5")));
        // Three coins before the group, then four that only ring, then the bonus.
        Assert.Equal(7, Regex.Matches(Output, "♪ Coin Ring").Count);
        // The bonus sound plays exactly once.
        Assert.Single(Regex.Matches(Output, "♪ Collect All"));
    }

    [Fact]
    public void MoreTimeAndChipSpice()
    {
        StartRunning();
        float before = 0;
        // before is overwritten on every step until the popup appears, so it holds the clock just
        // before the bonus.
        Assert.True(Until(() => { if (Popup("More time!")) return true; before = Level.time; return false; }));
        // The precision argument 1 compares the values after rounding to one decimal place.
        Assert.Equal(before + 10, Level.time, 1);
        Assert.True(Until(() => Shown("Power Up Button")));
        Run("click Player ChipShopSpice");
        // The spice sets an exact velocity and hides the button, so a second click plays no
        // further sound.
        Assert.Equal(new Vector2(13.5f, 24.75f), Player.GetComponent<Rigidbody2D>().velocity);
        Assert.False(Shown("Power Up Button"));
        Run("click Player ChipShopSpice");
        Assert.Single(Regex.Matches(Output, "♪ Chip Spice Use"));
    }

    [Fact]
    public void HundredAndFiftyCoinsGiveTheCloudRide()
    {
        StartRunning();
        // 149 coins must leave the cloud hidden, so the reward fires exactly at the 150th.
        for (int i = 0; i < 149; i++)
            Player.CollectCoin();
        Assert.False(Shown("Cloud"));
        Player.CollectCoin();
        Assert.True(Popup("150 Scrolls!"));
        Assert.True(Shown("Cloud"));
        Vector3 start = Player.transform.position;
        // After 4.9 s the ride has carried the player more than 3 up and 10 right. At 5.1 s the
        // cloud is gone, which bounds the ride to between 4.9 and 5.1 s.
        Run("wait 4.9");
        Assert.True(Player.transform.position.y > start.y + 3 && Player.transform.position.x > start.x + 10);
        Run("wait 0.2");
        Assert.False(Shown("Cloud"));
    }

    [Fact]
    public void SpikeFlipsThePlayerAndEndsTheRunLater()
    {
        StartRunning();
        // The test jumps once the player is past x 142, in range of the spike.
        Assert.True(Until(() => Player.transform.position.x > 142));
        Run("key UpArrow");
        Assert.True(Until(() => Player.dead));
        Assert.Contains("♪ Backspin", Output);
        // The collider is switched off and the body spins at 180 degrees per second.
        Assert.False(Player.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(180, Player.GetComponent<Rigidbody2D>().angularVelocity);
        SummaryAfter(2);
    }

    [Fact]
    public void TrickIntoTheWaterIsAStylishEntry()
    {
        StartRunning();
        // The test waits until the player is past x 145 and below y -4.5, falling toward the
        // water, before doing the trick.
        Assert.True(Until(() => Player.transform.position.x > 145 && Player.transform.position.y < -4.5f));
        Run("key T");
        Assert.True(Until(() => Player.dead));
        Assert.Contains(Engine.All<ScoreDisplay>(), d => d.title.text == "Stylish Entry!" && d.value.text == "+100");
    }

    [Fact]
    public void BestScoreKeptWhenNotBeaten()
    {
        StartRunning("tutorialComplete=1", "bestScore=99999");
        // The saved best shows at start and survives a run that scores less.
        Assert.Equal("99999", Text("Best Score"));
        Until(() => Shown("Game Summary"));
        Assert.Equal("BEST: 99999", Text("Summary Best"));
        Assert.Contains("bestScore=99999", Saved);
    }

    [Fact]
    public void NoBestScoreHidesTheSignPost()
    {
        Start();
        // With no saved bestScore, the sign post stays hidden.
        Assert.False(Shown("Sign Post"));
    }

    [Fact]
    public void TutorialFlagSavedAtGameOverAndByTheToggle()
    {
        Start();
        Run("key Space");
        Until(() => Shown("Jump Tutorial Panel"));
        Run("key UpArrow");
        Until(() => Shown("Slide Tutorial Panel"));
        Run("key DownArrow");
        // Finishing the tutorial panels alone does not save the flag; the game over does.
        Assert.DoesNotContain("tutorialComplete=1", Saved);
        // A 100-second limit gives the whole tutorial run time to end.
        Assert.True(Until(() => Shown("Game Summary"), 100));
        Assert.Contains("tutorialComplete=1", Saved);
        Run("click \"Level Manager\" ToggleTutorial true");
        // Passing true to the toggle saves the flag as 0 and turns the tutorial back on.
        Assert.Contains("tutorialComplete=0", Saved);
        Assert.True(LevelManager.tutorial);
    }

    [Fact]
    public void LockedCharacterChangesNothing()
    {
        Start();
        // The 0.4 s wait lets the panel open before slot 5 is chosen.
        Run("click Canvas DisplayPanel \"Character Select\"", "wait 0.4", "click \"Character Select\" SelectNewCharacter 5");
        Assert.Equal("6", Text("Speed Value"));
        Assert.Equal(0, CharacterProfiles.characterSelected);
        Assert.Contains("currentSkin=0", Saved);
        // The stats, the selection and the saved skin all stay at character 0, and no confirm
        // sound plays.
        Assert.DoesNotContain("♪ confirm", Output);
    }

    [Fact]
    public void MissingSoundWarnsAndPlaysNothing()
    {
        Start();
        // An unknown clip name returns null and logs a warning instead of playing.
        Assert.Null(AudioManager.instance.Play("Nope"));
        Assert.Contains("Warning: Requested AudioClip: Nope was not found!", Output);
        Assert.DoesNotContain("♪ Nope", Output);
    }

    [Fact]
    public void MuteSilencesUntilUnmuted()
    {
        Start();
        Run("click Audio ToggleMute false", "click Audio PlayString Jump", "click Audio ToggleMute true", "click Audio PlayString Slide");
        // The argument acts as "sound on": false plays at volume 0, and true restores volume 1.
        Assert.Contains("♪ Jump (volume 0,", Output);
        Assert.Contains("♪ Slide (volume 1,", Output);
    }

    [Fact]
    public void BackgroundTracksCrossFadeAndLoop()
    {
        Start();
        AudioSource menu = AudioManager.instance.backgroundTrack;
        Run("click Audio FadeInBackground \"Main Menu Track\"");
        // Fading to the track already playing starts no second source.
        Assert.Null(AudioManager.instance.newBackgroundTrack);
        Run("click Audio FadeInBackground \"Game Track\"", "wait 1");
        // One second into the fade, the new track is above 0.4 and the old one below 0.75.
        Assert.True(AudioManager.instance.newBackgroundTrack.volume > 0.4f);
        Assert.True(menu.volume < 0.75f);
        Run("wait 3");
        Assert.Equal("Game Track", AudioManager.instance.backgroundTrack.clip.name);
        // By 4 s the new track has taken over and the old one has stopped.
        Assert.False(menu.isPlaying);
        Run("wait 120");
        // Still playing after 120 more seconds shows that the track loops.
        Assert.True(AudioManager.instance.backgroundTrack.isPlaying);
    }

    [Fact]
    public void ParallaxLoopsWhileItsObjectsStayPut()
    {
        StartRunning();
        Transform layer = Find("Parallax 1").transform, hill = layer.GetChild(0);
        float layerX = layer.position.x, hillX = hill.position.x, hillY = hill.localPosition.y, hillStep = 0;
        Assert.True(Until(() =>
        {
            // A jump of more than 30 to the right in one step marks the layer wrapping around.
            bool looped = layer.position.x > layerX + 30;
            // hillStep keeps the largest per-step shift of the hill in world space. It staying
            // under 1 shows the hill does not jump with its layer.
            hillStep = Mathf.Max(hillStep, Mathf.Abs(hill.position.x - hillX));
            layerX = layer.position.x;
            hillX = hill.position.x;
            return looped;
        }));
        Assert.True(hillStep < 1);
        Assert.Equal(hillY, hill.localPosition.y);
    }

    [Fact]
    public void NightZoneShowsTheMoon()
    {
        // Seed 3 picks a night zone once the tutorial is done.
        seed = 3;
        Start("tutorialComplete=1");
        // Zones 2 and above are night zones, where the sky renderer is turned off.
        Assert.True(RandomBackgroundSelector.instance.currentZone >= 2);
        Assert.True(Shown("Moon") && Shown("Night"));
        Assert.False(Shown("Sun"));
        Assert.False(RandomBackgroundSelector.instance.sky.enabled);
    }
}
