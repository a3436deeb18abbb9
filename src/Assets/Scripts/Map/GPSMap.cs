/*
 * Draws a rotating circular minimap around the player, built from per-road-block sprites.
 * CurBlockChanged runs for each new block: it shows that block's sprite in the centre, lays
 * connected blocks around it, and places gas station, cargo and finish icons. FixedUpdate then
 * slides the map container by the player's offset from the block pivot and turns the map with the
 * player's heading. It also counter-rotates active icons so they stay upright. Init sets the
 * singleton and scales, and curBlock is assigned only by CurBlockChanged, so both must run before
 * FixedUpdate does its work once the game has started.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GPSMap : MonoBehaviour {

    /// <summary>
    /// Set once by Init; later Init calls on any instance leave it unchanged.
    /// </summary>
    public static GPSMap instance;

    public RectTransform mapParent;
    public RectTransform mapContainer;
    public Image CenterMap;

    public List<Image> NeighbourMaps = new List<Image>();

    public RectTransform lineRendererImage;

    private RoadBlock curBlock;

    /// <summary>
    /// World-to-map scale: radiusWorld world units span radiusMap UI units, which is half the
    /// centre sprite's width.
    /// </summary>
    private float radiusWorld;
    private float radiusMap;

    public RectTransform CargoPickupIcon;
    public RectTransform FinishIcon;

    public RectTransform GasStationIcon;
    public RectTransform GasStationIcon2;

    public RectTransform BorderCargoPickupIcon;
    public RectTransform BorderFinishIcon;

    /// <summary>
    /// Half the map frame's width; border icons sit on a circle of this radius.
    /// </summary>
    float borderRadius;

    public GameObject CalculatingGPS;

    public void Init()
    {
        // Only the first call configures anything, so a second component calling Init neither
        // replaces the singleton nor recomputes its radii.
        if (instance != null)
            return;

        instance = this;

        // Example: a centre sprite 256 wide gives radiusMap 128, so 100 world units span 128 UI
        // units, the same scale as distance / 200 * width in SetLocationIcon.
        radiusMap = CenterMap.rectTransform.sizeDelta.x / 2f;
        radiusWorld = 100f;

        borderRadius = mapParent.sizeDelta.x / 2;
    }

    public void ResetGPSMap()
    {
        CargoPickupIcon.gameObject.SetActive(false);
        FinishIcon.gameObject.SetActive(false);
        GasStationIcon.gameObject.SetActive(false);
        GasStationIcon2.gameObject.SetActive(false);
        BorderCargoPickupIcon.gameObject.SetActive(false);
        BorderFinishIcon.gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (!GameData.instance.GameStarted)
            return;

        // Offset of the player from the current block's pivot, split into direction and length so
        // it can be rescaled to map units.
        Vector3 fromPivotToPlayer = GameData.instance.curPlayer.transform.position - curBlock.Pivot.transform.position;
        Vector3 dirPivotToPlayer = fromPivotToPlayer.normalized;
        float distance = fromPivotToPlayer.magnitude;

        // Example: with radiusMap 128 and the player 50 units from the pivot, 50 / 100 * 128 = 64
        // UI units along the XZ direction.
        float percentage = distance / radiusWorld * radiusMap;

        // World X and Z become UI X and Y, laying the horizontal plane of the world flat on the
        // screen.
        mapContainer.localPosition = new Vector3(dirPivotToPlayer.x * percentage, dirPivotToPlayer.z * percentage);
        // Rotating the parent by the player's yaw plus 180 degrees turns everything under it,
        // container, neighbours and icons, with the player's heading.
        mapParent.localEulerAngles = new Vector3(0, 0, GameData.instance.curPlayer.transform.eulerAngles.y + 180f);


        // Each active icon takes the opposite of the parent's Z angle, so its graphic stays
        // upright while the map beneath it turns.
        if(CargoPickupIcon.gameObject.activeSelf)
            CargoPickupIcon.localEulerAngles = new Vector3(0, 0, -mapParent.localEulerAngles.z);

        if (FinishIcon.gameObject.activeSelf)
            FinishIcon.localEulerAngles = new Vector3(0, 0, -mapParent.localEulerAngles.z);

        if (GasStationIcon.gameObject.activeSelf)
            GasStationIcon.localEulerAngles = new Vector3(0, 0, -mapParent.localEulerAngles.z);

        if (GasStationIcon2.gameObject.activeSelf)
            GasStationIcon2.localEulerAngles = new Vector3(0, 0, -mapParent.localEulerAngles.z);

        if (BorderCargoPickupIcon.gameObject.activeSelf)
        {
            // Direction from the cargo block's pivot to the current pivot, flattened to XZ and
            // pushed out to the frame's edge; only the direction between block pivots matters, not
            // the distance.
            Vector3 toCargo = (curBlock.Pivot.transform.position - GameData.instance.curMission.cargoLocation.myBlock.Pivot.transform.position).normalized;
            BorderCargoPickupIcon.localPosition = new Vector3(toCargo.x, toCargo.z, 0f) * borderRadius;

            BorderCargoPickupIcon.localEulerAngles = new Vector3(0, 0, -mapParent.localEulerAngles.z);

        }
        

        if (BorderFinishIcon.gameObject.activeSelf)
        {
            // Same edge placement for the drop-off block; CurBlockChanged shows this icon only
            // while a trailer is attached, and CheckLocations hides it once the finish block is
            // drawn.
            Vector3 toFinish = (curBlock.Pivot.transform.position - GameData.instance.curMission.endLocation.myBlock.Pivot.transform.position).normalized;
            BorderFinishIcon.localPosition = new Vector3(toFinish.x, toFinish.z, 0f) * borderRadius;

            BorderFinishIcon.localEulerAngles = new Vector3(0, 0, -mapParent.localEulerAngles.z);

        }


    }

    /// <summary>
    /// Rebuilds the map for GameData's current block. The order matters: location icons are hidden
    /// first, and border icons are then set from trailer and game mode state. CheckLocations for
    /// the centre and each neighbour may then turn location icons back on and hide the matching
    /// border icon.
    /// </summary>
    public void CurBlockChanged()
    {
        curBlock = GameData.instance.curBlock;
        Debug.Log(curBlock);
        CenterMap.sprite = curBlock.GPSMap;



        // Blocks whose local Y angle rounds to 0 or 180 get an extra -180 degrees on top of their
        // world Y angle; any other rounded angle, such as 90, adds nothing.
        int flippedBlock = Mathf.RoundToInt(curBlock.transform.localEulerAngles.y) == 0 || Mathf.RoundToInt(curBlock.transform.localEulerAngles.y) == 180 ? -180 : 0;

        CenterMap.rectTransform.localEulerAngles = new Vector3(0, 0, curBlock.transform.eulerAngles.y + flippedBlock);

        CargoPickupIcon.gameObject.SetActive(false);
        FinishIcon.gameObject.SetActive(false);
        GasStationIcon.gameObject.SetActive(false);
        GasStationIcon2.gameObject.SetActive(false);

        // With no trailer the border arrow points to the cargo, and with one it points to the
        // finish; neither shows in the tutorial or in free ride.
        BorderCargoPickupIcon.gameObject.SetActive(GameData.instance.curTrailer == null && !GameData.instance.IsTutorial && GameData.instance.gameState != GameData.GameState.FreeRide);
        BorderFinishIcon.gameObject.SetActive(GameData.instance.curTrailer != null && !GameData.instance.IsTutorial && GameData.instance.gameState != GameData.GameState.FreeRide);

        CheckLocations(curBlock, true);

        // Slots past the block's connection count are hidden, and connections beyond
        // NeighbourMaps.Count are not drawn.
        for (int i = 0; i < NeighbourMaps.Count; i++ )
        {
            if (i < curBlock.RoadBlockConnections.Count)
            {
                Vector3 posNeighbour = (curBlock.Pivot.transform.position - curBlock.RoadBlockConnections[i].Pivot.transform.position).normalized;
                // Each neighbour sits one full centre-sprite width from the middle, in the
                // direction between the two block pivots.
                NeighbourMaps[i].rectTransform.localPosition = new Vector3(posNeighbour.x, posNeighbour.z, 0) * CenterMap.rectTransform.sizeDelta.x;

                int flippedNeighbour = Mathf.RoundToInt(curBlock.RoadBlockConnections[i].transform.eulerAngles.y) == 0 || Mathf.RoundToInt(curBlock.RoadBlockConnections[i].transform.eulerAngles.y) == 180 ? -180 : 0;

                NeighbourMaps[i].rectTransform.localEulerAngles = new Vector3(0, 0, curBlock.RoadBlockConnections[i].transform.eulerAngles.y + flippedNeighbour);
                NeighbourMaps[i].sprite = curBlock.RoadBlockConnections[i].GPSMap;

                // Neighbours can also place gas station and location icons; the gas station icons
                // are shared, so the last processed block that has stations decides where they end
                // up.
                CheckLocations(curBlock.RoadBlockConnections[i], false);

                NeighbourMaps[i].gameObject.SetActive(true);
            }
            else {
                NeighbourMaps[i].gameObject.SetActive(false);
            }
        }
    }

    void CheckLocations(RoadBlock block, bool checkBorderIcons)
    {
        // A block with one station uses GasStationIcon only; with two or more, the first two are
        // shown.
        if(block.myGasStations.Count > 0)
        {
            SetGasStation(block);
        }

        // Location icons need an active mission with a start location; cargo is marked only before
        // a trailer is attached, and the finish only after.
        if (GameData.instance.curMission != null && GameData.instance.curMission.startLocation != null)
        {
            if (block.myLocation == GameData.instance.curMission.cargoLocation && GameData.instance.curTrailer == null)
            {
                SetLocationIcon(block, CargoPickupIcon, block.myLocation.CargoSpawn);
                BorderCargoPickupIcon.gameObject.SetActive(false);
            }
            if (block.myLocation == GameData.instance.curMission.endLocation && GameData.instance.curTrailer != null)
            {
                SetLocationIcon(block, FinishIcon, block.myLocation.DropOffPoint.transform);
                BorderFinishIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Positions are always relative to the current block's pivot, whichever block is passed in.
    /// The icon goes at distance / 200 * width along the direction from the location to the pivot;
    /// 100 units away on a 256-wide sprite gives 128 UI units.
    /// </summary>
    void SetLocationIcon(RoadBlock block, RectTransform icon, Transform location)
    {
        Vector3 toLocation = curBlock.Pivot.transform.position - location.position;
        Vector3 dirToLocation = toLocation.normalized;
        float distance = (Vector3.Distance(curBlock.Pivot.transform.position, location.position) / 200f) * CenterMap.rectTransform.sizeDelta.x;

        icon.localPosition = new Vector3(dirToLocation.x, dirToLocation.z, 0) * distance;
        icon.gameObject.SetActive(true);
    }

    void SetGasStation(RoadBlock block)
    {
        SetLocationIcon(block, GasStationIcon, block.myGasStations[0].transform);
        if (block.myGasStations.Count > 1)
            SetLocationIcon(block, GasStationIcon2, block.myGasStations[1].transform);
    }

    void SetLocation(RoadBlock block)
    {

    }

}
