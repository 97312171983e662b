/*
 * Holds one public GameObject reference and has no behaviour of its own.
 */
using UnityEngine;

public class StatsExtractor : MonoBehaviour {
	public GameObject MyObject;
}
