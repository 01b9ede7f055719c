/*
 * Holds a dialog's allow, disallow and OK button objects.
 */
using UnityEngine;

public class DialogBoxPrefab : MonoBehaviour {
	public GameObject ButonAllow;
	public GameObject ButonDisallow;
	public GameObject ButonOk;
}
