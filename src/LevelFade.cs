using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image on its object: direction 1 to opaque, -1 to clear. A scene starts fading in.
/// </summary>
public class LevelFade : MonoBehaviour
{
    [SerializeField] private float fadeTime = 0.5f;

    private Image image;
    private int direction = -1;

    private void Awake()
    {
        image = GetComponent<Image>();
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
    }

    public float BeginLevelFade(int direction)
    {
        this.direction = direction;
        return fadeTime;
    }

    private void Update()
    {
        float alpha = Mathf.Clamp01(image.color.a + direction * Time.deltaTime / fadeTime);
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }
}
