// The example host: plays the Unity engine's part on the stand-in in stubs/. It builds each scene's
// objects in code, feeds the mouse from standard input and runs the player loop 50 times a second.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Runs the game as a line protocol. One status line is printed at start and after each command:
// the scene name, or in the Game scene a summary of camera, player, gun, turret, enemy and
// bullets. A four-word line holds the mouse for a while, a one-word line presses a title button by
// reflection, and any other line just prints the status again. Build remembers the last built
// scene in built and runs after every step, because scripts load scenes during a step. The
// invariant culture is set first so that float.Parse and the 0.## formats use a dot for decimals
// whatever the locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Application.Quit raises this event, and the QuitGame test watches for it, so the host prints
// quit and ends the process with exit code 0 instead of reading more lines.
Application.quitting += () =>
{
    Console.WriteLine("quit");
    Environment.Exit(0);
};
string built = null;
SceneManager.LoadScene("Titlescreen");
Build();
Console.WriteLine(Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Looked up anew for each line, because loading a scene destroys the old objects; it is null
    // in the Game scene, so button words do nothing there.
    TitlescreenScript screen = Object.FindObjectsOfType<TitlescreenScript>().FirstOrDefault();
    if (words.Length == 4)
    {
        // SECONDS X Y BUTTONS: the mouse held at screen point (X, Y) with BUTTONS down
        Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
        // Index 0 is the left button and 1 the right, and the middle button is never down: LR
        // presses both, while a word with neither letter, such as -, releases both.
        Input.mouseButtons = new[] { words[3].Contains('L'), words[3].Contains('R'), false };
        // The time is counted in 0.02 s steps, so 1.5 seconds gives 75 steps, and anything under
        // 0.01 seconds rounds to 0 steps and only moves the mouse.
        for (int i = 0; i < Math.Round(float.Parse(words[0]) * 50); i++)
        {
            PlayerLoop.Step(0.02f);
            // A step can load another scene, such as GameOver, and that scene's objects must exist
            // before the next step runs.
            Build();
        }
    }
    else if (words.Length == 1 && screen != null && new[] { "StartGame", "RestartGame", "QuitGame" }.Contains(words[0]))
    {
        // a click on that button of the screen
        typeof(TitlescreenScript).GetMethod(words[0]).Invoke(screen, null);
        Build();
    }
    Console.WriteLine(Status());
}

// builds the active scene's objects once it has changed, as a scene file would
void Build()
{
    string scene = SceneManager.GetActiveScene().name;
    if (scene == built)
    {
        return;
    }
    built = scene;
    if (scene != "Game")
    {
        new GameObject("Buttons", typeof(TitlescreenScript));    //stands for the screen's buttons
        return;
    }
    // Status finds Player, Enemy and Boost guage by these exact names.
    GameObject player = new GameObject("Player", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Player)) { tag = "Player" };
    Set(player.GetComponent<Player>(), ("impulseForce", 2f), ("boostForce", 5f), ("timeBetweenFiring", 0.2f), ("timeBetweenBoosting", 1f));
    new GameObject("Boost guage", typeof(SpriteRenderer)).transform.parent = player.transform;
    GunScript gun = new GameObject("Gun", typeof(GunScript)).GetComponent<GunScript>();
    gun.transform.parent = player.transform;
    gun.bullet = Template("Bullet", "Player");
    Set(gun, ("impulseForce", 10f), ("timeBetweenFiring", 0.2f), ("bulletXOffset", 0.5f));
    GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraScript));
    camera.transform.position = new Vector3(0, 0, -10);
    Set(camera.GetComponent<CameraScript>(), ("thingToFollow", player));
    new GameObject("Enemy", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(EnemyScript)) { tag = "Enemy" }.transform.position = new Vector3(6, 0, 0);
    EnemyGunScript turret = new GameObject("Turret", typeof(EnemyGunScript)).GetComponent<EnemyGunScript>();
    turret.transform.position = new Vector3(0, -10, 0);
    turret.bullet = Template("Enemy bullet", "Enemy");
    Set(turret, ("turretRange", 5f), ("focussingTime", 1f), ("timeBetweenFiring", 0.5f), ("impulseForce", 5f));
    new GameObject("Star", typeof(BoxCollider2D), typeof(WinScript)).transform.position = new Vector3(0, 10, 0);
}

// A name with no such field makes GetField return null and the call throw.
void Set(Component target, params (string field, object value)[] values)
{
    foreach (var (field, value) in values)
    {
        PlayerLoop.SetField(target, field, value);
    }
}

// a hidden bullet template: the guns show and enable their copies
GameObject Template(string name, string tag)
{
    GameObject template = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D)) { tag = tag };
    template.GetComponent<SpriteRenderer>().enabled = false;
    template.GetComponent<BoxCollider2D>().enabled = false;
    return template;
}

// Needs a Player, a Boost guage, a GunScript and an EnemyGunScript in the Game scene; only the
// enemy may be missing, and then it is shown as destroyed.
string Status()
{
    string scene = SceneManager.GetActiveScene().name;
    if (scene != "Game")
    {
        return scene;
    }
    GameObject player = GameObject.Find("Player"), enemy = GameObject.Find("Enemy");
    Vector2 velocity = player.GetComponent<Rigidbody2D>().velocity;
    return $"Game camera {V(Camera.main.transform.position)} player {V(player.transform.position)} velocity ({velocity.x:0.##}, {velocity.y:0.##})"
        + $" colour {Colour(player)} boost {GameObject.Find("Boost guage").GetComponent<Renderer>().material.color.a}"
        + $" gun {Object.FindObjectsOfType<GunScript>()[0].transform.rotation.eulerAngles.z:0.##}"
        + $" turret {Object.FindObjectsOfType<EnemyGunScript>()[0].transform.rotation.eulerAngles.z:0.##}"
        + $" enemy {(enemy == null ? "destroyed" : Colour(enemy))}"
        + $" bullets {Object.FindObjectsOfType<BulletScript>().Length} enemy bullets {Object.FindObjectsOfType<EnemyBulletScript>().Length}";
}

string V(Vector3 v)
{
    // 0.## keeps at most two decimals and drops trailing zeros: 1.5 prints 1.5, 2 prints 2 and
    // 0.123 prints 0.12.
    return $"({v.x:0.##}, {v.y:0.##}, {v.z:0.##})";
}

string Colour(GameObject target)
{
    Color c = target.GetComponent<Renderer>().material.color;
    return $"({c.r:0.##}, {c.g:0.##}, {c.b:0.##})";
}
