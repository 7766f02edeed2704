/*
 * Each trigger spins about its Y axis and, when touched by an object tagged Player or
 * PlayerCollections, applies its chosen action once and then destroys itself.
 */
using UnityEngine;

public class ActionTrigger : MonoBehaviour
{
    public enum Actions
    {
        DELETE,
        REFILL_MOVE,
        REFILL_THRUST,
        REFILL_SHOOT,
        WIN
    };

    public Actions result;
    public GameObject target;
    public float rotateSpeed = 10f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update() {
        transform.Rotate(0, rotateSpeed * Time.deltaTime, 0);
    }

    public void OnTriggerEnter2D (Collider2D col) {
        // Either tag fires the action, but the refill cases always look up the object tagged
        // Player, not the object that entered.
        if (col.gameObject.tag == "PlayerCollections" || col.gameObject.tag == "Player") {
            switch (result) {
                case Actions.DELETE:
                    Destroy(target);
                    break;
                case Actions.REFILL_MOVE:
                    GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().refillMove();
                    break;
                case Actions.REFILL_THRUST:
                    GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().refillThrust();
                    break;
                case Actions.REFILL_SHOOT:
                    GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().refillShoot();
                    break;
                case Actions.WIN:
                    // Setting the shared static flag stops the GameManager timer.
                    GameManager.winner = true;
                    break;
            }
            // Destroying itself after any action makes each pickup one-use.
            Destroy(gameObject);
        }
    }
}
