/*
 * Only holds the NinjaType enum: five elements plus NONE.
 */
using UnityEngine;

public class charSelectScript : MonoBehaviour {
	
	public enum NinjaType { FIRE, WIND, LIGHTNING, EARTH, WATER, NONE }
}
