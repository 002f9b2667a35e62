using UnityEngine;

/// <summary>
/// Marks a moving block; OldBlock snaps such a block back instead of restoring it slowly.
/// </summary>
public class MovingBlock : MonoBehaviour
{
}
