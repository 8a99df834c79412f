using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Assertions;

/// <summary>
/// Player-controlled unit. On its turn it highlights the reachable tiles and waits for a left click
/// to move or to attack.
/// </summary>
public class CharacterPlayer : Character
{
    private const string IDLE_TRIGGER = "Idle";

    // Awake is called only in script initialization
    void Awake()
    {
        Init();

        damage_ = 10f;
        maxHealth_ = 100f;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Debug.DrawRay(transform.position, transform.forward);

        if (!turn_)
        {
            animator.SetBool(SNEAK_TRIGGER, false);
            return;
        }

        if (!isMoving_)
        {
            // Runs every frame while the unit waits, and each pass resets all tiles before
            // highlighting again.
            FindSelectableTiles();
            CheckMouse();
        }
        else
        {
            animator.SetBool(SNEAK_TRIGGER, true);
            Move();
        }
    }

    // method that checks the mouse and triggers move and attack animations depending if a user has clicked on a valid tile or enemy
    void CheckMouse()
    {
        if(Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.tag == "Tile")
                {
                    Tile tile = hit.collider.GetComponent<Tile>();
                    // Only tiles in this turn's BFS range that no unit occupies accept a move.
                    if (tile.selectable_)
                    {
                        if (tile.entityOn_ == null)
                        {
                            MoveToTile(tile);
                        }
                    }
                }
                else if (hit.collider.gameObject.GetComponent<CharacterNPC>() != null)
                {
                    Tile enemyTile = hit.collider.GetComponent<Character>().tileOn_;
                    // A grid distance of at most 1 keeps only the enemy's orthogonal neighbours.
                    // Diagonals are about 1.41 away.
                    List <Tile> selTiles = new List <Tile>(selectableTiles_.Where(selTile => Vector2.Distance(selTile.gridPosition_, enemyTile.gridPosition_) <= 1f));
                    if (selTiles.Count > 0)
                    {
                        // The attack is recorded before moving and is dealt when Move reaches the
                        // end of the path.
                        AttackAtTile(enemyTile, selTiles.FirstOrDefault());
                        MoveToTile(selTiles.FirstOrDefault());
                    }
                }
            }
        }
    }

    // dying method
    public override void Die()
    {
        TurnManager.instance_.RemoveUnit(this);
        // The death of any one player unit ends the game.
        MySceneManager.instance_.GameOver();
        Destroy(gameObject);
    }
}
