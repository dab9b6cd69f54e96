/*
 * Aims an enemy turret at the object named "Player" and fires bullets at it. Each frame Update
 * runs the firing cooldown, then within turretRange + 1 turns the turret toward the player and
 * counts a focus delay. Once focussed, the cooldown is over and the player is within turretRange,
 * it spawns a bullet copy, offsets and pushes it toward the player, detaches it and adds
 * EnemyBulletScript.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyGunScript : MonoBehaviour
{
    Vector3 playerPos, rotation;
    public bool canFire = true, focussed = false;
    /// <summary>
    /// barrelNo flips between -1 and 1 after each shot, so shots alternate sides.
    /// </summary>
    private float barrelNo = -1, timer = 0, timer2 = 0;
    [SerializeField]
    private float impulseForce = 1, turretRange = 5;
    public GameObject bullet, newBullet;
    private Rigidbody2D newBulletRigidbody;
    Vector2 myForce;
    [SerializeField]
    private float timeBetweenFiring, focussingTime;
    [SerializeField]
    public float bulletXOffset, bulletYOffset;
    // Update is called once per frame
    void Update()
    {
        if (canFire == false)
        {
            timer += Time.deltaTime;
            if (timer > timeBetweenFiring)
            {
                canFire = true;
                timer = 0;
            }
        }
        //Find player position
        playerPos = GameObject.Find("Player").transform.position;
        // The extra unit of range lets the turret track and focus before the player is close
        // enough to shoot.
        if (Vector2.Distance(playerPos, transform.position) < turretRange + 1)
        {
            //Enemy looks at player
            rotation = playerPos - transform.position;
            // Subtracting 90 points the turret's up axis at the player, e.g. player straight above
            // gives 90 - 90 = 0.
            float rotationZ = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg - 90;
            transform.rotation = Quaternion.Euler(0, 0, rotationZ);
            if (focussed == false)
            {
                timer2 += Time.deltaTime;
                if (timer2 > focussingTime)
                {
                    focussed = true;
                    timer2 = 0;
                }
            }
            if (Vector2.Distance(playerPos, transform.position) < turretRange && canFire == true && focussed == true)
            {
                //Can fire
                newBullet = Instantiate(bullet, transform.position, transform.rotation, gameObject.transform);
                newBullet.transform.rotation *= Quaternion.Euler(0, 0, 90);
                newBulletRigidbody = newBullet.GetComponent<Rigidbody2D>();
                // Overwrites the serialized value on every shot, giving -0.1 or 0.1.
                bulletXOffset = barrelNo / 10;
                newBullet.transform.localPosition += new Vector3(bulletXOffset, bulletYOffset, 0);  //makes the bullet leave the turret at an angle
                //Force and direction
                myForce = new Vector3(transform.position.x, transform.position.y, 0) - playerPos; //defines a direction
                myForce.Normalize();
                // myForce points from the player to the turret, so it is negated to push toward
                // the player.
                newBulletRigidbody.AddForce(-myForce * impulseForce, ForceMode2D.Impulse);
                newBullet.transform.parent = null;
                //Shows and enables bullet
                newBullet.GetComponent<SpriteRenderer>().enabled = true;
                newBullet.GetComponent<BoxCollider2D>().enabled = true;
                barrelNo *= -1;
                canFire = false;
                newBullet.AddComponent<EnemyBulletScript>();
            }
        }
    }
}
