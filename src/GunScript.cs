using UnityEngine;

public class GunScript : MonoBehaviour
{
    Vector3 mousePos, rotation;
    public bool canFire;
    private float timer;
    [SerializeField]
    private float impulseForce = 1;
    public GameObject bullet, newBullet;
    private Rigidbody2D newBulletRigidbody;
    Vector2 myForce;
    [SerializeField]
    private float timeBetweenFiring, bulletXOffset, bulletYOffset;
    // Start is called before the first frame update
    void Start()
    {
        canFire = true;
    }

    // Update is called once per frame
    void Update()
    {
        //Gun looks towards mouse
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition); //use camera and mouse to find postion
        // The z difference is ignored by Atan2, so only the x and y of mousePos matter.
        rotation = mousePos - transform.position; //look towards mouse
        float rotationZ = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg; //make gun rotate with respect to mouse
        transform.rotation = Quaternion.Euler(0, 0, rotationZ); //set gun rotation
        if (canFire == false)
        {
            timer += Time.deltaTime;
            if (timer > timeBetweenFiring)
            {
                canFire = true;
                timer = 0;
            }
        }
        //If fires
        if (Input.GetMouseButton(0) && canFire == true)
        {
            //Bullet leaves gun
            newBullet = Instantiate(bullet, transform.position, transform.rotation, gameObject.transform); //create new bullet, which will fire from the gun's position, with the gun's rotation
            newBulletRigidbody = newBullet.GetComponent<Rigidbody2D>();
            newBullet.transform.localPosition += new Vector3(bulletXOffset, bulletYOffset, 0);  //make the bullet leave the gun from a specific position
            //Bullet direction and force
            myForce = new Vector3(transform.position.x, transform.position.y, 0) - mousePos;    //defines a direction from the gun to the mouse
            myForce.Normalize();
            newBulletRigidbody.AddForce(-myForce * impulseForce, ForceMode2D.Impulse);
            // Detach after placing so the bullet moves freely instead of following the gun.
            newBullet.transform.parent = null;
            //Show and enable the bullet
            newBullet.GetComponent<SpriteRenderer>().enabled = true;
            newBullet.GetComponent<BoxCollider2D>().enabled = true;
            canFire = false;
            // The script is added after the collider is enabled; its Start enables the collider
            // again.
            newBullet.AddComponent<BulletScript>();
        }
    }
}
