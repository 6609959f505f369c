/*
 * Runs the game end to end. Each test loads a scene with Scenes.Load, feeds it input as
 * semicolon-separated text commands that Program.Run carries out, and then asserts on objects it
 * finds by name or tag. Helpers spawn enemies by copying the wave manager's Enemy template, count
 * rocks by their Ball tag, capture console output and step the host until a condition holds. Time
 * passes only through step and wait commands or Host.Step, so each assertion depends on how much
 * time the commands before it let pass. Each test, and each block inside a test, starts with Load
 * so it begins from a freshly built scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;
using Xunit;

// One class: the engine stand-in is static, so the tests run one after another.
public class GameTests
{
    /// <summary>
    /// Splits on ';' and then on spaces, dropping empty pieces, so "wait 1; step 2" runs ["wait",
    /// "1"] and then ["step", "2"], even with a space after the semicolon.
    /// </summary>
    static void Play(string commands)
    {
        foreach (string command in commands.Split(';'))
        {
            Program.Run(command.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    /// <summary>
    /// Runs one step after building, so every test starts with a frame already played.
    /// </summary>
    static void Load(string scene)
    {
        Scenes.Load(scene);
        Play("step 1");
    }

    /// <summary>
    /// Throws NullReferenceException when no active object has that name.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Copies the enemy template that the battle scene gives the wave manager, so it only works
    /// after the battle scene is loaded.
    /// </summary>
    static EnemyScript Spawn(float x, float z)
    {
        GameObject prefab = Get<WaveManagerScript>("CameraMount").Enemy;
        return UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity).GetComponent<EnemyScript>();
    }

    /// <summary>
    /// Sends the console to a buffer while the commands run and then restores it, so a test can
    /// check that nothing printed contains "Exception".
    /// </summary>
    static string Printed(string commands)
    {
        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter printed = new System.IO.StringWriter();
        Console.SetOut(printed);
        Play(commands);
        Console.SetOut(console);
        return printed.ToString();
    }

    /// <summary>
    /// Sets health to 0 rather than destroying the units, so each unit dies in its own frame
    /// through the health check in Unit.Act.
    /// </summary>
    static void KillAllUnits()
    {
        foreach (GameObject unit in GameObject.FindGameObjectsWithTag("Unit"))
        {
            unit.GetComponent<Unit>().health = 0;
        }
    }

    static int Rocks() => GameObject.FindGameObjectsWithTag("Ball").Length;

    /// <summary>
    /// Gives up silently after 1000 steps; the assertions that follow catch a condition that never
    /// came true.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Host.Step();
        }
    }

    [Fact]
    public void ClickingTheCatapultSelectsItAlone()
    {
        Load("battle");
        // The box from (2, -1) to (4, 1) holds Knight 1 at x 3 but not Knight 2 at x 5, and the
        // right click places the marker.
        Play("drag 2 -1 4 1; rclick 0 10");
        Knight knight = Get<Knight>("Knight 1");
        Assert.True(knight.Selected);
        Play("click 0 0");
        CatapultScript catapult = Get<CatapultScript>("Catapult");
        Assert.False(knight.Selected || knight.GetComponent<ExampleSelectable>().selected);
        Assert.Null(GameObject.FindWithTag("Marker"));
        Assert.Equal(new[] { "Cata" }, UIController.controller.Panels.Where(p => p.active).Select(p => p.name));
        Assert.Same(catapult, Get<CatapultControls>("Cata").myPult);
        Assert.Equal("Catapult", UIController.controller.InfoTitle.text);
        // The catapult's own Selected flag turns on only after a short wait, unlike the panel and
        // controls, which update at the click.
        Assert.False(catapult.Selected);
        Play("wait 0.1");
        Assert.True(catapult.Selected);
    }

    [Fact]
    public void SelectedUnitsDriveToTheMarkerSideBySide()
    {
        Load("battle");
        // Widening the box to x 6 takes in both knights. The second check needs the 1.5 offset
        // from Unit.CheckIfHasSameDes, or both would stop on the same spot.
        Play("drag 2 -1 6 1; rclick 4 10; wait 4");
        Vector3 marker = GameObject.FindWithTag("Marker").transform.position;
        Vector3 a = GameObject.Find("Knight 1").transform.position, b = GameObject.Find("Knight 2").transform.position;
        Assert.True(Vector3.Distance(a, marker) < 2 && Vector3.Distance(b, marker) < 2);
        Assert.True(Vector3.Distance(a, b) > 1);
    }

    [Fact]
    public void CatapultClosesInOnItsTargetAndFiresWithAReload()
    {
        Load("battle");
        CatapultScript catapult = Get<CatapultScript>("Catapult");
        // With speed 0 the enemy stays at z 25, beyond the catapult's range of 15, so the catapult
        // must move toward it to get within range.
        EnemyScript enemy = Spawn(0, 25);
        enemy.GetComponent<NavMeshAgent>().speed = 0;
        Play("click 0 0; wait 0.2; rclick 0 25; wait 1");
        Assert.Same(enemy.gameObject, catapult.target);
        Assert.True(catapult.transform.position.z > 2);
        Assert.Equal(0, Rocks());
        // The first rock plays the shot clip. Half a second later there is still one rock, and
        // only after a full second is there a second one.
        Until(() => Rocks() == 1);
        Assert.Same(catapult.cata, catapult.src.clip);
        Play("wait 0.5");
        Assert.Equal(1, Rocks());
        Play("wait 0.5");
        Assert.Equal(2, Rocks());
    }

    [Fact]
    public void SpaceAndTheFireButtonFireWhileACatapultExists()
    {
        Load("battle");
        // Space fires with nothing selected. The Fire button works after the catapult is clicked,
        // and it is disabled once the catapult dies.
        Play("key Space; wait 0.2");
        Assert.Equal(1, Rocks());
        Play("click 0 0; wait 1; button Fire; wait 0.2");
        Assert.Equal(2, Rocks());
        Get<CatapultScript>("Catapult").health = 0;
        Play("step 2");
        Assert.False(Get<Button>("Fire").enabled);
    }

    [Fact]
    public void UnitsFightBackAndFall()
    {
        foreach (string name in new[] { "Knight 1", "Villager 1", "Archer", "Catapult" })
        {
            Load("battle");
            Unit unit = Get<Unit>(name);
            // The enemy starts 1.2 units away, inside the 3-unit distance at which Unit.Hit makes
            // a struck enemy hit back, so both sides lose health.
            EnemyScript enemy = Spawn(unit.transform.position.x, unit.transform.position.z + 1.2f);
            Play("wait 3");
            Assert.Same(unit.gameObject, enemy.UnitToAttack);
            Assert.True(enemy.health < 100, name);
            Assert.True(unit.health < 100, name);
        }
        Load("battle");
        Get<Knight>("Knight 1").health = 0;
        Play("step 2");
        Assert.Null(GameObject.Find("Knight 1"));
        // Unit.OnDestroy refreshes GetMousePos, which drops the dead knight from its unit list.
        Assert.DoesNotContain(GetMousePos.MousePos.Units, g => g.name == "Knight 1");

        // The enemy fights its own target, not whichever unit is nearest; a dead one strikes no more.
        Load("battle");
        EnemyScript fighter = Spawn(3, 1.2f);
        Knight knight = Get<Knight>("Knight 1");
        Play("wait 1");
        // Knight 1 is moved away and Knight 2 is put beside the enemy; attack staying false shows
        // the enemy keeps its first target.
        knight.transform.position = new Vector3(3, 0, -10);
        GameObject.Find("Knight 2").transform.position = new Vector3(4, 0, 1.2f);
        Play("step 1");
        Assert.False(fighter.attack);
        knight.transform.position = new Vector3(3, 0, 0);
        Play("wait 1");
        fighter.health = 0;
        // Unit.Hit queues the return blow one second after a hit, so after 1.1 seconds any blow
        // queued before the enemy died has landed. The knight's health must then hold steady.
        Play("wait 1.1");
        float health = knight.health;
        Play("wait 2");
        Assert.Equal(health, knight.health);
    }

    [Fact]
    public void BoxSelectsTheUnitsInsideButNotAVillagerInABuilding()
    {
        Load("battle");
        // Clicking the mine and pressing AddVillager sends Villager 2 inside. The box from (0, -5)
        // to (25, 12) covers it, Villager 1, Knight 2 and the catapult, but not the archer at x
        // -3.
        Play("click 20 10; button AddVillager; drag 0 -5 25 12; step 1");
        Assert.True(Get<Villager>("Villager 2").isInGatherBuilding);
        Assert.False(Get<Villager>("Villager 2").Selected);
        Assert.True(Get<Villager>("Villager 1").Selected && Get<Knight>("Knight 2").Selected && Get<CatapultScript>("Catapult").Selected);
        Assert.False(Get<Archer>("Archer").Selected);
    }

    [Fact]
    public void NumberKeysShowOneCameraEach()
    {
        Load("battle");
        CinematicControl cinematic = Get<CinematicControl>("CameraMount");
        for (int i = 0; i < 5; i++)
        {
            Play("key Alpha" + (i + 1));
            // Alpha1 to Alpha5 each show exactly one of Cams 0 to 4. Alpha6 switches to the follow
            // camera alone, and Alpha1 turns it off again.
            Assert.Equal(new[] { i }, Enumerable.Range(0, 5).Where(c => cinematic.Cams[c].active));
        }
        Assert.False(cinematic.followCam.active);
        Play("key Alpha6");
        Assert.True(cinematic.followCam.active);
        Assert.DoesNotContain(cinematic.Cams, c => c.active);
        Play("key Alpha1");
        Assert.False(cinematic.followCam.active);
    }

    [Fact]
    public void CubeTurnsTowardItsTarget()
    {
        Load("battle");
        Transform cube = GameObject.Find("Cube").transform;
        Play("wait 4");
        Vector3 toTarget = (cube.GetComponent<CubeRotation>().target.position - cube.position).normalized;
        // Only the horizontal direction counts. A dot product above 0.99 allows about 8 degrees of
        // error after 4 seconds of turning.
        Assert.True(Vector3.Dot(cube.forward, new Vector3(toTarget.x, 0, toTarget.z).normalized) > 0.99f);
    }

    [Fact]
    public void CatapultAimedAtTheDummyTurnsAndFires()
    {
        Load("training");
        GameObject dummy = GameObject.Find("Dummy");
        // The scene makes the dummy untagged with only maximumHealth set, so this test expects
        // DummyScript to supply the Enemy tag and the health.
        Assert.Equal("Enemy", dummy.tag);
        Assert.Equal(100, dummy.GetComponent<DummyScript>().health);
        Play("click 0 0; wait 0.2; rclick 10 0; wait 1");
        CatapultScript catapult = Get<CatapultScript>("Catapult");
        Assert.Same(dummy, catapult.target);
        // The dummy lies along +x from the catapult, so a forward x above 0.99 means the catapult
        // has turned to face it.
        Assert.True(catapult.transform.forward.x > 0.99f);
        Assert.True(Rocks() > 0);
    }

    [Fact]
    public void EnemiesHuntUnitsWhileEveryPointIsTheirsAndRetakePointsOtherwise()
    {
        Load("battle");
        EnemyScript enemy = Spawn(30, 30);
        Play("wait 0.5");
        Assert.Equal(EnemyState.GoingToUnit, enemy.state);
        // Knight 2 at (5, 0) is the unit closest to (30, 30), about 39 away against about 40 for
        // Knight 1.
        Assert.Equal(GameObject.Find("Knight 2"), enemy.UnitToAttack);
        GameObject point = GameObject.Find("Point B");
        // Once Point B is no longer enemy territory, the same enemy makes for that point instead
        // of for units.
        point.GetComponent<CaptureScript>().isEnemyTerretory = false;
        Play("wait 0.5");
        Assert.Same(point, enemy.pointToCap);
        Assert.Equal(point.transform.position, enemy.agent.destination);

        // When every unit falls, the wall's idle archer does not count, and enemies head for the town center.
        Load("battle");
        enemy = Spawn(30, 30);
        Play("step 1");
        KillAllUnits();
        // The wall archer is still alive in the scene, yet the enemy goes to the town center, so
        // that archer is not counted as a unit.
        Assert.DoesNotContain("Exception", Printed("step 3"));
        Assert.Equal(GameObject.Find("Town Center").transform.position, enemy.agent.destination);
    }

    [Fact]
    public void EnemiesWearDownABuildingTheyTouch()
    {
        Load("battle");
        // At z 0.9 the enemy's 1-deep box overlaps the wall's, which reaches z 0.5.
        EnemyScript enemy = Spawn(-10, 0.9f);
        WallHealth wall = Get<WallHealth>("Wall");
        Play("wait 1");
        Assert.True(wall.hp < 100);
        enemy.health = 0;
        // A dead enemy stops wearing down the wall: hp holds for the following second.
        Play("step 1");
        float hp = wall.hp;
        Play("wait 1");
        Assert.Equal(hp, wall.hp);
        Spawn(-10, 0.9f);
        // Leaving hp just above zero lets one more touch finish the wall, and the whole Walls
        // parent goes with it.
        wall.hp = 0.01f;
        Play("wait 1");
        Assert.Null(GameObject.Find("Walls"));
    }

    [Fact]
    public void EnemiesLoseHealthToATrapAndARockAndDieFiveSecondsAfter()
    {
        Load("battle");
        EnemyScript enemy = Spawn(15, -5);
        Play("step 2");
        // Spawning on the trap takes 15 health, and the rock placed on the enemy takes 20 more,
        // leaving 65.
        Assert.Equal(85, enemy.health);
        Assert.True(Get<TrapScript>("Trap").anim.GetBool("Play"));
        UnityEngine.Object.Instantiate(Get<CatapultScript>("Catapult").Rock, enemy.transform.position, Quaternion.identity);
        Play("step 1");
        Assert.Equal(65, enemy.health);
        enemy.health = 0;
        // At 4.9 seconds the enemy still exists with its Death flag set. By 5.1 seconds it is
        // gone.
        Play("wait 4.9");
        Assert.True(enemy != null && enemy.anim.GetBool("Death"));
        Play("wait 0.2");
        Assert.True(enemy == null);
    }

    [Fact]
    public void CapturePointsPassToTheSideThatOutnumbersTheOther()
    {
        Load("battle");
        CaptureScript point = Get<CaptureScript>("Point A");
        Transform[] knights = { GameObject.Find("Knight 1").transform, GameObject.Find("Knight 2").transform };
        // Both knights stand inside Point A, which spans x 21 to 39 and z -9 to 9. One enemy
        // against two knights still leaves the point with the player.
        knights[0].position = new Vector3(28, 0, 5);
        knights[1].position = new Vector3(32, 0, 5);
        Play("step 2");
        Assert.False(point.isEnemyTerretory);
        Spawn(30, -5);
        Play("step 2");
        Assert.Equal(1, point.enemies);
        Assert.False(point.isEnemyTerretory);
        // With the knights moved out, the lone enemy holds the point.
        knights[0].position = knights[1].position = new Vector3(0, 0, -30);
        Play("step 2");
        Assert.Equal(0, point.players);
        Assert.True(point.isEnemyTerretory);

        // Units that die inside the point stay counted; an enemy there then finds no unit to fight.
        knights[0].position = knights[1].position = new Vector3(30, 0, 5);
        Play("step 2");
        KillAllUnits();
        Assert.DoesNotContain("Exception", Printed("step 3"));
    }

    [Fact]
    public void WavesCountDownSpawnUpToTheCapAndGrowOnceCleared()
    {
        Load("battle");
        WaveManagerScript waves = Get<WaveManagerScript>("CameraMount");
        Play("wait 1.2");
        // maxTime is 10, so 1.2 seconds in, the hh:mm:ss timer shows 8.
        Assert.Equal("00:00:08", Get<Text>("Timer").text);
        // The first wave stops at 5 enemies, and the trumpet clip plays on the main camera.
        Until(() => GameObject.FindGameObjectsWithTag("Enemy").Length == 5);
        Play("wait 0.2");
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.True(waves.camAudio.isPlaying && waves.camAudio.clip == waves.trumpetClips[0]);
        Until(() => waves.waveIsRunning);
        Play("step 1");
        Assert.Equal(waves.attackVolume, waves.GetComponent<AudioSource>().volume);
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            UnityEngine.Object.Destroy(enemy);
        }
        // Clearing every enemy ends the wave, restarts the timer and raises the cap from 5 to 10.
        Play("step 2");
        Assert.False(waves.waveIsRunning);
        Assert.True(waves.timerActive);
        Assert.Equal(10, waves.maxEnemies);
    }

    [Fact]
    public void TheGameIsWonWhenNoPointIsTheEnemys()
    {
        Load("battle");
        Assert.False(Camera.main.GetComponent<Blur>().enabled);
        // Key N followed by one step blurs the camera, shows the Game Won object and sets
        // timeScale to 0.
        Play("key N; step 1");
        Assert.True(Camera.main.GetComponent<Blur>().enabled);
        Assert.NotNull(GameObject.Find("Game Won"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AnyKeyOnTheGameOverScreenLoadsTheLoadingScreenBackToSceneZero()
    {
        Load("gameover");
        // Setting the scene to 5 first shows that the key resets it to 0, while the scene manager
        // loads index 2 and the host is left with no objects.
        LoadingScript.scene = 5;
        Play("key Space");
        Assert.Equal(2, SceneManager.loadedScene);
        Assert.Equal(0, LoadingScript.scene);
        Assert.Empty(Host.Objects());
    }

    [Fact]
    public void VillagersGoIntoABuildingAndGatherItsResource()
    {
        Load("battle");
        Play("click 20 10");
        GatherBuilding mine = Get<GatherBuilding>("Stone Mine");
        Assert.Same(mine.gameObject, Get<SpawnVillager>("Mine").building);
        // Both presses go to the mine, so it holds two villagers and Villager 2 is hidden.
        Play("button AddVillager; button AddVillager");
        Villager villager = Get<Villager>("Villager 2");
        Assert.Equal(2, mine.villagers);
        Assert.False(villager.GetComponent<Renderer>().enabled);
        Play("wait 2");
        // After 2 seconds only index 1 of the resources has grown.
        Assert.True(UIController.controller.Resources[1] >= 2);
        Assert.Equal(0, UIController.controller.Resources[0] + UIController.controller.Resources[2]);
        Play("button RemoveVillager");
        Assert.Equal(1, mine.villagers);
        Assert.Single(new[] { "Villager 1", "Villager 2" }, v => Get<Villager>(v).isInGatherBuilding);
        // The lumber camp holds no villagers, so RemoveVillager there changes neither that camp
        // nor the mine.
        Play("click 20 -10; button RemoveVillager");
        Assert.Equal(0, Get<GatherBuilding>("Lumber Camp").villagers);
        Assert.Equal(1, mine.villagers);
        Assert.Single(new[] { "Villager 1", "Villager 2" }, v => Get<Villager>(v).isInGatherBuilding);
    }

    [Fact]
    public void AnArcherMansAWallAndComesOutAgain()
    {
        Load("battle");
        WallController wall = Get<WallController>("Wall");
        Archer archer = Get<Archer>("Archer");
        // The box picks the archer at (-3, 0), and the right click on the wall at (-10, 0) sends
        // it inside, hidden. The wall archer then attacks an enemy at (-12, 8), within reach 12 of
        // its post.
        Play("drag -4 -1 -2 1; rclick -10 0; wait 2");
        Assert.True(wall.archerIsInside);
        Assert.Same(archer.gameObject, wall.me);
        Assert.False(archer.GetComponent<Renderer>().enabled);
        Assert.True(Get<Archer>("Wall Archer").canAttack);
        EnemyScript enemy = Spawn(-12, 8);
        Play("wait 1.5");
        Assert.True(enemy.health < 100);
        // Clicking the wall and pressing SpawnArcher brings the archer out, visible again, and
        // removes the wall archer.
        Play("click -8 0; button SpawnArcher; step 2");
        Assert.False(wall.archerIsInside);
        Assert.True(archer.GetComponent<Renderer>().enabled);
        Assert.Null(GameObject.Find("Wall Archer"));
    }
}
