// The host's part: the scenes, built in code as the Unity scenes would hold them, with the scripts'
// public fields wired as the inspector would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    /// <summary>
    /// "gameover" and "training" are matched exactly, and any other name, including the "battle"
    /// the tests pass, builds the battle scene.
    /// </summary>
    public static void Load(string name)
    {
        Host.NewScene();
        if (name == "gameover")
        {
            new GameObject("Game Over").AddComponent<GameOverScript>();
        }
        else if (name == "training")
        {
            // Training gives the canvas only the Cata panel, and the rock prefab from Basics is
            // handed to a catapult at the origin.
            GameObject rock = Basics("Cata");
            Catapult(rock, 0, 0);
            // The dummy is made untagged with only maximumHealth set, 10 units along x from the
            // catapult.
            Box(Make("Dummy", 10, 0, 0), 1, 2, 1).gameObject.AddComponent<DummyScript>().maximumHealth = 100;
        }
        else
        {
            Battle();
        }
    }

    /// <summary>
    /// Basics must run first. The Find calls below look up "Canvas", "Cata", "Mine", "Lumber",
    /// "Mill" and "Wall", which Basics creates, and a null result would make the AddComponent calls
    /// that follow throw.
    /// </summary>
    static void Battle()
    {
        GameObject rock = Basics("Cata", "Mine", "Lumber", "Mill", "Wall", "Knight", "Archer", "Villager");
        GameObject canvas = GameObject.Find("Canvas");
        Button fire = Make("Fire", 0, 0, 0, "Untagged", GameObject.Find("Cata")).AddComponent<Button>();
        // The click calls Fire on a FireCataplults component added to the button itself.
        fire.onClick.AddListener(fire.gameObject.AddComponent<FireCataplults>().Fire);
        // Each gather panel gets its own SpawnVillager. Its two buttons carry the same names under
        // every panel.
        foreach (string panel in new[] { "Mine", "Lumber", "Mill" })
        {
            SpawnVillager spawn = GameObject.Find(panel).AddComponent<SpawnVillager>();
            Make("AddVillager", 0, 0, 0, "Untagged", spawn.gameObject).AddComponent<Button>().onClick.AddListener(spawn.Spawn);
            Make("RemoveVillager", 0, 0, 0, "Untagged", spawn.gameObject).AddComponent<Button>().onClick.AddListener(spawn.Remove);
        }
        WallUI wallUI = GameObject.Find("Wall").AddComponent<WallUI>();
        Make("SpawnArcher", 0, 0, 0, "Untagged", wallUI.gameObject).AddComponent<Button>().onClick.AddListener(wallUI.SpawnArcher);

        // The enemy is built once and passed to Host.Prefab. The wave manager holds it as Enemy,
        // and the tests copy it with Instantiate.
        GameObject enemy = Make("Enemy", 0, 0, 0, "Enemy");
        Host.Prefab(enemy);
        Box(enemy, 1, 2, 1);
        enemy.AddComponent<NavMeshAgent>().speed = 3;
        EnemyScript enemyScript = enemy.AddComponent<EnemyScript>();
        enemyScript.maxHealth = 100;
        enemyScript.speed = 5;
        enemyScript.anim = enemy.AddComponent<Animator>();

        // The mount's own AudioSource is separate from camAudio, which is taken from the main
        // camera.
        GameObject mount = Make("CameraMount", 0, 40, -20);
        mount.AddComponent<AudioSource>();
        WaveManagerScript waves = mount.AddComponent<WaveManagerScript>();
        waves.maxTime = 10;
        waves.clips = new[] { Clip("Peace", 60), Clip("Battle", 60) };
        waves.attackVolume = 0.6f;
        waves.trumpetClips = new[] { Clip("Trumpet", 1.5f) };
        // Enemies enter from x 40 and x -40, both at z 40.
        waves.spawnPoints = new[] { Make("Spawn 1", 40, 0, 40).transform, Make("Spawn 2", -40, 0, 40).transform };
        waves.Enemy = enemy;
        waves.timeText = Make("Timer", 0, 0, 0, "Untagged", canvas).AddComponent<Text>();
        // Camera.main resolves through the MainCamera tag that Basics gives the camera.
        waves.camAudio = Camera.main.GetComponent<AudioSource>();
        CinematicControl cinematic = mount.AddComponent<CinematicControl>();
        // Range(1, 5) yields 1 to 5, so Cam 1 to Cam 5 sit at x = i * 10 - 30, that is -20 to 20
        // in steps of 10.
        cinematic.Cams = Enumerable.Range(1, 5).Select(i => Make("Cam " + i, i * 10 - 30, 40, -20, "Untagged", mount)).ToArray();
        cinematic.followCam = Make("Follow Cam", 0, 20, -10, "Untagged", mount);
        WinningScript winning = mount.AddComponent<WinningScript>();
        winning.capScr = new[] { Point("Point A", 30, 0), Point("Point B", -30, 20) };
        winning.gameWonUI = Make("Game Won", 0, 0, 0, "Untagged", canvas);
        // The won screen starts inactive, and GameObject.Find skips inactive objects.
        winning.gameWonUI.SetActive(false);

        Catapult(rock, 0, 0);
        // The knights stand at x 3 and 5, the archer at x -3 and the villagers at z -4. Only this
        // archer gets canAttack.
        Unit<Knight>("Knight 1", 3, 0, true);
        Unit<Knight>("Knight 2", 5, 0, true);
        Unit<Archer>("Archer", -3, 0, true).canAttack = true;
        Unit<Villager>("Villager 1", 0, -4, true);
        Unit<Villager>("Villager 2", 2, -4, true);

        // Buildings are trigger boxes tagged Building. The town center is 6 by 4 by 6, at z -15.
        Box(Make("Town Center", 0, 0, -15, "Building"), 6, 4, 6, true).gameObject.AddComponent<WallHealth>();
        // The wall is a child of an otherwise empty "Walls" object at the same spot.
        GameObject wall = Box(Make("Wall", -10, 0, 0, "Building", Make("Walls", -10, 0, 0)), 6, 3, 1, true).gameObject;
        wall.AddComponent<WallHealth>();
        wall.AddComponent<WallController>();
        // The wall archer is not selectable. Position is set in world space, so moving it under
        // the wall keeps it at y 3, on top of the 3-high wall box.
        Transform wallArcher = Unit<Archer>("Wall Archer", -12, 0, false).transform;
        wallArcher.parent = wall.transform;
        wallArcher.position = new Vector3(-12, 3, 0);

        Gather("Stone Mine", 20, 10, GatherBuilding.ResourceType.Stone, BuildingType.Mine);
        Gather("Lumber Camp", 20, -10, GatherBuilding.ResourceType.Wood, BuildingType.Lumbercamp);
        Gather("Grain Mill", -20, -10, GatherBuilding.ResourceType.Food, BuildingType.Mill);

        GameObject trap = Make("Trap", 15, 0, -5, "Trap");
        Box(trap, 2, 0.2f, 2, true);
        TrapScript trapScript = trap.AddComponent<TrapScript>();
        trapScript.state = 100;
        trapScript.anim = trap.AddComponent<Animator>();
        CubeRotation cube = Make("Cube", 5, 2, 10).AddComponent<CubeRotation>();
        // The cube finds its target by the name "Catapult", so the Catapult call above must come
        // first.
        cube.target = GameObject.Find("Catapult").transform;
        cube.speed = 1;
        Make("Selection Box", 0, 0, 0).AddComponent<SelectionBox>();
    }

    // The main camera with the marker, the ground, the canvas with these panels, and the rock prefab.
    static GameObject Basics(params string[] panels)
    {
        // The MainCamera tag lets Camera.main find this camera. Blur starts disabled.
        GameObject camera = Make("Main Camera", 0, 30, -10, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<Blur>().enabled = false;
        // The marker is registered with Host.Prefab and given to GetMousePos.
        GameObject marker = Make("Marker", 0, 0, 0, "Marker");
        Host.Prefab(marker);
        camera.AddComponent<GetMousePos>().Marker = marker;
        // Centred at y -0.5 with a height of 1, the ground's top face lies at y 0, where units
        // stand.
        Box(Make("Ground", 0, -0.5f, 0), 200, 1, 200);

        GameObject canvas = Make("Canvas", 0, 0, 0);
        UIController ui = canvas.AddComponent<UIController>();
        // Each panel is a child of the canvas. Training passes one name and battle passes eight.
        ui.Panels = panels.Select(p => Make(p, 0, 0, 0, "Untagged", canvas)).ToArray();
        ui.InfoTitle = Make("InfoTitle", 0, 0, 0, "Untagged", canvas).AddComponent<Text>();
        ui.InfoText = Make("InfoText", 0, 0, 0, "Untagged", canvas).AddComponent<Text>();
        // Every caller must include "Cata" among the panels, or this Find returns null and
        // AddComponent throws.
        GameObject.Find("Cata").AddComponent<CatapultControls>();

        // Tests count rocks by the Ball tag.
        GameObject rock = Make("Rock", 0, 0, 0, "Ball");
        Host.Prefab(rock);
        Box(rock, 1, 1, 1, true);
        return rock;
    }

    static void Catapult(GameObject rock, float x, float z)
    {
        // Built through Unit, the catapult gets the same box, agent, sounds and 100 health as the
        // other units.
        CatapultScript catapult = Unit<CatapultScript>("Catapult", x, z, true);
        catapult.Rock = rock;
        catapult.RockSpawn = Make("RockSpawn", x, 1, z + 1, "Untagged", catapult.gameObject).transform;
        Make("Selection", x, 0, z, "Untagged", catapult.gameObject).AddComponent<Image>();
        catapult.anim = catapult.gameObject.AddComponent<Animation>();
        // A one-second clip is registered under the name "Shoot".
        catapult.anim.clip = new AnimationClip { length = 1 };
        catapult.anim.AddClip(catapult.anim.clip, "Shoot");
        catapult.cata = Clip("Catapult Shot", 1);
        // Range 15 is separate from the reach of 2 that Unit gives every type except Archer.
        catapult.range = 15;
        catapult.rotationSpeed = 2;
    }

    /// <summary>
    /// Every unit gets a 1 by 2 by 1 box, a Renderer that ToggleRender switches, an agent at speed
    /// 4 and an AudioSource for PlayRandomSound. Only selectable units get ExampleSelectable.
    /// </summary>
    static T Unit<T>(string name, float x, float z, bool selectable) where T : Unit, new()
    {
        GameObject g = Make(name, x, 0, z, "Unit");
        Box(g, 1, 2, 1);
        g.AddComponent<Renderer>();
        g.AddComponent<NavMeshAgent>().speed = 4;
        g.AddComponent<AudioSource>();
        if (selectable)
        {
            g.AddComponent<ExampleSelectable>();
        }
        T unit = g.AddComponent<T>();
        unit.maximumHealth = 100;
        unit.clips = new[] { Clip("Hurt", 0.5f), Clip("Shout", 0.5f) };
        unit.damage = 10;
        // Archers reach 12; every other type, including the catapult, reaches 2.
        unit.reach = typeof(T) == typeof(Archer) ? 12 : 2;
        unit.reload = 1;
        return unit;
    }

    static CaptureScript Point(string name, float x, float z)
    {
        // An 18 by 18 trigger, so Point A at (30, 0) spans x 21 to 39 and z -9 to 9.
        return Box(Make(name, x, 0, z, "CaptureObject"), 18, 0.2f, 18, true).gameObject.AddComponent<CaptureScript>();
    }

    static void Gather(string name, float x, float z, GatherBuilding.ResourceType resource, BuildingType type)
    {
        GatherBuilding building = Box(Make(name, x, 0, z), 4, 3, 4).gameObject.AddComponent<GatherBuilding>();
        building.ResourceToGather = resource;
        building.Building = type;
    }

    static GameObject Make(string name, float x, float y, float z, string tag = "Untagged", GameObject parent = null)
    {
        GameObject g = new GameObject(name);
        g.tag = tag;
        // The parent is set before the position. Because transform.position is in world space, x,
        // y and z are world coordinates whatever the parent, and a null parent leaves the object
        // at the root.
        g.transform.parent = parent?.transform;
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    static Collider Box(GameObject g, float x, float y, float z, bool trigger = false)
    {
        // Returns the collider so callers can chain .gameObject. Without the trigger flag the box
        // is solid.
        Collider c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        return c;
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }
}
