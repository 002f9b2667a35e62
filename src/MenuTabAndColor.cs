using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the level list's scroll view.
/// </summary>
public class MenuTabAndColor : MonoBehaviour
{
    public void ScrollChange(Vector2 position)
    {
        GetComponent<ScrollRect>().normalizedPosition = position;
    }
}
