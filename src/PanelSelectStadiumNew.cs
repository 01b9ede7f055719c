/*
 * Map selection screen. Start wires the power-up, computer and score-limit buttons to OnClickEvent
 * and starts a coroutine that fills the grid with one tile per map. OnEnable resyncs the buttons
 * and label from GameConfig. Each option is a pair of buttons of which only one is shown; clicking
 * the shown one swaps the pair and flips the GameConfig flag.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class PanelSelectStadiumNew : MonoBehaviour {
	public GameObject	ButtonLimit;
	public GameObject 	ButtonPowerupOn;
	public GameObject 	ButtonPowerupOff;
	
	public GameObject 	ButtonComputerOn;
	public GameObject 	ButtonComputerOff;
	
	public UILabel 		LabelLimit;
	
	private System.Collections.ArrayList listLimit = new System.Collections.ArrayList(new int[] {1,3,5,7,10,15,25});	
	
	public GameObject  	MapGrid;
	public GameObject   MapGridItemPrefab;
	public GUIManager	UIManager;
	enum MapLockState { Unlocked = 0, FullVersionOnly };
	
	void AddMap(int order, string name, MapLockState state) {
		bool playLocked = false;
		
		GameObject mapItem = NGUITools.AddChild( MapGrid, MapGridItemPrefab );
		
		// The delegate captures this map's name, so the tile's play button starts a match on its
		// own map through GUIManager.StartMatch.
		MapGridItem.OnPlay onPlay = delegate(GameObject go) {			
			UIManager.StartMatch(name);
		};
		
		mapItem.name = "MapGridItem" + order.ToString();
		// Dragging a tile moves the whole grid.
		mapItem.GetComponent<UIDragObject>().target = MapGrid.transform;	
		mapItem.GetComponent<MapGridItem>().UpdateGridItem(name, playLocked, onPlay);		
	}
	
	IEnumerator CreateGridItems() {
		
		AddMap(1, "Farm", MapLockState.Unlocked);
		AddMap(2, "Ice", MapLockState.FullVersionOnly);
		AddMap(3, "Underwater", MapLockState.FullVersionOnly);
		AddMap(4, "Wasteland", MapLockState.FullVersionOnly);
		AddMap(5, "Moon", MapLockState.FullVersionOnly);
		AddMap(6, "Battlefield", MapLockState.FullVersionOnly);

		// Layout waits until the end of the frame, after all six tiles are added, before the grid
		// repositions them.
		yield return new WaitForEndOfFrame();

		MapGrid.GetComponent<UIGrid>().Reposition();
		
		yield return new WaitForEndOfFrame();


	}
	
	void Start() {
		UIEventListener.Get(ButtonLimit).onClick += OnClickEvent;
		UIEventListener.Get(ButtonPowerupOn).onClick += OnClickEvent;
		UIEventListener.Get(ButtonPowerupOff).onClick += OnClickEvent;		
		UIEventListener.Get(ButtonComputerOn).onClick += OnClickEvent;
		UIEventListener.Get(ButtonComputerOff).onClick += OnClickEvent;

		StartCoroutine(CreateGridItems());
	}
	
	public void OnClickEvent(GameObject go) {		
		if (go == ButtonPowerupOn) {
			GUITools.SetActiveState(ButtonPowerupOff,true);
			GUITools.SetActiveState(ButtonPowerupOn,false);
			GameConfig.powerups = false;	
		} else if (go == ButtonPowerupOff) {
			GUITools.SetActiveState(ButtonPowerupOff,false);
			GUITools.SetActiveState(ButtonPowerupOn,true);
			GameConfig.powerups = true;	
		} else if (go == ButtonComputerOn) {
			GUITools.SetActiveState(ButtonComputerOff,true);
			GUITools.SetActiveState(ButtonComputerOn,false);
			GameConfig.ai_team1 = false;
		} else if (go == ButtonComputerOff) {
			GUITools.SetActiveState(ButtonComputerOff,false);
			GUITools.SetActiveState(ButtonComputerOn,true);
			GameConfig.ai_team1 = true;
		} else if (go == ButtonLimit) {
			changeLimit();
		}
	}

	void changeLimit ()	{
		int limit = GameConfig.scoreLimit;
		
		int i = listLimit.IndexOf(limit);

		// Cycles through 1, 3, 5, 7, 10, 15, 25: 7 moves to 10, 25 wraps to 1, and a limit not in
		// the list, such as 4, resets to 1.
		if (i == -1 || i + 1 >= listLimit.Count){
			limit = (int) listLimit[0];	
		} else {
			limit = (int) listLimit[i+1];
		}
		
		GameConfig.scoreLimit = limit;
		LabelLimit.text = limit.ToString();
	}

	void OnEnable() {
		GetConfig();
	}	
	
	void GetConfig() {	
		// Shows the button that matches the stored setting, so a click always toggles away from
		// it.
		if (GameConfig.powerups) {
			GUITools.SetActiveState(ButtonPowerupOn,true);
			GUITools.SetActiveState(ButtonPowerupOff,false);
		} else {
			GUITools.SetActiveState(ButtonPowerupOn,false);
			GUITools.SetActiveState(ButtonPowerupOff,true);
		}
		
		if (GameConfig.ai_team1) {
			GUITools.SetActiveState(ButtonComputerOn,true);
			GUITools.SetActiveState(ButtonComputerOff,false);
		} else {
			GUITools.SetActiveState(ButtonComputerOn,false);
			GUITools.SetActiveState(ButtonComputerOff,true);
		}
		
		LabelLimit.text = GameConfig.scoreLimit.ToString();
	}
}
