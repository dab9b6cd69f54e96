using UnityEngine;

public class BulletScript : MonoBehaviour
{
    Collider2D myCollider;
    // Start is called before the first frame update
    void Start()
    {
        myCollider = GetComponent<Collider2D>();
        myCollider.enabled = true; //bullet collider will enable at start and when spawned
    }
    //if bullet hits anything but the player, it is destroyed
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The bullet's own triggers, not only Player, count as hits, so it is also destroyed on
        // touching the gun, other bullets or enemies.
        if (collision.tag != "Player")
        {
            Destroy(gameObject);
        }
    }
}
