/*
 * Tracks an enemy's hit points and flashes its sprite on every hit. When the points first reach
 * zero, it runs a death sequence: sound, then disable the listed behaviours, hide the sprite, stop
 * any particles, decrement GameManager.aliveEnemies and destroy the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIHealth : MonoBehaviour {
    public int health = 2;
    public Material flashMat;
    private Material ogMat;
    private SpriteRenderer rend;
    public AudioSource deathSound;
    public Behaviour[] toDisable;

    void Start() {
        rend = GetComponent<SpriteRenderer>();
        ogMat = rend.material;
    }

    public void damage(int d) {
        health -= d;
        StartCoroutine(flash());
        // Only the hit that crosses zero starts die. For example, health 1 hit by 1 gives 0, and 0
        // + 1 > 0 is true. A later hit from 0 gives -1, and -1 + 1 > 0 is false, so the enemy
        // count drops only once.
        if (health <= 0 && health + d > 0) {
            StartCoroutine(die());
        }
    }

    private IEnumerator flash() {
        rend.material = flashMat;
        yield return new WaitForSeconds(0.1f);
        rend.material = ogMat;
    }

    private IEnumerator die() {
        deathSound.Play();
        yield return new WaitForSeconds(0.3f);
        foreach (var x in toDisable) {
            x.enabled = false;
        }
        rend.enabled = false;
        if (GetComponent<ParticleSystem>() != null) {
            GetComponent<ParticleSystem>().Stop();
        }
        yield return new WaitForSeconds(1.7f);
        GameManager.aliveEnemies--;
        Destroy(gameObject);
    }
}
