using UnityEngine;

/// <summary>
/// On "Target". Hit by an object with requiredTag, it warns the required blocks still standing, or,
/// with none left, finishes the level. A multi-ball target first counts its inputs.
/// </summary>
public class TargetScript : MonoBehaviour
{
    public string requiredTag = "Player";

    public static bool isGameFinished;
    public static int currentTargetInput;
    public static bool firstTargetReady;
    public static int requiredTargetInput;

    /// <summary>
    /// Inputs a multi-ball level needs; 0 for one ball.
    /// </summary>
    [SerializeField] private int targetInputCount;

    private void Awake()
    {
        isGameFinished = false;
        currentTargetInput = 0;
        firstTargetReady = false;
        requiredTargetInput = targetInputCount;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (isGameFinished || !coll.gameObject.CompareTag(requiredTag))
        {
            return;
        }

        if (requiredTargetInput != 0)
        {
            currentTargetInput++;
            firstTargetReady = true;
            if (currentTargetInput < requiredTargetInput)
            {
                return;
            }
        }

        bool blockLeft = false;
        GameObject required = GameObject.Find("Required");
        if (required != null)
        {
            foreach (Block block in required.transform.GetComponentsInChildren<Block>())
            {
                if (block.enabled)
                {
                    block.Warn();
                    blockLeft = true;
                }
            }
        }

        if (!blockLeft)
        {
            isGameFinished = true;
            GameObject.Find("Canvas").GetComponent<NextLevel>().Finish();
        }
    }
}
