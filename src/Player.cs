/*
 * Drives the runner character in an endless side-scrolling level. Keyboard and button input in
 * Update, plus UI buttons that call the public handlers directly, becomes jumps, slides, air kicks
 * and tricks. FixedUpdate then shapes the Rigidbody2D velocity each step according to state flags:
 * cloud flight, fallen, sliding, kicking and grinding. Collision callbacks reset those flags on
 * landing and score tricks or stunts. Trigger callbacks handle pickups, spikes and tutorial
 * pauses. Most flags are shared between Update, FixedUpdate, Jump and the collision handlers, so a
 * change to one path usually needs checking against the others.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

    private Animator ani;
    private Rigidbody2D rb;
    private bool jumping;
    private bool inAir;
    /// <summary>
    /// Counts the jumps used since the last landing. JumpDown allows another jump only while this
    /// is below maxJump. It is reset to zero by landing, by the cloud ending and by the spice
    /// boost.
    /// </summary>
    private int currentJump;
    /// <summary>
    /// Seconds for which a held jump has pinned the upward velocity. FixedUpdate stops pinning once
    /// this reaches jumpHeight * 0.01, which is 0.1 s when jumpHeight is 10.
    /// </summary>
    private float currentJumpLength;
    private bool jumpHeld;
    /// <summary>
    /// Set when a contact ends and cleared by any later contact, so CheckFalling only switches to
    /// the airborne state if no ground has been touched for 0.1 s.
    /// </summary>
    private bool fallPending;
    private bool kicking;
    private bool slideHeld;
    /// <summary>
    /// Horizontal speed saved when an air kick starts, so that landing can restore it.
    /// </summary>
    private float returnXSpeed;
    private bool sliding;
    private float slideTime;
    private bool fallen;
    /// <summary>
    /// True while a rejected jump press keeps retrying itself every frame, so a press made just
    /// before landing still jumps.
    /// </summary>
    private bool attemptingToJump;
    private bool trick;
    /// <summary>
    /// Tricks chained since the last landing on plain ground. Rails and bounce pads do not reset
    /// it.
    /// </summary>
    private int consecutiveTricks;
    /// <summary>
    /// The rail being ground or lain on; null whenever the player is not on a rail.
    /// </summary>
    private Transform currentRailing;
    private float defaultGravity;
    /// <summary>
    /// Vertical velocity at the end of the last physics step, kept so that landing code can judge
    /// how hard the player came down.
    /// </summary>
    private float lastYVelocity;

    public bool dead;
    /// <summary>
    /// Pitch offset for the coin sound. It rises with each coin and returns to zero one second
    /// after the last pickup.
    /// </summary>
    public float coinSequence;
    private bool powerUpReady;
    private bool usingPowerUp;

    /// <summary>
    /// Static handle set in Start, so other scripts can reach the player; it holds only the most
    /// recently started instance.
    /// </summary>
    public static Player instance;

    public ParticleSystem runningTrail;
    public ParticleSystem jumpParticles;
    public ParticleSystem fallParticles;
    public ParticleSystem chipSpiceParticles;
    public ParticleSystem spiceFogParticles;
    public GameObject waterParticles;
    public GameObject cloud;
    public GameObject powerUpButton;
    /// <summary>
    /// Seconds of cloud flight left; zero or below means no cloud.
    /// </summary>
    private float cloudTimer;
    /// <summary>
    /// Coins counted toward the next cloud reward, which is granted at 150.
    /// </summary>
    private int scrollsCollected;

    private float jumpHeight = 10;
    private float movementSpeed = 8.5f;
    private float acc = 2;
    private float trickMultiplier = 1;
    private int direction = 1;
    private int maxJump = 2;
    private float kickSpeed = 75;
    /// <summary>
    /// Retry window for a buffered jump press. JumpDown resets it to 0.2 s and counts it down by
    /// frame time.
    /// </summary>
    private float jumpAttemptTime = 0.2f;
    /// <summary>
    /// Height below which the player counts as fallen into the water.
    /// </summary>
    private float outOfWorld = -7;


    // Use this for initialization
    void Start()
    {
        ani = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        // Kept so that rails, clouds and jumps can zero the gravity scale and later put it back.
        defaultGravity = rb.gravityScale;
        instance = this;
        powerUpButton.SetActive(false);
        // Spice trail and fog emit nothing until the power-up is used.
        var emission = chipSpiceParticles.emission;
        emission.rateOverDistanceMultiplier = 0;
        var fogEmission = spiceFogParticles.emission;
        fogEmission.rateOverDistanceMultiplier = 0;
        // Overwrites the default speed, jump height and trick multiplier with the selected
        // character's values.
        UpdatePlayerStats();
    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored after death or while paused; the pickup and collision callbacks still
        // run.
        if (dead || LevelManager.gamePaused)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetButtonDown("Jump"))
        {
            JumpDown();
        }
        if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetButtonUp("Jump"))
        {
            JumpUp();
        }

        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetButtonDown("Fire3"))
        {
            SlideDown();
        }
        if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetButtonUp("Fire3"))
        {
            SlideUp();
        }

        if (Input.GetKeyDown(KeyCode.T) || Input.GetButtonDown("Fire1"))
        {
            Trick();
        }

        // The cloud lasts until this timer crosses zero. At that point physics is restored and the
        // jump count is cleared, so the player can jump again at once.
        if (cloudTimer > 0)
        {
            cloudTimer -= Time.deltaTime;
            if (cloudTimer < 0)
            {
                cloud.SetActive(false);
                rb.bodyType = RigidbodyType2D.Dynamic;
                rb.gravityScale = defaultGravity;
                currentJump = 0;
            }
        }

        //Water death
        if (transform.position.y < outOfWorld)
        {
            // Water death. The player's body is put to sleep, and the game over is scheduled one
            // second later so the splash can play out.
            waterParticles.transform.position = this.transform.position;
            waterParticles.SetActive(true);
            rb.Sleep();
            // Hitting the water while a trick is still running scores a bonus instead of a
            // penalty.
            if (trick)
            {
                LevelManager.instance.AddScore(100, "Stylish Entry!");
            }
            dead = true;
            LevelManager.instance.Invoke("GameOver", 1);
            CameraTrack.instance.ShakeCamera();
            AudioManager.instance.StopAll();
            AudioManager.instance.Play("Backspin");
            AudioManager.instance.Play("Splash", 1, Random.Range(0.9f, 1.1f));
            LevelManager.gameOver = true;
        }
    }

    public void Trick()
    {
        // Tricks are blocked while either tutorial panel is shown.
        if (LevelManager.instance.jumpTutorial.activeInHierarchy || LevelManager.instance.slideTutorial.activeInHierarchy)
        {
            return;
        }
        GameObject.Find("Trick Button").GetComponent<Animator>().Play("Button_Press");
        // A second press during a running trick does nothing; trick is cleared by the animation
        // event or by landing.
        if (!trick && !fallen && !dead)
        {
            if (inAir && !kicking)
            {
                trick = true;
                // Random.Range with int arguments excludes the upper bound, so this picks one of
                // four animations, T1 to T4.
                int RandomTrick = Random.Range(1, 5);
                Debug.Log(RandomTrick);
                ani.Play("Player_Jump_T" + RandomTrick);
                AudioManager.instance.Play("Trick", 1, Random.Range(0.8f, 1.2f));
            }
            else if (!inAir)
            {
                Jump();
                if (inAir)
                {
                    Trick();
                }
            }
        }
    }

    void CollectChipSpice()
    {
        powerUpButton.SetActive(true);
        powerUpReady = true;
    }

    public void ChipShopSpice()
    {
        // Runs only once per collected spice, and not while dead.
        if (usingPowerUp || !powerUpReady || dead)
        {
            return;
        }
        powerUpButton.SetActive(false);
        powerUpReady = false;
        // Launches forward and upward: with speed 8.5 and jump height 10 the new velocity is
        // (12.75, 25).
        rb.velocity = new Vector2(movementSpeed * 1.5f, jumpHeight * 2.5f);
        currentJump = 0;
        var emission = chipSpiceParticles.emission;
        emission.rateOverDistanceMultiplier = 1;
        var fogEmission = spiceFogParticles.emission;
        fogEmission.rateOverDistanceMultiplier = 1;
        // The trails emit for one second, then StopSpiceParticles turns them off again.
        Invoke("StopSpiceParticles", 1);
        AudioManager.instance.Play("Chip Spice Use");
    }

    void StopSpiceParticles()
    {
        var emission = chipSpiceParticles.emission;
        emission.rateOverDistanceMultiplier = 0;
        var fogEmission = spiceFogParticles.emission;
        fogEmission.rateOverDistanceMultiplier = 0;
    }

    public void Cloud()
    {
        // Switches to five seconds of flight. The body becomes kinematic with no gravity, and
        // FixedUpdate steers it instead.
        cloud.SetActive(true);
        cloudTimer = 5;
        // A downward velocity is cancelled so the flight starts level; an upward one is kept.
        if (rb.velocity.y < 0)
        {
            rb.velocity = new Vector2(rb.velocity.x, 0);
        }
        fallen = false;
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.gravityScale = 0;
        SetAnimationCondition("Jumping");
    }

    public void JumpDown()
    {
        // Jumping is blocked while the slide tutorial is shown.
        if (LevelManager.instance.slideTutorial.activeInHierarchy)
        {
            return;
        }
        GameObject.Find("Jump Button").GetComponent<Animator>().Play("Button_Press");
        // Pressing jump during the jump tutorial restores normal time and closes the panel.
        if (LevelManager.instance.jumpTutorial.activeInHierarchy)
        {
            Time.timeScale = 1;
            LevelManager.instance.jumpTutorial.SetActive(false);
        }
        bool jumped = false;
        // A jump is refused after maxJump jumps, during a trick, or while on a cloud.
        if (currentJump < maxJump && !trick && cloudTimer <= 0)
        {
            Jump();
            jumpHeld = true;
            currentJump += 1;
            currentJumpLength = 0;
            jumped = true;
        }
        //Double jump
        //Attempt to jump very soon before landing
        //Let players jump if they're close but haven't made it yet

        if (!jumped)
        {
            // Buffered jump. A refused press starts a 0.2 s window in which JumpDown re-invokes
            // itself each frame, so a press made just before landing jumps on touchdown. Jump
            // clears attemptingToJump when it succeeds. If the window runs out, the buffer is
            // dropped.
            if (attemptingToJump)
            {
                if (jumpAttemptTime > 0)
                {
                    jumpAttemptTime -= Time.deltaTime;
                    Invoke("JumpDown", Time.deltaTime);
                }
                else
                {
                    attemptingToJump = false;
                }
            }
            else
            {
                attemptingToJump = true;
                jumpAttemptTime = 0.2f;
                Invoke("JumpDown", Time.deltaTime);
            }
        }
    }

    public void JumpUp()
    {
        // Releasing the button stops FixedUpdate from pinning the upward velocity, so a short tap
        // gives a lower jump.
        jumpHeld = false;
    }

    public void SlideDown()
    {
        // Sliding is blocked while the jump tutorial is shown.
        if (LevelManager.instance.jumpTutorial.activeInHierarchy)
        {
            return;
        }
        slideHeld = true;
        Slide();
        GameObject.Find("Slide Button").GetComponent<Animator>().Play("Button_Press");
        // Pressing slide during the slide tutorial resumes normal time and ends the tutorial mode.
        if (LevelManager.instance.slideTutorial.activeInHierarchy)
        {
            Time.timeScale = 1;
            LevelManager.instance.slideTutorial.SetActive(false);
            LevelManager.tutorial = false;
        }
    }

    public void SlideUp()
    {
        slideHeld = false;
        // A slide lasts at least 0.75 s. An earlier release only clears slideHeld, and FixedUpdate
        // ends the slide once that time has passed.
        if (sliding && slideTime > 0.75f)
        {
            sliding = false;
            SetAnimationCondition("Running");
            var emissionModule = runningTrail.emission;
            emissionModule.rateOverDistance = 2;
        }
    }

    void Slide()
    {
        if (dead || cloudTimer > 0)
        {
            return;
        }
        // In the air, a slide press becomes a kick. It cuts horizontal speed to 75% and drops any
        // upward velocity, and FixedUpdate then pulls the player down at kickSpeed per second.
        if (inAir)
        {
            kicking = true;
            SetAnimationCondition("Kicking");
            returnXSpeed = rb.velocity.x;
            rb.velocity = new Vector2(rb.velocity.x * 0.75f, rb.velocity.y > 0 ? 0 : rb.velocity.y);
        }
        else
        {
            // On the ground, the slide starts and its timer begins at zero.
            sliding = true;
            slideTime = 0;
            SetAnimationCondition("Sliding");
            var emissionModule = runningTrail.emission;
            emissionModule.rateOverDistance = 3;
            AudioManager.instance.Play("Slide", 0.5f, Random.Range(0.9f, 1.1f));
        }
    }

    void FixedUpdate()
    {
        if (dead || LevelManager.gamePaused)
        {
            return;
        }

        // Cloud flight. The body levels out and accelerates at 2.5 times the normal rate up to
        // twice the run speed. It climbs until its local height reaches 7.5, then eases its
        // vertical speed toward zero.
        if (cloudTimer > 0)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(Vector3.zero), Time.deltaTime * 5);

            if (Mathf.Abs(rb.velocity.x) < movementSpeed * 2)
            {
                rb.velocity = new Vector2(rb.velocity.x + (acc * Time.fixedDeltaTime * direction * 2.5f), rb.velocity.y);
            }

            if (transform.localPosition.y < 7.5f)
            {
                rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y + Time.fixedDeltaTime * 3.5f);
            }
            else
            {
                rb.velocity = new Vector2(rb.velocity.x, Mathf.Lerp(rb.velocity.y, 0, Time.deltaTime));
            }
        }

        if (fallen)
        {
            // After a failed trick, horizontal speed bleeds toward zero. The early return skips
            // run acceleration until Jump clears fallen.
            rb.velocity = Vector2.Lerp(rb.velocity, new Vector2(0, rb.velocity.y), Time.fixedDeltaTime * 2);
            ani.speed = 1;
            // A player fallen on a rail still turns to the rail's angle.
            if (currentRailing != null)
            {
                Vector2 rotatedFacing = currentRailing.right;
                Quaternion myRotation = Quaternion.Euler(0, 0, Mathf.Atan2(rotatedFacing.y, rotatedFacing.x) * Mathf.Rad2Deg);
                transform.rotation = Quaternion.Slerp(transform.rotation, myRotation, Time.deltaTime * 5);
            }
            return;
        }

        if (!kicking)
        {
            if (sliding)
            {
                slideTime += Time.fixedDeltaTime;
                // The slide ends once 0.75 s have passed and the button is up. A slide held past 1
                // s eases toward a quarter of run speed.
                if (!slideHeld && slideTime > 0.75f)
                {
                    SlideUp();
                }
                else if (slideTime > 1)
                {
                    rb.velocity = Vector2.Lerp(rb.velocity, new Vector2(movementSpeed * 0.25f, rb.velocity.y), Time.fixedDeltaTime);
                }
            }
            else
            {
                // While running, the player speeds up by acc per second until run speed is
                // reached. Anything above 110% of run speed is slowly pulled back down.
                if (Mathf.Abs(rb.velocity.x) < movementSpeed)
                {
                    rb.velocity = new Vector2(rb.velocity.x + (acc * Time.fixedDeltaTime * direction), rb.velocity.y);
                }

                if (rb.velocity.x > movementSpeed * 1.1f)
                {
                    rb.velocity = Vector2.Lerp(rb.velocity, new Vector2(movementSpeed * 1.1f, rb.velocity.y), Time.fixedDeltaTime * 0.5f);
                }
            }
        }
        else
        {
            // Kick dive: the downward velocity grows by kickSpeed each second until landing.
            rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y - kickSpeed * Time.fixedDeltaTime);
        }

        // Animation speed follows horizontal speed: 2 gives 1.0, and 0.4 or less gives the 0.25
        // minimum.
        ani.speed = Mathf.Clamp(rb.velocity.x * 0.5f, 0.25f, 1.25f);
        // While jump is held, the upward velocity is pinned at jumpHeight for up to jumpHeight *
        // 0.01 seconds. In FixedUpdate, deltaTime equals the fixed step.
        if (jumpHeld && currentJumpLength < jumpHeight * 0.01f)
        {
            rb.velocity = new Vector2(rb.velocity.x, jumpHeight);
            currentJumpLength += Time.deltaTime;
        }

        //When grinding, try and follow the player on a rail per its angle.
        if (currentRailing != null)
        {
            // The push along the rail's right vector keeps the player moving along it. The 0.02
            // downward nudge each step keeps contact, so that OnCollisionExit2D does not drop the
            // rail.
            Vector2 railForce = currentRailing.right;
            rb.AddForce(railForce * Time.fixedDeltaTime * 100);

            Quaternion myRotation = Quaternion.Euler(0, 0, Mathf.Atan2(railForce.y, railForce.x) * Mathf.Rad2Deg);
            transform.rotation = Quaternion.Slerp(transform.rotation, myRotation, Time.deltaTime * 5);
            transform.position = new Vector2(transform.position.x, transform.position.y - 0.02f);
        }
        else
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(Vector3.zero), Time.deltaTime * 5);
        }

        // Read by OnCollisionEnter2D to judge how hard the landing was.
        lastYVelocity = rb.velocity.y;
    }

    void Jump(bool Super = false)
    {
        // Used both for player jumps and for bounce pads (Super). It is ignored during a trick,
        // after death or on a cloud.
        if (trick || dead || cloudTimer > 0)
        {
            return;
        }
        rb.gravityScale = defaultGravity;
        SetAnimationCondition("Jumping");
        if (fallen)
        {
            // Jumping out of a fall earns a recovery bonus if the player still has more than 35%
            // of run speed. The horizontal speed is doubled, then clamped to between 25% and 75%
            // of run speed.
            if (rb.velocity.x > movementSpeed * 0.35f && !Super)
            {
                LevelManager.instance.AddScore(25, "Back in the Game!");
            }
            ani.Play("Player_Jump");
            //Jump out of flip
            rb.velocity = new Vector2(Mathf.Clamp(rb.velocity.x * 2, movementSpeed * 0.25f, movementSpeed * 0.75f), Super ? 20 : jumpHeight);
        }
        else
        {
            if (inAir)
            {
                ani.Play("Player_Jump");
            }
            rb.velocity = new Vector2(rb.velocity.x, Super ? 20 : jumpHeight);
            if (Super)
            {
                AudioManager.instance.Play("Trampoline");
            }
            else
            {
                AudioManager.instance.Play("Jump", 0.15f, 1 + (currentJump * 0.25f));
            }
        }

        // Every jump leaves the rail and clears the slide, kick, fall, trick and buffered-jump
        // states.
        inAir = true;
        var emissionModule = runningTrail.emission;
        emissionModule.rateOverDistance = 0;
        currentRailing = null;
        sliding = kicking = fallen = trick = false;
        attemptingToJump = false;
    }

    void SetAnimationCondition(string Condition)
    {
        // The animator bools are kept mutually exclusive: all five are cleared, then the requested
        // one is set.
        ani.SetBool("Running", false);
        ani.SetBool("Jumping", false);
        ani.SetBool("Sliding", false);
        ani.SetBool("Kicking", false);
        ani.SetBool("Grinding", false);
        ani.SetBool(Condition, true);
    }

    //Collision with the ground.
    void OnCollisionEnter2D(Collision2D Other)
    {
        // Disabled contacts are ignored.
        if (!Other.enabled)
        {
            return;
        }

        //Rail mechanic stuff
        if (Other.gameObject.tag == "Railing")
        {
            // Landing on a rail starts a grind with no gravity and a yellow trail. Speed is raised
            // to run speed along the rail if the player arrives slower.
            if (!fallen)
            {
                SetAnimationCondition("Grinding");
                ani.Play("Player_Grind");
                currentRailing = Other.transform;
                rb.gravityScale = 0;
                var main = runningTrail.main;
                main.startColor = Color.yellow;
                //Preserve momentum
                if (rb.velocity.x < currentRailing.right.x * movementSpeed)
                {
                    rb.velocity = currentRailing.right * movementSpeed;
                }
            }
            else
            {
                // A fallen player only records the rail, for the rotation in FixedUpdate.
                currentRailing = Other.transform;
            }
        }
        else
        {
            // Plain ground ends any grind and restores gravity. A slide in progress keeps its
            // animation unless it began as a kick.
            if (!sliding || kicking)
            {
                SetAnimationCondition("Running");
            }
            currentRailing = null;
            rb.gravityScale = defaultGravity;
            var main = runningTrail.main;
            main.startColor = Color.white;
        }

        // Every landing clears the air state and the jump count.
        inAir = false;
        currentJump = 0;

        // A landing faster than 5 units per second downward bursts dust, and plays a thud if the
        // player is still upright.
        if (lastYVelocity < -5)
        {
            Debug.Log("Burst particles");
            jumpParticles.time = 0;
            jumpParticles.Play();
            if (!fallen)
            {
                AudioManager.instance.Play("Fall", 0.15f, Random.Range(0.75f, 0.9f));
            }
        }

        // Landing mid-trick is a stunt. The chain is incremented and charged at -30 per trick,
        // then cleared: two chained tricks plus the failed one cost -90 times the multiplier. The
        // player is then marked fallen.
        if (trick)
        {
            consecutiveTricks++;
            LevelManager.instance.AddScore(Mathf.RoundToInt(-30 * consecutiveTricks * trickMultiplier), "Stunted!");
            consecutiveTricks = 0;
            ani.Play("Player_Fall");
            SetAnimationCondition("Running");
            fallen = true;
            trick = false;
            AudioManager.instance.Play("Fall");
            AudioManager.instance.Play("Failed Trick", 0.5f, Random.Range(0.9f, 1.1f));
        }

        var emissionModule = runningTrail.emission;
        emissionModule.rateOverDistance = 2;

        // A new contact cancels any pending airborne switch.
        CancelInvoke("CheckFalling");
        fallPending = false;

        // A kick landing restores the saved horizontal speed. Off a rail it turns straight into a
        // slide.
        if (kicking)
        {
            kicking = false;
            if (currentRailing == null)
            {
                rb.velocity = new Vector2(returnXSpeed, rb.velocity.y);
                Slide();
            }
        }

        // Bounce pads launch a super jump at once, which keeps the trick chain. Only plain ground
        // resets it.
        if (Other.gameObject.tag == "Bounce")
        {
            Jump(true);
        }
        else if (!(Other.gameObject.tag == "Railing"))
        {
            consecutiveTricks = 0;
        }

    }

    void OnCollisionStay2D()
    {
        CancelInvoke("CheckFalling");
        fallPending = false;
    }

    /// <summary>
    /// Leaving contact does not mean falling at once. CheckFalling runs 0.1 s later and acts only
    /// if no contact has cleared fallPending in between.
    /// </summary>
    void OnCollisionExit2D()
    {
        Invoke("CheckFalling", 0.1f);
        fallPending = true;
    }

    void CheckFalling()
    {
        if (dead)
        {
            return;
        }
        if (fallPending)
        {
            // Still out of contact after the delay: the player is now airborne.
            SetAnimationCondition("Jumping");
            inAir = true;
            var emissionModule = runningTrail.emission;
            emissionModule.rateOverDistance = 0;
            currentRailing = null;
            rb.gravityScale = defaultGravity;
        }
    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        if (dead)
        {
            return;
        }

        if (Other.gameObject.tag == "Collectable")
        {
            // Any pickup stops the pending coin-pitch reset.
            CancelInvoke("ResetCollectableSequence");
            Other.gameObject.GetComponent<Collectable>().collected = true;
            Other.gameObject.GetComponent<Animator>().Play("Collectable_Exit");
            // A "+10" pickup adds ten seconds of level time.
            if (Other.gameObject.name == "+10")
            {
                AudioManager.instance.Play("Mega Star");
                LevelManager.instance.time += 10;
                LevelManager.instance.AddScore(10, "More time!");
            }
            else if (Other.gameObject.name == "Chip Spice")
            {
                // A second spice while one is unused is still consumed, but it grants nothing.
                if (!powerUpReady)
                {
                    powerUpButton.SetActive(true);
                    powerUpReady = true;
                    AudioManager.instance.Play("Chip Spice");
                    LevelManager.instance.AddScore(25, "Chip Spice!");
                }
            }
            else
            {
                // A coin inside a combo group lets the group check for completion, while a lone
                // coin counts toward the cloud reward. Either way, the pitch sequence resets one
                // second after the last coin.
                LevelManager.instance.AddScore(Other.gameObject.GetComponent<Collectable>().value, "null");
                if (Other.gameObject.transform.parent.GetComponent<CollectableCombo>() != null)
                {
                    Other.gameObject.transform.parent.GetComponent<CollectableCombo>().CheckAllCollected();
                }
                else
                {
                    CollectCoin();
                }
                Invoke("ResetCollectableSequence", 1);
            }

        }

        if (Other.gameObject.tag == "Spike")
        {
            HitSpike();
        }

        //Tutorial
        if(Other.gameObject.name == "Jump Tutorial" && LevelManager.tutorial && !inAir)
        {
            // Tutorial triggers slow time to 5% and show the panel. The jump panel only appears
            // when the player is grounded. The panel stays until the matching button is pressed.
            Time.timeScale = 0.05f;
            LevelManager.instance.jumpTutorial.SetActive(true);
        }
        if (Other.gameObject.name == "Slide Tutorial" && LevelManager.tutorial)
        {
            Time.timeScale = 0.05f;
            LevelManager.instance.slideTutorial.SetActive(true);
        }
    }

    public void CollectCoin()
    {
        if (dead)
        {
            return;
        }
        // The pitch rises by 0.025 per coin and is capped at 1.5, which is reached after 20 coins
        // in a row.
        AudioManager.instance.Play("Coin Ring", 0.4f, Mathf.Clamp(1 + coinSequence, 1, 1.5f));
        coinSequence += 0.025f;
        scrollsCollected += 1;
        // Every 150 counted coins give a bonus and a cloud flight, and the count starts over.
        if (scrollsCollected >= 150)
        {
            LevelManager.instance.AddScore(150, "150 Scrolls!");
            Cloud();
            scrollsCollected = 0;
        }
    }

    void ResetCollectableSequence()
    {
        coinSequence = 0;
    }

    void HitSpike()
    {
        if (dead)
        {
            return;
        }
        dead = true;
        // Normal time and hidden tutorials are restored, because death can happen while a tutorial
        // has time slowed.
        Time.timeScale = 1;
        LevelManager.instance.slideTutorial.SetActive(false);
        LevelManager.instance.jumpTutorial.SetActive(false);
        // Spike death knocks the player back and up, sets it spinning with doubled gravity, and
        // disables its box collider. Update then stops input because dead is set.
        rb.velocity = new Vector2(-2.5f, jumpHeight * 1.5f);
        rb.freezeRotation = false;
        rb.angularVelocity = 180;
        rb.gravityScale *= 2;
        GetComponent<BoxCollider2D>().enabled = false;
        SetAnimationCondition("Jumping");
        ani.Play("Player_Jump");
        inAir = true;
        var emissionModule = runningTrail.emission;
        emissionModule.rateOverDistance = 0;
        // The game over is scheduled two seconds later, so the death tumble is seen.
        LevelManager.instance.Invoke("GameOver", 2f);
        CameraTrack.instance.ShakeCamera();
        AudioManager.instance.StopAll();
        AudioManager.instance.Play("Backspin");
        AudioManager.instance.Play("Fall", 1, Random.Range(0.9f, 1.1f));
        LevelManager.gameOver = true;
    }

    //Called in tricks
    public void ANI_EVENT_TrickComplete()
    {
        trick = false;
        // The finished trick joins the chain, and each trick scores 30 times its place in the
        // chain times the multiplier, so the third in a row gives 90.
        consecutiveTricks++;
        string TrickName = "Flippin' Ace!";
        switch (Random.Range(0, 5))
        {
            case 0:
                TrickName = "Flippin' Ace!";
                break;
            case 1:
                TrickName = "Stunt Double!";
                break;
            case 2:
                TrickName = "Solid Trick!";
                break;
            case 3:
                TrickName = "Pro Timing!";
                break;
            case 4:
                TrickName = "Impressive!";
                break;
        }
        if (consecutiveTricks > 1)
        {
            LevelManager.instance.AddScore(Mathf.RoundToInt(30 * consecutiveTricks * trickMultiplier), TrickName + " x" + consecutiveTricks);
            // The combo sound plays at chains of 3 and 6. Its pitch uses integer division: 3/4
            // gives 0.9, and 6/4 gives 1.0.
            if (consecutiveTricks % 3 == 0 && consecutiveTricks < 9)
            {
                AudioManager.instance.Play("Combo2", 0.5f, Mathf.Clamp(0.9f + (consecutiveTricks / 4) * 0.1f, 0.9f, 1.2f));
            }
        }
        else
        {
            LevelManager.instance.AddScore(Mathf.RoundToInt(30 * consecutiveTricks * trickMultiplier), TrickName);
        }
        Debug.Log("Trick Complete");
    }

    public void ANI_EVENT_Footstep()
    {
        AudioManager.instance.Play("Footstep", 1, Random.Range(0.8f, 1.2f));
    }

    public void UpdatePlayerStats()
    {

        // The profile fields are numeric strings and are parsed each time. A stat of 10 gives a
        // run speed of 7.5 + 2.5 = 10, and 0 gives 7.5.
        movementSpeed = int.Parse(CharacterProfiles.characterDetails[CharacterProfiles.characterSelected][1]);
        movementSpeed = 7.5f + (2.5f * (movementSpeed * 0.1f));

        // The same scaling applies to jump: a stat of 10 gives 8.5 + 3.5 = 12.
        jumpHeight = int.Parse(CharacterProfiles.characterDetails[CharacterProfiles.characterSelected][2]);
        jumpHeight = 8.5f + (3.5f * (jumpHeight * 0.1f));

        trickMultiplier = float.Parse(CharacterProfiles.characterDetails[CharacterProfiles.characterSelected][3]);
        // Shows the selected character's sprite on the first child of "Player Sprite".
        transform.Find("Player Sprite").GetChild(0).GetComponent<SpriteRenderer>().sprite = CharacterProfiles.instance.charactersInGame[CharacterProfiles.characterSelected];
    }
}
