/*
 * Holds the prefab that DialogBox instantiates for each dialog.
 */
using UnityEngine;

public class DialogBoxContainer : MonoBehaviour {
	public GameObject prefab;
}
