// The host's part: the scenes and prefabs, wired as Unity's inspector would. The screen is 16 x 10 around (0, 0).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes {
    /// <summary>
    /// A UFO's detectMask is 1 &lt;&lt; 8 = 256, so its raycasts see only objects on the ship's
    /// layer.
    /// </summary>
    const int PlayerLayer = 8, EnemyLayer = 9;

    public static void Register() {
        // Engine.Frame calls the builder named by a pending LoadScene after clearing all objects,
        // so each builder starts from an empty scene.
        SceneManager.scenes["Menu"] = Menu;
        SceneManager.scenes["Game"] = Game;
    }

    // Holds the keys for that many seconds of 0.02 s frames.
    public static void Run(float seconds, params KeyCode[] keys) {
        // Assigning held replaces the whole set, releasing keys from an earlier Run; a key kept
        // across two Runs gives no second GetKeyDown, since last holds the previous frame's keys.
        Input.held = keys.ToHashSet();
        // The frame count is rounded, so Run(3.7f) plays 185 frames and Run(0.06f) plays 3.
        for (int i = 0; i < System.MathF.Round(seconds / 0.02f); i++) Engine.Frame();
    }

    public static T[] Find<T>() where T : Object => (T[])Object.FindObjectsOfType(typeof(T));

    static T Add<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    static void Menu() {
        var title = Add<TextMeshProUGUI>();
        title.text = "UFO";
        title.gameObject.AddComponent<ChangingColor>().text = title;
        Add<MenuScript>().highscoreText = Add<TextMeshProUGUI>();
    }

    static void Game() {
        var manager = Add<GameManager>();
        manager.UFO = UFOPrefab();
        manager.scoreText = Add<TextMeshProUGUI>();
        manager.spawnPositions = new[] { new Vector2(-5, 3), new Vector2(5, 3), new Vector2(5, -3), new Vector2(-5, -3) };

        var ship = new GameObject { tag = "Player", layer = PlayerLayer };
        ship.AddComponent<Rigidbody2D>();
        ship.AddComponent<CircleCollider2D>().radius = 0.4f;
        ship.AddComponent<SpriteRenderer>();
        var player = ship.AddComponent<Player>();
        player.angSpeed = 150f;
        player.vertSpeed = 0.1f;
        player.fullHeart = new Sprite();
        player.emptyHeart = new Sprite();
        player.healthImages = new[] { Add<Image>(), Add<Image>(), Add<Image>() };
        foreach (var heart in player.healthImages) heart.sprite = player.fullHeart;
        // The ship flies along its up and a bullet along its right.
        player.firePoint = new GameObject().transform;
        player.firePoint.SetParent(ship.transform);
        // At heading 0 the fire point sits 0.6 above the centre, and turned 90° its right is (0,
        // 1), the ship's up.
        player.firePoint.localPosition = new Vector3(0, 0.6f);
        player.firePoint.localRotation = Quaternion.Euler(0, 0, 90);
        player.bullet = BulletPrefab();
        player.manager = manager;
        player.shootSound = ship.AddComponent<AudioSource>();
        player.damageSound = ship.AddComponent<AudioSource>();
        player.deathSound = ship.AddComponent<AudioSource>();

        // Each wall is a circle of radius 100 whose near edge lies at y = ±5 or x = ±8, for
        // example 105 - 100 = 5, which frames the 16 x 10 screen.
        foreach (var at in new[] { new Vector2(0, 105), new Vector2(0, -105), new Vector2(108, 0), new Vector2(-108, 0) }) {
            var wall = new GameObject { tag = "Bounds" };
            wall.transform.localPosition = at;
            wall.AddComponent<CircleCollider2D>().radius = 100f;
        }
    }

    static GameObject UFOPrefab() {
        // Built with false, the prefab stays out of Engine.objects, so it runs no frames and is
        // never found until Instantiate copies it into the scene.
        var prefab = new GameObject(false) { tag = "Enemy", layer = EnemyLayer };
        prefab.AddComponent<Rigidbody2D>();
        var collider = prefab.AddComponent<CircleCollider2D>();
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<ParticleSystem>();
        var ufo = prefab.AddComponent<UFO>();
        ufo.detectMask = 1 << PlayerLayer;
        ufo.topSprite = new GameObject(false).AddComponent<SpriteRenderer>();
        ufo.topSprite.enabled = false;
        ufo.topSprite.transform.SetParent(prefab.transform);
        var health = prefab.AddComponent<AIHealth>();
        health.flashMat = new Material();
        health.deathSound = prefab.AddComponent<AudioSource>();
        // Instantiate remaps these entries to the copy's own UFO and collider, so each spawned UFO
        // disables its own parts.
        health.toDisable = new Behaviour[] { ufo, collider };
        return prefab;
    }

    static GameObject BulletPrefab() {
        var prefab = new GameObject(false);
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<CircleCollider2D>().radius = 0.1f;
        prefab.AddComponent<Bullet>().speed = 14f;
        return prefab;
    }
}
