using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes and places the HUD from the screen size once at start, so later resolution changes are not
/// followed. The three meter containers stack down one side at 2%, 10% and 18% of height, while
/// reset and timer use negative x offsets. Each bar is 13% wide, offset 1% inside its 15%
/// container, leaving 1% each side; at 1920 by 1080 a container is 288 by 64.8 and its bar 249.6 by
/// 43.2.
/// </summary>
public class UIScaler : MonoBehaviour
{
    [Header("MoveMeter")]
    public RectTransform m_container;
    public RectTransform m_bar;
    
    [Header("ThrustMeter")]
    public RectTransform t_container;
    public RectTransform t_bar;

    [Header("ShootMeter")]
    public RectTransform s_container;
    public RectTransform s_bar;

    [Header("Buttons")]
    public RectTransform reset;

    [Header("Timer")]
    public RectTransform timer;

    // Start is called before the first frame update
    void Start()
    {
        float height = Screen.height;
        float width = Screen.width;

        reset.sizeDelta = new Vector2(width * 0.15f, height * 0.06f);
        reset.anchoredPosition = new Vector2(-width * 0.02f, -height * 0.02f);

        m_container.sizeDelta = new Vector2(width * 0.15f, height * 0.06f);
        m_container.anchoredPosition = new Vector2(width * 0.02f, -height * 0.02f);
        m_bar.sizeDelta = new Vector2(width * 0.13f, height * 0.04f);
        m_bar.anchoredPosition = new Vector2(width * 0.01f, 0);

        t_container.sizeDelta = new Vector2(width * 0.15f, height * 0.06f);
        t_container.anchoredPosition = new Vector2(width * 0.02f, -height * 0.1f);
        t_bar.sizeDelta = new Vector2(width * 0.13f, height * 0.04f);
        t_bar.anchoredPosition = new Vector2(width * 0.01f, 0);

        s_container.sizeDelta = new Vector2(width * 0.15f, height * 0.06f);
        s_container.anchoredPosition = new Vector2(width * 0.02f, -height * 0.18f);
        s_bar.sizeDelta = new Vector2(width * 0.13f, height * 0.04f);
        s_bar.anchoredPosition = new Vector2(width * 0.01f, 0);

        timer.sizeDelta = new Vector2(width * 0.15f, height * 0.06f);
        timer.anchoredPosition = new Vector2(-width * 0.02f, -height * 0.10f);
    }
}
