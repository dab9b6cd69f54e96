/*
 * Checks the game's scripts one behaviour at a time. Each fact loads a scene named Test and builds
 * only the objects it needs. It then fills serialized fields with PlayerLoop.SetField, sets the
 * mouse and advances time with PlayerLoop.Step. Last, it asserts on velocities, positions,
 * colours, live objects or the active scene. The helpers put every object at the origin, where the
 * camera also stands, so a mouse point is a world offset from the player. Time.time keeps growing
 * from fact to fact, because loading a scene does not reset it, so timings below are traced as
 * time elapsed within a fact.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One test a job of ../shared/JOBS.md; the engine's state is static, so all stay in this one class.
public class GameTests
{
    // an empty scene with a camera at the origin
    static void NewScene()
    {
        // Loading any scene clears the registry, pending Start calls, Invokes and contacts left by
        // the previous fact.
        SceneManager.LoadScene("Test");
        new GameObject("Main Camera", typeof(Camera));
    }

    static Player NewPlayer()
    {
        NewScene();
        new GameObject("Boost guage", typeof(SpriteRenderer));
        return new GameObject("Player", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Player)) { tag = "Player" }.GetComponent<Player>();
    }

    // a hidden bullet template, as the scene holds it
    static GameObject NewTemplate(string name, string tag)
    {
        GameObject template = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D)) { tag = tag };
        template.GetComponent<SpriteRenderer>().enabled = false;
        template.GetComponent<BoxCollider2D>().enabled = false;
        return template;
    }

    /// <summary>
    /// Input is static and NewScene does not reset it, so a fact that never calls Mouse runs with
    /// the buttons of the last fact that did.
    /// </summary>
    static void Mouse(float x, float y, bool left, bool right)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.mouseButtons = new[] { left, right, false };
    }

    // an object with a collider at the origin, touching what stands there
    static void Touch(string name, string tag)
    {
        // Earlier objects stay where they are, so a pair with an older object is already in
        // contact and is not reported again; only pairs with the new object count as entering.
        new GameObject(name, typeof(BoxCollider2D)) { tag = tag };
        PlayerLoop.Step(0.02f);
    }

    // the bullet script T lets objects of its own tag pass and is destroyed by any other
    static void AssertPassesOnly<T>(string tag) where T : MonoBehaviour
    {
        NewScene();
        new GameObject("Shot", typeof(BoxCollider2D), typeof(T)) { tag = tag }.GetComponent<BoxCollider2D>().enabled = false;
        Touch("Friend", tag);
        // Friend shares the shot's tag, so the shot survives; Wall then has to destroy it, and
        // Find gives null because Destroy drops the object from the registry.
        Assert.NotNull(GameObject.Find("Shot"));
        Touch("Wall", "Untagged");
        Assert.Null(GameObject.Find("Shot"));
    }

    [Fact]
    public void RecoilPushesAwayFromMouseByImpulseForceOncePerCooldown()
    {
        Player player = NewPlayer();
        PlayerLoop.SetField(player, "impulseForce", 3f);
        PlayerLoop.SetField(player, "timeBetweenFiring", 0.1f);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Mouse(2, 0, true, false);
        // The mouse at (2, 0) from the player at the origin pushes the player the other way by
        // impulseForce 3 on the first press.
        PlayerLoop.Step(0.02f);
        Assert.Equal(new Vector2(-3, 0), body.velocity);
        // Only 0.05 s after the shot, under the 0.1 s cooldown, so there is no new push.
        PlayerLoop.Step(0.05f);
        Assert.Equal(new Vector2(-3, 0), body.velocity);
        // 0.11 s after the first shot a second push adds another -3, giving -6.
        PlayerLoop.Step(0.06f);
        Assert.Equal(new Vector2(-6, 0), body.velocity);
    }

    [Fact]
    public void BoostPushesAwayFromMouseByBoostForceAndHidesGaugeForCooldown()
    {
        Player player = NewPlayer();
        PlayerLoop.SetField(player, "boostForce", 4f);
        PlayerLoop.SetField(player, "timeBetweenBoosting", 0.5f);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Material gauge = GameObject.Find("Boost guage").GetComponent<Renderer>().material;
        Mouse(0, 2, false, true);
        PlayerLoop.Step(0.02f);
        Assert.Equal(new Vector2(0, -4), body.velocity);
        Assert.Equal(0, gauge.color.a);
        PlayerLoop.Step(0.3f);
        // Only 0.3 s after the boost, under timeBetweenBoosting 0.5, so holding the button adds
        // nothing.
        Assert.Equal(new Vector2(0, -4), body.velocity);
        Mouse(0, 2, false, false);
        PlayerLoop.Step(0.3f);
        // 0.6 s after the boost the gauge shows again, and the next press adds another -4.
        Assert.Equal(1, gauge.color.a);
        Mouse(0, 2, false, true);
        PlayerLoop.Step(0.02f);
        Assert.Equal(new Vector2(0, -8), body.velocity);
    }

    [Fact]
    public void EnemyContactCostsPlayerHealthFlashesRedAndEndsTheGame()
    {
        Material material = NewPlayer().GetComponent<Renderer>().material;
        Touch("Wall", "Untagged");
        Assert.Equal(Color.white, material.color);
        Touch("Enemy", "Enemy");
        // The first enemy hit tints the player (1, 0.7, 0.7), and it is white again 0.15 s later.
        Assert.Equal(new Color(1, 0.7f, 0.7f), material.color);
        PlayerLoop.Step(0.15f);
        Assert.Equal(Color.white, material.color);
        // The first Enemy object is still in contact, so only the new one hits: the second tint is
        // (1, 0.3, 0.3), and the third hit loads GameOver.
        Touch("Enemy", "Enemy");
        Assert.Equal(new Color(1, 0.3f, 0.3f), material.color);
        Touch("Enemy", "Enemy");
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GunTurnsToMouseAndFiresOneShownBulletTowardItPerCooldown()
    {
        NewScene();
        GunScript gun = new GameObject("Gun", typeof(GunScript)).GetComponent<GunScript>();
        gun.bullet = NewTemplate("Bullet", "Player");
        PlayerLoop.SetField(gun, "impulseForce", 10f);
        PlayerLoop.SetField(gun, "timeBetweenFiring", 0.1f);
        PlayerLoop.SetField(gun, "bulletXOffset", 0.5f);
        Mouse(0, 3, true, false);
        PlayerLoop.Step(0.02f);
        // The mouse is straight above, so the gun turns to 90 degrees; the shot starts 0.5 along
        // x, moves at impulseForce 10 toward the mouse and has no parent.
        Assert.Equal(90, gun.transform.rotation.eulerAngles.z, 3);
        GameObject shot = GameObject.Find("Bullet(Clone)");
        Assert.Equal(new Vector3(0.5f, 0, 0), shot.transform.position);
        Assert.Equal(new Vector2(0, 10), shot.GetComponent<Rigidbody2D>().velocity);
        Assert.Null(shot.transform.parent);
        Assert.True(shot.GetComponent<SpriteRenderer>().enabled && shot.GetComponent<BoxCollider2D>().enabled);
        Assert.NotNull(shot.GetComponent<BulletScript>());
        // 0.05 s and then 0.11 s after the first shot, against a 0.1 s cooldown: still one bullet,
        // then two.
        PlayerLoop.Step(0.05f);
        Assert.Single(Object.FindObjectsOfType<BulletScript>());
        PlayerLoop.Step(0.06f);
        Assert.Equal(2, Object.FindObjectsOfType<BulletScript>().Length);
    }

    [Fact]
    public void PlayerBulletIsDestroyedByAnythingNotTaggedPlayer()
    {
        AssertPassesOnly<BulletScript>("Player");
    }

    [Fact]
    public void PlayerContactCostsEnemyHealthFlashesGreyAndDestroysIt()
    {
        NewScene();
        Material material = new GameObject("Enemy", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(EnemyScript)) { tag = "Enemy" }.GetComponent<Renderer>().material;
        Touch("Wall", "Untagged");
        Assert.Equal(Color.white, material.color);
        Touch("Bullet", "Player");
        // Only the red channel is checked: 0.55 after the first Player-tagged hit, white again 0.1
        // s later, 0.4 after the second hit, and the enemy is destroyed by the third.
        Assert.Equal(0.55f, material.color.r, 3);
        PlayerLoop.Step(0.1f);
        Assert.Equal(Color.white, material.color);
        Touch("Bullet", "Player");
        Assert.Equal(0.4f, material.color.r, 3);
        Touch("Bullet", "Player");
        Assert.Null(GameObject.Find("Enemy"));
    }

    [Fact]
    public void TurretFacesPlayerInReachAndFiresFromAlternatingBarrelsOnceFocused()
    {
        NewScene();
        GameObject player = new GameObject("Player");
        EnemyGunScript turret = new GameObject("Turret", typeof(EnemyGunScript)).GetComponent<EnemyGunScript>();
        turret.bullet = NewTemplate("Enemy bullet", "Enemy");
        PlayerLoop.SetField(turret, "turretRange", 5f);
        PlayerLoop.SetField(turret, "focussingTime", 0.5f);
        PlayerLoop.SetField(turret, "timeBetweenFiring", 0.3f);
        PlayerLoop.SetField(turret, "impulseForce", 4f);
        player.transform.position = new Vector3(7, 0, 0);
        // At distance 7, beyond turretRange 5, a whole second leaves the turret unturned and
        // unfocussed.
        PlayerLoop.Step(1);
        Assert.Equal(0, turret.transform.rotation.eulerAngles.z);
        Assert.False(turret.focussed);
        player.transform.position = new Vector3(3, 0, 0);
        PlayerLoop.Step(0.3f);
        // At distance 3 the turret turns to -90 degrees, but 0.3 s is short of focussingTime 0.5,
        // so there is no shot yet.
        Assert.Equal(-90, turret.transform.rotation.eulerAngles.z, 3);
        Assert.Empty(Object.FindObjectsOfType<EnemyBulletScript>());
        PlayerLoop.Step(0.3f);
        GameObject shot = GameObject.Find("Enemy bullet(Clone)");
        // After 0.6 s in reach the first shot leaves from x -0.1 at impulseForce 4 toward the
        // player; it is made after the step's movement, so it has not moved yet.
        Assert.Equal(new Vector3(-0.1f, 0, 0), shot.transform.position);
        Assert.Equal(new Vector2(4, 0), shot.GetComponent<Rigidbody2D>().velocity);
        Assert.NotNull(shot.GetComponent<EnemyBulletScript>());
        PlayerLoop.Step(0.1f);
        // 0.1 s after the first shot is under timeBetweenFiring 0.3. At 0.4 s a second shot comes
        // from x 0.1, and it is index 1 because the registry keeps creation order.
        Assert.Single(Object.FindObjectsOfType<EnemyBulletScript>());
        PlayerLoop.Step(0.3f);
        Assert.Equal(0.1f, Object.FindObjectsOfType<EnemyBulletScript>()[1].transform.position.x, 3);
    }

    [Fact]
    public void EnemyBulletIsDestroyedByAnythingNotTaggedEnemy()
    {
        AssertPassesOnly<EnemyBulletScript>("Enemy");
    }

    [Fact]
    public void CameraStandsAtItsTargetAfterItMoves()
    {
        NewScene();
        GameObject target = new GameObject("Player", typeof(Rigidbody2D));
        target.transform.position = new Vector3(3, 4, 0);
        target.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0);
        // The camera starts at (0, 0, 0); the step moves the target to (4, 4) before scripts
        // update, so the camera ends on it with z -10.
        PlayerLoop.SetField(Camera.main.gameObject.AddComponent<CameraScript>(), "thingToFollow", target);
        PlayerLoop.Step(1);
        Assert.Equal(new Vector3(4, 4, -10), Camera.main.transform.position);
    }

    [Fact]
    public void TitleButtonsLoadTheirScenesAndQuit()
    {
        NewScene();
        TitlescreenScript buttons = new GameObject("Buttons", typeof(TitlescreenScript)).GetComponent<TitlescreenScript>();
        // Each button loads its scene at once; QuitGame is seen only through the
        // Application.quitting event.
        buttons.StartGame();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        buttons.RestartGame();
        Assert.Equal("Titlescreen", SceneManager.GetActiveScene().name);
        bool quit = false;
        Application.quitting += () => quit = true;
        buttons.QuitGame();
        Assert.True(quit);
    }

    [Fact]
    public void OnlyTheObjectNamedPlayerWinsAtTheStar()
    {
        NewScene();
        new GameObject("Star", typeof(BoxCollider2D), typeof(WinScript));
        // A Player-tagged object named Bullet does not win, while an untagged object named Player
        // does, so the name decides.
        Touch("Bullet", "Player");
        Assert.Equal("Test", SceneManager.GetActiveScene().name);
        Touch("Player", "Untagged");
        Assert.Equal("YouWin", SceneManager.GetActiveScene().name);
    }
}
