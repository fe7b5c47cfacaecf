/*
 * Shows the high score stored under the PlayerPrefs key "score". Space or PlayGame loads the Game
 * scene, and ResetScore sets the stored value to zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour {
    public TextMeshProUGUI highscoreText;

    void Start() {
        int highScore = PlayerPrefs.GetInt("score", 0);
        highscoreText.text = "High Score: " + highScore;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            PlayGame();
        }
    }

    public static void PlayGame() {
        SceneManager.LoadScene("Game");
    }

    public void ResetScore() {
        PlayerPrefs.SetInt("score", 0);
        highscoreText.text = "High Score: " + 0;
    }
}
