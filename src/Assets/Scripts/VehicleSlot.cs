/*
 * Shows a truck's name and average speed. On AssignTruck, it equips that truck to the employee
 * slot currently selected in EmployeeManager, but only if the database truck is unlocked and not
 * in use.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleSlot : MonoBehaviour
{
    public Text avrSpeedLoc;
    public Text nameLoc;

    public Image Background;

    public int truckIndex;
    public string truckname;
    public int avrgSpeed;
    
    public void Start()
    {
        avrSpeedLoc.text = avrgSpeed.ToString();
        nameLoc.text = truckname;
    }

    public void AssignTruck()
    {
        // Index -1 skips the database lookup and is passed on as is.
        if(truckIndex == -1) //If i want to get rid of my truck
        {
            EmployeeManager.instance.EquipTruck(truckIndex, EmployeeManager.instance.currSelectedSlot.myData);
            return;
        }
        Stats TruckFromdata = Database.instance.AllTrucks[truckIndex].myStats;
        if(TruckFromdata.inUse || !TruckFromdata.Unlocked)
        {
            // A locked or in-use truck is only logged and nothing is equipped.
            Debug.Log("cannot equip");
        }else if(!TruckFromdata.inUse && TruckFromdata.Unlocked)
        {
            EmployeeManager.instance.EquipTruck(truckIndex, EmployeeManager.instance.currSelectedSlot.myData);
        }
    }
}
