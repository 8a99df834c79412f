/*
 * Holds one grid cell's state for movement and pathfinding: neighbours, visit flag, parent and
 * distance for the breadth-first search, A* weights, and the object standing on it. Every frame
 * the colour shows that state, with current first, then target, then free selectable, else white.
 * FindNeighbors clears all search state and rebuilds the neighbour list by probing the four
 * horizontal directions one unit away. It must therefore run before any search reads
 * adjacencyList_.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour
{
    public Vector2 gridPosition_;
    public bool walkable_ = true;
    public bool current_ = false;
    public bool target_ = false;
    public bool selectable_ = false;
    public List<Tile> adjacencyList_ = new List<Tile>();
    public bool visited_ = false;
    public Tile parent_ = null;
    public int distance_ = 0;
    public float totalWeight_ = 0f;
    public float weight_ = 0f;
    public float calcWeight_ = 0f;
    public GameObject entityOn_ = null;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (current_)
        {
            GetComponent<Renderer>().material.color = Color.magenta;
        }
        else if (target_)
        {
            GetComponent<Renderer>().material.color = Color.green;
        }
        else if (selectable_ && entityOn_ == null)
        {
            GetComponent<Renderer>().material.color = Color.red;
        }
        else GetComponent<Renderer>().material.color = Color.white;
    }

    /// <summary>
    /// Leaves entityOn_ and calcWeight_ untouched, so occupancy survives a reset.
    /// </summary>
    public void Reset()
    {
        this.adjacencyList_.Clear();
        this.current_ = false;
        this.target_ = false;
        this.selectable_ = false;
        this.visited_ = false;
        this.parent_ = null;
        this.distance_ = 0;
        this.weight_ = this.totalWeight_ = 0;
    }

    private void OnMouseOver()
    {
        Debug.Log("my position is (" + this.gridPosition_.x + "," + this.gridPosition_.y + ")");
        if (this.entityOn_ != null)
            Debug.Log("Entity on me is: " + this.entityOn_);
    }

    public void FindNeighbors(Tile target)
    {
        this.Reset();

        CheckTile(Vector3.forward, target);
        CheckTile(-Vector3.forward, target);
        CheckTile(Vector3.right, target);
        CheckTile(-Vector3.right, target);
    }

    // check if something is around the current tile and add it to the adjecency list
    public void CheckTile(Vector3 direction, Tile target)
    {
        // A box 0.5 wide and 1 tall around the point one unit away, small enough to catch only the
        // tile at that grid step.
        Vector3 halfExtents = new Vector3(0.25f, 0.5f, 0.25f); // skim a little bit beyond the surface of the tile in order to hit it

        Collider[] colliders = Physics.OverlapBox(transform.position + direction, halfExtents); // parameters: start positoin, hit box size

        foreach (Collider collider in colliders)
        {
            Tile tile = collider.GetComponent<Tile>();

            if (tile != null && tile.walkable_)
            {
                RaycastHit hit;
                // A tile is a neighbour only if nothing lies within one unit above it, unless it
                // is the passed target, which lets a search end on an occupied tile.
                if (!Physics.Raycast(tile.transform.position, Vector3.up, out hit, 1) || tile == target)
                {
                    this.adjacencyList_.Add(tile);
                }

            }
        }
    }
}
