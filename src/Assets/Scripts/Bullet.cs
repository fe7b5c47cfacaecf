/*
 * Sends a projectile along its local right axis at a fixed speed. On hitting an Enemy it damages
 * that enemy's AIHealth, and on hitting an Enemy or Bounds it stops and is destroyed 0.1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour {
    public float speed = 2f;
    public int damage = 1;

    private Rigidbody2D rb;

    void Start() {
        rb = GetComponent<Rigidbody2D>();
        move();
    }

    private void move() {
        rb.velocity = transform.right * speed;
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Enemy") {
            StartCoroutine(Die());
            col.GetComponent<AIHealth>().damage(damage);
        } else if (col.tag == "Bounds") {
            StartCoroutine(Die());
        }
    }

    private IEnumerator Die() {
        // Zeroing velocity keeps the bullet in place during the short wait before destruction.
        rb.velocity = Vector2.zero;
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }
}
