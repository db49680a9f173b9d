/*
 * Runs one timed run at a time. Awake loads the best score and tutorial flag from PlayerPrefs and
 * shows one random location. Pressing Space while paused calls StartGame, which unpauses; 2.5 s
 * later StartRunning launches the player, and 1 s after that the gameplay canvas and music appear.
 * Update counts the timer down and updates the labels. At zero it freezes the player and calls
 * GameOver a second later, which totals the score, updates the best and saves. The static flags
 * gamePaused and gameOver also gate CameraTrack's following.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LevelManager : MonoBehaviour
{

    /*
     * Handles the game logic/loop.
     * 
     */


    public int level;

    //Save Game        
    public int score;
    public int bestScore;

    // Static state variables
    public static bool firstGame = true;
    /// <summary>
    /// Static, so it lives on across scene loads; ReloadGame sets it back to true.
    /// </summary>
    public static bool gamePaused = true;
    public static bool gameOver;
    public static bool tutorial = true;

    public static LevelManager instance;

    //Objects
    public Text scoreText;
    public Text timeText;
    public Text distanceText;
    public Text bestScoreText;

    public GameObject scoreDisplay;
    public GameObject gameplayCanvas;
    public GameObject mainMenu;
    public GameObject gameSummary;
    public GameObject signPost;

    public ParticleSystem cloudUpwards;

    public int currentLocation;

    public GameObject[] locations;

    public GameObject jumpTutorial;
    public GameObject slideTutorial;

    /// <summary>
    /// Remaining seconds in the run; Update counts it down.
    /// </summary>
    public float time = 90;

    private void Awake() {

        instance = this;

        bestScore = PlayerPrefs.GetInt("bestScore");
        // A missing key reads as 0, so the sign post is hidden until a best score is saved.
        if(bestScore == 0)
            signPost.SetActive(false);
        else
            bestScoreText.text = bestScore.ToString();

        // Stored inverted: 0 or a missing key means the tutorial is on.
        tutorial = PlayerPrefs.GetInt("tutorialComplete") == 0 ? true : false;

        Application.targetFrameRate = 60;

        SocialManager.Init();

        for (int i = 0; i < locations.Length; i++) { locations[i].SetActive(false); }

        // The int overload's upper bound is exclusive, so the index runs from 0 to Length - 1.
        currentLocation = Random.Range(0, locations.Length);
        locations[currentLocation].SetActive(true);

    }

    private void Start() {

        AudioManager.instance.Play("Main Menu Track", 0.75f, 1, true, false, true);
        SocialManager.Init();

    }

    // GAME MANAGEMENT SYSTEM //

    private void SaveGame()
    {
        PlayerPrefs.SetInt("bestScore", bestScore);
        PlayerPrefs.SetInt("tutorialComplete", tutorial ? 0 : 1);
    }

    // MAIN TICK //

    void Update() {

        if (!gamePaused && !gameOver) {

            //INGAME MANAGMENT//

            //Time//

            float old = this.time % 1;

            // The fractional part captured before the decrement wraps upward when a whole second
            // passes: 9.02 to 8.99 goes from 0.02 to 0.99, so the tick check fires once per
            // second.
            time -= Time.deltaTime;

            System.TimeSpan ts = System.TimeSpan.FromSeconds(time);


            //play a tick every second during the last ten seconds
            if (time <= 10 && time % 1 > old)
            {
                AudioManager.instance.Play("Time", 1, 1, false, false, false);
            }

            //Distance

            distanceText.text = Mathf.RoundToInt(Player.instance.transform.localPosition.x + 5.42f) + " m";

            // The timer runs out only once, because setting gameOver stops this block on later
            // frames.
            if (this.time <= 0) {

                this.time = 0;

                AudioManager.instance.StopAll();
                AudioManager.instance.Play("Whistle", 1, 1.1f, false, false, false);

                Invoke("GameOver", 1);

                Player.instance.dead = true;
                Player.instance.GetComponent<Rigidbody2D>().drag = 5;
                Player.instance.GetComponent<Rigidbody2D>().gravityScale = 5;

                gameOver = true;

                if (Player.instance.GetComponent<Animator>().GetBool("Running")){
                    Player.instance.GetComponent<Animator>().Play("Player_Idle");
                }


            }

            // Milliseconds / 10 gives hundredths: 65.437 s shows as 01:05:43.
            timeText.text = ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0') + ":" + (ts.Milliseconds / 10).ToString().PadLeft(2, '0');
        }

        //MENU CONTROLS//


        if (gamePaused){
            if (Input.GetKeyDown(KeyCode.Space))
                StartGame();
        }

    }

    /// <summary>
    /// The string "null" means no popup; any other reason spawns one under "World Canvas", 3 units
    /// up and right of the player.
    /// </summary>
    public void AddScore(int Value = 0, string Reason = "null") {

        score += Value;
        scoreText.text = score.ToString();


        if(Reason != "null")
        {
            GameObject newScoreDisplay = Instantiate(scoreDisplay, GameObject.Find("World Canvas").transform);
            newScoreDisplay.transform.position = new Vector2(Player.instance.transform.position.x + 3, Player.instance.transform.position.y + 3);
            newScoreDisplay.GetComponent<ScoreDisplay>().NewText(Reason, Value);
        }


    }

    //Controls overall game flow.

    public void GameOver() {

        gameSummary.SetActive(true);

        gameSummary.GetComponent<GameSummary>().score.text = "+" + score.ToString();
        gameSummary.GetComponent<GameSummary>().distance.text = "Distance: " + distanceText.text;
        // Distance is round(x + 5.42) metres at 10 points each; final = that + score. Example: x
        // 94.58 gives 100 m, so 1000, and with score 250 the final is 1250.
        gameSummary.GetComponent<GameSummary>().distanceScore.text = "+" + (Mathf.RoundToInt(Player.instance.transform.localPosition.x + 5.42f) * 10).ToString();
        gameSummary.GetComponent<GameSummary>().final.text = ((Mathf.RoundToInt(Player.instance.transform.localPosition.x + 5.42f)*10) + score).ToString();

        // The final total is read back by parsing the label text.
        if(int.Parse(gameSummary.GetComponent<GameSummary>().final.text) > bestScore){
            bestScore = int.Parse(gameSummary.GetComponent<GameSummary>().final.text);
            gameSummary.GetComponent<GameSummary>().best.text = "NEW BEST!";
        }else{
            gameSummary.GetComponent<GameSummary>().best.text = "BEST: " + bestScore.ToString();
        }

        SocialManager.UpdatePlayerScore(int.Parse(gameSummary.GetComponent<GameSummary>().final.text));


        SaveGame();

    }

    public void ReloadGame()
    {
        // Reloads the first scene in the build.
        SceneManager.LoadScene(0);
        gamePaused = true;
    }

    //Starts from the main menu.
    public void StartGame() {

        CameraTrack.instance.onMenu = false;
        gamePaused = gameOver = false;

        AudioManager.instance.FadeBackground();

        // StartRunning follows 2.5 s later; the timer runs from now, since gamePaused is already
        // false.
        Invoke("StartRunning", 2.5f);

    }

    private void StartRunning() {

        Player.instance.GetComponent<Animator>().Play("Player_Run");
        Player.instance.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        mainMenu.SetActive(false);

        Invoke("DisplayGameplayCanvas", 1);

        AudioManager.instance.StopAll();
        AudioManager.instance.Play("Whistle", 1, 1, false, false, false);

        // The player's sprites move to the "Player" sorting layer after this.
        gameOver = false;

        SpriteRenderer[] spriteRenders = Player.instance.transform.GetComponentsInChildren<SpriteRenderer>();

        for(int i = 0; i < spriteRenders.Length; i++) {
            spriteRenders[i].sortingLayerName = "Player";
        }

    }

    /// <summary>
    /// Emits clouds at rate 10 for two seconds; StopClouds then sets the rate to 0 but leaves the
    /// object active.
    /// </summary>
    public void PlayGame() {

        cloudUpwards.gameObject.SetActive(true);

        ParticleSystem.EmissionModule em = cloudUpwards.emission;
        em.rateOverTime = 10;

        Invoke("StopClouds", 2);

    }

    private void StopClouds() {
        ParticleSystem.EmissionModule em = cloudUpwards.emission;
        em.rateOverTime = 0;

    }

    private void DisplayGameplayCanvas()
    {
        gameplayCanvas.SetActive(true);

        // The tutorial flag picks which looping game track plays.
        if (tutorial)
        {
            AudioManager.instance.Play("Game Track Tutorial", 1, 1, true, false, true);
        }
        else
        {
            AudioManager.instance.Play("Game Track", 1, 1, true, false, true);
        }
    }

    public void ShowLeaderboardUI() {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Saved at once with the same inverted encoding; turning it on also sets firstGame, while
    /// turning it off leaves firstGame as it is.
    /// </summary>
    public void ToggleTutorial(bool Toggle)
    {
        tutorial = Toggle;

        PlayerPrefs.SetInt("tutorialComplete", tutorial ? 0 : 1);

        if (tutorial)
        {
            firstGame = true;
        }
    }
}
