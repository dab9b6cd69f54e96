using UnityEngine;

public class EnemyBulletScript : MonoBehaviour
{
    Collider2D myCollider;
    // Start is called before the first frame update
    void Start()
    {
        myCollider = GetComponent<Collider2D>();
        myCollider.enabled = true; //bullet collider will enable at start and when spawned
    }
    //if bullet hits anything without the tag "Enemy", it is destroyed
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only objects tagged "Enemy" pass through, so enemy bullets are destroyed by the player,
        // walls and each other.
        if (collision.tag != "Enemy")
        {
            Destroy(gameObject);
        }
    }
}
