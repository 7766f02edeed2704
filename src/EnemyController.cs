/*
 * Drives a ground enemy with forces: it chases the player horizontally when within 6 units,
 * otherwise patrols around its spawn point, with speed capped at maxSpeed. Facing, eye sprites and
 * wheel spin come from how far it actually moved since the last frame, not from the force applied.
 * Touching the player destroys the player and freezes time, and a projectile hit destroys the
 * enemy.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public float walkRange = 4f;
    public float walkSpeed = 5f;
    public float maxSpeed = 10f;

    public GameObject eyeL;
    public GameObject eyeR;
    public GameObject wheelL;
    public GameObject wheelR;

    private Vector3 lastPos;
    private bool facingRight;

    private Transform player;
    private Vector3 basePos;

    private Rigidbody2D rb;

    // Start is called before the first frame update
    void Start () {
        eyeR.SetActive(false);
        facingRight = false;
        lastPos = transform.position;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        basePos = transform.position;

        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update() {
        // Comparing squared distance with 36 means a 6-unit chase radius without a square root.
        if(player != null && (player.position - transform.position).sqrMagnitude <= 36f) {
            rb.AddForce((new Vector2(player.position.x - transform.position.x, 0)).normalized * walkSpeed);
        } else {
            // Inside walkRange it keeps pushing the way it faces; beyond it the push points back
            // to basePos, which reverses the motion and so flips facing below, giving a
            // back-and-forth patrol.
            if (Mathf.Abs(basePos.x - transform.position.x) <= walkRange) {
                rb.AddForce(new Vector2(walkSpeed * (facingRight ? 1 : -1), 0f));
            } else {
                rb.AddForce(new Vector2(basePos.x - transform.position.x, 0).normalized * walkSpeed);
            }
        }

        if (rb.velocity.magnitude > maxSpeed) {
            rb.velocity = rb.velocity.normalized * maxSpeed;
        }

        Vector3 move = transform.position - lastPos;

        if (facingRight && move.x < 0) {
            facingRight = false;
            eyeR.SetActive(false);
            eyeL.SetActive(true);
        } else if (!facingRight && move.x > 0) {
            facingRight = true;
            eyeR.SetActive(true);
            eyeL.SetActive(false);
        }

        // Rotates 360 degrees per 0.8π units of travel, for example move.x of 0.1 gives about
        // -14.3 degrees.
        wheelL.transform.Rotate(Vector3.forward, -move.x * 360 / (0.8f * Mathf.PI));
        wheelR.transform.Rotate(Vector3.forward, -move.x * 360 / (0.8f * Mathf.PI));

        // Must be stored last so the next frame's move is measured from this frame's position.
        lastPos = transform.position;
    }

    public void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.tag == "PlayerCollections" || col.gameObject.tag == "Player") {
            Destroy(col.gameObject);
            // Freezing time halts physics and Time.deltaTime-driven updates until
            // GameManager.Start sets it back to 1 on reload.
            Time.timeScale = 0;
        }
        if (col.gameObject.tag == "Projectile") {
            Destroy(gameObject);
        }
    }
}
