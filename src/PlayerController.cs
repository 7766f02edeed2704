/*
 * Moves a player body with forces driven by three meters: horizontal distance travelled drains the
 * move meter, thrust time drains the thrust meter, and each shot uses one charge. The maxima are
 * captured in Start from the inspector values, used for the UI fill ratios, and restored by the
 * refill methods that pickups call. Facing follows the last horizontal input and selects which
 * barrel is active and spawns projectiles.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {
    public Image shootImage;
    private float maxShootMeter;

    public Image moveImage;
    private float maxMoveMeter;

    public Image thrustImage;
    private float maxThrustMeter;

    [Header ("Power Meters")]
    [Tooltip("Number of shots")]
    public float shootMeter = 15f;

    [Tooltip("Number of blocks")]
    public float moveMeter = 50f;

    [Tooltip("Number of seconds")]
    public float thrustMeter = 5f;

    [Header("Movement")]
    public float speed = 1000;
    public float jumpPower = 2000;
    public float maxSpeed = 10f;

    [Header("Cosmetic")]
    public ParticleSystem thrusterLeft;
    public ParticleSystem thrusterRight;
    public GameObject wheel;
    public GameObject barrelLeft;
    public GameObject barrelRight;

    [Header("Projectile")]
    public GameObject projectile;
    public float projectileSpeed;

    private bool flying;
    private bool facingRight;
    private bool shot;
    private Rigidbody2D rb;
    private Transform activeBarrel;

    // Start is called before the first frame update
    void Start() {
        flying = false;
        rb = GetComponent<Rigidbody2D>();
        barrelLeft.SetActive(false);
        barrelRight.SetActive(true);
        activeBarrel = barrelRight.transform;
        facingRight = true;
        shot = false;

        // Must be captured before any drain so fill ratios and refills use the starting values.
        maxMoveMeter = moveMeter;
        maxThrustMeter = thrustMeter;
        maxShootMeter = shootMeter;
    }

    // Update is called once per frame
    void Update() {
        float horizontal = Input.GetAxis("Horizontal");

        if(horizontal != 0 || flying) {
            // Once moveMeter is spent horizontal input adds no force, but thrust still works; with
            // speed 1000 and a 0.02 s frame, full input adds 20 units of force.
            rb.AddForce(new Vector2(moveMeter > 0 ? horizontal : 0, flying ? jumpPower : 0) * speed * Time.deltaTime);
        }
        if (rb.velocity.magnitude > maxSpeed) {
            rb.velocity = rb.velocity.normalized * maxSpeed;
        }

        if (rb.velocity.x != 0) {
            // Spins 360 degrees per 3π units of horizontal travel, for example 10 units/s over
            // 0.02 s turns about -7.6 degrees.
            wheel.transform.Rotate(Vector3.forward, -Time.deltaTime * 360 * rb.velocity.x / (3 * Mathf.PI));
        }

        // Drains by any horizontal motion, including sliding or flying, so the meter can go below
        // zero.
        moveMeter -= Mathf.Abs(rb.velocity.x * Time.deltaTime);

        if (flying) {
            thrustMeter -= Time.deltaTime;
            // Flight ends when fuel runs out or Jump is released; it can restart next frame only
            // if fuel remains.
            if (thrustMeter <= 0 || Input.GetAxis("Jump") == 0) {
                flying = false;
                thrusterLeft.Stop();
                thrusterRight.Stop();
            } else {
                if (Mathf.Abs(rb.velocity.x) < 2f) {
                    if (!thrusterLeft.isPlaying) thrusterLeft.Play();
                    if (!thrusterRight.isPlaying) thrusterRight.Play();
                } else if (rb.velocity.x >= 2f) {
                    if (!thrusterLeft.isPlaying) thrusterLeft.Play();
                    thrusterRight.Stop();
                } else if (rb.velocity.x <= -2f) {
                    thrusterLeft.Stop();
                    if (!thrusterRight.isPlaying) thrusterRight.Play();
                }
            }
        } else {
            if (thrustMeter > 0 && Input.GetAxis("Jump") != 0) {
                flying = true;
            }
        }

        if(facingRight && horizontal < 0) {
            barrelLeft.SetActive(true);
            barrelRight.SetActive(false);
            activeBarrel = barrelLeft.transform;
            facingRight = false;
        } else if(!facingRight && horizontal > 0) {
            barrelLeft.SetActive(false);
            barrelRight.SetActive(true);
            activeBarrel = barrelRight.transform;
            facingRight = true;
        }

        // The shot flag makes firing edge-triggered: holding Fire1 spends one charge, and another
        // needs a release first.
        if(shootMeter > 0 && !shot && Input.GetAxis("Fire1") != 0) {
            shot = true;
            shootMeter--;
            // The projectile spawns at the active barrel's first child, so each barrel needs at
            // least one child.
            GameObject newObj = Instantiate(projectile, activeBarrel.GetChild(0).position, Quaternion.identity);
            newObj.GetComponent<Rigidbody2D>().AddForce((facingRight ? 1 : -1) * projectileSpeed * Vector2.right);
        } else if (shot && Input.GetAxis("Fire1") == 0) {
            shot = false;
        }

        moveImage.fillAmount = moveMeter / maxMoveMeter;
        thrustImage.fillAmount = thrustMeter / maxThrustMeter;
        shootImage.fillAmount = shootMeter / maxShootMeter;
    }

    public void refillMove () {
        moveMeter = maxMoveMeter;
    }

    public void refillThrust() {
        thrustMeter = maxThrustMeter;
    }

    public void refillShoot() {
        shootMeter = maxShootMeter;
    }
}
