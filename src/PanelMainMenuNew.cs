using UnityEngine;

/// <summary>
/// Empty component with no behavior of its own.
/// </summary>
public class PanelMainMenuNew : MonoBehaviour {
	public PanelMainMenuNew() {
	}

	void Start () {
	}

	// Update is called once per frame
	void Update() {		
	}

	void OnEnable () {
	}
	
}
