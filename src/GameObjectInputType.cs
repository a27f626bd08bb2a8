/*
 * Serializable pairing of a GameObject with a list of InputType values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameObjectInputType 
{
	public GameObject GO;
	public List<InputType> SuportedInput;
}
