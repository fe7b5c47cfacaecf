// Stand-in for Unity's scenes, UI and TextMesh Pro, from what this project's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static readonly Dictionary<string, Action> scenes = new();
        public static string active;
        internal static string next;
        public static void LoadScene(string name) => next = name;
    }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite;
    }
}

namespace TMPro {
    public class TextMeshProUGUI : Behaviour {
        public string text;
        public Color color = new Color(1, 1, 1);
    }
}
