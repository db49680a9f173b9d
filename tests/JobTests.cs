using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of the game, driven as a player drives it.
public class JobTests : Game
{
    [Fact]
    public void PlayButtonStartsTheRun()
    {
        Start();
        // The waits of 2.9 and then 0.2 seconds place the whistle between 2.9 and 3.1 seconds
        // after the play click.
        Run("click \"Main Menu\" MainMenuPlay", "wait 2.9");
        Assert.DoesNotContain("Whistle", Output);
        Run("wait 0.2");
        Assert.Contains("♪ Whistle", Output);
        // A forward speed of at least 5 at the whistle shows the run has begun.
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.x >= 5);
        Assert.False(Shown("Main Menu"));
        Assert.False(Shown("Gameplay Canvas"));
        Run("wait 1");
        Assert.True(Shown("Gameplay Canvas"));
        // Start with no saved prefs leaves the tutorial undone, so the tutorial track is the one
        // expected, with the menu track stopped.
        Assert.Contains("♪ Game Track Tutorial", Output);
        Assert.DoesNotContain(AudioManager.instance.activeAudio, a => a.clip.name == "Main Menu Track" && a.isPlaying);
    }

    [Fact]
    public void ClockCountsDownAndEndsTheRun()
    {
        StartRunning();
        // About four seconds into the run the clock must read one minute and twenty-odd in its
        // three two-digit fields.
        Assert.Matches("^01:2[0-9]:[0-9][0-9]$", Text("Time"));
        int distance = int.Parse(Text("Distance").Split(' ')[0]);
        // With 10.5 seconds left, the Time sound must play within the next second; the later 9.6
        // seconds bring the total to 10.6, past zero.
        Level.time = 10.5f;
        Run("wait 1");
        Assert.Contains("♪ Time", Output);
        Assert.True(int.Parse(Text("Distance").Split(' ')[0]) > distance);
        Run("wait 9.6");
        Assert.Equal("00:00:00", Text("Time"));
        Assert.True(Player.dead);
        // The final whistle at pitch 1.1 must be the last line printed, and the summary must
        // follow within one more second.
        Assert.EndsWith("♪ Whistle (volume 1, pitch 1.1)", Output.Trim());
        Assert.False(Shown("Game Summary"));
        Run("wait 1");
        Assert.True(Shown("Game Summary"));
    }

    [Fact]
    public void JumpTwiceButNotThrice()
    {
        StartRunning();
        // The third UpArrow comes 0.3 seconds after the first, while still airborne, so only two
        // Jump lines may appear, the second at pitch 1.25.
        Run("key UpArrow", "wait 0.2", "key UpArrow", "wait 0.1", "key UpArrow");
        Assert.Contains("♪ Jump (volume 0.15, pitch 1)", Output);
        Assert.Contains("♪ Jump (volume 0.15, pitch 1.25)", Output);
        Assert.Equal(2, Regex.Matches(Output, "♪ Jump").Count);
        Assert.True(Player.transform.position.y > -1);
    }

    [Fact]
    public void SlideOnTheGroundKickInTheAir()
    {
        StartRunning();
        // Holding DownArrow on the ground slides; after release, a jump and DownArrow in the air
        // kicks, and 0.1 seconds later the fall must exceed 5 per second.
        Run("hold DownArrow", "wait 0.1");
        Assert.Contains("♪ Slide", Output);
        Assert.True(Animating("Sliding"));
        Run("release DownArrow", "wait 1", "key UpArrow", "wait 0.1", "key DownArrow");
        Assert.True(Animating("Kicking"));
        Run("wait 0.1");
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y < -5);
    }

    [Fact]
    public void TrickScoresWhenItCompletesInTheAir()
    {
        StartRunning();
        // Within 0.6 seconds of T the trick must finish in the air, scoring 30 and showing a popup
        // whose title ends in "!" with "+30".
        Run("key T", "wait 0.6");
        Assert.Contains("♪ Trick", Output);
        Assert.Contains("Trick Complete", Output);
        Assert.Equal("30", Text("Score"));
        Assert.Contains(Engine.All<ScoreDisplay>(), d => d.title.text.EndsWith("!") && d.value.text == "+30");
    }

    [Fact]
    public void BouncePadThrowsUpOntoTheRail()
    {
        StartRunning();
        // After the Trampoline sound the upward speed must exceed 15, and within 3 seconds the
        // player must grind with gravity switched off.
        Assert.True(Until(() => Output.Contains("♪ Trampoline")));
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 15);
        Assert.True(Until(() => Animating("Grinding"), 3));
        Assert.Equal(0, Player.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void CoinsAddTheirValueWithRisingPitch()
    {
        StartRunning();
        Assert.True(Until(() => Text("Score") == "30"));
        // By the time the score reads 30 exactly three Coin Ring lines must have printed, their
        // pitches shown to two decimals as 1, 1.03 and 1.05.
        Assert.Equal(new[] { "1", "1.03", "1.05" }, Regex.Matches(Output, "Coin Ring .*pitch (.*)\\)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void WaterEndsTheRun()
    {
        StartRunning();
        // With no input the run must end in the water below y -7; SummaryAfter then checks the
        // summary is hidden at 0.9 seconds and shown at 1.1.
        Assert.True(Until(() => Player.dead));
        Assert.True(Player.transform.position.y < -7);
        Assert.Contains("♪ Splash", Output);
        SummaryAfter(1);
    }

    [Fact]
    public void SummaryShowsTheScoresAndSavesTheBest()
    {
        StartRunning();
        Until(() => Shown("Game Summary"));
        // Worked case: 120 m and score 30 give a distance score of +1200 and a final of 1230,
        // saved as bestScore=1230 and marked as a new best, since no best was saved before.
        int metres = int.Parse(Text("Distance").Split(' ')[0]), score = int.Parse(Text("Score"));
        Assert.Equal("+" + score, Text("Summary Score"));
        Assert.Equal("Distance: " + metres + " m", Text("Summary Distance"));
        Assert.Equal("+" + metres * 10, Text("Summary Distance Score"));
        Assert.Equal((metres * 10 + score).ToString(), Text("Summary Final"));
        Assert.Equal("NEW BEST!", Text("Summary Best"));
        Assert.Contains("bestScore=" + (metres * 10 + score), Saved);
        Run("wait 1");
        // One second after the summary appears, the impact sound must have played at pitch 1.25.
        Assert.Contains("♪ punch_grit_wet_impact_02 (volume 1, pitch 1.25)", Output);
    }

    [Fact]
    public void ScorePopupShowsUnderTheWorldCanvasThenGoes()
    {
        StartRunning();
        // A popup for 10 points must appear under the World Canvas in the first title colour, add
        // to the score, and be gone after 1.1 seconds.
        Level.AddScore(10, "More time!");
        ScoreDisplay popup = Find("World Canvas").GetComponentInChildren<ScoreDisplay>();
        Assert.Equal("More time!", popup.title.text);
        Assert.Equal("+10", popup.value.text);
        Assert.Equal(popup.titleDisplayColours[0], popup.title.color);
        Assert.Equal("10", Text("Score"));
        Run("wait 1.1");
        Assert.Null(Find("World Canvas").GetComponentInChildren<ScoreDisplay>());
    }

    [Fact]
    public void TutorialSlowsTimeUntilJumpAndSlide()
    {
        // Without tutorialComplete, Space starts the tutorial; the jump panel slows time to 0.05
        // and ignores DownArrow and T until UpArrow, and the slide panel closes on DownArrow.
        Start();
        Run("key Space");
        Assert.True(Until(() => Shown("Jump Tutorial Panel")));
        Assert.Equal(0.05f, Time.timeScale);
        Run("key DownArrow", "key T");
        Assert.True(Shown("Jump Tutorial Panel"));
        Run("key UpArrow");
        Assert.False(Shown("Jump Tutorial Panel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Until(() => Shown("Slide Tutorial Panel")));
        Run("key DownArrow");
        Assert.False(Shown("Slide Tutorial Panel"));
        Assert.False(LevelManager.tutorial);
    }

    [Fact]
    public void ChoosingAnUnlockedCharacter()
    {
        // skinUnlocked3=1 unlocks character 3 only; the 0.4-second wait lets the panel swap finish
        // before the cards are read.
        Start("skinUnlocked3=1");
        Run("click Canvas DisplayPanel \"Character Select\"", "wait 0.4");
        Assert.Equal("Vill", Find("3").GetComponentInChildren<Text>().text);
        Assert.Equal("Locked!", Find("4").GetComponentInChildren<Text>().text);
        Assert.Equal(new Color(0.25f, 0.25f, 0.25f), Find("4").GetComponent<Image>().color);
        Run("click \"Character Select\" SelectNewCharacter 3");
        // Choosing character 3 must show its stats, fade the other cards to half alpha, save
        // currentSkin=3 and put its sprite on the player.
        Assert.Equal(new[] { "9", "10", "X0.8" }, new[] { Text("Speed Value"), Text("Jump Value"), Text("Trick Value") });
        Assert.Equal(0.5f, Find("0").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, Find("3").GetComponent<CanvasGroup>().alpha);
        Assert.Contains("currentSkin=3", Saved);
        Assert.Same(CharacterProfiles.instance.charactersInGame[3], Find("Sprite").GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void PanelSwapsAfterItsExitClip()
    {
        Start();
        // The menu must still show at 0.25 seconds and be replaced by 0.35, so the exit clip ends
        // between the two.
        Run("click Canvas DisplayPanel \"Character Select\"", "wait 0.25");
        Assert.True(Shown("Main Menu"));
        Run("wait 0.1");
        Assert.False(Shown("Main Menu"));
        Assert.True(Shown("Character Select"));
        Assert.Same(Find("Character Select"), Find("Canvas").GetComponent<CanvasController>().currentPanel);
    }

    [Fact]
    public void NamedSoundsPlayWithTheirVolumeAndPitch()
    {
        Start();
        // Play must print the given volume and pitch and return the source that FindActiveAudio
        // finds, which must be gone within 0.5 seconds.
        AudioSource source = AudioManager.instance.Play("Trick", 0.5f, 1.2f);
        Assert.Contains("♪ Trick (volume 0.5, pitch 1.2)", Output);
        Assert.Same(source, AudioManager.instance.FindActiveAudio("Trick"));
        Run("wait 0.5");
        Assert.Null(AudioManager.instance.FindActiveAudio("Trick"));
    }

    [Fact]
    public void CameraFollowsAndZoomsOutForTheRun()
    {
        StartRunning();
        Camera camera = Camera.main;
        float x = camera.transform.position.x;
        Run("wait 1");
        Assert.True(camera.transform.position.x > x + 5);
        // The zoom must round to 6.0 at one decimal, and the HUD scale follows it, so size 6 gives
        // 6 / 3 * 0.6 = 1.2.
        Assert.Equal(6, camera.orthographicSize, 1);
        // The view's bottom edge, centre y minus size, may not go below -6.
        Assert.True(camera.transform.position.y >= camera.orthographicSize - 6 - 0.01f);
        Assert.Equal(camera.orthographicSize / 3 * 0.6f, Find("HUD").transform.localScale.x, 3);
    }

    [Fact]
    public void CourseGoesOnGroupByGroup()
    {
        StartRunning();
        Transform firstEnd = Find("Stage 0").GetComponent<StageGroup>().endPoint.transform;
        Assert.True(Until(() => Find("Stage A") != null));
        // The next group, Stage A, must start exactly at Stage 0's end point, and Stage 0 must
        // later be removed.
        Assert.Equal(firstEnd.position.x, StageSpawner.instance.currentStage.startPoint.transform.position.x, 3);
        Assert.True(Until(() => Find("Stage 0") == null));
        Transform objects = StageSpawner.instance.currentStage.transform.Find("Objects");
        Assert.Equal(32.5f, objects.GetChild(objects.childCount - 1).position.x, 3);
    }

    [Fact]
    public void OneLocationAndTheTutorialSky()
    {
        Start();
        Run("wait 0.1");
        // A tenth of a second after start exactly one location may be active, the current one,
        // with the floor coloured for it.
        Assert.Single(Level.locations, l => l.activeSelf);
        Assert.True(Level.locations[Level.currentLocation].activeSelf);
        Assert.True(Shown("Sun"));
        Assert.False(Shown("Moon"));
        Assert.Equal(RandomBackgroundSelector.instance.floorColours[Level.currentLocation], Find("Floor").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void FinalScoreReachesTheLeaderboard()
    {
        StartRunning();
        Assert.True(SocialManager.loginSuccessful);
        Until(() => Shown("Game Summary"));
        Run("click \"Level Manager\" ShowLeaderboardUI");
        // After the summary, the leaderboard must print a ranked line holding the final score.
        Assert.Matches("[0-9]+\\. " + Text("Summary Final") + "\n", Output.Replace("\r", ""));
    }

    [Fact]
    public void PlayAgainReturnsToTheMenuWithTheBest()
    {
        StartRunning();
        Until(() => Shown("Game Summary"));
        string best = Text("Summary Final");
        // ReloadGame must return to the paused main menu, whose Best Score shows the last run's
        // final.
        Run("click \"Level Manager\" ReloadGame", "wait 0.1");
        Assert.True(Shown("Main Menu"));
        Assert.False(Shown("Game Summary"));
        Assert.True(LevelManager.gamePaused);
        Assert.Equal(best, Text("Best Score"));
    }

    [Fact]
    public void PlayGamesStatusAndPlayer()
    {
        // Only Success counts as success, and the Player constructor takes name, id and avatar URL
        // in that order.
        Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Success));
        Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Failure));
        PlayGamesUserProfile player = new GooglePlayGames.BasicApi.Multiplayer.Player("Ann", "p1", "avatar.png");
        Assert.Equal(new[] { "Ann", "p1", "avatar.png" }, new[] { player.userName, player.id, player.avatarUrl });
    }
}
