/*
 * Plays the example scenes frame by frame through Scenes.Run and checks the menu, title colours,
 * UFO waves, steering, firing, bullets, enemy deaths and the return to the menu. Load's first
 * frame clears what an earlier test left and builds the scene; later frames run its Start and
 * Update. Tests then hold keys or call methods such as damage directly, and read back components
 * found in Engine.objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

// One class: xunit runs these one at a time, as the static engine needs.
public class GameTests {
    static T One<T>() where T : Object => Object.FindObjectOfType<T>();

    static void Load(string scene) {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Run(0.06f);
    }

    [Fact]
    public void MenuShowsHighScoreResetsItAndSpaceStartsTheGame() {
        PlayerPrefs.SetInt("score", 7);
        Load("Menu");
        var menu = One<MenuScript>();
        Assert.Equal("High Score: 7", menu.highscoreText.text);
        menu.ResetScore();
        Assert.Equal(("High Score: 0", 0), (menu.highscoreText.text, PlayerPrefs.GetInt("score", -1)));
        Run(0.02f, KeyCode.Space);
        Assert.Equal("Game", SceneManager.active);
    }

    [Fact]
    public void TitleCyclesThroughTheColours() {
        Load("Menu");
        var title = One<ChangingColor>().text;
        // 550 frames are 11 s of game time.
        var seen = Enumerable.Range(0, 550).Select(_ => { Engine.Frame(); return title.color; }).ToList();
        Assert.Contains(new Color(0, 0, 1), seen);
        Assert.Contains(new Color(0, 1, 0), seen);
    }

    [Fact]
    public void ClearedWavesCountUpAndGrowFromOneToThreeUFOs() {
        Load("Game");
        One<Player>().invulnerable = true;
        var manager = One<GameManager>();
        // Each pair gives wavesPassed before the wave is cleared and the number of UFOs the next
        // wave should bring.
        foreach (var (passed, ufos) in new[] { (0, 1), (5, 2), (14, 3) }) {
            manager.wavesPassed = passed;
            foreach (var enemy in Find<AIHealth>()) enemy.damage(2);
            Run(3.7f);
            Assert.Equal($"{passed + 1}", manager.scoreText.text);
            // Each UFO is matched to its nearest spawn point; counting distinct points counts UFOs
            // that came from different corners.
            Assert.Equal(ufos, Find<UFO>().Select(u => manager.spawnPositions.MinBy(s => Vector2.Distance(s, u.transform.position))).Distinct().Count());
        }
    }

    [Fact]
    public void ShipTurnsWithHorizontalAndThrustsAlongItsHeading() {
        Load("Game");
        var ship = One<Player>().transform;
        Run(0.5f, KeyCode.RightArrow);
        Run(0.5f, KeyCode.UpArrow);
        // Holding right for 25 frames at 150°/s should give -75°, which reads as 360 - 75 = 285.
        Assert.Equal(360 - One<Player>().angSpeed / 2, ship.rotation.eulerAngles.z, 2);
        Assert.True(Vector2.Distance(((Vector2)ship.position).normalized, ship.up) < 0.01f);
    }

    [Fact]
    public void ShipFiresFromItsNoseEveryFireDelayWhileAlive() {
        Load("Game");
        var player = One<Player>();
        Run(0.02f, KeyCode.Mouse0);
        Assert.Equal(player.firePoint.position, Assert.Single(Find<Bullet>()).transform.position);
        // Distinct counts each bullet once, though one that lives several frames turns up in
        // several Find results.
        var fired = Enumerable.Range(0, 50).SelectMany(_ => { Run(0.02f, KeyCode.Space); return Find<Bullet>(); });
        Assert.Equal(4, fired.Distinct().Count());
        player.damage(3);
        Run(1f, KeyCode.Space);
        Assert.Empty(Find<Bullet>());
    }

    [Fact]
    public void BulletHurtsAnEnemyAndGoesThenOneIsRemovedAtTheBounds() {
        Load("Game");
        var enemy = One<AIHealth>();
        // Copied onto the enemy's centre, the bullet overlaps it, so the next frame's overlap
        // check hits.
        Object.Instantiate(One<Player>().bullet, enemy.transform.position, default);
        Run(0.02f);
        Assert.Equal((1, 1), (enemy.health, Find<Bullet>().Length));
        Run(0.1f);
        Assert.Empty(Find<Bullet>());
        // Pointing up from (0, 0), the bullet has 30 frames; at speed 14 that is 8.4 units, past
        // the top wall's edge at y = 5.
        Object.Instantiate(One<Player>().bullet, Vector2.zero, Quaternion.Euler(0, 0, 90));
        Run(0.6f);
        Assert.Empty(Find<Bullet>());
    }

    [Fact]
    public void EnemyFlashesAndDiesOnce() {
        Load("Game");
        var enemy = One<AIHealth>();
        var sprite = enemy.GetComponent<SpriteRenderer>();
        enemy.damage(1);
        Assert.Same(enemy.flashMat, sprite.material);
        enemy.damage(1);
        enemy.damage(1);
        Run(0.32f);
        Assert.DoesNotContain(enemy.toDisable.Append(sprite), b => b.enabled);
        // Waits at most 100 frames, 2 s, for the dead enemy to be removed.
        for (int i = 0; i < 100 && Find<AIHealth>().Any(); i++) Engine.Frame();
        Assert.Equal((0, 0), (Find<AIHealth>().Length, GameManager.aliveEnemies));
    }

    [Fact]
    public void UfoFadesInLungesAtTheShipAndHurtsItOnContact() {
        Load("Game");
        var ufo = One<UFO>();
        var ship = One<Player>();
        var sprite = ufo.GetComponent<SpriteRenderer>();
        Assert.True(sprite.color.a < 0.1f);
        Run(1.6f);
        Assert.Equal(1, sprite.color.a);
        Vector2 toShip = ship.transform.position - ufo.transform.position;
        Assert.True(Vector2.Distance(ufo.GetComponent<Rigidbody2D>().velocity, toShip.normalized * ufo.lungeSpeed) < 0.01f);
        // Up to 150 frames, moving the ship onto the UFO each time until its top sprite shows.
        for (int i = 0; i < 150 && !ufo.topSprite.enabled; i++) {
            ship.transform.localPosition = ufo.transform.position;
            Engine.Frame();
        }
        Assert.Equal((true, 1), (ufo.topSprite.enabled, ship.health));
    }

    [Fact]
    public void HurtShipEmptiesHeartsFlashesAndAtZeroKeepsTheBestScoreForTheMenu() {
        PlayerPrefs.SetInt("score", 3);
        Load("Game");
        var player = One<Player>();
        player.manager.wavesPassed = 5;
        player.damage(1);
        player.damage(1);
        // Two hits from three hearts leave only the first full.
        Assert.Equal(new[] { true, true, false }, player.healthImages.Select(h => h.sprite == player.fullHeart));
        Run(2.1f);
        player.damage(2);
        Run(1.9f);
        // Five waves beat the stored 3, so 5 is kept while the game scene still runs.
        Assert.Equal((5, "Game"), (PlayerPrefs.GetInt("score", 0), SceneManager.active));
        Run(0.2f);
        Assert.Equal("Menu", SceneManager.active);
    }
}
