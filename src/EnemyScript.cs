using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    Renderer myRenderer;
    [SerializeField]
    private int health = 3;
    [SerializeField]
    private float damageTime = 0.15f;
    // Start is called before the first frame update
    void Start()
    {
        myRenderer = GetComponent<Renderer>();
    }
    //if enemy hits the player, it loses a health point and is destroyed if it runs out of health
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each player contact costs one health; at 3 health three touches destroy the enemy.
        if (collision.gameObject.tag == "Player")
        {
            health--;
            // With damageTime 0.15 this schedules grey at 0, 0.15, 0.3 and white halfway after
            // each.
            for (float i = 0; i < damageTime * 3; i += damageTime)
            {
                Invoke("FlashGrey", i);
                Invoke("ReturnColour", i + (damageTime / 2));
            }
            if (health < 1)
            {
                Destroy(gameObject);
            }
        }
    }
    //flashes grey when hit (more grey the lower the health is)
    private void FlashGrey()
    {
        // Lower health gives darker grey: health 2 gives 0.55, health 1 gives 0.4.
        float colourVal = (health * 0.15f) + 0.25f;
        myRenderer.material.color = new Color(colourVal, colourVal, colourVal);
    }
    //returns to sprite's original colour
    private void ReturnColour()
    {
        myRenderer.material.color = Color.white;
    }
}
