/*
 * Controls the player ship. FixedUpdate turns and thrusts the Rigidbody2D from input axes, Update
 * fires bullets with a fireDelay cooldown, and damage updates three heart icons and starts a blink
 * that grants temporary invulnerability. At zero health, die stops all audio, saves the larger of
 * the stored score and wavesPassed, and loads Menu two seconds later.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    public int health = 3;
    public float angSpeed = 20f;
    public float vertSpeed = 1f;
    public float fireDelay = 0.25f;
    private bool canShoot = true;
    public Image[] healthImages;
    public Sprite fullHeart;
    public Sprite emptyHeart;
    /// <summary>
    /// Hidden from the Inspector but public, so UFO can read it before deciding to show itself.
    /// </summary>
    [System.NonSerialized]
    public bool invulnerable;
    private Rigidbody2D rb;
    public Transform firePoint;
    public GameObject bullet;
    public GameManager manager;
    public AudioSource shootSound;
    public AudioSource damageSound;
    public AudioSource deathSound;

    void Start() {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate() {
        // Horizontal input is negated, so right input gives negative, clockwise angular velocity.
        rb.angularVelocity = -Input.GetAxis("Horizontal") * angSpeed;
        // An impulse is added along the ship's up axis on every physics step while vertical input
        // is held.
        rb.AddForce(transform.up * Input.GetAxis("Vertical") * vertSpeed, ForceMode2D.Impulse);
    }

    // Update is called once per frame
    void Update() {
         if (canShoot && (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Mouse0))) {
            // Once health is zero, shooting is ignored.
            if (health > 0) {
                shootSound.Play();
                Instantiate(bullet, firePoint.position, firePoint.rotation);
                canShoot = false;
                StartCoroutine(enableCanShoot());
            }
        }
    }

    public void damage(int d) {
        if (!invulnerable) {
            health -= d;
            // Heart i stays full while health is at least i. For example, health 1 fills heart 1
            // and empties hearts 2 and 3. At least three images are needed.
            for (int i = 1; i <= 3; i++) {
                if (health >= i) {
                    healthImages[i - 1].sprite = fullHeart;
                } else {
                    healthImages[i - 1].sprite = emptyHeart;
                }
            }
            damageSound.Play();
            StartCoroutine(flash());
            if (health <= 0) {
                StartCoroutine(die());
            }
        }
    }

    private IEnumerator flash() {
        // Invulnerability lasts through five 0.3 s blinks plus a 0.4 s wait, 1.9 s in all. damage
        // ignores every hit during that time.
        invulnerable = true;
        var rend = GetComponent<SpriteRenderer>();
        for (int i = 0; i < 5; i++) {
            rend.color = new Color(1f, 1f, 1f, 0);
            yield return new WaitForSeconds(0.15f);
            rend.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.15f);
        }
        damageSound.Stop();
        yield return new WaitForSeconds(0.4f);
        invulnerable = false;
    }

    private IEnumerator die() {
        yield return new WaitForSeconds(0);
        GetComponent<SpriteRenderer>().enabled = false;
        // This also stops the player's own sources, so deathSound is played afterwards to stay
        // audible.
        AudioSource[] audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (var x in audios) {
            x.Stop();
        }
        deathSound.Play();
        // Only a better result replaces the stored high score. For example, stored 7 and
        // wavesPassed 5 keep 7.
        PlayerPrefs.SetInt("score", Mathf.Max(PlayerPrefs.GetInt("score", 0), manager.wavesPassed));

        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("Menu");
    }

    private IEnumerator enableCanShoot() {
        yield return new WaitForSeconds(fireDelay);
        canShoot = true;
    }
}
