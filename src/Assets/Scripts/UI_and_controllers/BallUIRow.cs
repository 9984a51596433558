using UnityEngine;

/// <summary>
/// A row of the ball screen (UIController.rowOf1 / rowOf2 / rowOf3).
/// </summary>
public class BallUIRow : MonoBehaviour
{
    /// <summary>
    /// Serialized by Unity, so the list can be filled in the inspector.
    /// </summary>
    public BallUIItem[] ballItems;
}
