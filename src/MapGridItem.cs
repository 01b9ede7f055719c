/*
 * Fills one map tile: preview sprite, play button sprites, description key and click handler.
 */
using UnityEngine;

public class MapGridItem : MonoBehaviour {
	public UISprite previewSprite;
	public GameObject playButton;
	public GameObject descriptionLabel;
	
	
	public delegate void OnPlay(GameObject go);
	
	public void UpdateGridItem(string mapName, bool playLocked, OnPlay onPlay) {
		// E.g. "Farm" gives "map_farm", or "map_farm_locked" plus the locked play sprite; the
		// description key becomes "LabelStadiumFarm".
		string spriteName = "map_" + mapName.ToLower();

		if (playLocked) {
			spriteName += "_locked";
			GUITools.ChangeButtonSprites(playButton, "button_play_locked");
		}

		previewSprite.spriteName = spriteName;
		
		descriptionLabel.GetComponent<UILocalizeFix>().key = "LabelStadium" + mapName;
		// Each call adds one more click handler.
		UIEventListener.Get(playButton).onClick += (GameObject go) => {
			onPlay(go);
		};
	}
	
}
