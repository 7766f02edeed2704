using UnityEngine;

public class BackgroundParallax : MonoBehaviour
{
    public Rigidbody2D player;
    private Material bg;
    private float speed;
    // Start is called before the first frame update
    void Start()
    {
        bg = GetComponent<MeshRenderer>().material;

        // Random per layer so several backgrounds scroll at different rates.
        speed = Random.Range(0.01f, 0.05f);
    }

    // Update is called once per frame
    void Update() {
        // Offset grows with player velocity; e.g. velocity (10,0), speed 0.02, delta 0.016 shifts
        // the texture by 0.0032 per frame.
        if (player != null) bg.mainTextureOffset += player.velocity * speed * Time.deltaTime;
    }
}
