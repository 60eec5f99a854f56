/*
 * Drives the player character once per frame through a fixed chain of checks. An attack or hit
 * animation in progress comes first, then an open dialog, then timed pause, stone fade, blackout
 * and fade-in effects, then steps of a scripted path, then a queue of "command/argument" script
 * strings. Only when that queue is empty does keyboard input for potions, attacks and moves run.
 * Turns are shared with other characters through CharacterActionCoordinator: Start puts the player
 * at its front, and the player reports back after each finished step, attack or potion. Taking
 * damage or touching a trigger can replace or extend the script.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Dorterex;
using Dorterex.SuperTiled2Unity;

public class PlayerController : CharacterTileMovementController
{

    /// <summary>
    /// Set when a step starts and cleared in onTileArrival; while it is true, moves, attacks and
    /// most script commands wait.
    /// </summary>
    private bool isMoving;
    /// <summary>
    /// Set by each Perform method. Update clears it when the animator is no longer in an Attack or
    /// Hit clip, or when no direction is held.
    /// </summary>
    private bool isAttacking;
    private Animator animator;
    /// <summary>
    /// Pending script entries, run one at a time from the front as "command/argument" strings such
    /// as "pause/2.0" or "move/10,-8"; while any remain, keyboard actions are ignored.
    /// </summary>
    private List<string> script;
    /// <summary>
    /// Tiles still to walk for the current "move" command, taken one per finished step.
    /// </summary>
    private List<Vector3Int> scriptPath;
    private AudioSource audioSource;

    /// <summary>
    /// Seconds spent in the current pause; the pause ends once this passes maxPauseLength, which
    /// each "pause" entry sets from its argument.
    /// </summary>
    private float pauseLength;
    private float maxPauseLength;
    private bool isPaused;

    /// <summary>
    /// Seconds into fading out the object named by disappatingGameObjectName, over
    /// maxDisappatingLength seconds.
    /// </summary>
    private float disappatingLength;
    private float maxDisappatingLength;
    private bool isDisappating;
    private string disappatingGameObjectName;

    /// <summary>
    /// Elapsed seconds shared by blackout and fade-in. Each of those commands resets it to zero,
    /// and the script guards stop one from starting while the other runs.
    /// </summary>
    private float blackoutLength;
    private float maxBlackoutLength;
    private bool isBlackingOut;
    private bool isFadingIn;

    /// <summary>
    /// Start resets hitPoints and numPotions, but the three attack flags are never assigned in this
    /// class, so they keep whatever value the component was given.
    /// </summary>
    public int hitPoints;
    public int numPotions;
    public bool hasLineAttack;
    public bool hasPushbackAttack;
    public bool hasBlastAttack;

    // Start is called before the first frame update
    protected override void Start()
    {

        // The inherited movement fields are assigned before base.Start() so that it runs with them
        // already in place.
        this.tileDimension = GameUtils.TILE_WIDTH;
        this.movementSpeed = 1.5f;
        this.isMoving = false;
        this.isAttacking = false;

        this.animator = GetComponent<Animator>();
        this.audioSource = GetComponent<AudioSource>();

        base.Start();

        // This makes the player the starting character to control
        CharacterActionCoordinator.AddCharacterToFront(this);

        // This is required so that the player will line up properly with the cursor
        this.transform.localPosition += new Vector3(0f, -0.24f, 0f);

        // Define the opening script
        this.script = new List<string>()
        {
            "pause/8.0",
            "dialog/Press 'K' to start the game and close dialogs.",
            "dialog/                       Unveil\nGame by Jane Doe\nMusic and Sound by John Roe",
            "dialog/Move with WASD or arrow keys.  Attack or interact by holding 'K' and pressing in a direction.",
            "dialog/Press 'P' to use a potion in your inventory and restore hearts.",
            "fade-in",
            "dialog/Finally, I must be under the castle.",
            "pause/1.0",
            "dialog/She must be somewhere inside.",
            "dialog/My princess... stay strong."
        };

        // The pause, fade and blackout timers start at zero; stone fades last 5 seconds, and
        // blackout or fade-in last 10.
        this.pauseLength = 0f;

        this.disappatingLength = 0f;
        this.maxDisappatingLength = 5f;

        this.blackoutLength = 0f;
        this.maxBlackoutLength = 10f;

        this.scriptPath = new List<Vector3Int>();

        // These overwrite any values set on the component: 10 hit points, which is also the cap
        // ApplyPotion heals to, and no potions.
        this.hitPoints = 10;
        this.numPotions = 0;

    }

    // Update is called once per frame
    void Update()
    {
        // Reads the first clip on animator layer 0. While an Attack or Hit clip plays, the whole
        // frame is skipped, so input, script and effects all wait for it.
        string currentAnimationClipName = this.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;

        if (currentAnimationClipName.Contains("Attack") || currentAnimationClipName.Contains("Hit"))
        {
            return;
        }
        else if (isAttacking)
        {
            // The first frame after the attack clip ends counts as the end of the attack: the flag
            // is cleared, the turn is handed back, and the frame ends so no new action starts at
            // once.
            isAttacking = false;
            CharacterActionCoordinator.NotifyActionCompleted(this);
            return;
        }

        if (Dialog.GetDialog().IsDialogOpen())
        {
            // K closes a dialog only once its text has stopped updating, and Update then carries
            // on in the same frame, so the next script entry can open the next dialog straight
            // away. Otherwise the frame ends here, which blocks every later step while a dialog is
            // open.
            if (!Dialog.GetDialog().dialogText.isUpdating &&
                Keyboard.current.kKey.ReadValue() > 0)
            {
                // This will close the dialog if open
                Dialog.GetDialog().HideDialog();
            }
            else
            {
                return;
            }
        }

        if (this.isPaused)
        {
            // During a pause the Idle animation is forced and time is added each frame. The frame
            // that passes the limit clears the flag and falls through, so "pause/1.0" releases on
            // the first frame after 1 second.
            this.animator.Play("Idle");
            this.pauseLength += Time.deltaTime;
            if (this.pauseLength > this.maxPauseLength)
            {
                this.isPaused = false;
            }
            else
            {
                return;
            }
        }

        if (this.isDisappating)
        {
            Debug.Log("disappatingLength: " + disappatingLength);
            Debug.Log("maxDisappatingLength: " + maxDisappatingLength);
            this.disappatingLength += Time.deltaTime;
            SpriteRenderer spriteRenderer = GameObject.Find(this.disappatingGameObjectName).GetComponent<SpriteRenderer>();
            Color color = spriteRenderer.color;
            // Alpha falls linearly from 1 toward 0, so 2.5 s into the 5 s fade gives 0.5. The
            // named object is looked up again every frame.
            color.a = 1.0f - (this.disappatingLength / this.maxDisappatingLength);
            spriteRenderer.color = color;
            if (this.disappatingLength > this.maxDisappatingLength)
            {
                this.isDisappating = false;
            }
            else
            {
                return;
            }
        }

        if (this.isBlackingOut)
        {
            this.blackoutLength += Time.deltaTime;
            SpriteRenderer spriteRenderer = GameObject.Find("Blackout").GetComponent<SpriteRenderer>();
            Color color = spriteRenderer.color;
            // The alpha of the "Blackout" sprite rises from 0 to 1 over 10 seconds, reaching 0.25
            // after 2.5 s; fade-in below runs the same timer in reverse.
            color.a = this.blackoutLength / this.maxBlackoutLength;
            spriteRenderer.color = color;
            if (this.blackoutLength > this.maxBlackoutLength)
            {
                this.isBlackingOut = false;
            }
            else
            {
                return;
            }
        }

        if (this.isFadingIn)
        {
            this.blackoutLength += Time.deltaTime;
            SpriteRenderer spriteRenderer = GameObject.Find("Blackout").GetComponent<SpriteRenderer>();
            Color color = spriteRenderer.color;
            color.a = 1.0f - (this.blackoutLength / this.maxBlackoutLength);
            spriteRenderer.color = color;
            if (this.blackoutLength > this.maxBlackoutLength)
            {
                this.isFadingIn = false;
            }
            else
            {
                return;
            }
        }

        if (this.scriptPath.Count > 0)
        {
            // The next path tile minus the current tile gives the step, so (7,-8) from (6,-8)
            // gives (1,0,0). When CanMove refuses, for example while the previous step is still
            // under way, the tile stays queued and is retried on a later frame.
            Vector3Int directionVector = this.scriptPath[0] - this.currentTileCoordinates;
            if (CanMove(directionVector))
            {
                this.isMoving = true;
                this.scriptPath.RemoveAt(0);
                this.movementVector = directionVector;
                this.animator.SetFloat("Horizontal", this.movementVector.x);
                this.animator.SetFloat("Vertical", this.movementVector.y);
                this.animator.Play("Move");
                return;
            }
        }

        Vector3 inputVector = this.GetNormalizedInputVector();
        // With no direction held, the attack flag is cleared, and the Idle animation is shown
        // unless a step is under way.
        if (inputVector.magnitude == 0)
        {
            isAttacking = false;
            if (!this.isMoving)
            {
                this.animator.Play("Idle");
            }
        }

        if (this.script.Count > 0)
        {
            // Entries are split on every '/', so only the text before a second slash reaches
            // data[1]. An entry is taken only when no fade, pause or move is active and, except
            // for dialogs, no dialog is open. The dialog branch can skip that last check because
            // the frame has already ended above whenever a dialog stayed open.
            string[] data = this.script[0].Split('/');
            if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && data[0] == "dialog")
            {
                this.script.RemoveAt(0);
                Dialog.GetDialog().ShowDialog(data[1]);
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "move")
            {
                this.script.RemoveAt(0);
                // The argument "x,y" becomes tile (x,y,0), so "10,-8" gives (10,-8,0). The path is
                // found on the walls-only map, so other characters are not routed around. Its
                // first tile is started here without a CanMove check, and the scriptPath block
                // above walks the rest.
                string[] positionStrings = data[1].Split(',');
                Vector3Int tileCoordinate = new Vector3Int(int.Parse(positionStrings[0]), int.Parse(positionStrings[1]), 0);
                this.scriptPath = SuperMapUtils.GetTileCoordinatePath(GameUtils.GetWallsBoundaryMap(), this.currentTileCoordinates, tileCoordinate);
                this.isMoving = true;
                Vector3Int newTileCoordinates = this.scriptPath[0];
                this.scriptPath.RemoveAt(0);
                this.movementVector = newTileCoordinates - this.currentTileCoordinates;
                this.animator.SetFloat("Horizontal", this.movementVector.x);
                this.animator.SetFloat("Vertical", this.movementVector.y);
                this.animator.Play("Move");
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "pause")
            {
                this.isPaused = true;
                this.script.RemoveAt(0);
                this.pauseLength = 0f;
                // InvariantCulture makes "1.0" parse with a dot as the decimal separator whatever
                // the system locale is.
                this.maxPauseLength = float.Parse(data[1], System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "princess")
            {
                this.script.RemoveAt(0);
                // The argument is an animator state name on the object named "Princess", such as
                // "Look_Right".
                GameObject.Find("Princess").GetComponent<Animator>().Play(data[1]);
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "anim")
            {
                this.script.RemoveAt(0);
                this.animator.Play(data[1]);
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "remove-stone-1")
            {
                this.script.RemoveAt(0);
                GameObject.Find("Stone1").GetComponent<SpriteRenderer>().enabled = false;
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "appear-stone-1")
            {
                this.script.RemoveAt(0);
                // Stone1 is moved to tile (6,-8) and shifted 0.08, half a tile, down and left
                // before it is shown again.
                GameObject.Find("Stone1").transform.position = SuperMapUtils.GetPositionVector(new Vector3Int(6, -8, 0), GameUtils.TILE_WIDTH) - new Vector3(0.08f, 0.08f, 0f);
                GameObject.Find("Stone1").GetComponent<SpriteRenderer>().enabled = true;
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "disappate-stone")
            {
                this.script.RemoveAt(0);
                this.disappatingLength = 0f;
                this.isDisappating = true;
                // The argument names the scene object whose sprite fades, such as "Stone2".
                this.disappatingGameObjectName = data[1];
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "blackout")
            {
                this.script.RemoveAt(0);
                this.blackoutLength = 0f;
                this.isBlackingOut = true;
            }
            else if (!this.isFadingIn && !this.isBlackingOut && !this.isDisappating && !this.isPaused && !this.isMoving && !Dialog.GetDialog().IsDialogOpen() && data[0] == "fade-in")
            {
                this.script.RemoveAt(0);
                this.blackoutLength = 0f;
                this.isFadingIn = true;
            }
            // An entry whose command matches no branch, such as "end", is never removed, so from
            // then on this return keeps all keyboard actions blocked. A matched entry whose guard
            // fails simply retries on a later frame.
            return;
        }

        // P acts once per press, while the attack keys below act on every frame they are held.
        if (Keyboard.current.pKey.wasPressedThisFrame)
        {
            ApplyPotion();
        }

        // Keys are tried in the order K, L, J, I, so at most one attack starts per frame; K always
        // works, and the others need their ability flag. Each Perform method sets isAttacking,
        // which makes the CanMove check below fail in the same frame, so an attack and a move
        // never start together.
        if (CanAttack(inputVector))
        {
            if (Keyboard.current.kKey.ReadValue() > 0)
            {
                animator.SetFloat("Horizontal", inputVector.x);
                animator.SetFloat("Vertical", inputVector.y);
                animator.Play("Attack");
                PerformBasicAttack(inputVector);
            }
            else if (this.hasLineAttack && Keyboard.current.lKey.ReadValue() > 0)
            {
                animator.SetFloat("Horizontal", inputVector.x);
                animator.SetFloat("Vertical", inputVector.y);
                animator.Play("Attack");
                PerformLineAttack(inputVector);
            }
            else if (this.hasPushbackAttack && Keyboard.current.jKey.ReadValue() > 0)
            {
                animator.SetFloat("Horizontal", inputVector.x);
                animator.SetFloat("Vertical", inputVector.y);
                animator.Play("Attack");
                PerformPushbackAttack();
            }
            else if (this.hasBlastAttack && Keyboard.current.iKey.ReadValue() > 0)
            {
                animator.SetFloat("Horizontal", inputVector.x);
                animator.SetFloat("Vertical", inputVector.y);
                animator.Play("Attack");
                PerformBlastAttack(inputVector);
            }
        }
        if (CanMove(inputVector))
        {
            this.isMoving = true;
            this.movementVector = inputVector;
            this.animator.SetFloat("Horizontal", this.movementVector.x);
            this.animator.SetFloat("Vertical", this.movementVector.y);
            this.animator.Play("Move");
        }
    }

    protected override void onTileArrival()
    {
        // Runs on arrival at a tile. Clearing isMoving lets the next scripted or input step begin,
        // and the coordinator is told the step is finished.
        this.isMoving = false;
        CharacterActionCoordinator.NotifyActionCompleted(this);
    }

    public void ApplyDamage(int damage, Vector3Int sourceTileCoordinates)
    {
        this.hitPoints -= damage;
        Debug.Log("hitPoints: " + this.hitPoints);
        // Points from the player to the damage source, so a source on (5,-3) with the player on
        // (4,-3) gives (1,0) for the Damaged animation.
        Vector3 damageVector = sourceTileCoordinates - this.currentTileCoordinates;
        this.animator.SetFloat("Damage_Horizontal", damageVector.x);
        this.animator.SetFloat("Damage_Vertical", damageVector.y);
        this.animator.Play("Damaged");
        // At zero or below, the pending script is thrown away for the game-over sequence, whose
        // final "end" entry is never consumed, so input stays blocked.
        if (this.hitPoints <= 0)
        {
            this.script = new List<string>()
            {
                "blackout",
                "dialog/My princess... I'm sorry...",
                "pause/1.0",
                "dialog/\n                     GAME OVER",
                "end"
            };
        }
    }

    public void ApplyPotion()
    {
        // With no potion or at full health nothing happens, and the turn is not used.
        if (this.numPotions > 0 && this.hitPoints < 10)
        {
            // Heals 5 and caps at 10, so 7 becomes 12 and is cut back to 10.
            this.hitPoints += 5;
            if (this.hitPoints > 10)
            {
                this.hitPoints = 10;
            }
            this.numPotions--;
            Debug.Log("hitPoints: " + this.hitPoints);
            Debug.Log("numPotions: " + this.numPotions);
            // A temporary object plays the potion animation half a tile below the player's tile,
            // above attack effects, and is destroyed after 0.89 seconds.
            GameObject animation = new GameObject();
            animation.transform.localPosition = SuperMapUtils.GetPositionVector(this.currentTileCoordinates, GameUtils.TILE_WIDTH) - new Vector3(0f, 0.08f, 0f);
            animation.AddComponent<SpriteRenderer>();
            animation.GetComponent<SpriteRenderer>().sortingOrder = 5;
            animation.AddComponent<Animator>();
            animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Sprites/potion") as RuntimeAnimatorController;
            Destroy(animation, 0.89f);
            // Drinking counts as the player's action for this turn.
            CharacterActionCoordinator.NotifyActionCompleted(this);
        }
    }

    private void PerformBasicAttack(Vector3 inputVector)
    {
        this.isAttacking = true;
        Debug.Log(this + ": Basic Attack!");
        // It is possible to attack a chest or an enemy.  Check for both.
        CollidableObjectController collidableObject = GameUtils.GetCollidableObject(SuperMapUtils.GetAdjacentTileCoordinatesInDirection(this.currentTileCoordinates, inputVector));
        // Only the single tile next to the player in the attack direction is checked. An enemy
        // there takes 5 damage, while an interactive object is used and plays the chest sound on
        // top of the usual attack sound.
        if (collidableObject != null)
        {
            if (typeof(EnemyController).IsInstanceOfType(collidableObject))
            {
                EnemyController enemyObject = (EnemyController)collidableObject;
                enemyObject.ApplyDamage(5);
            }
            else if (typeof(InteractiveObjectController).IsInstanceOfType(collidableObject))
            {
                InteractiveObjectController interactiveObject = (InteractiveObjectController)collidableObject;
                interactiveObject.Interact();
                AudioClip chestSound = Resources.Load<AudioClip>("Sound/Chest1");
                this.audioSource.PlayOneShot(chestSound);
            }
        }
        // The source's own clip plays for every basic attack, whether or not anything was hit.
        this.audioSource.Play();
    }

    private void CreateAttackAnimation(string animatorControllerName, Vector3Int tileCoordinates, float timeLength)
    {
        // The effect object sits half a tile below the tile's position, is drawn with sorting
        // order 4 and loads its animator controller from Resources under "Sprites/" plus the given
        // name. Unity destroys it after timeLength seconds.
        GameObject animation = new GameObject();
        animation.transform.localPosition = SuperMapUtils.GetPositionVector(tileCoordinates, GameUtils.TILE_WIDTH) - new Vector3(0f, 0.08f, 0f);
        animation.AddComponent<SpriteRenderer>();
        animation.GetComponent<SpriteRenderer>().sortingOrder = 4;
        animation.AddComponent<Animator>();
        animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Sprites/" + animatorControllerName) as RuntimeAnimatorController;
        Destroy(animation, timeLength);
    }

    private void PerformLineAttack(Vector3 inputVector)
    {
        this.isAttacking = true;
        Debug.Log(this + ": Line Attack!");
        // The path runs from the player in the input direction on the walls-only map, in which
        // tiles holding enemies are not marked closed. Every tile returned gets an effect, and
        // each enemy found takes 2 damage.
        List<Vector3Int> tileCoordinatePath = SuperMapUtils.GetTileCoordinatePathUntilBoundary(GameUtils.GetWallsBoundaryMap(), this.currentTileCoordinates, inputVector);
        foreach (Vector3Int tileCoordinates in tileCoordinatePath)
        {
            CreateAttackAnimation("line", tileCoordinates, 0.8f);
            CollidableObjectController collidableObject = GameUtils.GetCollidableObject(tileCoordinates);
            if (collidableObject != null && typeof(EnemyController).IsInstanceOfType(collidableObject))
            {
                EnemyController enemyObject = (EnemyController)collidableObject;
                enemyObject.ApplyDamage(2);
            }
        }
        this.audioSource.Play();
    }

    private void PerformPushbackAttack()
    {
        this.isAttacking = true;
        Debug.Log(this + ": Pushback Attack!");
        // All four neighbours are hit whatever direction was pressed. Each enemy there takes 2
        // damage and is pushed in the direction leading away from the player.
        List<Vector3> directions = new List<Vector3>() { Vector3.up, Vector3.right, Vector3.down, Vector3.left };
        foreach (Vector3 direction in directions)
        {
            CollidableObjectController collidableObject = GameUtils.GetCollidableObject(SuperMapUtils.GetAdjacentTileCoordinatesInDirection(this.currentTileCoordinates, direction));
            if (collidableObject != null && typeof(EnemyController).IsInstanceOfType(collidableObject))
            {
                EnemyController enemyObject = (EnemyController)collidableObject;
                enemyObject.ApplyDamage(2);
                enemyObject.ApplyPushback(direction);
            }
        }
        GameObject animation = new GameObject();
        // The effect is centred on the player, lowered by 0.24 like the player's own offset in
        // Start, and lasts 0.35 seconds.
        animation.transform.localPosition = SuperMapUtils.GetPositionVector(this.currentTileCoordinates, GameUtils.TILE_WIDTH) - new Vector3(0f, 0.24f, 0f);
        animation.AddComponent<SpriteRenderer>();
        animation.GetComponent<SpriteRenderer>().sortingOrder = 4;
        animation.AddComponent<Animator>();
        animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Sprites/pushback") as RuntimeAnimatorController;
        Destroy(animation, 0.35f);
        this.audioSource.Play();
    }

    private void PerformBlastAttack(Vector3 inputVector)
    {
        this.isAttacking = true;
        Debug.Log(this + ": Blast Attack!");
        bool[,] boundaryMap = GameUtils.GetWallsBoundaryMap();
        // In a blast attack, the target locations spread out around the first tile location.
        // The spread occurs at intervals of 1 in perpendicular directions.
        Vector3 sideMovementVectorA = new Vector3(inputVector.x == 0 ? 1 : 0, inputVector.y == 0 ? 1 : 0, 0);
        // The two side directions are perpendicular to the attack: input (1,0) gives (0,1) and
        // (0,-1), and input (0,-1) gives (1,0) and (-1,0).
        Vector3 sideMovementVectorB = new Vector3(inputVector.x == 0 ? -1 : 0, inputVector.y == 0 ? -1 : 0, 0);
        List<Vector3Int> tileCoordinateList = new List<Vector3Int>();
        Vector3Int forwardTileCoordinate = this.currentTileCoordinates;
        // Up to 3 tiles straight ahead are collected, stopping at the first closed one on the
        // walls-only map.
        for (int index = 0; index < 3; index++)
        {
            forwardTileCoordinate = SuperMapUtils.GetAdjacentTileCoordinatesInDirection(forwardTileCoordinate, inputVector);
            if (!boundaryMap[forwardTileCoordinate.x, -forwardTileCoordinate.y])
            {
                // This is not an open path
                break;
            }
            tileCoordinateList.Add(forwardTileCoordinate);
        }
        // The count is taken before the loop because side tiles are added to the same list, so
        // only the forward tiles are spread from. The tile at forward index i spreads i tiles to
        // each side, with each direction stopping at a closed tile. With every tile open, the
        // blast covers 1 + 3 + 5 = 9 tiles in a widening wedge.
        int tileCoordinateListCount = tileCoordinateList.Count;
        for (int index = 0; index < tileCoordinateListCount; index++)
        {
            Vector3Int tileCoordinate = tileCoordinateList[index];
            for (int sideIndex = 0; sideIndex < index; sideIndex++)
            {
                tileCoordinate = SuperMapUtils.GetAdjacentTileCoordinatesInDirection(tileCoordinate, sideMovementVectorA);
                if (!boundaryMap[tileCoordinate.x, -tileCoordinate.y])
                {
                    // This is not an open path
                    break;
                }
                tileCoordinateList.Add(tileCoordinate);
            }
            // Starts again from the forward tile before spreading the other way.
            tileCoordinate = tileCoordinateList[index];
            for (int sideIndex = 0; sideIndex < index; sideIndex++)
            {
                tileCoordinate = SuperMapUtils.GetAdjacentTileCoordinatesInDirection(tileCoordinate, sideMovementVectorB);
                if (!boundaryMap[tileCoordinate.x, -tileCoordinate.y])
                {
                    // This is not an open path
                    break;
                }
                tileCoordinateList.Add(tileCoordinate);
            }
        }
        // Every blast tile gets an effect, and each enemy on one takes 10 damage.
        foreach (Vector3Int tileCoordinates in tileCoordinateList)
        {
            CreateAttackAnimation("blast", tileCoordinates, 0.75f);
            CollidableObjectController collidableObject = GameUtils.GetCollidableObject(tileCoordinates);
            if (collidableObject != null && typeof(EnemyController).IsInstanceOfType(collidableObject))
            {
                EnemyController enemyObject = (EnemyController)collidableObject;
                enemyObject.ApplyDamage(10);
            }
        }
        this.audioSource.Play();
    }

    private bool CanMove(Vector3 inputVector)
    {
        // If the character can move, he must be the player (commander) and not moving or attacking.
        // And the adjacent tile must be empty (not a wall).
        // And the adjacent tile must not be occupied.
        return CharacterActionCoordinator.IsCurrentCharacter(this) &&
            !this.isMoving &&
            !this.isAttacking &&
            (inputVector.x != 0 || inputVector.y != 0) &&
            SuperMapUtils.IsAdjacentTileEmpty(GameUtils.GetWallsTilemap(), this.currentTileCoordinates, inputVector) &&
            GameUtils.GetCollidableObject(SuperMapUtils.GetAdjacentTileCoordinatesInDirection(this.currentTileCoordinates, inputVector)) == null;
    }

    /// <summary>
    /// Unlike CanMove, a neighbour holding an object is allowed, which lets a basic attack reach an
    /// enemy or chest there. A wall ahead blocks every attack, the pushback included.
    /// </summary>
    private bool CanAttack(Vector3 inputVector)
    {
        // If the character can attack, he must be the player (commander) and not moving or attacking.
        // And there must be a direction of attack.
        // The (empty) tile in the direction of attack will be checked in attack logic.
        return CharacterActionCoordinator.IsCurrentCharacter(this) &&
            !this.isMoving &&
            !this.isAttacking &&
            (inputVector.x != 0 || inputVector.y != 0) &&
            SuperMapUtils.IsAdjacentTileEmpty(GameUtils.GetWallsTilemap(), this.currentTileCoordinates, inputVector);
    }

    /// <summary>
    /// The result is zero or a single unit step along one axis, never diagonal, so W and D held
    /// together give (0,1,0).
    /// </summary>
    private Vector3 GetNormalizedInputVector()
    {
        // Up takes priority over right, which takes priority over down, which takes priority over left.
        // I created this priority to match a similar scheme in the enemies' pathfinding.
        // The character will waste less time turning if he checks the input in this priority.
        Vector3 inputVector = new Vector3(0, 0, 0);
        if (Keyboard.current.wKey.ReadValue() > 0 || Keyboard.current.upArrowKey.ReadValue() > 0)
        {
            inputVector.y = 1;
        }
        else if (Keyboard.current.dKey.ReadValue() > 0 || Keyboard.current.rightArrowKey.ReadValue() > 0)
        {
            inputVector.x = 1;
        }
        else if (Keyboard.current.sKey.ReadValue() > 0 || Keyboard.current.downArrowKey.ReadValue() > 0)
        {
            inputVector.y = -1;
        }
        else if (Keyboard.current.aKey.ReadValue() > 0 || Keyboard.current.leftArrowKey.ReadValue() > 0)
        {
            inputVector.x = -1;
        }
        return inputVector;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        Debug.Log("Collided!");
        // Any trigger contact ends the level. With a "topfloor" object in the scene, walking slows
        // to 0.5 and the ending sequence is appended after any pending entries; otherwise the next
        // level is loaded.
        if (GameObject.Find("topfloor") != null)
        {
            this.movementSpeed = 0.5f;
            this.script.Add("pause/1.0");
            this.script.Add("dialog/She must be here...");
            // The two "move" entries walk the player to tile (10,-8) and then to (6,-8) at the
            // slower speed.
            this.script.Add("move/10,-8");
            this.script.Add("pause/2.0");
            this.script.Add("move/6,-8");
            this.script.Add("pause/2.0");
            this.script.Add("dialog/My princess...");
            this.script.Add("pause/2.0");
            this.script.Add("dialog/Daughter...");
            this.script.Add("dialog/Why did you build this fortress around yourself?");
            this.script.Add("dialog/Why does your fear guard you so closely?");
            this.script.Add("pause/2.0");
            this.script.Add("princess/Look_Right");
            this.script.Add("pause/3.0");
            this.script.Add("dialog/Daughter: They...");
            this.script.Add("princess/Look_Left");
            this.script.Add("pause/1.0");
            this.script.Add("dialog/Daughter: They told me I was ugly.");
            this.script.Add("dialog/Who told you this?");
            this.script.Add("pause/1.0");
            this.script.Add("dialog/Daughter: The girls in the village.");
            this.script.Add("pause/2.0");
            this.script.Add("dialog/Daughter: Am I ugly, Papa?");
            this.script.Add("dialog/No, my princess.  You are beautiful.");
            this.script.Add("pause/2.0");
            this.script.Add("princess/Idle");
            this.script.Add("pause/3.0");
            this.script.Add("princess/Look_Right");
            this.script.Add("dialog/Daughter: Do you really believe so?");
            this.script.Add("dialog/With my whole heart.");
            this.script.Add("princess/Idle");
            this.script.Add("pause/3.0");
            this.script.Add("dialog/Daughter, are you ready?");
            this.script.Add("princess/Look_Right");
            this.script.Add("move/8,-9");
            this.script.Add("pause/2.0");
            this.script.Add("remove-stone-1");
            this.script.Add("pause/2.0");
            this.script.Add("move/7,-8");
            this.script.Add("pause/2.0");
            this.script.Add("appear-stone-1");
            this.script.Add("pause/2.0");
            this.script.Add("princess/Idle");
            this.script.Add("pause/5.0");
            this.script.Add("princess/Look_Right");
            this.script.Add("dialog/Daughter: I am beautiful?");
            this.script.Add("dialog/More radiant than the sun.");
            this.script.Add("pause/5.0");
            this.script.Add("princess/Idle");
            this.script.Add("dialog/Daughter: I...");
            this.script.Add("pause/3.0");
            this.script.Add("dialog/Daughter: I... I am beautiful.");
            this.script.Add("pause/3.0");
            this.script.Add("princess/Look_Right");
            // Each stone fades over 5 seconds before the next entry is read, and the 5-second
            // pause after it starts only then.
            this.script.Add("disappate-stone/Stone1");
            this.script.Add("pause/5.0");
            this.script.Add("princess/Idle");
            this.script.Add("dialog/Daughter: I am beautiful.");
            this.script.Add("pause/3.0");
            this.script.Add("disappate-stone/Stone2");
            this.script.Add("pause/5.0");
            this.script.Add("dialog/Daughter: I am beautiful.");
            this.script.Add("pause/3.0");
            this.script.Add("disappate-stone/Stone3");
            this.script.Add("pause/5.0");
            this.script.Add("dialog/Daughter: I am beautiful.");
            this.script.Add("blackout");
            this.script.Add("dialog/You are altogether beautiful, my darling; there is no flaw in you.\n                           Song of Songs 4:7");
            this.script.Add("dialog/                       Unveil\nGame by Jane Doe\nMusic and Sound by John Roe");
            this.script.Add("end");
        }
        else
        {
            LevelManager.GetLevelManager().LoadNextLevel();
        }
    }

    public void SetScript(List<string> newScript)
    {
        // Replaces the pending script outright; Update starts on the new first entry on the next
        // frame that passes its checks.
        this.script = newScript;
    }

}
