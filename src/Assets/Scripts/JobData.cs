/*
 * Describes one delivery job for a trucker and builds its figures at random. randomize takes its
 * origin from the trucker's location and its destination from one connection tier of that city. It
 * then looks for a route from the origin to that destination and derives distance, time, XP, money
 * and a mission name from the route length. The steps depend on each other in order: the
 * destination needs locA, the route needs locB, and every figure needs the route. When no route is
 * found, the figures stay unchanged and the slot is not refreshed.
 */
using System;
using UnityEngine;

[Serializable]
public class JobData
{
    public string missionName;
    public float distanceAmount;
    public float timeAmount;
    /// <summary>
    /// Deadline on the same seconds-from-day-of-year clock that the countdowns in CityInspector and
    /// TruckerSlot compute.
    /// </summary>
    public int timeEnd;

    public string AlocationName;
    public string BlocationName;
    public int xpAmount;
    public int moneyAmount;

    public Route myRoute;

    public CityInfo locA;
    public CityInfo locB;

    public JobSlot mySlot;
    public TruckerData myTrucker;

    /// <summary>
    /// -1 means the job is not running; TruckerSlot.UpdateTimeLeft stops its countdown when it
    /// reads -1.
    /// </summary>
    public int onJob = -1;

    public void randomize(JobSlot newSlot, TruckerData newTrucker)
    {
        mySlot = newSlot;
        myTrucker = newTrucker;
        AlocationName = getAlocation();
        BlocationName = getBlocation();
        myRoute = getRoute();
          
            if (myRoute != null)
            {
                distanceAmount = getDistance();
                timeAmount = getTime();
                xpAmount = getXP();
                moneyAmount = getMoney();
                missionName = getMissionName();
                
                if (mySlot)
                {
                    mySlot.SetValues(this);

                }
            }
            else
            {
                Debug.LogError("somthing went wrong - assigning jobs/ route");
            }
       
    }

    public void SetSlot(JobSlot newSlot)
    {
        mySlot = newSlot;
    }

    private string getAlocation()
    {
        if (myTrucker.CurrentLocation != null)
        {
            locA = myTrucker.CurrentLocation;
        }
        else
        {
            // A trucker without a location is placed at the first city in CityDatabase, and that
            // fallback is also written back onto the trucker.
            locA = myTrucker.CurrentLocation = CityDatabase.instance.cityDataList[0];
        }
        return locA.cityName;
    }

    private string getBlocation()
    {
        // Integer Random.Range excludes its upper bound, so EmpireStage 5 gives Range(1, 4), which
        // is a tier from 1 to 3; the clamp keeps any result in 1..3.
        int level = UnityEngine.Random.Range(1, Account.instance.EmpireStage - 1);
        level = Mathf.Clamp(level, 1, 3);
        CityInfo destination = locA;
        switch (level)
        {
            case 1:
                destination = locA.lvl1connections[UnityEngine.Random.Range(0, locA.lvl1connections.Length)];
                break;
            case 2:
                destination = locA.lvl2connections[UnityEngine.Random.Range(0, locA.lvl2connections.Length)];
                break;
            case 3:
                destination = locA.lvl3connections[UnityEngine.Random.Range(0, locA.lvl3connections.Length)];
                break;
            default:
                destination = locA.lvl1connections[UnityEngine.Random.Range(0, locA.lvl1connections.Length)];
                break;
        }
        locB = destination;
        return destination.cityName;
    }

    private string getMissionName()
    {
        // Example: level 20 gives 20 / 5 = 4, so missionPower is 1 to 3 and the cargo index comes
        // from the first 3 × missionPower entries. Level 12 gives power 1, so only the first three
        // cargo types can appear.
        int missionPower = UnityEngine.Random.Range(1, myTrucker.myLevel / 5);
        missionPower = Mathf.Clamp(missionPower, 0, 4);
        string final = TruckerDatabase.instance.deliverSynonyms[UnityEngine.Random.Range(0, TruckerDatabase.instance.deliverSynonyms.Count)];
        final += " " + TruckerDatabase.instance.cargoTypes[UnityEngine.Random.Range(0, (3 * missionPower))] + " to " + locB.cityName + ".";
        return final;
    }

    private float getDistance()
    {
        // Scales by 2.7 and rounds to two decimals: a length of 10.123 becomes 27.3321, then 2733,
        // then 27.33.
        return Mathf.RoundToInt(myRoute.totalLength * 2.7f * 100.0f) / 100.0f;
    }

    public float getTime()
    {
        Debug.Log(myRoute); Debug.Log(myRoute.totalLength); Debug.Log(myTrucker); Debug.Log(myTrucker.averageSpeed);
        // Depends on averageSpeed, which is why TruckerData.SetSpeed recomputes it. Example:
        // length 100 at speed 60 gives 2000.
        return myRoute.totalLength / myTrucker.averageSpeed * 1200;
    }

    public int getXP()
    {
        return (int)(myRoute.totalLength / 2); // 1 m = 0.5 xp
    }

    public int getMoney()
    {
        float santaBonus = 1.0f;
        if(myTrucker.humanName == "Santa Claus")
        {
            santaBonus = 1.5f;
        }
        // Example: length 100 and trucker level 3 give 100 × 3.6 = 360, or 540 for a trucker with
        // the bonus name.
        return (int)(myRoute.totalLength * (1.2f * myTrucker.myLevel) * santaBonus);
    }

    public Route getRoute()
    {
        for (int i = 0; i < myTrucker.CurrentLocation.routes.Count; i++)
        {
            // Matches on the destination's map node, and only among routes leaving the trucker's
            // current city.
            if (myTrucker.CurrentLocation.routes[i].endNode == locB.myNode)
            {
                return myTrucker.CurrentLocation.routes[i];
            }
        }
        return null;
    }
}
