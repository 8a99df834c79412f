using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

/// <summary>
/// Spawns the grid and the units, then runs turns team by team. Each unit with the current tag acts
/// once, in registration order, before the next tag's units act.
/// </summary>
public class TurnManager : MonoBehaviour
{
    // map instance from a TurnManager
    public static TurnManager instance_;
    List<Tile> map_ = new List<Tile>();
    public int mapSize_ = 11;
    public int turn = 1;

    // prefabs
    public GameObject TilePrefab;
    public GameObject UserPlayer1Prefab;
    public GameObject UserPlayer2Prefab;
    public GameObject AIPlayerPrefab;


    /// <summary>
    /// Units are grouped by GameObject tag. turnKey_ holds each tag once, and the tag at its front
    /// is the team now acting.
    /// </summary>
    private Dictionary<string, List<Character>> units_ = new Dictionary<string, List<Character>>();
    private Queue<string> turnKey_ = new Queue<string>(); // queue of keys that specify whose turn it is of the characters

    private Queue<Character> turnTeam_ = new Queue<Character>();

    // Awake is called only in script initialization
    void Awake()
    {
        // Set before units spawn, because their Init registers them through instance_.
        instance_ = this;
        generateMap();
        generatePlayers();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // init the turn for the NPC characters and the Player characters
        if(turnTeam_.Count == 0)
        {
            // An empty queue means the next team's units are loaded. This also starts the very
            // first turn.
            InitTeamTurnQueue();
        }
    }

    // method that starts and ends turns
    private void InitTeamTurnQueue()
    {
        List<Character> teamList = units_[turnKey_.Peek()]; // by the string comparison of current team tag
        foreach (Character character in teamList)
        {
            turnTeam_.Enqueue(character);
        }
        StartTurn();
    }

    public void StartTurn()
    {
        if(turnTeam_.Count > 0)
        {
            // Only the unit at the front acts. It stays queued until its EndTurn.
            turnTeam_.Peek().BeginTurn();
        }
    }

    public void EndTurn()
    {
        // Called by the acting unit when its move finishes.
        Character unit = turnTeam_.Dequeue();
        unit.EndTurn();

        if(turnTeam_.Count > 0)
        {
            StartTurn();
        }
        else
        {
            // The tag rotates to the back so teams alternate. turn counts completed team
            // rotations.
            string team = turnKey_.Dequeue();
            turnKey_.Enqueue(team);
            InitTeamTurnQueue();
            turn += 1;
        }
    }

    // adding and removing Player Units
    public void AddUnit(Character unit)
    {
        List<Character> list;

        // The first unit with a new tag creates its list and adds the tag to the rotation, so team
        // order follows the order in which units spawn.
        if (!units_.ContainsKey(unit.tag))
        {
            list = new List<Character>();
            units_[unit.tag] = list;
            if (!turnKey_.Contains(unit.tag))
            {
                turnKey_.Enqueue(unit.tag);
            }
        }
        else
            list = units_[unit.tag];
        list.Add(unit);
    }

    // removal of a Unit
    public void RemoveUnit(Character unit)
    {
        List<Character> list = units_[unit.tag];
        list.Remove(unit);

        // if the AI Character has no units left, go to the 'You Win' screen
        if(units_["AICharacter"].Count == 0)
        {
            // Reads the list by the name "AICharacter", so enemies must carry that tag.
            MySceneManager.instance_.WinScreen();
        }
    }

    // generating a squared map
    void generateMap()
    {
        map_ = new List<Tile>();

        // the map needs to be mapSize by mapSize big
        for (int i = 0; i < mapSize_; ++i)
        {
            for (int j = 0; j < mapSize_; ++j)
            {
                // With mapSize_ 11 the offset is 5, so tiles span x and z from 5 to 15, one unit
                // apart. CheckTile relies on that spacing.
                Tile tile = Instantiate(TilePrefab, new Vector3(i + Mathf.Floor(mapSize_ / 2), 0, j + Mathf.Floor(mapSize_ / 2)), Quaternion.Euler(new Vector3())).GetComponent<Tile>();
                tile.gridPosition_ = new Vector2(i, j);
                map_.Add(tile);
            }
        }
    }

    // generatePlayers
    void generatePlayers()
    {
        // With mapSize_ 11, the players start at x 10 and 11 with z 5, and the enemies start at
        // (10, 6) and (11, 9). A height of 1.5 keeps each unit within the 2-unit downward raycast
        // to its tile.
        GameObject user1 = Instantiate(instance_.UserPlayer1Prefab, new Vector3(5 + Mathf.Floor(instance_.mapSize_ / 2), 1.5f, Mathf.Floor(instance_.mapSize_ / 2)), Quaternion.Euler(new Vector3()));
        GameObject user2 = Instantiate(instance_.UserPlayer2Prefab, new Vector3(6 + Mathf.Floor(instance_.mapSize_ / 2), 1.5f, Mathf.Floor(instance_.mapSize_ / 2)), Quaternion.Euler(new Vector3()));

        GameObject AICharacter = Instantiate(instance_.AIPlayerPrefab, new Vector3(5 + Mathf.Floor(instance_.mapSize_ / 2), 1.5f, 11 - Mathf.Floor(instance_.mapSize_ / 2)), Quaternion.Euler(new Vector3()));
        AICharacter.GetComponent<CharacterNPC>().enemyId = 1;
        Debug.Log(AICharacter.GetComponent<CharacterNPC>().enemyId);

        AICharacter = Instantiate(instance_.AIPlayerPrefab, new Vector3(6 + Mathf.Floor(instance_.mapSize_ / 2), 1.5f, 14 - Mathf.Floor(instance_.mapSize_ / 2)), Quaternion.Euler(new Vector3()));
        AICharacter.GetComponent<CharacterNPC>().enemyId = 2;
        Debug.Log(AICharacter.GetComponent<CharacterNPC>().enemyId);
    }
}
