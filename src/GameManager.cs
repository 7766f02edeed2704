/*
 * Shows elapsed time to two decimals until the static winner flag is set, and restarts by
 * reloading the active scene, which also restores time scale and the flag in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private float timer;
    public Text timerText;
    public static bool winner;
    void Start()
    {
        Time.timeScale = 1f;
        timer = 0;
        timerText.text = "0.00";

        winner = false;
    }

    void Update() {
        if (!winner) {
            timer += Time.deltaTime;
            // Floor truncates rather than rounds, for example 12.3456 becomes 12.34.
            timerText.text = (Mathf.Floor(timer * 100)/100).ToString();
        }
    }

    public void Reset() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
