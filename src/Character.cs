using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Base for player and enemy units. It holds the grid search state, follows a stack of tiles when
/// moving, and resolves attacks. Subclasses call Init from Awake and then set damage_ and
/// maxHealth_.
/// </summary>
public class Character : MonoBehaviour
{

    // player data
    private GameObject[] allTiles_;
    public Tile tileOn_; // tile under player or tile on which player is currently on    
    protected float damage_; // how much damage the player does
    protected float maxHealth_; // the maximum health the player will have
    public bool turn_ = false; // flag used for managing turns
    public Tile actualTargetTile_; // what will be the actual target tile towards will character move

    //create tile collection
    protected HashSet<Tile> selectableTiles_ = new HashSet<Tile>();

    // path collection
    protected Stack<Tile> pathSelected_ = new Stack<Tile>();

    // movement related variables
    public bool isMoving_ = false;
    public int maxMovesNo_ = 5;
    protected int movesLeftNo_ = 5;
    public float moveSpeed_ = 2f;
    Vector3 velocity_ = new Vector3();
    Vector3 heading_ = new Vector3();
    public float halfHeight_ = 0;

    // attack logic
    public Character attackTarget_ = null;
    public bool isAttacking_ = false;

    // animations
    protected Animator animator;
    protected const string SNEAK_TRIGGER = "Sneak";
    private const string OUCH_TRIGGER = "Hit";
    private const string ATTACK_TRIGGER = "Attack";

    // Character initialization method
    protected void Init()
    {
        // get all Tiles
        allTiles_ = GameObject.FindGameObjectsWithTag("Tile");

        // calculate the distance between Player and ground
        halfHeight_ = GetComponent<Collider>().bounds.extents.y;

        animator = gameObject.GetComponent<Animator>();

        // get the current tile
        GetCurrentTile();

        // add this player to the players list in order to work with turn manager
        TurnManager.instance_.AddUnit(this);
    }

    // get a tile under a character
    public void GetCurrentTile()
    {
        // GetTargetTile returns null when no tile lies within 2 units below, so this method needs
        // the character to be standing over a tile.
        tileOn_ = GetTargetTile(gameObject);
        tileOn_.current_ = true;
        tileOn_.entityOn_ = gameObject;
    }

    // Get the Tile that the character is on
    public Tile GetTargetTile(GameObject target)
    {
        RaycastHit hit;
        Tile tile = null;

        // Casts straight down for at most 2 units. Only a collider carrying a Tile component gives
        // a result.
        if (Physics.Raycast(target.transform.position, -Vector3.up, out hit, 2f)) // if hit a Tile object
        {
            tile = hit.collider.GetComponent<Tile>();
        }

        return tile;
    }

    // compute the neighbours of every tile on the map
    public void ComputeAdjacencyLists(Tile target)
    {
        // Each tile resets its search state and rebuilds its neighbour list through FindNeighbors.
        // This must run before every BFS or A* pass. A non-null target lets that tile be a
        // neighbour even while something stands on it.
        foreach (GameObject tileObject in allTiles_)
        {
            Tile tile = tileObject.GetComponent<Tile>();
            tile.FindNeighbors(target);
        }
    }

    /**
     * A method that implements BFS(Breadth-First-Search), which sets the tile->parent to be equal with the tile from where
     * the tile was processed.
     * This way we can get a starting point and track a path that has to be followed to reach a target.
     * The algorithm also tracks how many tiles where processed
     */
    public void FindSelectableTiles()
    {
        // With a null target, tiles that have something above them are left out of the neighbour
        // lists, so occupied tiles are never reached.
        ComputeAdjacencyLists(null);
        GetCurrentTile();

        Queue<Tile> queue = new Queue<Tile>(); // queue used for BFS algorithm

        queue.Enqueue(tileOn_); // add the tile from the Character on in the queue first
        // The start tile is marked visited before the loop so that its neighbours never enqueue it
        // again.
        tileOn_.visited_ = true;

        // processing the queue until it is empty
        while (queue.Count > 0)
        {
            Tile tile = queue.Dequeue();
            selectableTiles_.Add(tile);
            tile.selectable_ = true;

            // Tiles at distance maxMovesNo_ are selectable but are not expanded. With 5 moves, the
            // reachable area extends exactly 5 steps from the start, counting from distance 0.
            if (tile.distance_ < maxMovesNo_)
            {
                // Tile adjacency tiles proccessing
                foreach (Tile adjTile in tile.adjacencyList_)
                {
                    if (!adjTile.visited_)
                    {
                        adjTile.parent_ = tile;
                        adjTile.visited_ = true;
                        adjTile.distance_ = 1 + tile.distance_;
                        queue.Enqueue(adjTile);
                    }
                }
            }
        }
    }

    // Method that defines the movement of a character towards a tile
    public void MoveToTile(Tile tile)
    {
        pathSelected_.Clear();
        // The starting tile is freed at once, so it shows as empty while this unit walks away.
        tileOn_.entityOn_ = null;
        tile.target_ = true;
        isMoving_ = true;

        // Follows parent_ links back to the start tile, which has no parent. The start tile
        // therefore ends up on top of the stack and is the first one reached.
        Tile next = tile;

        // form a stack out of the tiles that have to be processed
        while (next != null)
        {
            pathSelected_.Push(next);
            next = next.parent_;
        }
    }

    // main method which actually moves a character along the selected path
    public void Move()
    {
        if (pathSelected_.Count > 0)
        {
            Tile tile = pathSelected_.Peek();
            Vector3 targetPosition = tile.transform.position;
            // The target height is the tile centre plus the tile's half height plus 2 *
            // halfHeight_, so the unit stands on the surface.
            targetPosition.y += (2 * halfHeight_) + tile.GetComponent<Collider>().bounds.extents.y;

            // Within 0.05 units the position snaps exactly onto the tile, and then the next tile
            // is taken.
            if (Vector3.Distance(transform.position, targetPosition) >= .05f)
            {
                CalculateHeading(targetPosition);
                SetHorizotalVelocity();


                // apply movement to character
                if (gameObject.GetComponent<CharacterNPC>()) // if it's an enemy, just change the heading towards Vector3.forward
                {
                    transform.forward = heading_;
                }
                else // if it's a player, reverse the heading
                {
                    // Player models face opposite to enemy models, so the heading is flipped for
                    // them.
                    transform.forward = -heading_;
                }

                // change position in the deltaTime
                transform.position += velocity_ * Time.deltaTime;
            }
            else // make Tile final position to the size of it + the height of the character in order not to overlay
            {
                transform.position = targetPosition;
                pathSelected_.Pop();
            }
        }
        else // if no tiles are left to move through, reset all tiles and change the turn
        {
            // Arrival order: clear the highlights, register on the new tile, resolve any queued
            // attack, and only then pass the turn.
            RemoveSelectableTiles();
            GetCurrentTile();
            isMoving_ = false;

            StopMovingAnimation();
            Attack();

            TurnManager.instance_.EndTurn();
        }
    }

    // method used for reseting all tile states
    protected void RemoveSelectableTiles()
    {
        // set all tiles to not target or current state
        if (tileOn_ != null)
        {
            tileOn_.current_ = false;
            tileOn_ = null;
        }

        foreach (Tile tile in selectableTiles_)
        {
            tile.Reset();
        }
        selectableTiles_.Clear();
    }

    // method that calculates the heading that a character needs to follow
    void CalculateHeading(Vector3 target)
    {
        heading_ = target - transform.position;
        heading_.Normalize();
    }

    // method that sets the velocity along the heading
    void SetHorizotalVelocity()
    {
        velocity_ = heading_ * moveSpeed_;
    }
    /// <summary>
    /// Removes and returns the entry with the smallest totalWeight_. On a tie the earliest entry
    /// wins. The list must not be empty.
    /// </summary>
    protected Tile FindLowestWeight(List<Tile> list)
    {
        Tile minWeightTile = list[0];

        foreach (Tile tile in list)
        {
            if (tile.totalWeight_ < minWeightTile.totalWeight_)
            {
                minWeightTile = tile;
            }
        }

        list.Remove(minWeightTile);

        return minWeightTile;
    }

    // attack with a character logic
    public void AttackAtTile(Tile enemyTile, Tile attackPosition)
    {
        // Only records the target here. Damage is dealt in Attack once the movement finishes.
        attackTarget_ = enemyTile.entityOn_.GetComponent<Character>();
        isAttacking_ = true;
    }

    // method that attacks the target and it's triggered through the movement of the attacker, because offensive variable of isAttacking_ is 
    // set to true only when a Player or an enemy reaches a neighbour tile of the target tile
    public void Attack()
    {
        if (isAttacking_)
        {
            if (attackTarget_ != null) // if the attackTarget is not null
            {
                attackTarget_.TakeDamage(this);
                transform.forward = attackTarget_.transform.position - transform.position;
                animator.SetTrigger(ATTACK_TRIGGER);
                // The attack state is cleared after the strike, so a queued attack hits only once.
                isAttacking_ = false;
                attackTarget_ = null;
            }
        }
    }

    // taking damage and triggering animation from attack
    public void TakeDamage(Character attacker)
    {
        transform.forward = transform.position - attacker.transform.position; // make the character reverse to the enemy, due to hit animation

        HealthSystem healthSystem = GetComponent<HealthSystem>();

        Debug.Log("Health before attack: " + this + " " + healthSystem.currentHealth_);
        // HealthSystem calls Die when health reaches zero or below, which removes this unit from
        // the turn order.
        healthSystem.TakeDamage(attacker.damage_);
        Debug.Log("Health after attack: " + this + " " + healthSystem.currentHealth_);

        animator.SetTrigger(OUCH_TRIGGER);
    }

    public void BeginTurn()
    {
        turn_ = true;
    }

    public void EndTurn()
    {
        turn_ = false;
    }

    private void OnMouseOver()
    {
        Debug.Log("I'm on Tile with position (" + tileOn_.gridPosition_.x + "," + tileOn_.gridPosition_.y + ")");
    }

    public float GetCharacterDamage()
    {
        return this.damage_;
    }

    public float GetMaxHealth()
    {
        return this.maxHealth_;
    }

    public virtual void Die()
    {
        TurnManager.instance_.RemoveUnit(this);
    }

    protected virtual void StopMovingAnimation()
    {
        animator.SetBool(SNEAK_TRIGGER, false);
    }
}
