/*
 * Builds a modal dialog under the scene object named ContainerDialogBox, using that object's
 * prefab, when Start runs. Callers add this component and call an Aplly overload first. The
 * delegates set there decide whether the allow and disallow pair or the single ok button is shown.
 * Any button click destroys the dialog and runs the matching delegate, and DialogBoxButtonTest
 * opens such a dialog with the current time as its message.
 */
using UnityEngine;


public class DialogBox : MonoBehaviour {
  private string message = null;
  private GameObject prefab;
  
  public DialogBoxButtonDelegate DBAllow;
  public DialogBoxButtonDelegate DBDisallow;
  public DialogBoxButtonDelegate DBOk;
  
  public void Aplly(string message) {
    this.message = message;
  }
  
  public void Aplly(string message, DialogBoxButtonDelegate ok) {
    this.message = message;
    DBOk = ok;
  }
  
  public void Aplly(string message, DialogBoxButtonDelegate allow, DialogBoxButtonDelegate disallow) {
    this.message = message;
    DBAllow = allow;
    DBDisallow = disallow;
  }
  
	/// <summary>
	/// Aplly must run before this, since the buttons and label are set up here from the stored
	/// values.
	/// </summary>
	private void Start () {
    GUITools.SetActiveState(GUIManager.Instance.GPanelContainer, true);
    
    GameObject go = GameObject.Find("ContainerDialogBox");
    // Without the container nothing is built, and the component stays on its bare object.
    if (go == null) {
      return;
    }
    gameObject.layer = go.layer;
    transform.parent = go.transform;
    transform.localPosition = Vector3.zero;
    transform.localRotation = Quaternion.identity;
    transform.localScale = Vector3.one;
    
    prefab = go.GetComponent<DialogBoxContainer>().prefab;
    GameObject box = Instantiate(prefab) as GameObject;
    
    box.transform.parent = gameObject.transform;
    box.transform.localPosition = Vector3.zero;
    box.transform.localRotation = Quaternion.identity;
    box.transform.localScale = Vector3.one;
    
    GameObject allow_btn = box.transform.FindChild("ScreenDialogBox_ButtonAllow").gameObject;
    GameObject disallow_btn = box.transform.FindChild("ScreenDialogBox_ButtonDisallow").gameObject;
    GameObject ok_btn = box.transform.FindChild("ScreenDialogBox_ButtonOk").gameObject;
    
    // Either delegate of the pair hides the ok button; otherwise the pair is hidden and ok is
    // shown, even if DBOk is null.
    if (DBAllow != null || DBDisallow != null) {
      GUITools.SetActiveState(ok_btn, false);
    } else {
      GUITools.SetActiveState(allow_btn, false);
      GUITools.SetActiveState(disallow_btn, false);
    }
    
    UIEventListener.Get(allow_btn).onClick += OnClickEvent;
    UIEventListener.Get(disallow_btn).onClick += OnClickEvent;
    UIEventListener.Get(ok_btn).onClick += OnClickEvent;
    
    // Null leaves the prefab's own label text.
    if (message != null) {
      UILabel labelMessage = box.transform.FindChild("Label").GetComponent<UILabel>();
      labelMessage.text = message;
    }
	}
  
  public void OnClickEvent(GameObject go) {	
	  // Buttons are direct children of the box, so the grandparent is the object holding this
	  // component. Destroy is deferred to the end of the frame, so the delegates below still run.
	  Destroy(go.transform.parent.parent.gameObject);
	  
	  if (go.name == "ScreenDialogBox_ButtonAllow" && DBAllow != null) {
      DBAllow();
    }

    if (go.name == "ScreenDialogBox_ButtonDisallow" && DBDisallow != null) {
      DBDisallow();
    }
    
    if (go.name == "ScreenDialogBox_ButtonOk" && DBOk != null) {
      DBOk();
    }
  }
}

public class DialogBoxButtonTest : MonoBehaviour {
  
	private void Start () {
    UIEventListener.Get(gameObject).onClick += OnClickButton;
	}
	
  private void OnClickButton(GameObject go) {
    GameObject instance = new GameObject("DialogBoxInstance");
    instance.AddComponent<DialogBox>().Aplly(Time.time.ToString(), OnAllow, OnDisallow);
  }

  private void OnOk() {
    print("OK...: ");
  }
  
  private void OnDisallow() {
    print("Disallow...: ");
  }
  
  private void OnAllow() {
    print("Allow...: ");
  }
}
