using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{

    [SerializeField]
    private float impulseForce = 1, boostForce = 1;
    Vector2 mousePosition = new Vector2(0, 0), myForce, myBoostForce;
    Rigidbody2D myRigidbody;
    bool canFire = true, canBoost = true;
    float timer, timer2;
    [SerializeField]
    private float timeBetweenFiring, timeBetweenBoosting;
    [SerializeField]
    private int health = 3;
    [SerializeField]
    private float damageTime = 0.25f;
    Renderer myRenderer;
    GameObject boostGuage;
    Renderer boostGuageRenderer;
    // Start is called before the first frame update
    void Start()
    {
        myForce = new Vector2(impulseForce, 0);   //sets impulse value (vertical component not used, so set to 0)
        myBoostForce = new Vector2(boostForce, 0);  //sets boost impulse value (vertical component not used, so set to 0)
        myRigidbody = GetComponent<Rigidbody2D>();
        myRenderer = GetComponent<Renderer>();
        boostGuage = GameObject.Find("Boost guage");    //find the boost guage
        boostGuageRenderer = boostGuage.GetComponent<Renderer>();
    }
    // Update is called once per frame
    void Update()
    {
        CanFireCheck(); //resets firing timer
        FireCheck();    //checks for fire button
        CanBoostCheck();    //resets boosting timer
        BoostCheck();   //checks for boost button
    }
    //When hit by enemy, loses a health and flashes colours. When health == 0, player dies
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy"))
        {
            health--;
            // With damageTime 0.25 flashes start at 0, 0.25 and 0.5, each turning white 0.125
            // later.
            for (float i = 0; i < damageTime * 3; i += damageTime)  //flashes three times
            {
                Invoke("FlashRed", i);
                Invoke("ReturnColour", i + (damageTime / 2));
            }
            // Scene load happens on the same hit; pending flashes are dropped with the unloaded
            // scene.
            if (health < 1)
            {
                SceneManager.LoadScene("GameOver");
            }
        }
    }
    //flashes red
    private void FlashRed()
    {
        // Only health 2 and 1 have a tint; at other values the flash leaves the colour unchanged.
        if (health == 2)
        {
            myRenderer.material.color = new Color(1, 0.7f, 0.7f);
        }else if (health == 1)
        {
            myRenderer.material.color = new Color(1, 0.3f, 0.3f);
        }
    }
    //returns to sprite's original colour
    private void ReturnColour()
    {
        myRenderer.material.color = Color.white;
    }
    //handles firing timer
    private void CanFireCheck()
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
    }
    //handles firing
    private void FireCheck()
    {
        if (Input.GetMouseButton(0) && canFire == true)
        {
            mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);    //finds mouse position
            // Direction from mouse to player, so the recoil pushes the player away from where it
            // aims.
            myForce = new Vector2(transform.position.x, transform.position.y) - mousePosition; //finds a direction from player to mouse
            myForce.Normalize();
            myRigidbody.AddForce(myForce * impulseForce, ForceMode2D.Impulse);     //applies a force in this direction
            canFire = false;
        }
    }
    //handles boosting timer and makes guage bright white when it can boost
    private void CanBoostCheck()
    {
        if (canBoost == false)
        {
            timer2 += Time.deltaTime;
            if (timer2 > timeBetweenBoosting)
            {
                canBoost = true;
                // Full alpha shows the gauge when boosting is ready again.
                boostGuageRenderer.material.color = new Color(1, 1, 1, 1);
                timer2 = 0;
            }
        }
    }
    //handles boosting
    private void BoostCheck()
    {
        if (Input.GetMouseButton(1) && canBoost == true)
        {
            mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);    //finds mouse position
            myBoostForce = new Vector2(transform.position.x, transform.position.y) - mousePosition; //finds a direction from player to mouse
            myBoostForce.Normalize();
            // Boost is scaled by boostForce, as the firing recoil is by impulseForce.
            myRigidbody.AddForce(myBoostForce * boostForce, ForceMode2D.Impulse); //applies a force in this direction
            canBoost = false;
            // Zero alpha hides the gauge during the boost cooldown.
            boostGuageRenderer.material.color = new Color(1, 1, 1, 0);
        }
    }
}
