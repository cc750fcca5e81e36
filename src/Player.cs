using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Common base of Character and Enemy: anything a skill can be cast by or a buff put on.
/// </summary>
public class Player : MonoBehaviour {
	public List<Buff> buffList;

	protected virtual void Awake () {
		// Made here, not in the prefab, so every clone gets a list of its own.
		buffList = new List<Buff>();
	}
}
