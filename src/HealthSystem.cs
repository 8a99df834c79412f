/*
 * Keeps a character's health and mirrors it on a screen health bar. Start finds the HealthBar that
 * shares this object's tag and sets current and max health from the Character. TakeDamage
 * subtracts, refreshes the text and fill, and calls the Character's Die once health is at or below
 * zero. Keys 1 and 2 deal 10 test damage to objects whose tag contains "1" or "2".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class HealthSystem : MonoBehaviour
{
    [SerializeField][Range(10f, 200f)] public float currentHealth_;
    protected Character character_;
    protected Image healthBarImage_;
    protected Text healthBarText_;
    protected float maxHealth_;

    // Start is called before the first frame update
    void Start()
    {
        // Matching is by tag, so each character needs a HealthBar carrying the same tag; Find
        // yields null when none matches.
        HealthBar healthBarFound = new List<HealthBar>(GameObject.FindObjectsOfType<HealthBar>()).Find(healthBar => healthBar.tag == gameObject.tag);
        healthBarImage_ = healthBarFound.GetComponentInChildren<Image>();

        character_ = gameObject.GetComponent<Character>();
        currentHealth_ = maxHealth_ = character_.GetMaxHealth();

        healthBarImage_.fillAmount = currentHealth_ / maxHealth_;

        healthBarText_ = healthBarFound.GetComponentInChildren<Text>();
        healthBarText_.text = currentHealth_.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1) && gameObject.tag.Contains("1"))
        {
            TakeDamage(10f);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2) && gameObject.tag.Contains("2"))
        {
            TakeDamage(10f);
        }
    }

    public void TakeDamage(float damage)
    {
        this.currentHealth_ -= damage;
        Debug.Log(this.currentHealth_);
        healthBarText_.text = this.currentHealth_.ToString();
        // Fill is the ratio of current to max, e.g. 100 max after one 10 hit gives 90 / 100 = 0.9.
        healthBarImage_.fillAmount = currentHealth_ / maxHealth_;
        // Zero counts as death, so a unit at 10 health taking 10 dies.
        if (currentHealth_ <= 0)
        {
            gameObject.GetComponent<Character>().Die();
        }
    }
}
