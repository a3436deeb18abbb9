// CityScene's part of the career missions: the parking spot where the truck hooks its trailer (two wheel triggers), the Christmas trailer.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void CareerContent(Transform root)
        {
            GameObject spot = Wire.Child(root, "TrailerParkingSpot");
            spot.AddComponent<BoxCollider>().isTrigger = true;
            spot.AddComponent<DropOff>();
            root.GetComponentInChildren<GameManager>().TrailerParkingSpot = spot;
            GameObject gift = root.GetComponentInChildren<SpawnManager>().ChristmasTrailer = Trailer(0);
            gift.name = "ChristmasTrailer";
        }
    }
}
