using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Enemy unit. On its turn it picks the nearest player, runs A* to that player's tile, stops at
/// most maxMovesNo_ steps along the path, and attacks if a player is adjacent to where it stops.
/// </summary>
public class CharacterNPC : Character
{
    private GameObject targetPlayer_;
    public int enemyId;

    // Awake is called only in script initialization
    private void Awake()
    {
        // call the parent Init method
        Init();

        // fix half height
        halfHeight_ /= 2;

        // set the actual damage of the NPC character
        damage_ = 5f;

        // set the actual maximum health of the NPC character
        maxHealth_ = 90f;

        // set how many maximum number of tiles can they move at once
        maxMovesNo_ = 2;
    }

    void Update()
    {
        Debug.DrawRay(transform.position, transform.forward);
        if (!turn_) // if it's not an turn of current character
        {
            animator.SetBool(SNEAK_TRIGGER, false);
            return;
        }

        if (!isMoving_) // if the character is not already moving
        {
            // FindPathAStar ends in MoveToTile, which sets isMoving_, so this planning branch runs
            // only once per turn.
            FindNearestTarget();
            CalculatePath();
            FindSelectableTiles();
            // The FindSelectableTiles pass reset every tile, so the target highlight is set again
            // here. The path is already held in pathSelected_ and survives the reset.
            actualTargetTile_.target_ = true;
            // GetCurrentTile in that pass marked the start tile as occupied again, so it is
            // cleared while the enemy leaves.
            tileOn_.entityOn_ = null;
        }
        else // if it's already moving
        {
            animator.SetBool(SNEAK_TRIGGER, true);
            Move();
        }
    }

    // method that implements calling of the pathfinding algorithm
    private void CalculatePath()
    {
        Tile targetTile = GetTargetTile(targetPlayer_);
        FindPathAStar(targetTile);
    }

    // method that locates the nearest Player character
    private void FindNearestTarget()
    {
        // Straight-line distance decides the choice, so the chosen player may be farther away by
        // path.
        CharacterPlayer[] players = GameObject.FindObjectsOfType<CharacterPlayer>();
        List<GameObject> targets = new List<GameObject>(players.Select(player => player.gameObject));

        GameObject nearestTarget = null;
        float nearestTargetDistance = Mathf.Infinity;

        foreach(GameObject target in targets)
        {
            float targetDistance = Vector3.Distance(transform.position, target.transform.position);
            
            if (targetDistance < nearestTargetDistance)
            {
                nearestTargetDistance = targetDistance;
                nearestTarget = target;
            }
        }

        // This stores the player's GameObject. CalculatePath finds the tile under it by raycast.
        targetPlayer_ = nearestTarget;
    }

    // implementation of A* pathfinding algorithm
    protected void FindPathAStar(Tile target)
    {
        // The target tile is passed in so it can be a neighbour although a player occupies it.
        // Without this, A* could never reach it.
        ComputeAdjacencyLists(target);
        GetCurrentTile();

        List<Tile> queue = new List<Tile>();
        List<Tile> processed = new List<Tile>();

        queue.Add(tileOn_);

        // weight_ is 0 after the reset, so the start tile's score is only the straight-line
        // estimate.
        tileOn_.totalWeight_ = Vector3.Distance(tileOn_.transform.position, target.transform.position);

        while (queue.Count > 0)
        {
            Tile queueTile = FindLowestWeight(queue); // get the lowest weight value tile
            processed.Add(queueTile); // add the processed tile to not go through it again

            if (queueTile == target) // if the tile equals the target tile
            {
                // The target tile holds the player, so the walk ends at the target's parent or
                // earlier.
                actualTargetTile_ = FindEndTile(queueTile); // find the end tile
                MoveToTile(actualTargetTile_);

                // if there is a possible attack in the actual target tile
                List<Tile> selTiles = new List<Tile>(actualTargetTile_.adjacencyList_.Where(adjTile => adjTile.entityOn_ != null && adjTile.entityOn_.GetComponent<CharacterPlayer>() != null));
               
                // Only queues the attack. It fires when Move finishes at the end tile.
                if(selTiles.Count() > 0) AttackAtTile(selTiles.FirstOrDefault(), actualTargetTile_);
                
                return; // end the method
            }

            foreach (Tile adjTile in queueTile.adjacencyList_)
            {
                // if a Tile is already processed, skip it
                if (processed.Contains(adjTile)) continue;
                
                if (queue.Contains(adjTile)) // if the current tile is in queue
                {
                    // Cost so far is the parent's weight_ plus the step length, which is 1 between
                    // grid neighbours.
                    float totalWeightTemp = queueTile.weight_ + Vector3.Distance(adjTile.transform.position, queueTile.transform.position);
                    if (totalWeightTemp < adjTile.weight_) // if the total weight of a tile is bigger than the processed one, set it to the queue one
                    {
                        adjTile.parent_ = queueTile;
                        adjTile.weight_ = totalWeightTemp;
                        adjTile.totalWeight_ = adjTile.weight_ + Vector3.Distance(adjTile.transform.position, target.transform.position);
                    }
                }
                else // if the tile is not in queue
                {
                    adjTile.parent_ = queueTile;
                    adjTile.weight_ = queueTile.weight_ + Vector3.Distance(adjTile.transform.position, queueTile.transform.position);
                    // Estimate is the straight-line distance to the target. Score = cost +
                    // estimate; for example, 2 steps taken and 3 remaining gives 5.
                    adjTile.totalWeight_ = Vector3.Distance(adjTile.transform.position, target.transform.position);

                    adjTile.totalWeight_ = adjTile.weight_ + adjTile.totalWeight_;

                    queue.Add(adjTile); // add the tile to the queue
                }
            }
        }

        Debug.Log("Path not found");
        // With no path the enemy stays on its tile, and that walk ends its turn.
        actualTargetTile_ = tileOn_;
        MoveToTile(actualTargetTile_);
    }

    // find the endpoint position the character can reach this turn; the path is followed back from the target,
    // so the end tile is the target's parent or, for a longer path, the tile at the maximum move distance
    protected Tile FindEndTile(Tile t)
    {
        // The stack holds the tiles from the start up to the target's parent, with the start on
        // top.
        Stack<Tile> tileStack = new Stack<Tile>();

        Tile next = t.parent_;
        while (next != null)
        {
            tileStack.Push(next);
            next = next.parent_;
        }

        // if the stack with tiles is smaller than the actual maximum number of tiles that an NPC character can move
        if (tileStack.Count <= maxMovesNo_) 
        {
            return t.parent_;
        }

        Tile tile = null;
        // Pops the start plus maxMovesNo_ tiles. With 2 moves on the path start, A, B, C, target,
        // this returns B.
        for (int i = 0; i <= maxMovesNo_; ++i)
        {
            tile = tileStack.Pop();
        }

        return tile;
    }

    // dying
    public override void Die()
    {
        // RemoveUnit runs before Destroy and loads the win scene when this was the last
        // "AICharacter".
        TurnManager.instance_.RemoveUnit(this);
        Destroy(gameObject);
    }
}
