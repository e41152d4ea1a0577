/*
 * Holds dressUpPrefab and an EnterInventoryUI entry point with an optional forced flag.
 */
using UnityEngine;

public class CordyEquip : MonoBehaviour {

	public GameObject dressUpPrefab;


	public void EnterInventoryUI(bool forced=false) {

	}
}
