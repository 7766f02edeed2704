/*
 * Runs the level from the console: optional width and height arguments set the screen, the scene
 * is loaded, and one idle frame runs before the HUD layout and a status line are printed. Each
 * input line either resets the level or holds three input axes for a number of frames, and then
 * prints the status again. Play, Projectiles and Status read and drive the shared engine state, so
 * the tests use them too.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the level from typed lines, as README.md shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args) {
        // Only exactly two arguments change the screen; int.Parse throws if either is not a whole
        // number.
        if (args.Length == 2) {
            Screen.width = int.Parse(args[0]);
            Screen.height = int.Parse(args[1]);
        }
        Level.Register();
        SceneManager.LoadScene(Level.Name);
        // One idle frame runs every behaviour's Start and first Update before the layout is read.
        Play(0, 0, 0, 1);
        UIScaler ui = Level.hud.GetComponent<UIScaler>();
        foreach (RectTransform r in new[] { ui.m_container, ui.m_bar, ui.t_container, ui.t_bar, ui.s_container, ui.s_bar, ui.reset, ui.timer }) {
            Console.WriteLine($"{r.gameObject.name}: size {V(r.sizeDelta.x, r.sizeDelta.y)} at {V(r.anchoredPosition.x, r.anchoredPosition.y)}");
        }
        Console.WriteLine(Status());

        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The trimmed line is compared, so spaces around "reset" are allowed.
            if (line.Trim() == "reset") {
                // The button's onClick in the scene calls GameManager.Reset.
                Level.hud.GetComponent<GameManager>().Reset();
                // One idle frame, as at start-up, so the reset level has run before its status is
                // printed.
                Play(0, 0, 0, 1);
            } else if (words.Length == 4 && float.TryParse(words[0], out float h) && float.TryParse(words[1], out float j)
                    && float.TryParse(words[2], out float f) && int.TryParse(words[3], out int n)) {
                // For example "1 0 0 20" holds Horizontal at 1 for 20 frames; N must be a whole
                // number.
                Play(h, j, f, n);
            } else {
                Console.WriteLine("type 'H J F N' to hold Horizontal, Jump and Fire1 for N frames, or 'reset'");
                // A bad line prints only the usage text and no status.
                continue;
            }
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// The axes stay in Input.axes after the call, and with frames at zero or below only the axes
    /// change.
    /// </summary>
    public static void Play(float horizontal, float jump, float fire, int frames) {
        Input.axes["Horizontal"] = horizontal;
        Input.axes["Jump"] = jump;
        Input.axes["Fire1"] = fire;
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>
    /// The inactive projectile template is left out because only active objects count.
    /// </summary>
    public static GameObject[] Projectiles() => Engine.objects.Where(o => o.tag == "Projectile" && o.activeInHierarchy).ToArray();

    /// <summary>
    /// Two decimals each: (1.5, 0) gives "(1.50,0.00)".
    /// </summary>
    static string V(float x, float y) => $"({x:0.00},{y:0.00})";

    static string Status() {
        var pc = Level.player.GetComponent<PlayerController>();
        var ec = Level.enemy.GetComponent<EnemyController>();
        Vector3 p = Level.player.transform.localPosition, e = Level.enemy.transform.localPosition;
        var rb = Level.player.GetComponent<Rigidbody2D>();
        Vector2 bg = Level.background.GetComponent<MeshRenderer>().material.mainTextureOffset;
        // Lists the pickups still active, plus "Gate" while the gate stands.
        var left = Level.pickups.Where(t => t.gameObject.activeInHierarchy).Select(t => t.result.ToString()).ToList();
        if (Level.gate.activeInHierarchy) left.Add("Gate");
        return $"time {Level.hud.GetComponent<GameManager>().timerText.text}"
            + (Level.player.activeInHierarchy ? $" | player {V(p.x, p.y)} v {V(rb.velocity.x, rb.velocity.y)}" : " | player gone")
            + $" | bars {pc.moveImage.fillAmount:0.00} {pc.thrustImage.fillAmount:0.00} {pc.shootImage.fillAmount:0.00}"
            + $" | barrel {(pc.barrelLeft.activeSelf ? "left" : "right")}"
            + $" | thrusters{(pc.thrusterLeft.isPlaying ? " left" : "")}{(pc.thrusterRight.isPlaying ? " right" : "")}"
            + $" | projectiles {Projectiles().Length}"
            + (Level.enemy.activeInHierarchy ? $" | enemy {V(e.x, e.y)} eye {(ec.eyeL.activeSelf ? "left" : "right")}" : " | enemy gone")
            + $" | left {string.Join(" ", left)} | background {V(bg.x, bg.y)} | timeScale {Time.timeScale}";
    }
}
