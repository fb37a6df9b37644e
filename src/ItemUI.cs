using UnityEngine;

/// <summary>
/// Has no members yet; PlayerCharacterUI derives from it.
/// </summary>
public class ItemUI : MonoBehaviour {
}
