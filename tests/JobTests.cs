using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The jobs of the design, played through the scenes that play builds. The engine's state
// is global: the tests of this one class run one at a time, each from a freshly loaded scene.
public class JobTests
{
    static CharacterPlayer Player(int number) => Object.FindObjectsOfType<CharacterPlayer>().Single(p => p.tag == "Player" + number);
    static CharacterNPC Enemy(int id) => Object.FindObjectsOfType<CharacterNPC>().SingleOrDefault(e => e.enemyId == id);
    static float Health(Character unit) => unit.GetComponent<HealthSystem>().currentHealth_;
    static (float, float) At(Character unit) => (unit.transform.position.x, unit.transform.position.z);
    static Tile TileAt(int x, int z) => Object.FindObjectsOfType<Tile>().Single(t => t.transform.position.x == x && t.transform.position.z == z);
    static Color Colour(int x, int z) => TileAt(x, z).GetComponent<Renderer>().material.color;
    static string SceneName => SceneManager.GetActiveScene().name;
    static string[] Texts() => Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => t.text).ToArray();

    // plays the commands as typed into play, and returns what the game logged
    static string Play(params string[] commands)
    {
        // Console.Out is put back in finally, so a command that throws doesn't leave the console
        // redirected.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            foreach (string command in commands)
            {
                Game.Command(command);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void BattleStartsWithBoardUnitsAndBars()
    {
        Game.Load(2);
        Tile[] tiles = Object.FindObjectsOfType<Tile>();
        // The board is 11 by 11. Grid (0,0) sits at world (5,5), so x and z each run from 5 to 15.
        Assert.Equal(121, tiles.Length);
        Assert.All(tiles, t => Assert.Equal((t.gridPosition_.x + 5, t.gridPosition_.y + 5), (t.transform.position.x, t.transform.position.z)));
        Assert.Equal(121, tiles.Select(t => (t.transform.position.x, t.transform.position.z)).Distinct().Count(p => p.x >= 5 && p.x <= 15 && p.z >= 5 && p.z <= 15));
        Assert.Equal((10f, 5f), At(Player(1)));
        Assert.Equal((11f, 5f), At(Player(2)));
        Assert.Equal((10f, 6f), At(Enemy(1)));
        Assert.Equal((11f, 9f), At(Enemy(2)));
        Assert.Equal(new[] { "100", "100", "Turn: 1", "90", "90" }, Texts());
    }

    [Fact]
    public void TeamsTakeTurnsInSpawnOrderAndTheCounterRises()
    {
        Game.Load(2);
        Assert.True(Player(1).turn_);
        Play("click 9 5");
        Assert.True(Player(2).turn_);
        Assert.Equal(2, TurnManager.instance_.turn);

        // Player2 steps right; who acts is read frame by frame until Player1 acts again
        Engine.Mouse(12, 5, true);
        List<string> order = new List<string>();
        // Frames are stepped by hand rather than through Run, so each holder of the turn is seen.
        // Only changes are recorded, and the loop stops at Player1 or after 1000 frames.
        for (int frame = 0; frame < 1000 && order.LastOrDefault() != "Player1"; frame++)
        {
            Engine.Frame();
            Character acting = Object.FindObjectsOfType<Character>().FirstOrDefault(c => c.turn_);
            string name = acting is CharacterNPC npc ? "enemy " + npc.enemyId : acting?.tag;
            if (name != null && name != order.LastOrDefault())
            {
                order.Add(name);
            }
        }
        Assert.Equal(new[] { "Player2", "enemy 1", "enemy 2", "Player1" }, order);
        Assert.Equal(4, TurnManager.instance_.turn);
    }

    [Fact]
    public void PlayerReachesFiveStepsAroundUnitsAndWalksThere()
    {
        Game.Load(2);
        // Magenta marks the acting unit's tile, red the reachable tiles, and white those out of
        // reach.
        Assert.Equal(Color.magenta, Colour(10, 5));
        Assert.Equal(Color.red, Colour(5, 5));
        Assert.Equal(Color.red, Colour(9, 9));
        Assert.Equal(Color.red, Colour(11, 7));
        // five and four steps away in straight lines, but seven and six around the units
        Assert.Equal(Color.white, Colour(10, 10));
        Assert.Equal(Color.white, Colour(11, 8));

        // A click on an unreachable tile and one on Player2's tile both leave Player1 in place,
        // still holding its turn.
        Play("click 10 10", "click 11 5");
        Assert.Equal((10f, 5f), At(Player(1)));
        Assert.True(Player(1).turn_);

        // the walk keeps to the grid's lines and ends on the clicked tile
        Engine.Mouse(9, 9, true);
        for (int frame = 0; frame < 1000 && Player(1).turn_; frame++)
        {
            Engine.Frame();
            Vector3 at = Player(1).transform.position;
            // On every frame one coordinate is whole to within 0.001, so the walk moves along one
            // axis at a time.
            Assert.True(Math.Abs(at.x - Math.Round(at.x)) < 0.001 || Math.Abs(at.z - Math.Round(at.z)) < 0.001, "off the grid at " + at);
        }
        Assert.Equal((9f, 9f), At(Player(1)));
        Assert.Same(Player(1).gameObject, TileAt(9, 9).entityOn_);
        Assert.Null(TileAt(10, 5).entityOn_);
    }

    [Fact]
    public void PlayerWalksBesideAnEnemyAndStrikes()
    {
        Game.Load(2);
        // enemy 2 has no tile beside it within Player1's reach
        Play("click 11 9");
        Assert.True(Player(1).turn_);
        Assert.Equal(90, Health(Enemy(2)));

        Play("click 9 5");
        string log = Play("click 11 9");
        // Player2 ends next to enemy 2: the x and z distances add up to 1.
        Assert.Equal(1, Math.Abs(Player(2).transform.position.x - 11) + Math.Abs(Player(2).transform.position.z - 9));
        // One strike takes 10, from 90 to 80, and the bar fills 80/90.
        Assert.Equal(80, Health(Enemy(2)));
        Assert.Equal(80f / 90f, Enemy(2).GetComponentInChildren<Image>().fillAmount);
        Assert.Contains("Health before attack: AI(Clone) 90", log);
        Assert.Contains("Health after attack: AI(Clone) 80", log);
        // enemy 2 strikes back last: it turns to Player2, and Player2 turns its back on it
        Vector3 away = Player(2).transform.position - Enemy(2).transform.position;
        // The strike back takes 5 from Player2's 100.
        Assert.Equal(95, Health(Player(2)));
        Assert.Equal(away, Enemy(2).transform.forward);
        Assert.Equal(away, Player(2).transform.forward);
    }

    [Fact]
    public void EnemiesGoForTheNearestPlayerTwoTilesAtMostAndStrikeBesideIt()
    {
        Game.Load(2);
        // Player1 strikes enemy 1 where it stands, Player2 steps right; then the enemies act
        Play("click 10 6", "click 12 5");
        Assert.True(Player(1).turn_);
        // enemy 1 is beside Player1: it stays and strikes
        Assert.Equal((10f, 6f), At(Enemy(1)));
        Assert.Equal(95, Health(Player(1)));
        // enemy 2 is five steps from Player1: it walks two of them and does not strike
        (float x, float z) = At(Enemy(2));
        // From (11,9) it walked 2 steps and stands 3 from Player1 at (10,5), so it is not yet
        // beside it.
        Assert.Equal(2, Math.Abs(x - 11) + Math.Abs(z - 9));
        Assert.Equal(3, Math.Abs(x - 10) + Math.Abs(z - 5));
        Assert.Equal(100, Health(Player(2)));

        // Player2 and enemy 1 wall Player1 into its corner: enemy 2 finds no way, stays, and the turn goes on
        Game.Load(2);
        string log = Play("click 7 5", "click 9 5", "click 6 6", "click 5 5", "click 5 6", "click 5 7", "click 5 5", "click 8 5", "click 6 5", "click 5 6");
        Assert.Contains("Path not found", log);
        Assert.Equal((7f, 5f), At(Enemy(2)));
        Assert.True(Player(1).turn_);
    }

    [Fact]
    public void DeathFreesTheTileAndEndsTheBattle()
    {
        Game.Load(2);
        // key 4 takes 30 from enemy 2: 90 becomes 60 and then 30, and the third press brings it to
        // 0 and removes it.
        Play("key 4", "key 4");
        Assert.NotNull(Enemy(2));
        Play("key 4");
        Assert.Null(Enemy(2));
        Assert.True(TileAt(11, 9).entityOn_ == null);
        // the round goes on without enemy 2
        Play("click 9 5", "click 12 5");
        Assert.True(Player(1).turn_);
        Assert.Equal(4, TurnManager.instance_.turn);

        // key 3 takes 20 from enemy 1. Four presses leave 10, and the fifth kills the last enemy.
        Play("key 3", "key 3", "key 3", "key 3");
        Assert.Equal("Battle", SceneName);
        Play("key 3");
        Assert.Equal("Win Screen", SceneName);

        Game.Load(2);
        // key 2 takes 10 from Player2. Nine presses leave 10, and the tenth ends the battle.
        Play(Enumerable.Repeat("key 2", 9).ToArray());
        Assert.Equal("Battle", SceneName);
        Play("key 2");
        Assert.Equal("Game Over", SceneName);
    }

    [Fact]
    public void DebugKeysHurtTheirUnits()
    {
        Game.Load(2);
        Play("key 1", "key 2", "key 3", "key 4");
        Assert.Equal(new[] { 90f, 90f, 70f, 60f }, new[] { Health(Player(1)), Health(Player(2)), Health(Enemy(1)), Health(Enemy(2)) });
        Assert.Equal(new[] { "90", "90", "Turn: 1", "70", "60" }, Texts());
    }

    [Fact]
    public void CameraTurnsAQuarterEachWay()
    {
        Game.Load(2);
        Play("press TacticsCamera.RotateLeft");
        // The stub keeps angles as given, so after one left turn, two right turns read -90, not
        // 270.
        Assert.Equal(90, Camera.main.transform.eulerAngles.y);
        Play("press TacticsCamera.RotateRight", "press TacticsCamera.RotateRight");
        Assert.Equal(-90, Camera.main.transform.eulerAngles.y);
    }

    [Fact]
    public void SceneButtonsLoadTheirScenes()
    {
        Game.Load(0);
        Play("press MySceneManager.StartGame");
        Assert.Equal("Story", SceneName);
        Play("press MySceneManager.RestartBattle", "key 1");
        Assert.Equal("Battle", SceneName);
        // key 1 hurt Player1 before this restart, which brings its health back to 100.
        Play("press MySceneManager.RestartBattle");
        Assert.Equal(100, Health(Player(1)));
        // From Battle at index 2, the next scene is index 3, Game Over.
        Play("press MySceneManager.LoadNextScene");
        Assert.Equal("Game Over", SceneName);
        Play("press MySceneManager.WinScreen");
        Assert.Equal("Win Screen", SceneName);
        Play("press MySceneManager.GameOver");
        Assert.Equal("Game Over", SceneName);
    }

    [Fact]
    public void StoryShowsOneTextAtATimeThenLoadsBattle()
    {
        Game.Load(0);
        Play("press MySceneManager.StartGame");
        Assert.Equal(new[] { "Story text 1", "Next" }, Texts());
        // The first press leaves Story text 1 shown; the fourth loads Battle.
        foreach (int shown in new[] { 1, 2, 3 })
        {
            Play("press TextControler.ShowNextText");
            Assert.Equal(new[] { "Story text " + shown, "Next" }, Texts());
        }
        Play("press TextControler.ShowNextText");
        Assert.Equal("Battle", SceneName);
    }

    [Fact]
    public void OneMusicObjectLivesOnThroughLoads()
    {
        Game.Load(0);
        MySceneManager first = MySceneManager.instance_;
        Play("press MySceneManager.StartGame", "press MySceneManager.RestartBattle", "press MySceneManager.RestartBattle");
        // Menu and Battle each build a Music object, yet after three loads only the first remains.
        Assert.Same(first.gameObject, GameObject.FindGameObjectsWithTag("Music").Single());
        Assert.Same(first, MySceneManager.instance_);
        Assert.Same(first, Object.FindObjectsOfType<MySceneManager>().Single());
    }

    [Fact]
    public void HoverLogsTheTileAndTheUnit()
    {
        Game.Load(2);
        string overUnit = Play("hover 10 5");
        // At (10.4, 5.4) the point lies inside the tile's 1-wide collider but outside the player's
        // 0.6-wide one, so the tile answers. Grid (5,0) is world (10,5).
        string overTileCorner = Play("hover 10.4 5.4");
        Assert.Equal("I'm on Tile with position (5,0)", overUnit.Trim());
        Assert.Equal("my position is (5,0)" + Environment.NewLine + "Entity on me is: Player1(Clone)", overTileCorner.Trim());
    }
}
