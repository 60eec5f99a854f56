/*
 * AI enemy that builds its sprite and animator at start and joins the shared turn queue. When it
 * reaches the head of that queue, it steps one tile toward the player along a path, attacks if the
 * player blocks the step, or passes the turn. A started move releases the turn only in
 * onTileArrival, so queued turns don't overlap.
 */
using System.Collections.Generic;
using UnityEngine;
using SuperTiled2Unity;
using Dorterex;
using Dorterex.SuperTiled2Unity;

// ########################################################################
// Controller for all AI enemies to determine how to move
public class EnemyController : CharacterTileMovementController
{
    private bool isMoving;
    private bool isAttacking;
    private int hitPoints;

    private Animator animator;

    protected override void Start()
    {
        this.tileDimension = GameUtils.TILE_WIDTH;

        this.gameObject.tag = "CollidableObject";

        SuperCustomProperties customPropertiesContainer = this.GetComponentInParent<SuperTiled2Unity.SuperCustomProperties>();
        foreach (SuperTiled2Unity.CustomProperty property in customPropertiesContainer.m_Properties)
        {
            if (property.m_Name == "startingTileCoordinates")
            {
                string[] coordinates = property.m_Value.Split(',');
                int coordinatesX = int.Parse(coordinates[0]);
                int coordinatesY = int.Parse(coordinates[1]);
                Debug.Log(coordinatesX + "," + coordinatesY);

                this.startingTileCoordinates = new Vector3Int(coordinatesX, coordinatesY, 0);
            }
        }

        this.gameObject.AddComponent<SpriteRenderer>();
        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 4;

        this.gameObject.AddComponent<Animator>();
        this.animator = this.gameObject.GetComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load("Sprites/enemy") as RuntimeAnimatorController;
        animator.Play("Idle");

        this.movementSpeed = 1.5f;

        // Registered at the tail, so a newly set up enemy acts after all enemies already queued.
        CharacterActionCoordinator.AddCharacter(this);
        this.isMoving = false;
        this.isAttacking = false;
        // Ten hit points: damage of 4 per hit leaves 6, then 2, and the third hit kills.
        this.hitPoints = 10;

        base.Start();

        this.gameObject.transform.localPosition = this.currentTileCoordinates.GetPositionVector(GameUtils.TILE_WIDTH) - new Vector3(0, 0.08f, 0);
	}
	
	// Update is called once per frame
	void Update()
    {
        // While walking, the animator faces the move direction; while idle, it faces the player
        // using the tile difference.
        if (this.isMoving)
        {
            animator.SetFloat("Horizontal", this.movementVector.x);
            animator.SetFloat("Vertical", this.movementVector.y);        
            animator.Play("Move");
        }
        else
        {
            Vector3Int diff = GameUtils.GetPlayerController().GetCurrentTileCoordinates() - this.currentTileCoordinates;
            animator.SetFloat("Horizontal", diff.x);
            animator.SetFloat("Vertical", diff.y);
        }

        // A turn starts only for the queue head that isn't already mid-step, so a walking enemy
        // never plans again before it arrives.
        if (CharacterActionCoordinator.IsCurrentCharacter(this) && !this.isMoving)
        {
            Vector3Int playerTileCoordinates = GameUtils.GetPlayerController().GetCurrentTileCoordinates();

            bool[,] wallsBoundaryMap = GameUtils.GetWallsBoundaryMap(true);
            // The enemy's own cell and the player's cell are forced to true in this map because
            // the path starts and ends there; y is negated because tile y coordinates are stored
            // as negative values.
            wallsBoundaryMap[this.currentTileCoordinates.x, -this.currentTileCoordinates.y] = true;
            wallsBoundaryMap[playerTileCoordinates.x, -playerTileCoordinates.y] = true;

            List<Vector3Int> tilePath = SuperMapUtils.GetTileCoordinatePath(wallsBoundaryMap, this.currentTileCoordinates, playerTileCoordinates);

            // If no path can be found, then try it with access to all boundaries to see if a path exists.  If so, then the
            // path is currently blocked at the moment but can succeed given enough wait time and backtracking from other enemies.
            if (tilePath.Count == 0)
            {
                tilePath = SuperMapUtils.GetTileCoordinatePath(GameUtils.GetWallsBoundaryMap(), this.currentTileCoordinates, playerTileCoordinates);
            }

            if (tilePath.Count > 0)
            {
                // The first path entry is the next step, so subtracting the current tile gives a
                // one-tile direction.
                Vector3 directionVector = tilePath[0] - this.currentTileCoordinates;
                Vector3Int newTileCoordinates = this.currentTileCoordinates.GetAdjacentTileCoordinatesInDirection(directionVector);

                // An empty target tile starts the step and keeps the turn until onTileArrival. An
                // occupied one ends the turn now, with an attack only if the occupant is the
                // player, so a fallback path blocked by another enemy just waits a round.
                if (GameUtils.GetCollidableObject(newTileCoordinates) == null)
                {
                    this.isMoving = true;
                    this.movementVector = directionVector;
                }
                else
                {
                    if (GameUtils.GetCollidableObject(newTileCoordinates).name == "Player")
                    {
                        Debug.Log(this + ": Attack!");
                        Vector3Int diff = GameUtils.GetPlayerController().GetCurrentTileCoordinates() - this.currentTileCoordinates;
                        animator.SetFloat("Horizontal", diff.x);
                        animator.SetFloat("Vertical", diff.y);
                        animator.Play("Attack");
                        // Each attack deals 2 damage and passes this enemy's tile along with the
                        // amount.
                        GameUtils.GetPlayerController().ApplyDamage(2, this.currentTileCoordinates);
                    }

                    CharacterActionCoordinator.NotifyActionCompleted(this);
                }
            }
            else
            {
                // With no path even through the full map, the turn is given up rather than holding
                // the queue.
                CharacterActionCoordinator.NotifyActionCompleted(this);
            }
        }

        DebugUtils.DrawTileBorder(this.GetCurrentTileCoordinates());

        Debug.DrawLine(this.transform.localPosition, new Vector3(this.transform.localPosition.x + this.tileDimension, this.transform.localPosition.y, 0), Color.white);
	}

    override protected void onTileArrival()
    {
        this.isMoving = false;
        // After a pushback this call is ignored unless this enemy is the queue head.
        CharacterActionCoordinator.NotifyActionCompleted(this);
    }

    void OnDestroy()
    {
        // Removing an enemy that was already removed on death is harmless, since LinkedList.Remove
        // just returns false.
        CharacterActionCoordinator.RemoveCharacter(this);
    }

    public void ApplyDamage(int damage)
    {
        this.hitPoints -= damage;

        if (this.hitPoints <= 0)
        {
            animator.Play("Death");
            // Removed at once, so a dying enemy takes no turn during the 0.45-second death
            // animation before it is destroyed.
            CharacterActionCoordinator.RemoveCharacter(this);

            GameObject.Destroy(this.gameObject, 0.45f);
        }
        else
        {
            Vector3Int diff = GameUtils.GetPlayerController().GetCurrentTileCoordinates() - this.currentTileCoordinates;
            animator.SetFloat("Damage_Horizontal", diff.x);
            animator.SetFloat("Damage_Vertical", diff.y);
            animator.Play("Damaged");
        }
    }

    public void ApplyPushback(Vector3 pushbackVector)
    {
        Vector3Int newTileCoordinates = this.currentTileCoordinates.GetAdjacentTileCoordinatesInDirection(pushbackVector);
        if (GameUtils.GetCollidableObject(newTileCoordinates) == null)
        {
            this.isMoving = true;
            // A pushback into an occupied tile is dropped; otherwise it reuses the normal move,
            // which ends in onTileArrival.
            this.movementVector = pushbackVector;
        }
    }
}
