/*
 * Runs one level of a match-three board whose pieces evolve. A grid of Shell objects is filled and
 * checked for runs of three or more, and each run is replaced by a single piece one type higher,
 * until the target type appears. init builds the board and must run before the frame callbacks.
 * LateUpdate then drives a fixed-rate tick: match removal, move search, automatic refill and the
 * optional wave, earthquake and fisher hazards. Between ticks, shells settle every frame in the
 * current gravity direction. OnGUI draws the evolve bar, whose stored points let the player
 * upgrade a clicked shell, and cellClicked swaps two adjacent shells only when getPossibleMatches
 * listed that pair; a cell value of -1 means an empty hole.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript;

[Serializable]
public class Level : MonoBehaviour
{
    /// <summary>
    /// Level number: it divides evolve-bar gains (index * 20), selects the scripted tutorial layout
    /// when it is 1, and gates two achievements.
    /// </summary>
    public int index = -1;
    /// <summary>
    /// Switch for the frame callbacks; init sets it, and LateUpdate and OnGUI do nothing until
    /// then.
    /// </summary>
    public bool lvlEnabled;
    public int[] starsTimesInSeconds;
    private GameObject[] animals;
    private Texture2D[] animalsIcons;
    private Texture2D[] undiscoveredIcons;
    private Texture2D[] animalsHoverIcons;
    /// <summary>
    /// Pairs of cells whose swap would create a run, one pair per row; the row after the last pair
    /// has a null first column, and every reader stops there.
    /// </summary>
    private GameObject[,] possibleMatches;
    public GameObject[] textPoints;
    /// <summary>
    /// Grid indexed [x, y]; after DrawGrid every cell holds an object with a Shell component, holes
    /// included, which getXY relies on.
    /// </summary>
    private GameObject[,] board;
    private SoundController soundController;
    /// <summary>
    /// Target piece type: a normal level is won when highestTypeDiscovered reaches it, and the
    /// evolve bar draws icons for types 0 through this value, so it has to fit the nine fishRects
    /// slots.
    /// </summary>
    public int highestFishAvailable = 4;
    public bool scoreAttackLvl;
    public bool wavesEnabled;
    /// <summary>
    /// Seconds between gravity changes when waves are enabled; it is also the period shown on the
    /// hazard bar.
    /// </summary>
    public int gravityChangeTime = 5;
    public bool fisherEnabled;
    public GameObject fisherCrosshair;
    /// <summary>
    /// Seconds between fisher target picks; fisherSpeed is the delay from a pick to the strike on
    /// that cell.
    /// </summary>
    public int fisherTime = 20;
    public int fisherSpeed = 5;
    public bool earthQuakeEnabled;
    public int earthQuakeTime = 10;
    public int earthQuakeSpeed = 5;
    public GameObject earthQuake;
    public int swapSpeed = 12;
    /// <summary>
    /// Frames per logic tick: LateUpdate removes matches and runs the hazards once every gameSpeed
    /// calls, and score attack lowers it toward 2.
    /// </summary>
    public int gameSpeed = 24;
    public int helpTime = 10;
    /// <summary>
    /// Seconds between automatic refills; checkRepopAuto also refills early when no move is left.
    /// </summary>
    public float repopTime = 10F;
    public int boardWidth = 9;
    public int boardHeight = 9;
    /// <summary>
    /// Direction index 0 to 3, cycled by nextGravity. Shells fall toward the last row for 0 and 1
    /// and toward row 0 for 2 and 3. They slide toward higher x for 1 and 2 and toward x = 0 for 0
    /// and 3.
    /// </summary>
    private int gravity = 0;
    /// <summary>
    /// True only while nextGravity starts its removals, so that only those removals animate as
    /// washed away.
    /// </summary>
    private bool waveDestroys;
    private float gravityTimer;
    private float repopTimer;
    private float fisherTimer;
    private float earthQuakeTimer;
    private float lastFisherLaunched = 1000000000f;
    private float lastMatchTimer;
    /// <summary>
    /// Cell the pending fisher strike will hit; the X value is -1 when no strike is pending.
    /// </summary>
    private int fisherTargetX = -1;
    private int fisherTargetY = -1;
    /// <summary>
    /// Left cell of the pending earthquake, which also takes the cell to its right; the X value is
    /// -1 when none is pending.
    /// </summary>
    private int earthquakeTargetX = -1;
    private int earthquakeTargetY;
    private float lastHelp;
    private float flashingTimer;
    private Rect[] fishRects;
    public bool stopTime;
    private int evolutionUsed;
    private float lastClick = 100F;
    /// <summary>
    /// Holds zero, one or two Shell components picked by cellClicked; it is cleared after every
    /// swap attempt.
    /// </summary>
    private UnityScript.Lang.Array selectedShells = new UnityScript.Lang.Array();
    /// <summary>
    /// Starts at 2, matching the types 0 to 2 that DrawGrid and repop create.
    /// </summary>
    private int highestTypeDiscovered = 2;
    private bool playerPlayed;
    private int mainStep;
    private float time;
    /// <summary>
    /// Result of the previous getRandomShell call, which is never returned twice in a row.
    /// </summary>
    private int lastRandomCell = -1;
    private ViewController view;
    private bool winDone;
    public int lvlNum;
    private GameObject tide;
    private bool highlightedMoves;
    private bool helpDisplayed;
    private float malusFlashTimer;
    private bool firstMalusFlash;
    /// <summary>
    /// While true, removeShell blanks cells without the removal animation; the first accepted swap
    /// turns it off for good.
    /// </summary>
    private bool initRemoval = true;
    private float lastUpScoreAttack;
    public GUIStyle style = new GUIStyle();
    private object evolvingObject;
    /// <summary>
    /// -1 when no upgrade type is held; otherwise the type picked on the evolve bar, stored as a
    /// float and cast back to an index when used.
    /// </summary>
    private float evolving = -1F;
    private bool evolvingClicked;
    private int combo;
    private float lastCombo;
    private int lastComboValue;
    /// <summary>
    /// Fill of the evolve bar in tenths: a value v unlocks types 0 up to v * 10 - 1, so 0.35
    /// unlocks types 0, 1 and 2.
    /// </summary>
    private float evolveBarValue;
    /// <summary>
    /// Elapsed fraction of the active hazard's period, from 0 just after a reset to 1 when the
    /// hazard fires.
    /// </summary>
    private float malusBarValue;
    public bool tutoMode;
    /// <summary>
    /// Fixed 5 by 5 starting layout for the first tutorial level, read as tutoValues[y][x].
    /// </summary>
    private int[][] tutoValues = new int[5][] {
        new int[5] { 0, 2, 1, 0, 2 },
        new int[5] { 0, 2, 1, 0, 2 },
        new int[5] { 2, 1, 2, 1, 0 },
        new int[5] { 1, 0, 1, 2, 1 },
        new int[5] { 0, 1, 0, 1, 2 }};
    /// <summary>
    /// Keeps the level object across scene loads; quit is what destroys it.
    /// </summary>
    public virtual void Awake() => DontDestroyOnLoad(this);
    /// <summary>
    /// Sets up a level. The order matters: DrawGrid needs the prefab set and the board, and the
    /// callbacks read possibleMatches and fishRects, so both are filled here before the next frame.
    /// </summary>
    public virtual void init()
    {
        lvlEnabled = true;
        view = ((GameObject.Find("Controller")).GetComponent(typeof(ViewController))) as ViewController;
        soundController = (GameObject.Find("SoundController")).GetComponent("SoundController") as SoundController;
        // All hazard and refill timers start now, so every hazard bar begins empty.
        gravityTimer = Time.time;
        repopTimer = Time.time;
        fisherTimer = Time.time;
        earthQuakeTimer = Time.time;
        if (view.tutorial.play)
        {
            tutoMode = true;
        }
        board = new GameObject[boardWidth, boardHeight];
        // Picks prefabs and icon sets for world 1, 2 or 3; the same index selects bar textures in
        // drawInterface through view.currentWorld - 1.
        if (view.currentWorld == 1)
        {
            animals = view.seaAnimals;
            animalsIcons = view.seaIcons;
            animalsHoverIcons = view.seaHoverIcons;
            undiscoveredIcons = view.seaUndiscoIcons;
        }
		else if (view.currentWorld == 2)
        {
            animals = view.earthAnimals;
            animalsIcons = view.earthIcons;
            animalsHoverIcons = view.earthHoverIcons;
            undiscoveredIcons = view.earthUndiscoIcons;
        }
		else if (view.currentWorld == 3)
        {
            animals = view.airAnimals;
            animalsIcons = view.airIcons;
            animalsHoverIcons = view.airHoverIcons;
            undiscoveredIcons = view.airUndiscoIcons;
        }

        initBoard(boardWidth, boardHeight);
        DrawGrid();
        moveCamera();
        time = Time.time;
        if (wavesEnabled)
        {
            // Starts the tide with force (1, -1), the setting nextGravity uses for gravity 0.
            changeTide(1, -1);
        }
        // Fills possibleMatches before the first LateUpdate, which indexes it for the hint check.
        getPossibleMatches();
        // Nine slots, one per evolve-bar icon; drawInterface refreshes them on each GUI pass and
        // checkGestures hit-tests them.
        fishRects = new Rect[9];
        // Removes a fisher crosshair left in the scene before this level starts.
        UnityEngine.Object.Destroy(GameObject.Find("fisherCrossHair(Clone)"));
    }

    public virtual void LateUpdate()
    {
        if (lvlEnabled)
        {
            if (!view.pause && !winDone)
            {
                // mainStep counts frames, and the block below forms one logic tick every gameSpeed
                // frames; with gameSpeed 24 at 60 frames per second that is 2.5 ticks a second.
                mainStep++;
                if (mainStep == gameSpeed)
                {
                    // Existing runs are removed first and the move list is rebuilt from the new
                    // board, so the refill check and the hazards see fresh moves.
                    destroyMatches();
                    getPossibleMatches();
                    checkRepopAuto();
                    if (wavesEnabled)
                    {
                        gravityAction();
                    }

                    if (earthQuakeEnabled)
                    {
                        earthAction();
                    }

                    if (fisherEnabled)
                    {
                        fisherAction();
                    }

                    cleanSmokes();
                    mainStep = 0;
                }

                // Shells settle only after 0.8 s have passed since the last destroyed match; after
                // that, shellFall runs every frame.
                if (!(Time.time - lastMatchTimer <= 0.8f))
                {
                    shellFall();
                }

                // The hint appears once helpTime seconds pass since lastHelp, only after twice
                // helpTime since the game started, and only when a move exists. With helpTime 10,
                // nothing shows in the first 20 seconds.
                if (!helpDisplayed && !(Time.time - lastHelp <= helpTime) && !(Time.time <= ((float)helpTime * 2f)) && (possibleMatches[0, 0]) != null)
                {
                    help();
                }

                // Reaching the target type wins a normal level; score-attack levels end only
                // through checkLose.
                if (highestTypeDiscovered == highestFishAvailable && !winDone && !scoreAttackLvl)
                {
                    StartCoroutine_Auto(winAnim());
                }

                // Full edge cells end a normal level as a loss but close a score-attack level
                // through the win sequence; tutorial mode is exempt.
                if (checkLose() && !tutoMode)
                {
                    if (!scoreAttackLvl)
                    {
                        soundController.PlayLose();
                        view.enableLose();
                        quit();
                    }
					else
                    {
                        StartCoroutine_Auto(winAnim());
                    }
                }

                if (scoreAttackLvl)
                {
                    scoreAttack(false);
                }

                malusBarUpate();
                if (wavesEnabled)
                {
                    updateWaveSpeed();
                    checkWaveVictims();
                }

                // Tutorial mode ends for good once the view's tutorial stops playing.
                if (tutoMode && !view.tutorial.play)
                {
                    tutoMode = false;
                }

                checkGestures();
            }

            // These key combinations are checked outside the pause and win guard. Holding a and
            // releasing o, p, m or k forces a gravity change, a new discovered type with 100 bar
            // points, a five-shell refill or one score-attack speed-up.
            if (Input.GetKey("a") && Input.GetKeyUp("o"))
            {
                nextGravity();
            }

            if (Input.GetKey("a") && Input.GetKeyUp("p"))
            {
                highestTypeDiscovered++;
                addPointsToEvolveBar(100);
            }

            if (Input.GetKey("a") && Input.GetKeyUp("m"))
            {
                repop(5);
            }

            if (Input.GetKey("a") && Input.GetKeyUp("k"))
            {
                scoreAttack(true);
            }

            // Tab flips highlightedMoves and passes the new state to highlightMoves.
            if (Input.GetKeyUp(KeyCode.Tab))
            {
                highlightedMoves = !highlightedMoves;
                highlightMoves(highlightedMoves);
            }
        }
    }

    public virtual void OnGUI()
    {
        if (lvlEnabled)
        {
            drawInterface();
            if (!(evolving <= -1))
            {
                // While an upgrade type is held, the system cursor is hidden and the type's hover
                // icon and the view's cursor icon follow the pointer; GUI y grows downward, so the
                // mouse y is flipped with Screen.height - y.
                Screen.showCursor = false;
                Texture2D tex = animalsHoverIcons[(int)evolving];
                GUI.DrawTexture(new Rect(Input.mousePosition.x, (float)Screen.height - Input.mousePosition.y, 50f, 50f), tex);
                GUI.DrawTexture(new Rect(Input.mousePosition.x, (float)Screen.height - Input.mousePosition.y, 50f, 50f), view.cursorIcon);
            }
			else
            {
                Screen.showCursor = true;
            }
        }
    }

    /// <summary>
    /// Lets a tap or click on an unlocked evolve-bar icon pick that type, using the rectangles
    /// drawInterface stored in fishRects during the last GUI pass.
    /// </summary>
    public virtual void checkGestures()
    {
        if (Input.touchCount == 1 || Input.GetMouseButtonDown(0) && !view.evolveTouch)
        {
            int type = 0;
            int length = fishRects.Length;
            while (type < length)
            {
                Rect rect = fishRects[type];
                Vector2 mousePosition = Input.mousePosition;
                // The icon must contain the flipped pointer position and be unlocked: with
                // evolveBarValue 0.35, types up to 2.5 qualify, which is types 0 to 2.
                if (rect.Contains(new Vector2(mousePosition.x, Screen.height - mousePosition.y)) && type <= evolveBarValue * 10f - 1f)
                {
                    evolveButton(type);
                    evolvingClicked = true;
                    view.evolveTouch = true;
                }

                type++;
            }
        }

        // When the single touch ends while view.evolveTouch is set, the held type is dropped and
        // the touch flag cleared.
        if (Input.touchCount == 1 && Input.GetTouch(0).phase.Equals(TouchPhase.Ended) && view.evolveTouch)
        {
            print("ending evolve");
            evolving = -1;
            evolvingClicked = false;
            view.evolveTouch = false;
        }
    }

    public virtual void drawInterface()
    {
        GUI.skin = view.labelSkin;
        if (scoreAttackLvl)
        {
            if (combo > 5)
            {
                lastCombo = Time.time;
            }
			else if (lastComboValue <= 5 || (Time.time - lastCombo >= 3f))
            {
                lastComboValue = 0;
            }
        }

        if (fisherEnabled || earthQuakeEnabled || wavesEnabled)
        {
            // When several hazards are enabled the later checks win, waves over earthquake over
            // fisher, the same order malusBarUpate uses for the bar value.
            int backValue = -1;
            if (fisherEnabled)
            {
                backValue = 0;
            }

            if (earthQuakeEnabled)
            {
                backValue = 1;
            }

            if (wavesEnabled)
            {
                backValue = 2;
            }

            GUI.DrawTexture(new Rect((float)Screen.width * 0.92f, (float)Screen.height * 0.3f, (float)Screen.width * 0.07f, (float)Screen.height * 0.6f), view.malusBarBottomEmpty[backValue]);
            // The fill grows upward from 0.88 of the screen height, reaching 0.57 of it when full;
            // a value of 0.5 draws a fill 0.285 high starting at 0.595.
            GUI.DrawTexture(new Rect((float)Screen.width * 0.92f, (float)Screen.height * 0.88f - (float)Screen.height * 0.57f * Mathf.Clamp01(malusBarValue), (float)Screen.width * 0.07f, (float)Screen.height * 0.57f * Mathf.Clamp01(malusBarValue)), (view.malusBarFull[backValue]), ScaleMode.ScaleAndCrop);
            GUI.DrawTexture(new Rect((float)Screen.width * 0.92f, (float)Screen.height * 0.3f, (float)Screen.width * 0.07f, (float)Screen.height * 0.6f), view.malusBarFrontEmpty[backValue]);
            Texture2D tex = null;
            Texture2D flashingTex = null;
            if (fisherEnabled)
            {
                tex = view.malusPictures[0];
                flashingTex = view.malusFlashingPictures[0];
            }

            if (earthQuakeEnabled)
            {
                tex = view.malusPictures[1];
                flashingTex = view.malusFlashingPictures[1];
            }

            if (wavesEnabled)
            {
                tex = view.malusPictures[2];
                flashingTex = view.malusFlashingPictures[2];
            }

            // Between 0.8 and 0.95 the hazard picture crossfades with its flashing version; above
            // 0.95 the flashing picture is drawn solid on top.
            if (!(malusBarValue <= 0.8f) && !(malusBarValue > 0.95f))
            {
                float ratio = Time.time - malusFlashTimer;
                if (!(Time.time - malusFlashTimer < 0.4f))
                {
                    malusFlashTimer = Time.time;
                }

                // The fade speeds up as the bar fills: at 0.9 the divisor is 0.05, so the flashing
                // picture is opaque 0.05 s after each 0.4 s restart; at 0.82 it takes 0.09 s.
                ratio = (Time.time - malusFlashTimer) / ((1f - malusBarValue) / 2f);
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, ratio);
                GUI.DrawTexture(new Rect((float)Screen.width * 0.92f, (float)Screen.height * 0.19f, (float)Screen.width * 0.07f, (float)Screen.height * 0.1f), flashingTex);
                // The plain picture gets the complementary alpha, so the two always add up to full
                // opacity; GUI.color is restored afterwards so later drawing is not faded.
                ratio = 1f - ratio;
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, ratio);
                GUI.DrawTexture(new Rect((float)Screen.width * 0.92f, (float)Screen.height * 0.19f, (float)Screen.width * 0.07f, (float)Screen.height * 0.1f), tex);
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
            }
			else
            {
                GUI.DrawTexture(new Rect((float)Screen.width * 0.92f, (float)Screen.height * 0.19f, (float)Screen.width * 0.07f, (float)Screen.height * 0.1f), tex);
            }

            if (!(malusBarValue <= 0.95f))
            {
                GUI.DrawTexture(new Rect((float)Screen.width * 0.92f, (float)Screen.height * 0.19f, (float)Screen.width * 0.07f, (float)Screen.height * 0.1f), flashingTex);
            }
        }

        // The evolve bar's width follows the screen height, so the icons keep their proportions on
        // wide screens.
        float barWidth = Screen.height * 0.2f;
        GUI.DrawTexture(new Rect(Screen.width * -0.005f, Screen.height * 0.098f, barWidth, Screen.height * 0.8f), view.evolveBarBackEmpty[view.currentWorld - 1]);
        GUI.DrawTexture(new Rect(Screen.width * -0.005f, Screen.height * 0.89f - Screen.height * 0.8f * Mathf.Clamp01(evolveBarValue), barWidth, Screen.height * 0.8f * Mathf.Clamp01(evolveBarValue)), (view.evolveBarFull[view.currentWorld - 1]), ScaleMode.ScaleAndCrop);
        int type = 0;
        Texture2D iconTex;
        Texture2D hoverTex;
        // One icon per type from 0 to highestFishAvailable, which must not exceed 8 because
        // fishRects has nine slots.
        for (; type < highestFishAvailable + 1; type++)
        {
            // Discovered and unlocked types get a hover texture; discovered but locked types show
            // the plain icon in both states; undiscovered types show the placeholder.
            if (highestTypeDiscovered >= type)
            {
                if (type <= evolveBarValue * 10f - 1f)
                {
                    iconTex = animalsIcons[type];
                    hoverTex = animalsHoverIcons[type];
                }
				else
                {
                    iconTex = animalsIcons[type];
                    hoverTex = animalsIcons[type];
                }
            }
			else
            {
                iconTex = undiscoveredIcons[type];
                hoverTex = undiscoveredIcons[type];
            }

            style.normal.background = iconTex;
            style.hover.background = hoverTex;
            // Icons stack upward by 0.078 of the screen height per type, type 0 lowest at 0.8; the
            // same rectangle is saved for checkGestures.
            Rect position = new Rect(Screen.width * 0.023f, Screen.height * 0.8f - (float)Screen.height * type * 0.078f, barWidth * 0.5f, Screen.height * 0.075f);
            fishRects[type] = position;
            // A click on an unlocked icon toggles: it picks the type when none is clicked, and
            // drops the held type when one was already clicked.
            if (GUI.Button(position, string.Empty, style) && type <= evolveBarValue * 10f - 1f)
            {
                if (evolvingClicked)
                {
                    evolving = -1;
                    evolvingClicked = false;
                }
				else
                {
                    evolveButton(type);
                    soundController.PlayCellEvolved(view.currentWorld);
                    evolvingClicked = true;
                }
            }
        }

        GUI.DrawTexture(new Rect(Screen.width * -0.005f, Screen.height * 0.1f, barWidth, Screen.height * 0.8f), view.evolveBarFrontEmpty[view.currentWorld - 1]);
        // For the first 30 seconds after view.levelTime, outside the tutorial, a fading arrow and
        // the goal label point at the target type's icon.
        if (highestFishAvailable < 8 && !tutoMode && !(Time.time - view.levelTime >= 30f))
        {
            // The offset grows by one icon step over a second and then restarts, so the arrow
            // slides from two slots above the target icon to one slot above, fading in as it goes.
            float arrowOffset = (Time.time - flashingTimer) * Screen.height * 0.078f;
            if (!(Time.time - flashingTimer <= 1f))
            {
                flashingTimer = Time.time;
            }

            Rect rectFish = new Rect(Screen.width * 0.023f, Screen.height * 0.8f - Screen.height * (highestFishAvailable + 2f) * 0.078f + arrowOffset, barWidth * 0.52f, Screen.height * 0.075f);
            Rect goalRect = new Rect(Screen.width * 0.021f, Screen.height * 0.77f - Screen.height * (highestFishAvailable + 2f) * 0.078f + arrowOffset, barWidth * 0.52f, Screen.height * 0.075f);
            float alpha = Time.time - flashingTimer;
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
            GUI.DrawTexture(rectFish, view.flashArrow);
            GUI.Label(goalRect, view.texts.goal, view.goalStyle);
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
        }

        if (GUI.Button(new Rect(0f, 0f, (float)Screen.width * 0.1f, (float)Screen.height * 0.1f), string.Empty, new GUIStyle()) && GUI.Button(new Rect((float)Screen.width * 0.9f, (float)Screen.height * 0.9f, (float)Screen.width * 0.1f, (float)Screen.height * 0.1f), string.Empty, new GUIStyle()))
        {
            highestTypeDiscovered++;
        }
    }

    /// <summary>
    /// Fills every cell with a random type from 0 to 2, or with the tutorial layout, then blanks
    /// the top rows so that refills and falling start the level.
    /// </summary>
    public virtual void DrawGrid()
    {
        int x = 0;
        while (x < boardWidth)
        {
            for (int y = 0; y < boardHeight; y++)
            {
                // The tutorial's first level copies tutoValues[y][x]; that table is 5 by 5, so
                // this path needs a board no larger than that.
                if (tutoMode && index == 1)
                {
                    addShell(x, y, tutoValues[y][x]);
                    continue;
                }

                bool accepted = false;
                int type = -1;
                // Redraws until the type differs from both its left and its upper neighbour, so no
                // inner cell starts in a run. Column 0 gets no explicit check, but the previous
                // draw there was the cell just above, and getRandomShell never repeats its last
                // result, so that column has no vertical pairs either.
                while (!accepted)
                {
                    type = getRandomShell(0, 2);
                    if (x == 0 || y == 0)
                    {
                        accepted = true;
                    }
					else if (getXY(x - 1, y).value != type && getXY(x, y - 1).value != type)
                    {
                        accepted = true;
                    }
                }

                addShell(x, y, type);
            }

            x++;
        }

        // Empties the top row, and the second row on boards taller than six; under the starting
        // gravity 0, repop refills at row 0 and shells fall from there.
        x = 0;
        while (x < boardWidth)
        {
            StartCoroutine_Auto(removeShell(x, 0));
            x++;
        }

        if (boardHeight > 6)
        {
            x = 0;
            while (x < boardWidth)
            {
                StartCoroutine_Auto(removeShell(x, 1));
                x++;
            }
        }
    }

    public virtual void initBoard(int xS, int yS) => board = new GameObject[boardWidth, boardHeight];

    /// <summary>
    /// Holds the type as the pending upgrade; cellClicked applies it to the next valid shell
    /// clicked.
    /// </summary>
    public virtual void evolveButton(int type) => evolving = type;

    /// <summary>
    /// Replaces each run found by calculateMatches with one shell of the next type, placed on a
    /// middle cell of the run, and awards points and evolve-bar fill. Returns true when at least
    /// one run was processed.
    /// </summary>
    public virtual bool destroyMatches()
    {
        bool result = false;
        foreach (object item in calculateMatches())
        {
            GameObject[] match = (GameObject[])Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(GameObject[]));
            result = true;
            int points = 0;
            int cells = 0;
            int newType = 0;
            // The run's type comes from its first cell, since all cells in a run share it; type 8
            // does not rise further and pays a 20000 bonus plus the world's achievement.
            if (((match[0].GetComponent(typeof(Shell))) as Shell).value < 8)
            {
                newType = ((match[0].GetComponent(typeof(Shell))) as Shell).value + 1;
            }
			else
            {
                newType = 8;
                points += 20000;
                if (view.currentWorld == 1)
                {
                    Achievements.postAchievement(AchievementName.ultimateAnimalWorld1.ToString(), 100, view.texts.achultimateAnimalWorld1);
                }
				else if (view.currentWorld == 2)
                {
                    Achievements.postAchievement(AchievementName.ultimateAnimalWorld2.ToString(), 100, view.texts.achultimateAnimalWorld2);
                }
				else if (view.currentWorld == 3)
                {
                    Achievements.postAchievement(AchievementName.ultimateAnimalWorld3.ToString(), 100, view.texts.achultimateAnimalWorld3);
                }
            }

            // A first appearance of a type scores 1000 times that type, so reaching type 4 adds
            // 4000.
            if (newType > highestTypeDiscovered)
            {
                highestTypeDiscovered = newType;
                soundController.PlayEvoleUp();
                view.addScore(1000 * highestTypeDiscovered);
            }

            int newX = 0;
            int newY = 0;
            int length = match.Length;
            // A run of 3 pays 100 and evolves on its middle cell. A run of 4 pays 200 on its
            // second cell. Longer runs pay 500 on their third cell and count as five cells for
            // sound, combo and bar fill.
            if (length == 3)
            {
                newX = ((match[1].GetComponent(typeof(Shell))) as Shell).x;
                newY = ((match[1].GetComponent(typeof(Shell))) as Shell).y;
                points += 100;
                cells += 3;
                combo += 3;
                popPointAnim(3, newX, newY, newType);
            }
			else if (length == 4)
            {
                newX = ((match[1].GetComponent(typeof(Shell))) as Shell).x;
                newY = ((match[1].GetComponent(typeof(Shell))) as Shell).y;
                points += 200;
                cells += 4;
                combo += 4;
                popPointAnim(4, newX, newY, newType);
            }
			else if (length >= 5)
            {
                newX = ((match[2].GetComponent(typeof(Shell))) as Shell).x;
                newY = ((match[2].GetComponent(typeof(Shell))) as Shell).y;
                points += 500;
                cells += 5;
                combo += 5;
                popPointAnim(5, newX, newY, newType);
            }

            // Integer halving: runs of 3, 4 and 5 add 1, 2 and 2 points to the evolve bar before
            // addPointsToEvolveBar scales them.
            addPointsToEvolveBar(cells / 2);
            // The run's cells are removed through the coordinates stored in each Shell, not
            // through their positions in the array.
            foreach (GameObject cell in match)
            {
                StartCoroutine_Auto(removeShell(((cell.GetComponent(typeof(Shell))) as Shell).x, ((cell.GetComponent(typeof(Shell))) as Shell).y));
            }

            soundController.PlayExplosion(cells);
            view.addScore(points);
            // Added after the removals, because removeShell swaps in the empty cell before its
            // first yield; if it were added earlier, removing that same cell would destroy the
            // evolved shell.
            addShell(newX, newY, newType);
            lastMatchTimer = Time.time;
            // Any shown hint is taken down after a match without restarting its timer.
            removeHelp(false);
        }

        playerPlayed = false;
        return result;
    }

    /// <summary>
    /// Moves shells into holes for the current gravity, first along columns, then along rows. Each
    /// hole found pulls its neighbour across every following empty cell in one pass, so a column
    /// settles within a single call.
    /// </summary>
    public virtual void shellFall()
    {
        // The early tutorial steps keep the board still.
        if (tutoMode && view.tutorial.currentStep < 7)
        {
            return;
        }

        // Gravity 0 and 1 pull toward the last row. Scanning from the bottom, an empty cell under
        // a filled one starts a chain of swaps. With rows 5 to 8 empty and a shell at row 4 on a
        // nine-row board, that shell drops to row 8 at once.
        if (gravity < 2)
        {
            int i = 0;
            for (; i < boardWidth; i++)
            {
                for (int j = boardHeight - 1; j > 0; j--)
                {
                    if (getXY(i, j).value == -1 && getXY(i, j - 1).value != -1)
                    {
                        int num = j;
                        for (; num < boardHeight && getXY(i, num).value == -1; num++)
                        {
                            swapShells(getXY(i, num), getXY(i, num - 1));
                        }
                    }
                }
            }
        }
		else
        {
            // Gravity 2 and 3 mirror the vertical pass: a hole below a filled cell lets the shell
            // rise, repeatedly, toward row 0.
            int k = 0;
            for (; k < boardWidth; k++)
            {
                for (int l = 0; l < boardHeight - 1; l++)
                {
                    if (getXY(k, l).value == -1 && getXY(k, l + 1).value != -1)
                    {
                        int num2 = l;
                        while (num2 >= 0 && getXY(k, num2).value == -1)
                        {
                            swapShells(getXY(k, num2), getXY(k, num2 + 1));
                            num2--;
                        }
                    }
                }
            }
        }

        // Gravity 1 and 2 slide shells toward higher x through holes on their right; gravity 0 and
        // 3 slide them toward x = 0.
        if (gravity == 1 || gravity == 2)
        {
            int m = boardWidth - 1;
            for (; m > 0; m--)
            {
                for (int n = 0; n < boardHeight; n++)
                {
                    if (getXY(m, n).value == -1 && getXY(m - 1, n).value != -1)
                    {
                        int num3 = m;
                        for (; num3 < boardWidth && getXY(num3, n).value == -1; num3++)
                        {
                            swapShells(getXY(num3, n), getXY(num3 - 1, n));
                        }
                    }
                }
            }
        }
		else
        {
            int num4 = 0;
            for (; num4 < boardHeight; num4++)
            {
                for (int num5 = 0; num5 < boardWidth - 1; num5++)
                {
                    if (getXY(num5, num4).value == -1 && getXY(num5 + 1, num4).value != -1)
                    {
                        int num6 = num5;
                        for (; num6 >= 0 && getXY(num6, num4).value == -1; num6--)
                        {
                            swapShells(getXY(num6, num4), getXY(num6 + 1, num4));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Speeds up a score-attack level at most once a minute, unless forced: shorter refill
    /// interval, shorter hazard periods and more frequent ticks.
    /// </summary>
    public virtual void scoreAttack(bool cheat)
    {
        if (Time.time - lastUpScoreAttack > 60f || cheat)
        {
            // repopTime drops by one second while above 2, then shrinks by a fifth until at most
            // 0.1: 10 becomes 2 after eight rounds, then 1.6 and 1.28.
            if (!(repopTime <= 2f))
            {
                repopTime -= 1F;
            }
			else if (!(repopTime <= 0.1f))
            {
                repopTime *= 0.8f;
            }

            repopTimer = Time.time;
            // Each hazard period falls by one second per round but never below 6, and its timer
            // restarts so the bar does not jump.
            if (fisherEnabled && fisherTime > 6)
            {
                fisherTime--;
                fisherTimer = Time.time;
            }

            if (earthQuakeEnabled && earthQuakeTime > 6)
            {
                earthQuakeTime--;
                earthQuakeTimer = Time.time;
            }

            if (wavesEnabled && gravityChangeTime > 6)
            {
                gravityChangeTime--;
                gravityTimer = Time.time;
            }

            // mainStep is reset with the new gameSpeed; otherwise a counter already past the
            // smaller value would never equal it and the tick would stop.
            if (gameSpeed > 2)
            {
                gameSpeed--;
                mainStep = 0;
            }

            lastUpScoreAttack = Time.time;
        }
    }

    /// <summary>
    /// Creates a shell of the given prefab index at a grid cell and records its grid coordinates
    /// and type on its Shell component.
    /// </summary>
    public virtual void addShell(int x, int y, int value)
    {
        // Grid to world: x moves 1.2 units right per column and y 0.93 units down per row from
        // 8.4, so cell (2, 3) lands at (2.4, 5.61).
        float x2 = 1.2f * (float)x;
        float y2 = 8.4f - 0.93f * (float)y;
        Vector3 position = new Vector3(x2, y2);
        // Replaces whatever object occupied the cell, so adding over a filled cell discards the
        // old shell.
        UnityEngine.Object.Destroy(board[x, y]);
        board[x, y] = (GameObject)UnityEngine.Object.Instantiate(animals[value], position, Quaternion.identity);
        ((board[x, y].GetComponent(typeof(Shell))) as Shell).x = x;
        ((board[x, y].GetComponent(typeof(Shell))) as Shell).y = y;
        // The last prefab in animals is stored with value -1, which the rest of the class treats
        // as a hole.
        if (value == animals.Length - 1)
        {
            ((board[x, y].GetComponent(typeof(Shell))) as Shell).value = -1;
        }
		else
        {
            ((board[x, y].GetComponent(typeof(Shell))) as Shell).value = value;
        }
    }

    /// <summary>
    /// Empties a cell at once and, when a visible copy is made, animates that copy away over the
    /// following frames. The code up to the first yield runs inside StartCoroutine, so the cell is
    /// already empty when the caller continues.
    /// </summary>
    public virtual System.Collections.IEnumerator removeShell(int x, int y)
    {
        var tempGo = default(GameObject);
        // A visible copy for the removal animation is made only for a non-empty cell once
        // initRemoval has been turned off; removals before that only blank the cell.
        if (getXY(x, y).value != -1 && !initRemoval)
        {
            tempGo = GameObject.Instantiate(animals[getXY(x, y).value], board[x, y].transform.position, Quaternion.identity) as GameObject;
        }

        UnityEngine.Object.Destroy(board[x, y]);
        // Puts prefab 10 in the cell; addShell gives it value -1 when that is the last prefab in
        // animals.
        addShell(x, y, 10);
        if (tempGo != null)
        {
            bool carriedAway = false;
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            hashtable.Add("time", 1);
            hashtable.Add("easetype", iTween.EaseType.easeOutSine);
            // Washed-away shells fly 20 units off in a direction chosen by the gravity value and 5
            // units back in z over one second; gravity 0 sends them straight down.
            if (waveDestroys)
            {
                if (gravity == 1)
                {
                    hashtable.Add("position", new Vector3(board[x, y].transform.position.x + 20f, board[x, y].transform.position.y + 20f, board[x, y].transform.position.z + 5f));
                }
				else if (gravity == 2)
                {
                    hashtable.Add("position", new Vector3(board[x, y].transform.position.x, board[x, y].transform.position.y + 20f, board[x, y].transform.position.z + 5f));
                }
				else if (gravity == 3)
                {
                    hashtable.Add("position", new Vector3(board[x, y].transform.position.x - 20f, board[x, y].transform.position.y, board[x, y].transform.position.z + 5f));
                }
				else if (gravity == 0)
                {
                    hashtable.Add("position", new Vector3(board[x, y].transform.position.x, board[x, y].transform.position.y - 20f, board[x, y].transform.position.z + 5f));
                }

                carriedAway = true;
            }

            // The fisher's target is lifted 8 units up instead of playing the usual removal.
            if (fisherEnabled && x == fisherTargetX && y == fisherTargetY)
            {
                hashtable.Add("position", new Vector3(board[x, y].transform.position.x, board[x, y].transform.position.y + 8f, board[x, y].transform.position.z + 5f));
                carriedAway = true;
            }

            // An ordinary removal plays the click animation, waits 0.1 s, releases a smoke puff at
            // the cell and deletes the copy.
            if (!carriedAway)
            {
                (tempGo as GameObject).animation.Play("clic");
                yield return new WaitForSeconds(0.1f);
                StartCoroutine_Auto(moveSmoke(x, y));
                UnityEngine.Object.Destroy(tempGo);
                yield break;
            }

            iTween.MoveTo(tempGo, hashtable);
            tempGo.animation.Play("move");
            yield return new WaitForSeconds(1);
            UnityEngine.Object.Destroy(tempGo);
        }
    }

    /// <summary>
    /// Draws an integer type from levelMin to levelMax inclusive, redrawing until it differs from
    /// the previous result; with (0, 2) after a 1 it returns 0 or 2. The starting -1 forces at
    /// least one draw.
    /// </summary>
    public virtual int getRandomShell(int levelMin, int levelMax)
    {
        int type;
        for (type = -1; type < levelMin || type > levelMax || type == lastRandomCell; type = Mathf.FloorToInt(UnityEngine.Random.Range(levelMin, levelMax + 1)))
        {
        }

        lastRandomCell = type;
        return type;
    }

    /// <summary>
    /// Reports a loss when all eight guard cells are occupied: the four corners, plus the cells one
    /// row in from the top and bottom in the first and last columns. Any empty one keeps the game
    /// going, and tutorial mode never loses.
    /// </summary>
    public virtual bool checkLose()
    {
        bool result;
        if (tutoMode)
        {
            result = false;
        }
		else if (getXY(0, 0).value == -1)
        {
            result = false;
        }
		else if (getXY(0, boardHeight - 1).value == -1)
        {
            result = false;
        }
		else if (getXY(boardWidth - 1, 0).value == -1)
        {
            result = false;
        }
		else if (getXY(boardWidth - 1, boardHeight - 1).value == -1)
        {
            result = false;
        }
		else if (getXY(0, 1).value == -1)
        {
            result = false;
        }
		else if (getXY(0, boardHeight - 2).value == -1)
        {
            result = false;
        }
		else if (getXY(boardWidth - 1, 1).value == -1)
        {
            result = false;
        }
		else if (getXY(boardWidth - 1, boardHeight - 2).value == -1)
        {
            result = false;
        }
		else
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Handles a click on a shell. It either applies a held upgrade, or builds a selection of two
    /// adjacent shells and swaps them when the pair is a listed move. Every path returns false.
    /// </summary>
    public virtual bool cellClicked(Shell shell)
    {
        // Clicks are ignored from 0.9 to 1.1 times fisherSpeed after the fisher timer reset, that
        // is around the strike; with fisherSpeed 5 that is 4.5 s to 5.5 s.
        if (fisherEnabled && !(Time.time - fisherTimer <= (float)fisherSpeed * 0.9f) && !(Time.time - fisherTimer >= (float)fisherSpeed * 1.1f))
        {
            return false;
        }

        // Only non-empty shells with coordinates inside the board are accepted.
        if (shell.value != -1 && shell.x >= 0 && shell.x != boardWidth && shell.y >= 0 && shell.y != boardHeight)
        {
            if (tutoMode)
            {
                if (tutoMode && view.tutorial.stopClick)
                {
                    return false;
                }

                // Step 4 is checked before step 3, so a click that advances from step 3 to step 4
                // is not then tested against step 4's required cell.
                if (view.tutorial.currentStep == 4)
                {
                    if (shell.x != 3 || shell.y != 4)
                    {
                        return false;
                    }

                    view.tutorial.nextStep();
                }

                if (view.tutorial.currentStep == 3)
                {
                    if (shell.x != 3 || shell.y != 3)
                    {
                        return false;
                    }

                    view.tutorial.nextStep();
                }
            }

            // With an upgrade type held, the click upgrades the shell in place instead of
            // selecting it.
            if (!(evolving <= -1))
            {
                // Only upgrades are allowed: the held type must be above the shell's type; a lower
                // or equal type is refused and dropped.
                if (evolving > (float)shell.value)
                {
                    soundController.PlayCellEvolved(view.currentWorld);
                    Vector3 position = board[shell.x, shell.y].transform.position;
                    UnityEngine.Object.Destroy(board[shell.x, shell.y]);
                    board[shell.x, shell.y] = ((GameObject)UnityEngine.Object.Instantiate(animals[(int)evolving], position, Quaternion.identity));
                    ((board[shell.x, shell.y].GetComponent(typeof(Shell))) as Shell).x = shell.x;
                    ((board[shell.x, shell.y].GetComponent(typeof(Shell))) as Shell).y = shell.y;
                    ((board[shell.x, shell.y].GetComponent(typeof(Shell))) as Shell).value = ((int)evolving);
                    // Costs a tenth of the bar per type level: using type 3 takes 0.3 off, which
                    // relocks icons that the remaining fill no longer covers.
                    evolveBarValue -= evolving / 10f;
                    evolving = -1;
                    evolvingClicked = false;
                    evolutionUsed++;
                    if (evolutionUsed == 10 && index <= 2)
                    {
                        Achievements.postAchievement(AchievementName.useEvolution10Times.ToString(), 100, view.texts.ach10EvolutionUse);
                    }

                    if (tutoMode && view.tutorial.currentStep == 13)
                    {
                        view.tutorial.nextStep();
                    }
                }
				else
                {
                    soundController.PlayCellClickedRefused(view.currentWorld);
                    evolving = -1;
                }

                return false;
            }
			else
            {
                // With nothing selected, the clicked shell becomes the first pick and the focus
                // marker moves to it unless the level is already won.
                if (selectedShells.length == 0)
                {
                    soundController.PlayCellClicked(view.currentWorld);
                    selectedShells.push(shell);
                    if (!winDone)
                    {
                        moveCellFocus(shell.x, shell.y);
                    }

                    board[shell.x, shell.y].animation.Play("clic");
                    board[shell.x, shell.y].animation.CrossFade("idle");
                    return false;
                }

                // Clicking the first pick again clears the selection.
                if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(selectedShells[0], shell))
                {
                    selectedShells.Clear();
                }
				else
                {
                    selectedShells.push(shell);
                    moveCellFocus(shell.x, shell.y);
                    board[shell.x, shell.y].animation.Play("clic");
                    board[shell.x, shell.y].animation.CrossFade("idle");
                    Shell firstSelected = (selectedShells[0] as Shell);
                    // A shell that Shell.isAdjacent rejects as a partner restarts the selection
                    // with the shell just clicked.
                    if (!firstSelected.isAdjacent(selectedShells[1] as Shell))
                    {
                        selectedShells.Clear();
                        selectedShells.push(shell);
                        soundController.PlayCellClicked(view.currentWorld);
                        if (!winDone)
                        {
                            moveCellFocus(shell.x, shell.y);
                        }

                        board[shell.x, shell.y].animation.Play("clic");
                        board[shell.x, shell.y].animation.CrossFade("idle");
                        return false;
                    }

                    // An adjacent pair swaps only when isDestroyingShells finds it among the
                    // listed moves; the match itself is removed on a later tick by destroyMatches.
                    if (isDestroyingShells(selectedShells[0] as Shell, selectedShells[1] as Shell))
                    {
                        soundController.PlayCellClicked(view.currentWorld);
                        // From the first accepted swap on, removals play their animation; the hint
                        // timer restarts as well.
                        initRemoval = false;
                        removeCellFocus();
                        lastHelp = Time.time;
                        swapShells(selectedShells[0] as Shell, selectedShells[1] as Shell);
                        playerPlayed = true;
                        selectedShells.Clear();
                    }
					else
                    {
                        soundController.PlayCellClickedRefused(view.currentWorld);
                        board[shell.x, shell.y].animation.Play("clic");
                        board[shell.x, shell.y].animation.CrossFade("idle");
                        selectedShells.Clear();
                        removeCellFocus();
                    }
                }

                lastClick = Time.time;
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Exchanges two cells on the board and in their Shell coordinates and tweens both objects to
    /// their new places; holes can be swapped too, which is how shellFall moves them.
    /// </summary>
    public virtual void swapShells(Shell shell1, Shell shell2)
    {
        // The move animation plays only when both cells hold shells.
        if (shell1.value != -1 && shell2.value != -1)
        {
            board[shell1.x, shell1.y].animation.Play("move");
            board[shell2.x, shell2.y].animation.Play("move");
        }

        // Target positions come from the grid coordinates before the swap; each object tweens to
        // the other's cell.
        float x = 1.2f * (float)shell1.x;
        float y = 8.4f - 0.93f * (float)shell1.y;
        float x2 = 1.2f * (float)shell2.x;
        float y2 = 8.4f - 0.93f * (float)shell2.y;
        Vector3 position = new Vector3(x, y);
        Vector3 position2 = new Vector3(x2, y2);
        iTween.MoveTo(board[shell1.x, shell1.y], position2, (float)swapSpeed);
        iTween.MoveTo(board[shell2.x, shell2.y], position, (float)swapSpeed);
        // The focus marker follows the first selected shell to its new cell.
        if (selectedShells.length > 0)
        {
            if (shell1.x == (selectedShells[0] as Shell).x && shell1.y == (selectedShells[0] as Shell).y)
            {
                iTween.MoveTo(GameObject.Find("CellFocus"), new Vector3(position2.x, position2.y, 5f), (float)swapSpeed);
            }

            if (shell2.x == (selectedShells[0] as Shell).x && shell2.y == (selectedShells[0] as Shell).y)
            {
                iTween.MoveTo(GameObject.Find("CellFocus"), new Vector3(position.x, position.y, 5f), (float)swapSpeed);
            }
        }

        // Board entries and Shell coordinates are exchanged together, so getXY(x, y) keeps
        // returning a Shell whose x and y equal x and y.
        GameObject cell1 = board[shell1.x, shell1.y];
        board[shell1.x, shell1.y] = board[shell2.x, shell2.y];
        board[shell2.x, shell2.y] = cell1;
        int oldX = shell1.x;
        shell1.x = shell2.x;
        shell2.x = oldX;
        int oldY = shell1.y;
        shell1.y = shell2.y;
        shell2.y = oldY;
        if (shell1.value != -1 && shell2.value != -1)
        {
            board[shell1.x, shell1.y].animation.CrossFade("idle");
            board[shell2.x, shell2.y].animation.CrossFade("idle");
        }
    }

    /// <summary>
    /// Sets the hazard bar to the elapsed fraction of the active period: with earthQuakeTime 10 and
    /// 7 s since the last quake it reads 0.7. When several hazards are on, the later branches win.
    /// </summary>
    public virtual void malusBarUpate()
    {
        if (fisherEnabled)
        {
            malusBarValue = (Time.time - fisherTimer) / (float)fisherTime;
        }

        if (earthQuakeEnabled)
        {
            malusBarValue = (Time.time - earthQuakeTimer) / (float)earthQuakeTime;
        }

        if (wavesEnabled)
        {
            malusBarValue = (Time.time - gravityTimer) / (float)gravityChangeTime;
        }

        // Latches the flash timer when the bar first passes 0.8; the latch clears once the bar
        // drops below 0.1 after the hazard resets.
        if (!(malusBarValue <= 0.8f) && !firstMalusFlash)
        {
            malusFlashTimer = Time.time;
            firstMalusFlash = true;
        }

        if (!(malusBarValue >= 0.1f))
        {
            firstMalusFlash = false;
        }
    }

    /// <summary>
    /// Runs on logic ticks only. It plays the wave sound when a tick lands while the bar is between
    /// 0.9 and 0.91, and turns gravity once the full period has passed.
    /// </summary>
    public virtual void gravityAction()
    {
        if (!(malusBarValue <= 0.9f) && !(malusBarValue >= 0.91f))
        {
            soundController.PlayWave();
        }

        if (!(Time.time - gravityTimer <= (float)gravityChangeTime) && wavesEnabled)
        {
            nextGravity();
            gravityTimer = Time.time;
        }
    }

    /// <summary>
    /// Every fisherTime seconds a target is picked and marked with a crosshair. fisherSpeed seconds
    /// after the pick, that cell is removed and the crosshair destroyed.
    /// </summary>
    public virtual void fisherAction()
    {
        if (!(Time.time - fisherTimer <= (float)fisherTime))
        {
            // Integer Random.Range excludes its upper bound, so on a 9 by 9 board x runs from 0 to
            // 7 and y from 0 to 6.
            fisherTargetX = UnityEngine.Random.Range(0, boardWidth - 1);
            fisherTargetY = UnityEngine.Random.Range(0, boardHeight - 2);
            fisherTimer = Time.time;
            float x = 1.2f * (float)fisherTargetX;
            float y = 8.4f - 0.93f * (float)fisherTargetY;
            Vector3 position = new Vector3(x, y);
            GameObject.Instantiate(fisherCrosshair, position, Quaternion.identity);
            soundController.PlayFisher();
        }

        // fisherTimer was reset at the pick and is not reset at the strike, so picks stay
        // fisherTime apart; fisherTargetX going back to -1 also ends the lifted-shell motion in
        // removeShell.
        if (fisherTargetX != -1 && !(Time.time - fisherTimer <= (float)fisherSpeed))
        {
            StartCoroutine_Auto(removeShell(fisherTargetX, fisherTargetY));
            UnityEngine.Object.Destroy(GameObject.Find("fisherCrossHair(Clone)"));
            fisherTargetX = -1;
            soundController.PlayFisher();
        }
    }

    /// <summary>
    /// Works like fisherAction, but strikes two cells side by side and has no click lockout.
    /// </summary>
    public virtual void earthAction()
    {
        if (!(Time.time - earthQuakeTimer <= (float)earthQuakeTime))
        {
            // x stops at boardWidth - 2 so that the second cell, x + 1, stays on the board.
            earthquakeTargetX = UnityEngine.Random.Range(0, boardWidth - 1);
            earthquakeTargetY = UnityEngine.Random.Range(0, boardHeight - 3);
            earthQuakeTimer = Time.time;
            float x = 1.2f * (float)earthquakeTargetX;
            float y = 8.4f - 0.93f * (float)earthquakeTargetY;
            Vector3 position = new Vector3(x, y);
            GameObject.Instantiate(earthQuake, position, Quaternion.identity);
            soundController.PlayEarthQuake();
        }

        if (earthquakeTargetX != -1 && !(Time.time - earthQuakeTimer <= (float)earthQuakeSpeed))
        {
            StartCoroutine_Auto(removeShell(earthquakeTargetX, earthquakeTargetY));
            StartCoroutine_Auto(removeShell(earthquakeTargetX + 1, earthquakeTargetY));
            UnityEngine.Object.Destroy(GameObject.Find("earthQuake(Clone)"));
            earthquakeTargetX = -1;
        }
    }

    /// <summary>
    /// Places the hint marker midway between the two cells of the first listed move and restarts
    /// the hint timer.
    /// </summary>
    public virtual void help()
    {
        if (!tutoMode && (possibleMatches[0, 0]) != null)
        {
            removeHelp(true);
            helpDisplayed = true;
            float x1 = ((possibleMatches[0, 0].GetComponent(typeof(Shell))) as Shell).x;
            float y1 = ((possibleMatches[0, 0].GetComponent(typeof(Shell))) as Shell).y;
            float x2 = ((possibleMatches[0, 1].GetComponent(typeof(Shell))) as Shell).x;
            float y2 = ((possibleMatches[0, 1].GetComponent(typeof(Shell))) as Shell).y;
            var helpObject = GameObject.Instantiate(view.help, new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;
            Transform transform = helpObject.transform;
            Vector3 position = transform.position;
            // The midpoint uses the grid-to-world mapping: cells (2, 3) and (3, 3) put the marker
            // at x 3.0 and y 5.61.
            position.x = 1.2f * (x1 + x2) / 2f;
            transform.position = position;
            Vector3 position2 = transform.position;
            position2.y = 8.4f - 0.93f * ((y1 + y2) / 2f);
            transform.position = position2;
            lastHelp = Time.time;
        }
    }

    /// <summary>
    /// Takes down the hint marker; reset also restarts the timer, so the next hint waits a full
    /// helpTime.
    /// </summary>
    public virtual void removeHelp(bool reset)
    {
        UnityEngine.Object.Destroy(GameObject.Find("help(Clone)"));
        helpDisplayed = false;
        if (reset)
        {
            lastHelp = Time.time;
        }
    }

    /// <summary>
    /// Moves the focus marker to a cell through the grid-to-world mapping and starts its particles.
    /// </summary>
    public virtual void moveCellFocus(int x, int y)
    {
        Transform transform = (GameObject.Find("CellFocus") as GameObject).transform;
        ParticleEmitter particleEmitter = (GameObject.Find("CellFocus") as GameObject).GetComponent("EllipsoidParticleEmitter") as ParticleEmitter;
        Vector3 position = transform.position;
        position.x = 1.2f * x;
        transform.position = position;
        Vector3 position2 = transform.position;
        position2.y = 8.4f - 0.93f * y;
        transform.position = position2;
        particleEmitter.emit = true;
    }

    public virtual void removeCellFocus() => (GameObject.Find("CellFocus").GetComponent("EllipsoidParticleEmitter") as ParticleEmitter).emit = false;

    /// <summary>
    /// Places a smoke emitter at a cell and emits for 0.005 s; the object is left behind, and
    /// cleanSmokes trims it later.
    /// </summary>
    public virtual System.Collections.IEnumerator moveSmoke(int x, int y)
    {
        GameObject obj = GameObject.Instantiate(view.smoke, new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;
        Transform transform = obj.transform;
        ParticleEmitter particleEmitter = obj.GetComponent("EllipsoidParticleEmitter") as ParticleEmitter;
        Vector3 position = transform.position;
        position.x = 1.2f * x;
        transform.position = position;
        Vector3 position2 = transform.position;
        position2.y = 8.4f - 0.93f * y;
        transform.position = position2;
        particleEmitter.emit = true;
        yield return new WaitForSeconds(0.005f);
        particleEmitter.emit = false;
    }

    /// <summary>
    /// Turns gravity one step (3 wraps to 0), points the tide the new way and removes up to four
    /// exposed shells on one edge.
    /// </summary>
    public virtual void nextGravity()
    {
        gravity++;
        if (gravity == 4)
        {
            gravity = 0;
        }

        int washedAway = 0;
        // Set before the removals and cleared after them; removeShell reads it before its first
        // yield, which runs inside StartCoroutine, so only these removals get the washed-away
        // motion.
        waveDestroys = true;
        removeHelp(false);
        if (gravity != 0)
        {
            int num3;
            // Gravity 1 removes shells in column 0 whose right neighbour is empty; gravity 2
            // removes last-row shells with a hole above them; gravity 3 removes last-column shells
            // with a hole to their left.
            if (gravity == 1)
            {
                changeTide(1, 1);
                for (num3 = 0; num3 < boardHeight; num3++)
                {
                    if (getXY(1, num3).value == -1 && getXY(0, num3).value != -1 && washedAway < 4)
                    {
                        StartCoroutine_Auto(removeShell(0, num3));
                        washedAway++;
                    }
                }

                waveDestroys = false;
                return;
            }

            if (gravity == 2)
            {
                changeTide(-1, 1);
                num3 = 0;
                for (; num3 < boardWidth; num3++)
                {
                    if (getXY(num3, boardHeight - 2).value == -1 && getXY(num3, boardHeight - 1).value != -1 && washedAway < 4)
                    {
                        StartCoroutine_Auto(removeShell(num3, boardHeight - 1));
                        washedAway++;
                    }
                }

                waveDestroys = false;
                return;
            }

            if (gravity == 3)
            {
                changeTide(-1, -1);
                for (num3 = 0; num3 < boardHeight; num3++)
                {
                    if (getXY(boardWidth - 2, num3).value == -1 && getXY(boardWidth - 1, num3).value != -1 && washedAway < 4)
                    {
                        StartCoroutine_Auto(removeShell(boardWidth - 1, num3));
                        washedAway++;
                    }
                }

                waveDestroys = false;
                return;
            }
        }
		else
        {
            // Gravity 0 removes row 0 shells that have a hole below them. Each edge matches the
            // one checkWaveVictims warns about under the previous gravity.
            changeTide(1, -1);
            int num3 = 0;
            for (; num3 < boardWidth; num3++)
            {
                if (getXY(num3, 1).value == -1 && getXY(num3, 0).value != -1 && washedAway < 4)
                {
                    StartCoroutine_Auto(removeShell(num3, 0));
                    washedAway++;
                }
            }
        }

        waveDestroys = false;
    }

    public virtual void highlightMoves(bool highlight)
    {
        GameObject[,] moves;
        int i;
        if (highlight)
        {
            moves = possibleMatches;
            for (int j = 0; j < boardWidth; j++)
            {
                for (i = 0; i < boardHeight; i++)
                {
                    int move = 0;
                    bool highlighted = false;
                    while (moves[move, 0] != null && ((moves[move, 0].GetComponent(typeof(Shell))) as Shell).value != -1)
                    {
                        if (((moves[move, 0].GetComponent(typeof(Shell))) as Shell) == getXY(j, i) || ((moves[move, 1].GetComponent(typeof(Shell))) as Shell) == getXY(j, i))
                        {
                            highlighted = true;
                            break;
                        }

                        move++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lists every swap of two adjacent cells that would complete a run of three, checking fixed
    /// patterns around each non-empty shell, and returns the list.
    /// </summary>
    public virtual GameObject[,] getPossibleMatches()
    {
        possibleMatches = new GameObject[boardWidth * boardHeight * 14 + 1, 2];
        int found = 0;
        int i = 0;
        for (; i < boardHeight; i++)
        {
            int j = 0;
            for (; j < boardWidth; j++)
            {
                Shell shell = getXY(j, i);
                if (shell.value != -1)
                {
                    if (j < boardWidth - 2)
                    {
                        if (j < boardWidth - 3)
                        {
                            // Shells at j, j + 1 and j + 3 share a type: swapping j + 2 with j + 3
                            // moves the far shell into the gap. The swapped-out cell must not be a
                            // hole.
                            if (getXY(j + 1, i).value == shell.value && getXY(j + 3, i).value == shell.value && getXY(j + 2, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j + 2, i];
                                possibleMatches[found, 1] = board[j + 3, i];
                                found++;
                            }

                            if (getXY(j + 2, i).value == shell.value && getXY(j + 3, i).value == shell.value && getXY(j + 1, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j, i];
                                possibleMatches[found, 1] = board[j + 1, i];
                                found++;
                            }
                        }

                        if (i > 0)
                        {
                            // Two shells of this type sit above-right in row i - 1: moving this
                            // shell up into (j, i - 1) completes that row. The next two checks
                            // move a shell down into row i instead.
                            if (getXY(j + 1, i - 1).value == shell.value && getXY(j + 2, i - 1).value == shell.value && getXY(j, i - 1).value != -1)
                            {
                                possibleMatches[found, 0] = board[j, i];
                                possibleMatches[found, 1] = board[j, i - 1];
                                found++;
                            }

                            if (getXY(j + 1, i - 1).value == shell.value && getXY(j + 2, i).value == shell.value && getXY(j + 1, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j + 1, i - 1];
                                possibleMatches[found, 1] = board[j + 1, i];
                                found++;
                            }

                            if (getXY(j + 1, i).value == shell.value && getXY(j + 2, i - 1).value == shell.value && getXY(j + 2, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j + 2, i - 1];
                                possibleMatches[found, 1] = board[j + 2, i];
                                found++;
                            }
                        }

                        if (i < boardHeight - 1)
                        {
                            // The mirror of the row-above patterns, for a row i + 1 below.
                            if (getXY(j + 1, i + 1).value == shell.value && getXY(j + 2, i + 1).value == shell.value && getXY(j, i + 1).value != -1)
                            {
                                possibleMatches[found, 0] = board[j, i];
                                possibleMatches[found, 1] = board[j, i + 1];
                                found++;
                            }

                            if (getXY(j + 1, i + 1).value == shell.value && getXY(j + 2, i).value == shell.value && getXY(j + 1, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j + 1, i + 1];
                                possibleMatches[found, 1] = board[j + 1, i];
                                found++;
                            }

                            if (getXY(j + 1, i).value == shell.value && getXY(j + 2, i + 1).value == shell.value && getXY(j + 2, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j + 2, i + 1];
                                possibleMatches[found, 1] = board[j + 2, i];
                                found++;
                            }
                        }
                    }

                    if (i < boardHeight - 2)
                    {
                        if (i < boardHeight - 3)
                        {
                            // The vertical counterparts: gap patterns in the column, then patterns
                            // that pull a shell sideways into column j - 1 or j + 1.
                            if (getXY(j, i + 1).value == shell.value && getXY(j, i + 3).value == shell.value && getXY(j, i + 2).value != -1)
                            {
                                possibleMatches[found, 0] = board[j, i + 2];
                                possibleMatches[found, 1] = board[j, i + 3];
                                found++;
                            }

                            if (getXY(j, i + 2).value == shell.value && getXY(j, i + 3).value == shell.value && getXY(j, i + 1).value != -1)
                            {
                                possibleMatches[found, 0] = board[j, i];
                                possibleMatches[found, 1] = board[j, i + 1];
                                found++;
                            }
                        }

                        if (j > 0)
                        {
                            if (getXY(j - 1, i + 1).value == shell.value && getXY(j - 1, i + 2).value == shell.value && getXY(j - 1, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j - 1, i];
                                possibleMatches[found, 1] = board[j, i];
                                found++;
                            }

                            if (getXY(j - 1, i + 1).value == shell.value && getXY(j, i + 2).value == shell.value && getXY(j, i + 1).value != -1)
                            {
                                possibleMatches[found, 0] = board[j - 1, i + 1];
                                possibleMatches[found, 1] = board[j, i + 1];
                                found++;
                            }

                            if (getXY(j, i + 1).value == shell.value && getXY(j - 1, i + 2).value == shell.value && getXY(j, i + 2).value != -1)
                            {
                                possibleMatches[found, 0] = board[j - 1, i + 2];
                                possibleMatches[found, 1] = board[j, i + 2];
                                found++;
                            }
                        }

                        if (j < boardWidth - 1)
                        {
                            if (getXY(j + 1, i + 1).value == shell.value && getXY(j + 1, i + 2).value == shell.value && getXY(j + 1, i).value != -1)
                            {
                                possibleMatches[found, 0] = board[j + 1, i];
                                possibleMatches[found, 1] = board[j, i];
                                found++;
                            }

                            if (getXY(j + 1, i + 1).value == shell.value && getXY(j, i + 2).value == shell.value && getXY(j, i + 1).value != -1)
                            {
                                possibleMatches[found, 0] = board[j, i + 1];
                                possibleMatches[found, 1] = board[j + 1, i + 1];
                                found++;
                            }

                            if (getXY(j, i + 1).value == shell.value && getXY(j + 1, i + 2).value == shell.value && getXY(j, i + 2).value != -1)
                            {
                                possibleMatches[found, 0] = board[j + 1, i + 2];
                                possibleMatches[found, 1] = board[j, i + 2];
                                found++;
                            }
                        }
                    }
                }
            }
        }

        // End marker: with no move found, row 0 itself is null, which LateUpdate, help and
        // checkRepopAuto read as no move left.
        possibleMatches[found, 0] = null;
        return possibleMatches;
    }

    /// <summary>
    /// Every caller passes coordinates on the board, and every cell holds an object.
    /// </summary>
    public virtual Shell getXY(int x, int y) => (board[x, y].GetComponent(typeof(Shell))) as Shell;

    /// <summary>
    /// Collects each horizontal, then each vertical, run of three or more same-type non-empty
    /// cells, as arrays of their objects; a shell that is in both directions appears in two arrays.
    /// </summary>
    public virtual UnityScript.Lang.Array calculateMatches()
    {
        UnityScript.Lang.Array matches = new UnityScript.Lang.Array();
        int y = 0;
        for (; y < boardHeight; y++)
        {
            var i = 0;
            // Starts stop two short of the edge, since a run beginning there cannot reach three.
            while (i < boardWidth - 2)
            {
                int value = getXY(i, y).value;
                UnityScript.Lang.Array match = new UnityScript.Lang.Array();
                int end = i;
                for (; end < boardWidth; end++)
                {
                    if (getXY(end, y).value == value && value != -1)
                    {
                        match.push(board[end, y]);
                    }
					else
                    {
                        break;
                    }
                }

                if (match.length >= 3)
                {
                    // Skips past a found run: in row values 1 1 1 1 2 the run from 0 ends at end =
                    // 4, so i becomes 3 and then 4, and its tail is not listed again.
                    i = end - 1;
                    matches.push(match);
                }
                i++;
            }
        }

        int x = 0;
        for (; x < boardWidth; x++)
        {
            int j = 0;
            for (; j < boardHeight - 2; j++)
            {
                int value2 = getXY(x, j).value;
                UnityScript.Lang.Array match = new UnityScript.Lang.Array();
                int end = j;
                for (; end < boardHeight; end++)
                {
                    if (getXY(x, end).value == value2 && value2 != -1)
                    {
                        match.push(board[x, end]);
                    }
					else
                    {
                        break;
                    }
                }

                if (match.length >= 3)
                {
                    j = end - 1;
                    matches.push(match);
                }
            }
        }

        return matches;
    }

    public virtual void checkRepopAuto()
    {
        // Refills four cells when the board has no move left or the refill interval has passed.
        if ((possibleMatches[0, 0]) == null || !(Time.time - repopTimer <= repopTime))
        {
            repop(4);
            repopTimer = Time.time;
        }
    }

    /// <summary>
    /// Adds up to nbCells random shells of types 0 to 2 to empty cells of the edge shells fall away
    /// from (row 0 for gravity 0 and 1, the last row otherwise). Tutorial stop phases block it.
    /// </summary>
    public virtual void repop(int nbCells)
    {
        if (tutoMode && view.tutorial.stopClick)
        {
            return;
        }

        int passes = 0;
        removeHelp(false);
        if (gravity < 2)
        {
            // At most four passes; each empty edge cell is filled with a chance of one in
            // boardWidth per pass, so fewer than nbCells shells may be added. On a 9-wide board
            // each hole gets about a one-in-nine chance per pass.
            while (nbCells > 0)
            {
                if (passes > 3)
                {
                    break;
                }

                int i = 0;
                for (; i < boardWidth; i++)
                {
                    if (getXY(i, 0).value == -1 && UnityEngine.Random.Range(0, boardWidth) == 1)
                    {
                        addShell(i, 0, getRandomShell(0, 2));
                        nbCells--;
                        if (nbCells == 0)
                        {
                            break;
                        }
                    }
					else if (nbCells == 0)
                    {
                        break;
                    }
                }

                if (nbCells == 0)
                {
                    break;
                }

                passes++;
            }

            return;
        }

        while (nbCells > 0)
        {
            if (passes > 3)
            {
                break;
            }

            int j = 0;
            for (; j < boardWidth; j++)
            {
                if (getXY(j, boardHeight - 1).value == -1 && UnityEngine.Random.Range(0, boardWidth) == 1)
                {
                    addShell(j, boardHeight - 1, getRandomShell(0, 2));
                    nbCells--;
                    if (nbCells == 0)
                    {
                        break;
                    }
                }
				else if (nbCells == 0)
                {
                    break;
                }
            }

            if (nbCells == 0)
            {
                break;
            }

            passes++;
        }
    }

    /// <summary>
    /// Scans the listed moves up to the end marker and accepts the two shells in either order,
    /// comparing through Shell.equals.
    /// </summary>
    public virtual bool isDestroyingShells(Shell shell1, Shell shell2)
    {
        for (int i = 0; i < possibleMatches.Length; i++)
        {
            if ((possibleMatches[i, 0]) != null)
            {
                if (((possibleMatches[i, 0].GetComponent(typeof(Shell))) as Shell).equals(shell1) && ((possibleMatches[i, 1].GetComponent(typeof(Shell))) as Shell).equals(shell2))
                {
                    return true;
                }

                if (((possibleMatches[i, 0].GetComponent(typeof(Shell))) as Shell).equals(shell2) && ((possibleMatches[i, 1].GetComponent(typeof(Shell))) as Shell).equals(shell1))
                {
                    return true;
                }
            }
			else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the Tide particle force's x and y and keeps its z; nothing happens when no object named
    /// Tide exists.
    /// </summary>
    public virtual void changeTide(float x, float y)
    {
        if (GameObject.Find("Tide") == null)
        {
            return;
        }

        ParticleAnimator particleAnimator = (GameObject.Find("Tide").GetComponent("ParticleAnimator")) as ParticleAnimator;
        Vector3 force = particleAnimator.force;
        force.x = x;
        particleAnimator.force = force;
        Vector3 force2 = particleAnimator.force;
        force2.y = y;
        particleAnimator.force = force2;
    }

    /// <summary>
    /// Keeps the tide's directions from changeTide but sets its strength: 0.1 until 95% of the
    /// gravity period, then elapsed / period * 5, so 4.9 s into a 5 s period gives 4.9.
    /// </summary>
    public virtual void updateWaveSpeed()
    {
        if (GameObject.Find("Tide") == null)
        {
            return;
        }

        var particleAnimator = GameObject.Find("Tide").GetComponent("ParticleAnimator") as ParticleAnimator;
        float strength = 0.1f;
        if (!(Time.time - gravityTimer <= (float)gravityChangeTime * 0.95f))
        {
            strength = (Time.time - gravityTimer) / (float)gravityChangeTime * 5f;
        }

        Vector3 force = particleAnimator.force;
        force.x = particleAnimator.force.x >= 0 ? strength : -strength;
        particleAnimator.force = force;
        Vector3 force2 = particleAnimator.force;
        force2.y = particleAnimator.force.y >= 0 ? strength : -strength;
        particleAnimator.force = force2;
    }

    /// <summary>
    /// In the last tenth of a gravity period, shells on the edge the next turn will wash play their
    /// click animation when the cell inside them is empty, and return to idle otherwise.
    /// </summary>
    public virtual void checkWaveVictims()
    {
        if (Time.time - gravityTimer <= (float)gravityChangeTime * 0.9f)
        {
            return;
        }

        int i;
        if (gravity == 0)
        {
            i = 0;
            for (; i < boardHeight; i++)
            {
                if (getXY(0, i).value != -1)
                {
                    if (getXY(1, i).value == -1)
                    {
                        board[0, i].animation.Play("clic");
                        continue;
                    }

                    board[0, i].animation.CrossFade("idle");
                }
            }

            return;
        }

        if (gravity == 1)
        {
            int num2 = 0;
            for (; num2 < boardWidth; num2++)
            {
                if (getXY(num2, boardHeight - 1).value != -1)
                {
                    if (getXY(num2, boardHeight - 2).value == -1)
                    {
                        board[num2, boardHeight - 1].animation.Play("clic");
                        continue;
                    }

                    board[num2, boardHeight - 1].animation.CrossFade("idle");
                }
            }

            return;
        }

        if (gravity == 2)
        {
            i = 0;
            for (; i < boardHeight; i++)
            {
                if (getXY(boardWidth - 1, i).value != -1)
                {
                    if (getXY(boardWidth - 2, i).value == -1)
                    {
                        board[boardWidth - 1, i].animation.Play("clic");
                        continue;
                    }

                    board[boardWidth - 1, i].animation.CrossFade("idle");
                }
            }

            return;
        }

        if (gravity != 3)
        {
            return;
        }

        int num3 = 0;
        for (; num3 < boardWidth; num3++)
        {
            if (getXY(num3, 0).value != -1)
            {
                if (getXY(num3, 1).value == -1)
                {
                    board[num3, 0].animation.Play("clic");
                    continue;
                }

                board[num3, 0].animation.CrossFade("idle");
            }
        }
    }

    /// <summary>
    /// Ends the level: parks the focus marker, destroys every shell and the level object, and
    /// clears the crosshair, the hint and the focus particles.
    /// </summary>
    public virtual void quit()
    {
        // Cell (100, 100) maps to world (120, -84.6), far off any board.
        moveCellFocus(100, 100);
        for (int i = boardHeight - 1; i >= 0; i--)
        {
            for (int j = 0; j < boardWidth; j++)
            {
                UnityEngine.Object.Destroy(board[j, i]);
            }
        }

        UnityEngine.Object.Destroy(gameObject);
        UnityEngine.Object.Destroy(GameObject.Find("fisherCrossHair(Clone)"));
        UnityEngine.Object.Destroy(GameObject.Find("help(Clone)"));
        ((GameObject.Find("CellFocus").GetComponent("EllipsoidParticleEmitter")) as ParticleEmitter).emit = false;
    }

    /// <summary>
    /// Centres the main camera on the board and sets its orthographic size from the width.
    /// </summary>
    public virtual void moveCamera()
    {
        var transform = Camera.main.transform;
        // Translate moves by the difference to the target: a 9 by 9 board targets x 4.7 (1.2 * 4 -
        // 0.1) and y 4.68.
        transform.Translate(new Vector3(1.2f * (boardWidth / 2f - 0.5f) - transform.position.x - 0.1f, 8.4f - 0.93f * ((boardHeight - 1) / 2f) - transform.position.y, 0f));
        if (boardWidth == 5)
        {
            Camera.main.orthographicSize = 2.44f;
        }
		else if (boardWidth == 6)
        {
            Camera.main.orthographicSize = 3F;
        }
		else if (boardWidth == 7)
        {
            Camera.main.orthographicSize = 3.5f;
        }
		else if (boardWidth == 8)
        {
            Camera.main.orthographicSize = 4F;
        }
		else if (boardWidth == 9)
        {
            Camera.main.orthographicSize = 4.3f;
        }
		else if (boardWidth == 10)
        {
            Camera.main.orthographicSize = 4.5f;
        }

        if (boardWidth > 10)
        {
            // Integer division here: width 11 gives 6.2 and width 12 gives 7.2.
            Camera.main.orthographicSize = boardWidth / 2 + 1.2f;
        }
    }

    /// <summary>
    /// Plays the end sequence, then opens the win screen and calls quit.
    /// </summary>
    public virtual System.Collections.IEnumerator winAnim()
    {
        UnityEngine.Object.Destroy(GameObject.Find("fisherCrossHair(Clone)"));
        UnityEngine.Object.Destroy(GameObject.Find("earthQuake(Clone)"));
        UnityEngine.Object.Destroy(GameObject.Find("help(Clone)"));
        stopTime = true;
        soundController.PlayWin();
        // winDone is set before the first yield, so from the next frame LateUpdate's guard stops
        // the ticks and no second win sequence starts.
        winDone = true;
        repopTimer = 100;
        yield return new WaitForSeconds(1);
        if (!scoreAttackLvl)
        {
            for (int y = boardHeight - 1; y >= 0; y--)
            {
                for (int x = 0; x < boardWidth; x++)
                {
                    if (getXY(x, y).value != -1)
                    {
                        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
                        // Shells of the target type are enlarged and sent to a point computed from
                        // the board size; all other shells drift 20 units to the right.
                        if (getXY(x, y).value == highestFishAvailable)
                        {
                            board[x, y].transform.localScale = board[x, y].transform.localScale + new Vector3(3f, 3f, 3f);
                            hashtable.Add("time", 1.3f);
                            hashtable.Add("easetype", iTween.EaseType.easeOutExpo);
                            hashtable.Add("position", new Vector3(1.3f * (boardWidth / 2 - 0.5f), 8.4f - 0.93f * (boardHeight - 1) / 2, board[x, y].transform.position.z));
                        }
                        else
                        {
                            hashtable.Add("time", 2);
                            hashtable.Add("easetype", iTween.EaseType.linear);
                            hashtable.Add("position", new Vector3(board[x, y].transform.position.x + 20f, board[x, y].transform.position.y, board[x, y].transform.position.z));
                        }

                        board[x, y].animation.wrapMode = WrapMode.Loop;
                        board[x, y].animation.Play("idle");
                        iTween.MoveTo(board[x, y], hashtable);
                    }
                }
            }

            // Gives the tweens four seconds before the win screen; score-attack levels skip the
            // animation.
            yield return new WaitForSeconds(4);
        }

        if (evolutionUsed == 0 && index == 5)
        {
            Achievements.postAchievement(AchievementName.noEvolutionUse.ToString(), 100, view.texts.achnoEvolutionUse);
        }

        view.enableWinScreen();
        quit();
    }

    /// <summary>
    /// Adds bar points scaled by level: index 2 and a four-shell run give 2 / 40 = 0.05.
    /// </summary>
    public virtual void addPointsToEvolveBar(float points)
    {
        evolveBarValue += points / (index * 20);
        // Caps the bar at a hundredth above highestTypeDiscovered tenths; with type 3 discovered
        // it stops at 0.31, which unlocks types 0 to 2 (3.1 - 1 = 2.1).
        if (!(evolveBarValue * 10f <= highestTypeDiscovered))
        {
            float highest = highestTypeDiscovered;
            evolveBarValue = highest / 10f + 0.01f;
        }

        // Tutorial step 11 advances once the bar reaches that cap.
        if (tutoMode && view.tutorial.currentStep == 11 && !(evolveBarValue * 10f < highestTypeDiscovered))
        {
            view.tutorial.nextStep();
        }
    }

    /// <summary>
    /// Shows the points label for a run of 3, 4 or 5 cells (textPoints 0 to 2) in front of the
    /// evolved cell, facing the camera. The label grows to 1.3 times its size while spinning, then
    /// is destroyed through destroyTextPoints.
    /// </summary>
    public virtual void popPointAnim(int cells, int x, int y, int value)
    {
        GameObject textPoint = (GameObject)UnityEngine.Object.Instantiate(textPoints[cells - 3], board[x, y].transform.position - Vector3.forward * 2f, Quaternion.identity);
        textPoint.transform.LookAt(Camera.main.transform);
        System.Collections.Hashtable scaleArgs = new System.Collections.Hashtable();
        scaleArgs.Add("time", 0.5f);
        scaleArgs.Add("easetype", iTween.EaseType.easeOutSine);
        scaleArgs.Add("scale", textPoint.transform.localScale * 1.3f);
        scaleArgs.Add("oncomplete", "destroyTextPoints");
        scaleArgs.Add("oncompleteparams", textPoint);
        scaleArgs.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(textPoint, scaleArgs);
        System.Collections.Hashtable rotateArgs = new System.Collections.Hashtable();
        rotateArgs.Add("time", 0.5f);
        rotateArgs.Add("easetype", iTween.EaseType.easeOutSine);
        rotateArgs.Add("y", 900);
        iTween.RotateTo(textPoint, rotateArgs);
    }

    public virtual void destroyTextPoints(GameObject go) => UnityEngine.Object.Destroy(go);

    /// <summary>
    /// Deletes one smoke clone per tick once more than four objects tagged smoke exist.
    /// </summary>
    public virtual void cleanSmokes()
    {
        if (GameObject.FindGameObjectsWithTag("smoke").Length > 4)
        {
            UnityEngine.Object.Destroy(GameObject.Find("smoke(Clone)"));
        }
    }

    /// <summary>
    /// Moves a single selection one column left by clicking the neighbour through cellClicked,
    /// which swaps the pair if it is a listed move or refuses it.
    /// </summary>
    public virtual void moveLeft()
    {
        if (selectedShells.length == 1 && (selectedShells[0] as Shell).x > 0)
        {
            cellClicked(getXY((selectedShells[0] as Shell).x - 1, (selectedShells[0] as Shell).y));
        }
    }

    /// <summary>
    /// Same as moveLeft, toward higher x; it does nothing at the last column.
    /// </summary>
    public virtual void moveRight()
    {
        if (selectedShells.length == 1 && (selectedShells[0] as Shell).x < boardWidth - 1)
        {
            cellClicked(getXY((selectedShells[0] as Shell).x + 1, (selectedShells[0] as Shell).y));
        }
    }

    /// <summary>
    /// Same as moveLeft, toward row 0.
    /// </summary>
    public virtual void moveUp()
    {
        if (selectedShells.length == 1 && (selectedShells[0] as Shell).y > 0)
        {
            cellClicked(getXY((selectedShells[0] as Shell).x, (selectedShells[0] as Shell).y - 1));
        }
    }

    /// <summary>
    /// Same as moveLeft, toward the last row.
    /// </summary>
    public virtual void moveDown()
    {
        if (selectedShells.length == 1 && (selectedShells[0] as Shell).y < boardHeight - 1)
        {
            cellClicked(getXY((selectedShells[0] as Shell).x, (selectedShells[0] as Shell).y + 1));
        }
    }

    /// <summary>
    /// Prints the value grid row by row; it reads columns 0 to 8 directly, so boardWidth must be at
    /// least 9.
    /// </summary>
    public virtual void displayBoard()
    {
        print("________________________________________________");
        for (int row = 0; row < boardHeight; row++)
        {
            print(getXY(0, row).value + "  |  " + getXY(1, row).value + "  |  " + getXY(2, row).value + "  |  " + getXY(3, row).value + "  |  " + getXY(4, row).value + "  |   " + getXY(5, row).value + "  |  " + getXY(6, row).value + "  |  " + getXY(7, row).value + "  |  " + getXY(8, row).value);
        }

        print("________________________________________________");
    }
}
