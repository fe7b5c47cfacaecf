/*
 * Runs the enemy waves. Update starts spawnEnemies whenever the static aliveEnemies count reaches
 * zero and no spawn is running, and it first increments and displays wavesPassed, which serves as
 * the score. spawnEnemies makes each wave one, two or three UFOs depending on wavesPassed and adds
 * them to aliveEnemies, while AIHealth subtracts dying enemies.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject UFO;
    public TextMeshProUGUI scoreText;
    public int wavesPassed;
    /// <summary>
    /// Stays true until the spawn coroutine finishes, so later frames cannot start a second wave
    /// while one is still being placed.
    /// </summary>
    private bool spawning;
    public Vector2[] spawnPositions;
    /// <summary>
    /// The count is static so AIHealth can decrement it without a reference. Start resets it
    /// because static values outlive scene reloads.
    /// </summary>
    public static int aliveEnemies;
    // Start is called before the first frame update
    void Start()
    {
        scoreText.text = wavesPassed.ToString();
        aliveEnemies = 0;
        StartCoroutine(spawnEnemies());
    }

    // Update is called once per frame
    void Update()
    {
        if (aliveEnemies <= 0 && !spawning) {
            spawning = true;
            wavesPassed++;
            scoreText.text = wavesPassed.ToString();
            StartCoroutine(spawnEnemies());
        }
    }

    IEnumerator spawnEnemies() {
        spawning = true;
        if (wavesPassed < 6) {
            Instantiate(UFO, spawnPositions[Random.Range(0, spawnPositions.Length)], UFO.transform.rotation);
            aliveEnemies++;
        } else if (wavesPassed < 15) {
            // The whole wave is counted before the delayed second spawn, so Update never sees zero
            // during the 0.75 s wait.
            aliveEnemies += 2;
            int firstIndex = Random.Range(0, spawnPositions.Length);
            Instantiate(UFO, spawnPositions[firstIndex], UFO.transform.rotation);
            yield return new WaitForSeconds(0.75f);
            // The second UFO takes the previous array position, wrapping around. With 4 positions
            // and firstIndex 0, it uses (0 + 4 - 1) % 4 = 3.
            Instantiate(UFO, spawnPositions[(firstIndex + spawnPositions.Length - 1) % spawnPositions.Length], UFO.transform.rotation);
        } else {
            aliveEnemies += 3;
            int firstIndex = Random.Range(0, spawnPositions.Length);
            int secondIndex = (firstIndex + spawnPositions.Length - 1) % spawnPositions.Length;
            int thirdIndex = Random.Range(0, spawnPositions.Length);
            // If the random third index repeats one of the other two, the first unused index from
            // the start is used instead. With fewer than three positions no such index exists, and
            // the repeat stays.
            if (thirdIndex == firstIndex || thirdIndex == secondIndex) {
                for (int i = 0; i < spawnPositions.Length; i++) {
                    if (i != firstIndex && i != secondIndex) {
                        thirdIndex = i;
                        break;
                    }
                }
            }
            Instantiate(UFO, spawnPositions[firstIndex], UFO.transform.rotation);
            yield return new WaitForSeconds(0.75f);
            Instantiate(UFO, spawnPositions[secondIndex], UFO.transform.rotation);
            yield return new WaitForSeconds(0.75f);
            Instantiate(UFO, spawnPositions[thirdIndex], UFO.transform.rotation);
        }
        // The zero-second wait clears spawning on a later frame rather than immediately.
        yield return new WaitForSeconds(0);
        spawning = false;
    }
}
