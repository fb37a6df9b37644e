/*
 * Component whose virtual OnDead does nothing, so subclasses can override it; Start is empty.
 */
using UnityEngine;

public class CharacterDie : MonoBehaviour {

	public virtual void OnDead()
	{
	}

	void Start () {
	
	}
}
