/*
 * Holds one trucker: a random identity, an XP-based level and wage, a current city and their
 * pending jobs. randomize generates a new candidate. SetAs rebuilds the truck and sprite
 * references from their stored indices, and it needs the gender flag to be set first. ProcessJob
 * completes a job: it moves the trucker, pays out through Account, recomputes level and wage, and
 * saves through JobManager. Names are checked against the shared usedNames list in
 * TruckerDatabase, and each new name is added to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TruckerData
{
    // Script for concrete data of the trucker

    public int truckIndex = -1;
    public Player myTruck;

    public Sprite truckerImage;
    public int imgIndex;
    public string humanName;
    public float averageSpeed;
    public int truckerWage;
    public CityInfo CurrentLocation;
    public int myLevel;
    public int myXP;

    [NonSerialized]
    public List<JobData> myCustomJobs = new List<JobData>();
    public int onJob = -1;
    public TruckerSlot mySlot;
    public bool hasPenis;

    /// <summary>
    /// Applied once to the next job's XP and money in ProcessJob, then reset to 1.
    /// </summary>
    public float multiplier = 1;

    public void ProcessJob (JobData newJob)
    {
        CurrentLocation = newJob.locB;
        myCustomJobs.Clear();

        // Casting to int drops the fraction: 150 XP at multiplier 1.5 gives 225, and at 1.1 gives
        // 165.
        myXP += (int)(newJob.xpAmount * multiplier);
        Account.instance.GainSoftCurrency((int)(newJob.moneyAmount * multiplier));
        // Level must be recomputed before the wage, because getWage reads myLevel.
        myLevel = getLevel();
        truckerWage = getWage();

        multiplier = 1f;

        Debug.Log("Set Trucker Job Index: " + humanName + ", Index: " + -1);
        onJob = -1;

        mySlot.setXpBar();
        EmpireManager.instance.SetEmpireBalance();
        JobManager.instance.Save();
    }

    public void randomize ()
    {
        hasPenis = getGender();
        truckerImage = getSprite();
        humanName = getName();
        // New candidates always start at the current headquarters.
        CurrentLocation = EmpireManager.instance.HeadquarterLocation;
        myXP = getXP();
        myLevel = getLevel();
        truckerWage = getWage();


    }

    public void SetAs ()
    {
        // -1 means no truck is assigned, and myTruck is left unchanged.
        if(truckIndex != -1)
        {
            myTruck = Database.instance.AllTrucks[truckIndex];
        }

        truckerImage = getSprite(imgIndex);
    }

    public void SetSpeed (float speed)
    {
        Debug.Log("bySetspeed");
        averageSpeed = speed;

        foreach (JobData job in myCustomJobs)
        {
            // Only timeAmount depends on averageSpeed; both values are rebuilt for every pending
            // job.
            job.timeAmount = job.getTime();
            job.xpAmount = job.getXP();
        }
    }

    private bool getGender()
    {
        // Returns false for roughly one in five calls.
        if (UnityEngine.Random.value < 0.2)
        {
            return false;
        }
        return true;
    }

    private Sprite getSprite(int faceIndex = -1)
    {
        if (hasPenis)
        {
            if (faceIndex == -1)
            {
                faceIndex = UnityEngine.Random.Range(0, TruckerDatabase.instance.maleTruckerFaces.Count - 1);
            }
            // The chosen index is stored so SetAs can restore the same face later. A faceIndex of
            // -1 asks for a random one.
            imgIndex = faceIndex;
            return TruckerDatabase.instance.maleTruckerFaces[faceIndex];
        }
        else
        {
            if (faceIndex == -1)
            {
                faceIndex = UnityEngine.Random.Range(0, TruckerDatabase.instance.femaleTruckerFaces.Count);
            }
            imgIndex = faceIndex;
            return TruckerDatabase.instance.femaleTruckerFaces[faceIndex];
        }
    }

    private string getName()
    {
        string tempString = string.Empty;
        tempString = randomNameGen();
        for (int i = 0; i < TruckerDatabase.instance.usedNames.Count; i++)
        {
            if (TruckerDatabase.instance.usedNames[i] == tempString)
            {
                tempString = randomNameGen();
                // Setting i to -1 restarts the scan at 0 after the loop increment, so the final
                // name matches no entry in usedNames.
                i = -1;
            }
        }
        TruckerDatabase.instance.usedNames.Add(tempString);
        return tempString;
    }

    private int getXP()
    {
        // Integer range, so 700 to 999 inclusive.
        return UnityEngine.Random.Range(700, 1000);
    }

    private int getLevel()
    {
        int level = 0;
        // The loop keeps going while each next threshold of 700 × 1.2^level is passed. Example: XP
        // 900 passes 700, then 840, but not 1008, giving level 2. XP of exactly 700 stays at level
        // 0.
        for (int i = 0; i <= level; i++)
        {
            if (myXP > Mathf.Pow(1.2f, level) * 700)
                level++;
        }
        return level;
    }

    private int getWage ()
    {
        // Example: level 2 gives 500 + 300 = 800.
        return 500 + myLevel * 150;
    }

    private string randomNameGen()
    {
        string fullName = string.Empty;
        if (hasPenis)
        {
            int firstNameRan = UnityEngine.Random.Range(0, TruckerDatabase.instance.maleTruckerFirstNames.Count);
            fullName += TruckerDatabase.instance.maleTruckerFirstNames[firstNameRan];
        }
        else
        {
            int firstNameRan = UnityEngine.Random.Range(0, TruckerDatabase.instance.femaleTruckerFirstNames.Count);
            fullName += TruckerDatabase.instance.femaleTruckerFirstNames[firstNameRan];
        }

        fullName += " ";
        int LastNameRan = UnityEngine.Random.Range(0, TruckerDatabase.instance.truckerLastNames.Count);
        fullName += TruckerDatabase.instance.truckerLastNames[LastNameRan];

        return fullName;
    }
}
