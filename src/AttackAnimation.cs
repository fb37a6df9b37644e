/*
 * Serializable data record pairing an animation clip with an attack name, a duration and a blend
 * mode.
 */
using UnityEngine;

[System.Serializable]
public class AttackAnimation {
    public AnimationClip Motion;
    public string AttackName;
    public float AttackTime;
    public AnimationBlendMode BlendMode;
}
