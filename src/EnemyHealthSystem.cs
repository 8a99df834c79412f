/*
 * Drives a world-space health bar for an enemy. On start it takes the fill image, base and text
 * from child objects and sets current and max health from the Character. Every frame it turns
 * those three elements toward the main camera. Keys 3 and 4 deal test damage through the inherited
 * TakeDamage, which also refreshes the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthSystem : HealthSystem
{
    private RawImage healthbarBase;
    // Start is called before the first frame update
    void Start()
    {
        healthBarImage_ = GetComponentInChildren<Canvas>().GetComponentInChildren<Image>();
        healthbarBase = GetComponentInChildren<Canvas>().GetComponentInChildren<RawImage>();

        character_ = gameObject.GetComponent<Character>();
        // CharacterNPC sets its max health to 90 in Awake, which runs before this Start, so the
        // fill begins at 90 / 90 = 1.
        currentHealth_ = maxHealth_ = character_.GetMaxHealth();

        healthBarImage_.fillAmount = currentHealth_ / maxHealth_;

        healthBarText_ = gameObject.GetComponentInChildren<Text>();
        healthBarText_.text = currentHealth_.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        healthBarImage_.transform.LookAt(Camera.main.transform);
        healthbarBase.transform.LookAt(Camera.main.transform);
        healthBarText_.transform.LookAt(Camera.main.transform);
        
        // Key 3 only hits the enemy with id 1 and key 4 only the one with id 2; the else means one
        // frame's check applies at most one hit.
        if (Input.GetKeyDown(KeyCode.Alpha3) && character_.GetComponent<CharacterNPC>().enemyId == 1)
        {
            TakeDamage(20f);
        }
        else
        if (Input.GetKeyDown(KeyCode.Alpha4) && character_.GetComponent<CharacterNPC>().enemyId == 2)
        {
            TakeDamage(30f);
        }

    }
}
