/*
 * Draws a minimap UI from the scene. GenerateWorldMap clones the Tile, Location and GasStation
 * template images once for each RoadBlock, Location and GasStation found in the scene and places
 * each clone at its world position. FixedUpdate keeps the Player marker on the current player's
 * position and heading, while OpenWorldMap and CloseWorldMap fade the canvas group and choose
 * which mission markers show. Every position uses one mapping: world x and z are divided by 200
 * and multiplied by tileSize, so one 200-unit block spans 20 UI units.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WorldMap : MonoBehaviour {
	public List<Image> Tiles = new List<Image>();
	public Image Tile;
	public RectTransform Container;
	public RectTransform Player;

	public List<Image> LocationIcons = new List<Image>();
	public List<Image> GasStationIcons = new List<Image>();
	public Image GasStation;
	public Image Sleep;
	public Image Location;
	public Image MissionPickup;
	public Image MissionEnd;

	public RoadBlock centerBlock;
	List<RoadBlock> allBlocks = new List<RoadBlock>();

	int tileSize = 20;


	public void OpenWorldMap() {

		FadeManager.instance.DoFade (null, GetComponent<CanvasGroup> (), null);

		// While a mission has a start location, the generic location icons are hidden, the pickup
		// marker shows only when no trailer is attached, and the dropoff marker always shows;
		// otherwise only the location icons show.
		if (GameData.instance.curMission.startLocation != null) {
			foreach (Image img in LocationIcons) {
				img.gameObject.SetActive (false);
			}

			if (!GameData.instance.curTrailer) {
				// For example, cargo at world x 400 and z -600 maps to (2, -3) blocks and a
				// localPosition of (40, -60).
				Vector2 missionpickup = new Vector2 (GameData.instance.curMission.cargoLocation.transform.position.x / 200, GameData.instance.curMission.cargoLocation.transform.position.z / 200);
				MissionPickup.rectTransform.localPosition = missionpickup * tileSize;
				MissionPickup.gameObject.SetActive (true);
			} else {
				MissionPickup.gameObject.SetActive (false);
			}
				
			Vector2 missionDropoff = new Vector2 (GameData.instance.curMission.endLocation.transform.position.x / 200, GameData.instance.curMission.endLocation.transform.position.z / 200);
			MissionEnd.rectTransform.localPosition = missionDropoff * tileSize;
			MissionEnd.gameObject.SetActive (true);
		
		} else {
			MissionPickup.gameObject.SetActive (false);
			MissionEnd.gameObject.SetActive (false);
			foreach (Image img in LocationIcons) {
				img.gameObject.SetActive (true);
			}
		}
	}

	void FixedUpdate () {
		Vector2 playerpos = new Vector2 (GameData.instance.curPlayer.transform.position.x / 200, GameData.instance.curPlayer.transform.position.z / 200);

		Player.localPosition = playerpos * tileSize;
		// Yaw is negated because a world yaw turns clockwise when seen from above, while a UI z
		// rotation turns counterclockwise.
		Player.localEulerAngles = new Vector3 (0, 0, -GameData.instance.curPlayer.transform.eulerAngles.y);
	}

	public void CloseWorldMap() {
		FadeManager.instance.DoFade (GetComponent<CanvasGroup> (),null,null);
	}

	public void GenerateWorldMap() {

		tileSize = 20;

		// The template is activated so that its clones start active, and it is hidden again after
		// the tiles are placed.
		Tile.gameObject.SetActive (true);

		// Earlier tiles are destroyed immediately, so a regeneration starts from none and the loop
		// below creates exactly one tile per RoadBlock.
		foreach(Image img in Tiles) {
			DestroyImmediate (img.gameObject);
		}

		Tiles.Clear ();

		allBlocks.Clear ();
		RoadBlock [] temp = FindObjectsOfType (typeof(RoadBlock)) as RoadBlock [];
		foreach (RoadBlock block in temp) {
			allBlocks.Add(block);
		}

		while (Tiles.Count != allBlocks.Count) {
			GameObject TileClone = Instantiate (Tile.gameObject, Vector3.zero, Quaternion.identity);
			TileClone.transform.parent = Tile.transform.parent;
			TileClone.transform.localScale = Tile.transform.localScale;
			TileClone.GetComponent<RectTransform> ().sizeDelta = Tile.rectTransform.sizeDelta;
			Tiles.Add (TileClone.GetComponent<Image> ());

		}//match up the count from all blocks
		if (!centerBlock) {
			centerBlock = GetCenterBlock ();
		}
		// Without a block at the origin the method stops here, which leaves the new tiles
		// unpositioned and the Tile template active.
		if (!centerBlock) {
			Debug.LogError ("No block is at 0, 0, 0!");
			return;
		}  
	
  
		for (int i = 0; i < allBlocks.Count; i ++) {
			RoadBlock block = allBlocks [i];
			Image tile = Tiles [i];
			Vector2 vector = new Vector2 (block.Pivot.transform.position.x / 200, block.Pivot.transform.position.z / 200);
			tile.rectTransform.localPosition = vector * tileSize;

			int rotation = Mathf.RoundToInt (block.transform.eulerAngles.y);
			// Blocks not at 0 or 180 degrees get an extra -180, so a block at 90 is drawn at -90
			// and one at 270 at 90, while 0 and 180 pass through unchanged.
			int offset = Mathf.Abs(rotation) != 0 && Mathf.Abs(rotation) != 180 ? -180 : 0;
			tile.rectTransform.localEulerAngles = new Vector3(0, 0, block.transform.eulerAngles.y + offset);
			tile.sprite = block.GPSMap;
		}

		Tile.gameObject.SetActive (false);
		Location.gameObject.SetActive (true);
		GasStation.gameObject.SetActive (true);

		foreach (Image img in LocationIcons) {
			DestroyImmediate (img.gameObject);
		}
		LocationIcons.Clear ();
		foreach (Image img in GasStationIcons) {
			DestroyImmediate (img.gameObject);
		}
		GasStationIcons.Clear ();
		// The Location template is active at this point, so its clones start visible. Gas station
		// clones are activated explicitly and are parented and scaled like the Location icons.
		foreach (Location location in FindObjectsOfType (typeof(Location)) as Location []) {
			GameObject Clone = Instantiate (Location.gameObject, Vector3.zero, Quaternion.identity);
			Clone.transform.parent = Location.transform.parent;
			Clone.transform.localScale = Location.transform.localScale;
			Image icon = Clone.GetComponent<Image>();
			LocationIcons.Add (icon);

			Vector2 vector = new Vector2 (location.transform.position.x / 200, location.transform.position.z / 200);
			icon.rectTransform.localPosition = vector * tileSize;
		}
		foreach (GasStation station in FindObjectsOfType (typeof(GasStation)) as GasStation []) {
			GameObject Clone = Instantiate (GasStation.gameObject, Vector3.zero, Quaternion.identity);
			Clone.transform.parent = Location.transform.parent;
			Clone.transform.localScale = Location.transform.localScale;
			Image icon = Clone.GetComponent<Image>();
			GasStationIcons.Add (icon);
			Vector2 vector = new Vector2 (station.transform.position.x / 200, station.transform.position.z / 200);
			icon.rectTransform.localPosition = vector * tileSize;
			Clone.SetActive (true);
		}

		Location.gameObject.SetActive (false);
		GasStation.gameObject.SetActive (false);
	}

	RoadBlock GetCenterBlock() {
		foreach (RoadBlock block in allBlocks) {
			if (block.transform.position == Vector3.zero)
				return block;
		}
		return null;
	}
}
