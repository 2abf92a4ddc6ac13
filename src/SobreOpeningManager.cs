using UnityEngine;

/// <summary>
/// It has no members, so it adds no behaviour to its object.
/// </summary>
public class SobreOpeningManager : MonoBehaviour
{
}
