using UnityEngine;

/// <summary>
/// Has no members yet; PlayerCharacterUI refers to it.
/// </summary>
public class UpdateUI : MonoBehaviour {
}
