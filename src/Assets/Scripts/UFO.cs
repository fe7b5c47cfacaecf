/*
 * Drives one enemy UFO. After fading in over about 1.2 s, it circles by setting velocity from
 * cosine and sine of level time. When a raycast sees the player and the cooldown has passed, it
 * pauses and lunges at the player's earlier position. Contact is detected both by a per-frame
 * distance check and by trigger entry. Both call Player.damage, whose invulnerability window
 * limits repeated hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFO : MonoBehaviour {
    public float orbitAmplitude = 3f;
    public float period = 2f;
    public float lungeSpeed = 4f;
    public float attackDelay = 2f;
    private Rigidbody2D rb;
    private CircleCollider2D col;
    private Player player;
    public LayerMask detectMask;
    private bool introing;
    public bool attacking;
    private float timeLastAttacked;
    public SpriteRenderer topSprite;
    // Start is called before the first frame update
    void Start() {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<CircleCollider2D>();
        player = FindObjectOfType<Player>();
        // Starting at -2 lets the first attack come right after the intro when attackDelay is the
        // default 2 s.
        timeLastAttacked = -2f;
        GetComponent<ParticleSystem>().Stop();
        StartCoroutine(intro());
    }

    // Update is called once per frame
    void Update() {
        if (!introing) {
            if (canAttack() && !attacking) {
                attacking = true;
                StartCoroutine(lunge());
            }
            // Treats both objects as circles scaled by their x scale and counts a hit when the
            // centre distance is at most the sum of the radii. For example, radii 0.5 and 0.4 at
            // scale 1 give 0.9.
            if (Vector2.Distance(col.bounds.center, player.transform.position) <= col.radius * transform.localScale.x + player.GetComponent<CircleCollider2D>().radius * player.transform.localScale.x) {
                // The top sprite shows only when this hit will land. The check runs before damage
                // sets invulnerable.
                if (!player.invulnerable) {
                    StartCoroutine(showSelf());
                }
                player.damage(1);
            }
        }
    }

    private void FixedUpdate() {
        // During the intro and a lunge, circulate does not run, so the lunge velocity is kept.
        if (!attacking && !introing) {
            circulate();
        }
    }

    private void circulate() {
        // Because velocity follows the circle, the path is a circle of radius orbitAmplitude /
        // period, which is 1.5 with the defaults. All UFOs share the same phase because it comes
        // from level time.
        float t = period * Time.timeSinceLevelLoad;
        rb.velocity = orbitAmplitude * new Vector2(Mathf.Cos(t), Mathf.Sin(t));
    }

    private bool canAttack() {
        //in order to attack, there needs to be a clear line of sight to the player
        RaycastHit2D hit = Physics2D.Raycast(col.bounds.center, player.transform.position - col.bounds.center, 10f, detectMask);
        // Only a first collider on detectMask within 10 units tagged Player counts, so other
        // masked colliders block the line of sight.
        if (hit.collider != null && hit.collider.tag == "Player" && Time.timeSinceLevelLoad > timeLastAttacked + attackDelay) {
            return true;
        }
        return false;
    }

    private IEnumerator intro() {
        introing = true;
        var rend = GetComponent<SpriteRenderer>();
        for (int i = 0; i <= 60; i++) {
            rend.color = new Color(1f, 1f, 1f, i / 60f);
            yield return new WaitForSeconds(0.02f);
        }
        introing = false;
        GetComponent<ParticleSystem>().Play();
    }

    private IEnumerator lunge() {
        // The target is fixed when the lunge starts, and the UFO stops for 0.3 s before moving
        // toward it.
        Vector2 moveVector = player.transform.position - col.bounds.center;
        rb.velocity = Vector2.zero;
        yield return new WaitForSeconds(0.3f);
        rb.velocity = moveVector.normalized * lungeSpeed;
        yield return new WaitForSeconds(1f);
        attacking = false;
        // The cooldown counts from the lunge's end, so attack starts are at least 1.3 s plus
        // attackDelay apart.
        timeLastAttacked = Time.timeSinceLevelLoad;
    }

    private IEnumerator showSelf() {
        topSprite.enabled = true;
        yield return new WaitForSeconds(0.2f);
        topSprite.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Player") {
            player.damage(1);
        }
    }

    private void OnDrawGizmos() {
        if (col != null) {
            Gizmos.DrawLine(col.bounds.center, player.transform.position);
        }
    }
}
