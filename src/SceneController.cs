/*
 * Runs a dodging round. The player drags their character by touch while other characters enter
 * from the four camera corners and move every frame. Update counts frames, shows them as days, and
 * every 1000 frames raises the level, pulses and recolours the counter, and unlocks an
 * achievement. A repeating UpdateGameState, started by StartGame, removes characters that leave
 * the WIDTH/HEIGHT bounds and tops the crowd up. A collision of the player's character stops
 * dragging, plays effects and opens the game-over window two seconds later. While that window is
 * active, counting and spawning pause. StartGame always calls Reset first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SceneController : MonoBehaviour {
    /// <summary>
    /// Half-extents in world units: UpdateGameState removes a character once its |x| exceeds WIDTH
    /// or its |y| exceeds HEIGHT. They are static, so Awake's change affects every user.
    /// </summary>
    public static float WIDTH = 0.6f;
    public static float HEIGHT  = 0.9f;

    /// <summary>
    /// Counts of face sprites, picked as "Girl 1".."Girl 17" and "Boy 1".."Boy 15".
    /// </summary>
    private static readonly int GIRLS_COUNT  = 17;
    private static readonly int BOYS_COUNT = 15;

    private static readonly int CHARACTERS_MAX = 15;
    /// <summary>
    /// With 10 frames per day and 100 days per level, the level rises every 1000 frames.
    /// </summary>
    private static readonly int FRAMES_PER_DAY = 10;
    private static readonly int BASE_MOVE_THRESHOLD = 12;
    private static readonly int DAYS_PER_LEVEL = 100;
    private static readonly float BASE_SPEED = 0.015f;
    /// <summary>
    /// UpdateGameState runs every half of this interval, which is every 5 seconds.
    /// </summary>
    private static readonly float MOVE_OFFSCREEN_INTERVAL = 10.0f;

    private static SceneController instance;

    public CameraMain cameraMain;
    public GameoverWindow gameoverWindow;
    public tk2dTextMesh textMeshMessage;
    public Text textDayCounter;
    public Character characterMe;
    public Character character;
    public GameObject dragBox;

    Sequence sequenceCounter;

    bool iAdLoaded;

    /// <summary>
    /// Spawned characters owned by this controller; they are destroyed when removed or on Reset.
    /// </summary>
    List<Character> characters = new List<Character> ();
    /// <summary>
    /// True only between a drag start that hit dragBox and either the drag end or a collision.
    /// </summary>
    bool dragging;
    /// <summary>
    /// Counts frames, not days; the day shown is this value divided by FRAMES_PER_DAY.
    /// </summary>
    int dayCounter;
    int levelCounter;

    /// <summary>
    /// On the first call, caches the first SceneController found in the scene; with several, it
    /// only logs and keeps that first one.
    /// </summary>
    public static SceneController getInstance() {
        if (instance == null) {
            Object[] obj = FindObjectsOfType (typeof(SceneController));
            if (obj.Length > 1)
                Debug.Log ("More than one instance of SceneController was created");

            instance = (SceneController)obj[0];            
        }
        return instance;
    }

    void Awake() {
        // Awake runs before Start, so the taller bound is set before anything spawns.
        if (AppManager.getInstance().getPlatform() == Platform.IPHONE_5) { // iphone 5
            WIDTH = 0.6f;
            HEIGHT = 1.15f;
        }
    }

    // Use this for initialization
    void Start() {  
        textMeshMessage.color = Color.clear;
        // Fades the message in over 0.3 s, holds it for 1 s, then fades it out over 0.2 s.
        var sequence = DOTween.Sequence();
        sequence.SetAutoKill(false);
        sequence.Append(DOTween.To(()=> textMeshMessage.color, x=> textMeshMessage.color = x, Color.white, 0.3f));
        sequence.AppendInterval(1.0f);
        sequence.Append(DOTween.To(()=> textMeshMessage.color, x=> textMeshMessage.color = x, Color.clear, 0.2f));
        sequence.Play();

        // Built paused and not auto-killed, so each level-up can restart it: it scales the day
        // text to 1.5x in 0.3 s and back in 0.2 s.
        sequenceCounter = DOTween.Sequence();
        sequenceCounter.SetAutoKill(false);
        sequenceCounter.Append(textDayCounter.transform.DOScale(Vector3.one * 1.5f, 0.3f));
        sequenceCounter.Append(textDayCounter.transform.DOScale(Vector3.one, 0.2f));
        sequenceCounter.Pause();

        characterMe.OnCollide += () => {
            // sound
            MusicManager.getInstance().PlayMusicMenu();
            // Three punch sounds, staggered at 0 s, 0.1–0.2 s and 0.25–0.35 s.
            Invoke("PlayPunchSound", 0.0f);
            Invoke("PlayPunchSound", Random.Range(0.1f,0.2f));
            Invoke("PlayPunchSound", Random.Range(0.25f,0.35f));
            Handheld.Vibrate();
            cameraMain.Shake();
            // Clearing the flag and hiding dragBox stops the current drag and blocks new ones,
            // because OnDraggingStart only matches the dragBox collider.
            dragging = false;
            dragBox.gameObject.SetActive (false);
            characterMe.ShowDead(GameManager.getInstance().getGender());
            // A pending call; Reset's CancelInvoke drops it if a new game starts within the 2
            // seconds.
            Invoke("ShowGameOver", 2.0f);
        };

        StartGame();
    }

    void PlayPunchSound() {
        SoundManager.getInstance().PlayPunch();
    }

    void OnEnable() {
        IT_Gesture.onDraggingStartE += OnDraggingStart;
        IT_Gesture.onDraggingE += OnDragging;
        IT_Gesture.onDraggingEndE += OnDraggingEnd;
    }

    void OnDisable() {
        IT_Gesture.onDraggingStartE -= OnDraggingStart;
        IT_Gesture.onDraggingE -= OnDragging;
        IT_Gesture.onDraggingEndE -= OnDraggingEnd;
    }

    // Update is called once per frame
    void Update() {
        // Day counting pauses while the game-over window is shown, but characters below keep
        // moving.
        if (!gameoverWindow.gameObject.activeSelf) {
            dayCounter++;

            int dayCounterCurrent = dayCounter / FRAMES_PER_DAY;
            textDayCounter.text = "Day "+(dayCounterCurrent);

            // level up
            if (dayCounter % (DAYS_PER_LEVEL * FRAMES_PER_DAY) == 0) {
                sequenceCounter.Restart(true, -1);

                levelCounter++;
                // Levels 1 to 8 each set a colour and unlock one achievement; later levels stay
                // white and unlock nothing.
                switch(levelCounter) {
                    case 1: textDayCounter.color = Color.yellow; SubmitAchievement(GameManager.ACHIEVEMENT_1); break;
                    case 2: textDayCounter.color = Color.green; SubmitAchievement(GameManager.ACHIEVEMENT_2); break;
                    case 3: textDayCounter.color = Color.blue; SubmitAchievement(GameManager.ACHIEVEMENT_3); break;
                    case 4: textDayCounter.color = Color.red; SubmitAchievement(GameManager.ACHIEVEMENT_4); break;
                    case 5: textDayCounter.color = Color.grey; SubmitAchievement(GameManager.ACHIEVEMENT_5); break;
                    case 6: textDayCounter.color = Color.gray; SubmitAchievement(GameManager.ACHIEVEMENT_6); break;
                    case 7: textDayCounter.color = Color.black; SubmitAchievement(GameManager.ACHIEVEMENT_7); break;
                    case 8: textDayCounter.color = Color.white; SubmitAchievement(GameManager.ACHIEVEMENT_8); break;
                    default: textDayCounter.color = Color.white; break;
                }
            }
        }

        foreach (Character c in characters) {
            c.Move();
        }
    }

    void SubmitAchievement(string achievementId) {
        var client = SA.Android.GMS.Games.AN_Games.GetAchievementsClient();
        client.Unlock(achievementId);
    }

    void UpdateGameState() {
        // Spawning and cleanup stop once the game-over window is active.
        if (gameoverWindow.gameObject.activeSelf)
            return;

        // Iterating backwards keeps RemoveAt from shifting elements that have not yet been
        // checked.
        for (int i =characters.Count-1; i >= 0; i--) {
            if (Mathf.Abs (characters[i].transform.position.x) > WIDTH || Mathf.Abs (characters[i].transform.position.y) > HEIGHT) {
                Destroy(characters[i].gameObject);
                characters.RemoveAt(i);
            }
        }

        // At most one character is added per call, so the crowd refills toward 15 at one every 5
        // seconds. Each new one has a 50% chance of fire.
        if (characters.Count < CHARACTERS_MAX) {
            Character c = SpawnCharacter(-1);
            if (Random.Range(0,2) > 0) {
                c.EnableFire();
            }
            characters.Add(c);
        }
    }

    void ShowGameOver() {
        textDayCounter.gameObject.SetActive(false);
        gameoverWindow.gameObject.SetActive(true);
        // The score passed is the number of whole days.
        gameoverWindow.Show(dayCounter / FRAMES_PER_DAY);
    }

    void Reset() {
        // Stops the repeating UpdateGameState and any pending ShowGameOver or punch sound from the
        // previous round.
        CancelInvoke();

        dayCounter = 0;
        levelCounter = 0;
        dragging = false;
        textDayCounter.color = Color.white;

        foreach (Character c in characters) {
            if (c.gameObject != null)
                Destroy(c.gameObject);
        }

        characters.Clear();
        characterMe.Reset();

        textDayCounter.gameObject.SetActive(true);
        dragBox.gameObject.SetActive (true);
    }

    public void StartGame() {
        MusicManager.getInstance().PlayMusicGame();
        Reset();

        // Four opening characters, one from each corner index 0 to 3.
        for (int i=0; i<4; i++) {
            characters.Add(SpawnCharacter(i));
        }

        // The first cleanup and spawn comes 5 seconds after start, then one every 5 seconds.
        InvokeRepeating("UpdateGameState", MOVE_OFFSCREEN_INTERVAL/2.0f, MOVE_OFFSCREEN_INTERVAL/2.0f);
    }

    void OnDraggingStart(DragInfo dragInfo) {
        // A drag starts only if the ray from the touch point hits dragBox's collider; the player's
        // character then jumps to the finger at once.
        Ray ray = Camera.main.ScreenPointToRay (dragInfo.pos);
        RaycastHit hit;
        if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
            if (hit.collider.transform == dragBox.transform) {
                ObjToCursor(dragInfo);
                dragging = true;
            }
        }
    }

    void ObjToCursor(DragInfo dragInfo) {
        // A z of 10 is the distance in front of the camera used to turn the screen point into a
        // world position.
        Vector3 pos = Camera.main.ScreenToWorldPoint (new Vector3 (dragInfo.pos.x, dragInfo.pos.y, 10.0f));
        characterMe.transform.position = pos;
    }

    void OnDragging(DragInfo dragInfo) {
        if (dragging) {
            ObjToCursor(dragInfo);
        }
    }

    void OnDraggingEnd(DragInfo dragInfo) {
        dragging = false;
    }

    /// <summary>
    /// Corner indices 0 to 3 pick a fixed anchor, -1 picks one at random, and any other value falls
    /// through to the upper right.
    /// </summary>
    private Character SpawnCharacter(int cornerIndex = -1) {
        if (cornerIndex == -1)
            cornerIndex = Random.Range (0, 4);

        Vector3 spawnPos;
        switch (cornerIndex) {
            case 0: spawnPos = new Vector3(cameraMain.anchorLowerLeft.transform.position.x, cameraMain.anchorLowerLeft.transform.position.y, 0); break;
            case 1: spawnPos = new Vector3(cameraMain.anchorLowerRight.transform.position.x, cameraMain.anchorLowerRight.transform.position.y, 0); break;
            case 2: spawnPos = new Vector3(cameraMain.anchorUpperLeft.transform.position.x, cameraMain.anchorUpperLeft.transform.position.y, 0); break;
            default : spawnPos = new Vector3(cameraMain.anchorUpperRight.transform.position.x, cameraMain.anchorUpperRight.transform.position.y, 0); break;
        }

        Character c = Instantiate (character, spawnPos, Quaternion.identity);
        c.transform.parent = transform;

        // set sprite type
        if (GameManager.getInstance().getGender() == Gender.BOY) {
            int spriteNumber = Random.Range(1, GIRLS_COUNT +1);       
            c.spriteFace.SetSprite("Girl "+spriteNumber);
        } else {
            int spriteNumber = Random.Range(1, BOYS_COUNT +1);       
            c.spriteFace.SetSprite("Boy "+spriteNumber);
        }

        // set base performance
        float levelFactor = 1 + (levelCounter * 0.25f);
        float speed = BASE_SPEED * levelFactor;
        c.SetSpeed(Random.Range(speed, speed*1.5f));
        // The integer range excludes its upper bound, so the threshold is 12 to 35.
        c.SetMoveTreshold(Random.Range (BASE_MOVE_THRESHOLD, BASE_MOVE_THRESHOLD*3));

        return c;
    }
}
