/*
 * Builds the level's objects in code and registers that builder under the scene name, so loading
 * the scene runs Build. Build wires the player, enemy, pickups and background to one another, and
 * links the HUD's layout and meters to them. Build creates the HUD first because Meter hangs each
 * meter under hud.transform. The static fields keep the objects of the latest build for the runner
 * and tests to inspect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level as its scene would hold it, built in code.
/// </summary>
public static class Level
{
    public const string Name = "Level";
    /// <summary>
    /// Reassigned on every Build, so after a reload these point at the new objects.
    /// </summary>
    public static GameObject player, enemy, background, hud, gate;
    public static List<ActionTrigger> pickups;

    public static void Register() {
        Engine.scenes[Name] = Build;
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to it: a Muzzle at 0.3 under
    /// BarrelRight at 0.6 under a player at 0 sits at world x 0.9.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null) {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// isTrigger picks which message a contact sends: trigger circles get OnTriggerEnter2D, solid
    /// ones OnCollisionEnter2D.
    /// </summary>
    static void Circle(GameObject go, float radius, bool isTrigger = false) {
        Collider2D col = go.AddComponent<Collider2D>();
        col.radius = radius;
        col.isTrigger = isTrigger;
    }

    static void Build() {
        hud = Make("HUD", 0, 0);
        UIScaler scaler = hud.AddComponent<UIScaler>();
        GameManager manager = hud.AddComponent<GameManager>();
        scaler.reset = Make("Reset", 0, 0, hud.transform).AddComponent<RectTransform>();
        GameObject timer = Make("Timer", 0, 0, hud.transform);
        scaler.timer = timer.AddComponent<RectTransform>();
        // The one Timer object carries both the RectTransform that UIScaler sizes and the Text
        // that GameManager writes.
        manager.timerText = timer.AddComponent<Text>();

        player = Make("Player", 0, 0);
        player.tag = "Player";
        PlayerController pc = player.AddComponent<PlayerController>();
        player.AddComponent<Rigidbody2D>();
        Circle(player, 0.5f);
        pc.jumpPower = 0.2f;
        // Each Meter call fills two of the scaler's layout slots and hands the bar's Image to the
        // controller.
        pc.moveImage = Meter("Move", out scaler.m_container, out scaler.m_bar);
        pc.thrustImage = Meter("Thrust", out scaler.t_container, out scaler.t_bar);
        pc.shootImage = Meter("Shoot", out scaler.s_container, out scaler.s_bar);
        pc.thrusterLeft = Make("ThrusterLeft", 0, 0, player.transform).AddComponent<ParticleSystem>();
        pc.thrusterRight = Make("ThrusterRight", 0, 0, player.transform).AddComponent<ParticleSystem>();
        pc.wheel = Make("Wheel", 0, 0, player.transform);
        pc.barrelLeft = Make("BarrelLeft", -0.6f, 0.2f, player.transform);
        // The Muzzle is the barrel's first child, which the tests read with GetChild(0) as the
        // shot's starting point.
        Make("Muzzle", -0.3f, 0, pc.barrelLeft.transform);
        pc.barrelRight = Make("BarrelRight", 0.6f, 0.2f, player.transform);
        Make("Muzzle", 0.3f, 0, pc.barrelRight.transform);
        GameObject part = Make("Cargo", 0, 0.8f, player.transform);
        part.tag = "PlayerCollections";
        Circle(part, 0.3f);

        // The projectile is built inactive, so the engine skips it in physics and contacts and
        // Program.Projectiles does not count it.
        pc.projectile = Make("Projectile", 0, 0);
        pc.projectile.tag = "Projectile";
        pc.projectile.AddComponent<Rigidbody2D>();
        Circle(pc.projectile, 0.1f);
        pc.projectile.SetActive(false);
        pc.projectileSpeed = 900;

        enemy = Make("Enemy", 30, 0);
        EnemyController ec = enemy.AddComponent<EnemyController>();
        enemy.AddComponent<Rigidbody2D>();
        Circle(enemy, 0.5f);
        ec.eyeL = Make("EyeL", 0, 0, enemy.transform);
        ec.eyeR = Make("EyeR", 0, 0, enemy.transform);
        ec.wheelL = Make("WheelL", 0, 0, enemy.transform);
        ec.wheelR = Make("WheelR", 0, 0, enemy.transform);

        gate = Make("Gate", 16, 0);
        // The order fixes the indexes: index 3 must stay the DELETE pickup, because the next line
        // gives it the gate as its target.
        pickups = new List<ActionTrigger> {
            Pickup(ActionTrigger.Actions.REFILL_MOVE, 4),
            Pickup(ActionTrigger.Actions.REFILL_THRUST, 7),
            Pickup(ActionTrigger.Actions.REFILL_SHOOT, 10),
            Pickup(ActionTrigger.Actions.DELETE, 13),
            Pickup(ActionTrigger.Actions.WIN, 40)
        };
        pickups[3].target = gate;

        background = Make("Background", 0, 0);
        background.AddComponent<MeshRenderer>();
        // This needs the player's Rigidbody2D, added above; GetComponent would give null before
        // it.
        background.AddComponent<BackgroundParallax>().player = player.GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// A name such as "Move" gives a MoveMeter box under the HUD and a MoveBar inside it; the outs
    /// are their RectTransforms and the return value is the bar's Image.
    /// </summary>
    static Image Meter(string name, out RectTransform container, out RectTransform bar) {
        GameObject box = Make(name + "Meter", 0, 0, hud.transform);
        container = box.AddComponent<RectTransform>();
        GameObject fill = Make(name + "Bar", 0, 0, box.transform);
        bar = fill.AddComponent<RectTransform>();
        return fill.AddComponent<Image>();
    }

    /// <summary>
    /// The object is named after the action, such as "REFILL_MOVE", and its circle is a trigger of
    /// radius 0.5.
    /// </summary>
    static ActionTrigger Pickup(ActionTrigger.Actions action, float x) {
        GameObject go = Make(action.ToString(), x, 0);
        Circle(go, 0.5f, true);
        ActionTrigger trigger = go.AddComponent<ActionTrigger>();
        trigger.result = action;
        return trigger;
    }
}
