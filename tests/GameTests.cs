/*
 * Tests the level through the same calls the console runner uses. xUnit builds a new instance for
 * each test, so the constructor reloads the level at 1000x500 and plays one idle frame. Each test
 * then holds axes with Program.Play, or moves objects and sets meters directly, and checks the
 * results. Time.timeScale, GameManager.winner and Input.axes are static and live on from one test
 * to the next.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the level as the runner does: each test loads it anew at 1000x500 and plays its first frame.
/// </summary>
public class GameTests
{
    /// <summary>
    /// These look the component up on each use, so after a Reset they find the new objects.
    /// </summary>
    PlayerController pc => Level.player.GetComponent<PlayerController>();
    Rigidbody2D rb => Level.player.GetComponent<Rigidbody2D>();
    Transform enemy => Level.enemy.transform;
    GameManager manager => Level.hud.GetComponent<GameManager>();
    Text timer => manager.timerText;

    public GameTests() {
        Screen.width = 1000;
        Screen.height = 500;
        Level.Register();
        SceneManager.LoadScene(Level.Name);
        Program.Play(0, 0, 0, 1);
    }

    [Fact]
    public void Drive() {
        Program.Play(1, 0, 0, 20);
        float x = Level.player.transform.position.x;
        Assert.True(x > 0.5f && pc.wheel.transform.eulerAngles.z < 0);
        // The move meter starts at 50 and drops by the distance driven: at x 2 it would read 48.
        Assert.Equal(50 - x, pc.moveMeter, 3);
        // One frame holding left, then one idle frame, flips the gun to the left barrel.
        Program.Play(-1, 0, 0, 1);
        Program.Play(0, 0, 0, 1);
        Assert.True(pc.barrelLeft.activeSelf && !pc.barrelRight.activeSelf);

        // With the move meter empty, holding left leaves the speed unchanged.
        pc.moveMeter = 0;
        float vx = rb.velocity.x;
        Program.Play(-1, 0, 0, 10);
        Assert.Equal(vx, rb.velocity.x);
    }

    [Fact]
    public void Fly() {
        // The thrust meter starts at 5, so any flying leaves it below that.
        Program.Play(0, 1, 0, 30);
        Assert.True(rb.velocity.y > 0 && pc.thrustMeter < 5);
        Assert.True(pc.thrusterLeft.isPlaying && pc.thrusterRight.isPlaying);
        // A rightward speed of 5 leaves only the left thruster playing; a leftward one leaves only
        // the right.
        rb.velocity = new Vector2(5, rb.velocity.y);
        Program.Play(0, 1, 0, 1);
        Assert.True(pc.thrusterLeft.isPlaying && !pc.thrusterRight.isPlaying);
        rb.velocity = new Vector2(-5, rb.velocity.y);
        Program.Play(0, 1, 0, 1);
        Assert.True(!pc.thrusterLeft.isPlaying && pc.thrusterRight.isPlaying);

        // The force of the last flying frame still lands in the next physics step.
        Program.Play(0, 0, 0, 2);
        // Once the force has landed, ten idle frames change neither the speed nor the fuel, since
        // the engine applies no gravity.
        float vy = rb.velocity.y, fuel = pc.thrustMeter;
        Program.Play(0, 0, 0, 10);
        Assert.Equal((vy, fuel, false), (rb.velocity.y, pc.thrustMeter, pc.thrusterRight.isPlaying));

        // With 0.05 fuel, ten frames of thrust end with both thrusters stopped.
        pc.thrustMeter = 0.05f;
        Program.Play(0, 1, 0, 10);
        Assert.False(pc.thrusterLeft.isPlaying || pc.thrusterRight.isPlaying);
    }

    [Fact]
    public void Shoot() {
        Program.Play(0, 0, 1, 1);
        GameObject shot = Assert.Single(Program.Projectiles());
        Assert.Equal(pc.barrelRight.transform.GetChild(0).position.x, shot.transform.position.x);
        // Holding Fire1 for ten more frames adds no second shot.
        Program.Play(0, 0, 1, 10);
        Assert.Single(Program.Projectiles());
        // 15 is projectileSpeed 900 times one frame's deltaTime of 1/60.
        Assert.Equal(15, shot.GetComponent<Rigidbody2D>().velocity.x, 3);

        Program.Play(-1, 0, 0, 1);
        // After turning left, the newest shot flies left from a muzzle at a negative x.
        Program.Play(-1, 0, 1, 2);
        GameObject back = Program.Projectiles().Last();
        Assert.True(back.GetComponent<Rigidbody2D>().velocity.x < 0 && back.transform.position.x < 0);

        // With the shoot meter empty, a fresh press adds nothing and the count stays at 2.
        pc.shootMeter = 0;
        Program.Play(0, 0, 0, 1);
        Program.Play(0, 0, 1, 1);
        Assert.Equal(2, Program.Projectiles().Length);
    }

    [Fact]
    public void MeterBars_FollowTheirMeters_EmptyAtOrBelowZero() {
        pc.moveMeter = 25;
        pc.thrustMeter = 0;
        pc.shootMeter = -3;
        Program.Play(0, 0, 0, 1);
        // 25 of a full 50 gives 0.5; zero and negative meters give 0.
        Assert.Equal((0.5f, 0f, 0f), (pc.moveImage.fillAmount, pc.thrustImage.fillAmount, pc.shootImage.fillAmount));
    }

    [Fact]
    public void Pickups() {
        ActionTrigger win = Level.pickups.Last();
        Program.Play(0, 0, 0, 30);
        // Thirty idle frames turn the WIN pickup about its y axis.
        Assert.True(win.transform.eulerAngles.y > 0);
        // A shot lies on the WIN pickup, clear of the player.
        Program.Play(0, 0, 1, 1);
        win.transform.position = new Vector3(1.2f, 0.2f);
        Program.Play(0, 0, 0, 1);
        // A shot touching the WIN pickup does not win the game.
        Assert.False(GameManager.winner);

        pc.moveMeter = pc.thrustMeter = pc.shootMeter = 1;
        foreach (ActionTrigger p in Level.pickups.Take(3)) p.transform.position = Level.player.transform.position;
        // The DELETE pickup touches only the carried part above the player.
        Level.pickups[3].transform.position = new Vector3(0, 1.2f);
        Program.Play(0, 0, 0, 1);
        // Three refill pickups placed on the player restore the meters to 50, 5 and 15.
        Assert.Equal((50f, 5f, 15f), (pc.moveMeter, pc.thrustMeter, pc.shootMeter));
        // The DELETE pickup removed its target, the gate.
        Assert.False(Level.gate.activeInHierarchy);

        win.transform.position = Level.player.transform.position;
        Program.Play(0, 0, 0, 1);
        string time = timer.text;
        Program.Play(0, 0, 0, 30);
        // After the player touches WIN, thirty more frames leave the timer unchanged.
        Assert.Equal(time, timer.text);
        Assert.DoesNotContain(Level.pickups, p => p.gameObject.activeInHierarchy);
    }

    [Fact]
    public void Enemy_Patrols_UnderMaxSpeed_AndTurnsItsWheels() {
        float low = 30, high = 30, fastest = 0;
        // 600 frames are ten seconds at 1/60 each.
        for (int i = 0; i < 600; i++) {
            Program.Play(0, 0, 0, 1);
            low = Math.Min(low, enemy.position.x);
            high = Math.Max(high, enemy.position.x);
            fastest = Math.Max(fastest, Level.enemy.GetComponent<Rigidbody2D>().velocity.magnitude);
        }
        // Pulled back past walkRange, so it swings about its start.
        Assert.True(low < 26 && low > 14 && high > 34 && high < 46 && fastest <= 10.2f);
        Assert.NotEqual(0, Level.enemy.GetComponent<EnemyController>().wheelL.transform.eulerAngles.z);
    }

    [Fact]
    public void Enemy_Chases_KillsOnTouch_FreezesTheGame_AndDiesToAProjectile() {
        // The player is placed 5 to the right of the enemy, which starts at x 30.
        Level.player.transform.position = new Vector3(35, 0);
        Program.Play(0, 0, 0, 10);
        Assert.True(Level.enemy.GetComponent<Rigidbody2D>().velocity.x > 0 && Level.enemy.GetComponent<EnemyController>().eyeR.activeSelf);
        Program.Play(0, 0, 0, 120);
        string time = timer.text;
        Program.Play(0, 0, 0, 10);
        // Contact removes the player, sets timeScale to 0 and stops the timer.
        Assert.Equal((false, 0f, time), (Level.player.activeInHierarchy, Time.timeScale, timer.text));

        manager.Reset();
        Program.Play(0, 0, 0, 1);
        // At (0, 1.5) the enemy is 1.5 from the player, beyond their radius sum of 1, but 0.7 from
        // the cargo at (0, 0.8), inside 0.5 plus 0.3, so only the cargo is hit.
        enemy.position = new Vector3(0, 1.5f);
        Program.Play(0, 0, 0, 1);
        Assert.True(Level.player.activeInHierarchy && Time.timeScale == 0);
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerCollections"));

        manager.Reset();
        Program.Play(0, 0, 0, 1);
        // The enemy sits just right of the right muzzle at (0.9, 0.2), in the line of fire.
        enemy.position = new Vector3(3, 0.2f);
        Program.Play(0, 0, 1, 15);
        Assert.True(!Level.enemy.activeInHierarchy && Level.player.activeInHierarchy);
    }

    [Fact]
    public void Timer_CountsUpCutToTwoDecimals() {
        Program.Play(0, 0, 0, 99);
        // With the constructor's frame this makes 100 frames, or 1.666 seconds, which is cut to
        // "1.66" rather than rounded.
        Assert.Equal("1.66", timer.text);
    }

    [Fact]
    public void Reset_ReloadsTheLevel() {
        Program.Play(1, 0, 1, 60);
        Level.enemy.SetActive(false);
        GameManager.winner = true;
        Time.timeScale = 0;
        manager.Reset();
        Program.Play(0, 0, 0, 1);
        Assert.Equal((50f, 5f, 15f), (pc.moveMeter, pc.thrustMeter, pc.shootMeter));
        Assert.True(Level.enemy.activeInHierarchy && enemy.position.x == 30);
        Assert.All(Level.pickups, p => Assert.True(p.gameObject.activeInHierarchy));
        // One frame after the reset shows "0.01", since 1/60 is about 0.0167 cut to two decimals.
        Assert.Equal(("0.01", 1f, false), (timer.text, Time.timeScale, GameManager.winner));
    }

    [Fact]
    public void Background_ScrollsWithPlayerVelocity() {
        Program.Play(1, 0, 0, 30);
        Vector2 offset = Level.background.GetComponent<MeshRenderer>().material.mainTextureOffset;
        // The background's horizontal offset per unit the player has moved must lie between 0.01
        // and 0.05.
        float rate = offset.x / Level.player.transform.position.x;
        Assert.True(rate >= 0.01f && rate <= 0.05f && offset.y == 0);
    }

    [Fact]
    public void HudLayout_FollowsTheScreenSize() {
        UIScaler ui = Level.hud.GetComponent<UIScaler>();
        // These sizes and positions are the ones expected at a 1000x500 screen.
        Assert.Equal((150f, 30f, -20f, -10f), (ui.reset.sizeDelta.x, ui.reset.sizeDelta.y, ui.reset.anchoredPosition.x, ui.reset.anchoredPosition.y));
        Assert.Equal((130f, 20f, 10f), (ui.m_bar.sizeDelta.x, ui.m_bar.sizeDelta.y, ui.t_bar.anchoredPosition.x));
        Assert.Equal((-90f, -50f), (ui.s_container.anchoredPosition.y, ui.timer.anchoredPosition.y));
    }
}
