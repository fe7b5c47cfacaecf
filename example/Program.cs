// The host's part: plays typed lines (see README) and prints what the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Scenes;
using Object = UnityEngine.Object;

Scenes.Register();
SceneManager.LoadScene("Menu");
// One frame runs the queued load, so the menu's objects exist before the first line is read; their
// Start runs on the next frame.
Engine.Frame();
for (string line; (line = Console.ReadLine()) != null;) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Each word after the first must name a key; a single unknown word becomes null and the whole
    // line is skipped.
    var keys = words.Skip(1).Select(Key).ToArray();
    // A bare "click" calls ResetScore without running a frame; the screen is printed either way.
    if (line.Trim() == "click") {
        Object.FindObjectOfType<MenuScript>()?.ResetScore();
    } else if (float.TryParse(words.FirstOrDefault(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var seconds) && !keys.Contains(null)) {
        // For example "0.5 Up Left" holds both arrows for 25 frames.
        Run(seconds, keys.Select(k => k.Value).ToArray());
    } else {
        Console.Error.WriteLine($"skipped: {line}");
        continue;
    }
    var title = Object.FindObjectOfType<ChangingColor>()?.text;
    var screen = Find<TextMeshProUGUI>().Select(t => $"\"{t.text}\"" + (t == title ? $" in rgb({t.color.r:0.00}, {t.color.g:0.00}, {t.color.b:0.00})" : ""));
    var player = Object.FindObjectOfType<Player>();
    if (player != null) {
        var p = player.transform.position;
        screen = screen.Append("hearts " + string.Concat(player.healthImages.Select(h => h.sprite == player.fullHeart ? "♥" : "♡")))
            .Append($"ship at ({p.x:0.0}, {p.y:0.0}) heading {player.transform.rotation.eulerAngles.z:0}°")
            .Append($"{Find<UFO>().Length} UFOs, {Find<Bullet>().Length} bullets");
    }
    Console.WriteLine(string.Join(" | ", screen.Prepend(SceneManager.active)));
}

// Key("Up") parses "UpArrow"; only "Space" and "Mouse0" are taken as written.
static KeyCode? Key(string word) => Enum.TryParse(word is "Space" or "Mouse0" ? word : word + "Arrow", out KeyCode key) ? key : null;
