using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This scpript takes care of everything time related. It makes sure the visuals are set according to the current day and time.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance; // Singleton instance
    public List<TimePeriod> TimeLine = new List<TimePeriod>();  // Contains the TimePeriods
    private int lastFrame = -1; // Determines the second of the last frame. This is used for calculation change in time.
    public int SecondsToHoursRatio = 30;    // Determines the relation between the real life time and the in game time.
    private TimePeriod curTimePeriod; // Contains a reference to the current TimePeriod, which is used for determining the fog values of the world
    public Transform Sun;   // Contains a reference to the sun orientation
    public Light SunLight;  // Contains a reference to the scene lighting
    public Material skyboxMaterial; // Contains a reference to the skybox
    public float minIntensity;   // Determines the minimum of the sun intensity (at either 0:00 or 12:00)
    public float maxIntensity = 1f; // Determines the maximum of the sun intensity (at 6:00)

    #region Private Variables
    private float minutePerRealSecond;  // Calculation parameter between Unity time and Ingame time
    private float remainder;    // Calculation parameter between Unity time and Ingame time
    private float AnglePerHour = 15f;   // Day/Night cycle rotates 15 degree every hour
    private float AnglePerMinute = 15f/60f; // Day/Night cycle rotates 0.25 degree every minute
    private float intensityPerHour; // Calculation parameter for light intensity
    private float intensityPerMinute;   // Calculation parameter for light intensity

    private bool set = false;   // If the time parameters are set yet in the scene, this is the case for ingame scenes and the root menu scene
    private float startAngle;   // Contains the Sun orientation at the start of the interpolation between current and future angle
    private float toAngle;  // Contains the Sun orientation at the end of the interpolation between current and future angle
    private float startTime;    // Contains the current time in seconds, this is used for interpolation calculations
    #endregion

    /// <summary>
    /// Sets singleton instance and gets some calculation parameters ready for use
    /// </summary>
    void Awake()
    {
        // A duplicate returns before the setup below, so its conversion factors stay at zero.
        if (instance != null) return;

        instance = this;

        // With the default ratio of 30, one real second is 2 in-game minutes. An in-game hour
        // takes 30 real seconds and a full day 12 real minutes. The ratio must not be zero.
        minutePerRealSecond = 60f / SecondsToHoursRatio;
        // Intensity climbs over the six hours leading up to noon; see SetIntensity.
        intensityPerHour = (maxIntensity - minIntensity) / 6;
        intensityPerMinute = intensityPerHour / 60;
    }

    /// <summary>
    /// Progresses time over every tick if the game has started and set variable to true
    /// </summary>
    void FixedUpdate()
    {
        // Time advances only once InitSun has run and the game has started.
        if ((set) && (GameData.instance != null) && GameData.instance.GameStarted) ProgressTime();
    }

    /// <summary>
    /// Updates the sun angle over time if set is true
    /// </summary>
    private void Update()
    {
        // LerpAngle clamps t to 0..1 and takes the short way round 360. The sun reaches toAngle
        // one second after SetSun.
        if(set) Sun.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(startAngle, toAngle, Time.time - startTime));
    }

    /// <summary>
    /// Initializes the sun parameters on scene start
    /// </summary>
    public void InitSun()
    {
        // Example: 6:30 gives 90 + 7.5 - 180 = -82.5 degrees. Midnight is -180 and noon is 0.
        float angle = AnglePerHour * GameData.instance.Hour + AnglePerMinute * GameData.instance.Minute - 180;  // Calculate angle
                                                                                                                // Day/night cycle starts at midnight, therefor we need to subtract 180 degrees
        Debug.Log(Sun);
        Sun.eulerAngles = new Vector3(0, 0, angle); // Set sun angle     
        startAngle = angle;  // Update start angle for further interpolation calculations
        toAngle = angle;    // Update end angle for further interpolation calculations

        SetIntensity(); // Update sun light intensity

        TimePeriod newTimePeriod = null;    // Contains the current timeperiod
        // Keeps the last period whose start is at or before now. TimeLine must be sorted by start,
        // with the first period starting at 0:00, or early times find no period.
        for (int i = 0; i < TimeLine.Count; i++)    // Iterates over every time period and determines if it contains the current time
        {
            TimePeriod curTimePeriod = TimeLine[i]; // Contains a copy of the current timeline

            // TimeStart holds the hour in x and the minute in y.
            if (GameData.instance.Hour * 60 + GameData.instance.Minute >= curTimePeriod.TimeStart.x * 60 + curTimePeriod.TimeStart.y)     // Determines wether the current time is part of this TimePeriod
            {
                newTimePeriod = curTimePeriod;  // Saves the current TimePeriod as it contains the current time
            }
        }
        if (newTimePeriod != null)  // When a TimePeriod is found
        {
            curTimePeriod = newTimePeriod;  // Assign the current TimePeriod
            SetFog();   // Set the fog parameteres from the current TimePeriod
        }
        else
        {
            Debug.LogError("Something went horribly wrong here");   // This error should never happen, but is still built in for debugging purposes
        }
        set = true; // Timemanager is ready for use
    }

    /// <summary>
    /// This set the fog parameters according to the current time and active TimePeriod
    /// </summary>
    public void SetFog()
    {
        int curHour = GameData.instance.Hour;  // Contains the current hour
        int curMinute = GameData.instance.Minute;  // Contains the current minute

        int timeStart = Mathf.RoundToInt(curTimePeriod.TimeStart.x * 60 + curTimePeriod.TimeStart.y);  // Contains the starting time of the active TimePeriod
        int timeEnd = Mathf.RoundToInt(curTimePeriod.TimeEnd.x * 60 + curTimePeriod.TimeEnd.y);   // Contains the ending time of the active TimePeriod
        int totalTime = timeEnd - timeStart;    // Contains the total time of the active TimePeriod
        int curTime = Mathf.RoundToInt(curHour * 60 + curMinute) - timeStart;   // Contains the current time from the start of the active TimePeriod

        // Progress through the period, from 0 to 1. For example, period 6:00–8:00 at 7:00 gives
        // 60/120 = 0.5. End must be after start, or this divides by zero.
        float fogValue = curTime * 1.0f / (totalTime * 1.0f);   // Contains the current progress in the fog change cycle

        RenderSettings.fogColor = Color.Lerp(curTimePeriod.FogColorStart, curTimePeriod.FogColorEnd, fogValue);    // Calculates and interpolates the correct current fogvalue and sets is
        Vector2 newFogLinear = Vector2.Lerp(curTimePeriod.FogLinearStart, curTimePeriod.FogLinearEnd, fogValue);    // Calculates and interpolates the correct current fogvalue and sets is
        RenderSettings.fogStartDistance = newFogLinear.x;                                                       // Sets fog parameters
        RenderSettings.fogEndDistance = newFogLinear.y;                                                         // Sets fog parameters

        // The next period is picked after this frame's values are applied. curTime goes negative
        // once midnight passes while the last period is still active.
        if (GameData.instance.Hour * 60 + GameData.instance.Minute >= timeEnd || curTime < 0)  // Determines whether the end of the active TimePeriod has been reached (or midnight passed)
        {
            int index = TimeLine.IndexOf(curTimePeriod) + 1;    // Determines the next TimePeriod in the TimeLine
            if (index == TimeLine.Count) index = 0; // Day/Night cycles starts and ends at midnight, therefor TimeLine starts and ends at midnight, therefor when the last element is reached, the first element becomes current again
            curTimePeriod = TimeLine[index];    // Sets the new active TimePeriod
        }
    }

    /// <summary>
    /// This set the sun parameters according to the current time
    /// </summary>
    public void SetSun()
    {
        startTime = Time.time;  // Assigns current time for interpolation calculations
        // eulerAngles reports 0..360 while toAngle can be negative; LerpAngle reconciles the two.
        startAngle = Sun.eulerAngles.z; // Assigns current sun angle for interpolation calculations
        toAngle = AnglePerHour * GameData.instance.Hour + AnglePerMinute * GameData.instance.Minute - 180;    // Calculates the new angle for interpolation calculations

        SetIntensity(); // Update the sun intensity
    }

    /// <summary>
    /// Updates the sun intensity value according to the current time
    /// </summary>
    public void SetIntensity()
    {
        // hourMult is 6 at noon, 0 at 6:00 and 18:00, and negative at night, where the clamp holds
        // intensity at the minimum.
        int hourMult = 6 - Mathf.Abs(12 - GameData.instance.Hour);  // Depending on the current time, a delta value is calculated which determines the new intensity. For the parameters in this script
                                                                    // Between 0:00 and 12:00 the day is incresing in hours, but decreasing in minutes, between 12:00 and 0:00 it's vice versa.
        float newHour = minIntensity + intensityPerHour * hourMult; // Calculate full hour intensity change
        // Example with min 0 and max 1: 9:30 gives 0.5 + 0.083 = 0.583, and 15:30 gives 0.5 -
        // 0.083 = 0.417. Minutes push toward noon before 12:00 and away from it after.
        float newMinute = intensityPerMinute * GameData.instance.Minute * (GameData.instance.Hour < 12 ? 1 : -1); // Calculate full minute intensity change, also calculate the increase or decrease based on if the current time is between 0:00 and 12:00 or 12:00 and 0:00 
        SunLight.intensity = Mathf.Clamp(newHour + newMinute, minIntensity, maxIntensity);  // Set the new intensity

        skyboxMaterial.SetFloat("_DayNightBlend", SunLight.intensity);  // Update skybox material
    }

    /// <summary>
    /// This function takes care of progressing the in-game time according to actual time
    /// </summary>
    private void ProgressTime()
    {
        // Only the seconds-within-minute part of Time.time is used. Time.time is scaled, so
        // in-game time stops when timeScale is 0.
        System.DateTime now = new System.DateTime(0).AddSeconds(Time.time);  // This contains the current real time (the play time, which stops with the game)

        if (lastFrame == -1)    // Initialize last frame variable
        {
            lastFrame = now.Second;
            return;
        }

        if (lastFrame == now.Second) return;    // No need for recalculation without a change in seconds

        int count = now.Second - lastFrame; // Contains the seconds between the frames

        // Handles the seconds wrapping past 59. For example, going from 58 to 1 gives -57, which
        // becomes 3. A gap of a full minute or more is undercounted.
        if (count < 0) count = 60 - Mathf.Abs(count);   // If seconds reset, calculate the delta seconds anway

        float newMinutes = (count * minutePerRealSecond + remainder);   // Calculate the in-game minutes for current real-life seconds

        int extraMinutes = Mathf.FloorToInt(newMinutes);    // Rounded to whole minutes
        // Fractions carry forward. At 1.5 minutes per second, the first second adds 1 minute and
        // keeps 0.5, and the next adds 2.
        remainder = newMinutes - extraMinutes;  // Leftover minutes

        int curMinute = GameData.instance.Minute;   // Current in-game minute
        int newMinute = curMinute + extraMinutes;   // Updated in-game minute

        if (newMinute > 59)     // If the new minutes is bigger than allowed
        {
            int extraHour = newMinute / 60; // Extra hours
            int rest = newMinute % 60;  // Remainder minutes
            int newHour = GameData.instance.Hour + extraHour;   // Updated in-game hours
            // Hours wrap at 24 so the clock stays within 0..23.
            if(newHour >= 24) newHour %= 24;    // Reset 
            GameData.instance.UpdateTime(newHour, rest);    // Assign correct values to in-game time
        }
        else
        {
            GameData.instance.UpdateTime(GameData.instance.Hour, newMinute);    // Assign correct values to in-game time
        }

        SetSun();   // Update sun visuals

        SetFog();   // Update fog visuals

        lastFrame = now.Second; // Update last checked frame
    }

    /// <summary>
    /// This struct contains all the parameters for a single timeperiod, which occur during a day/night cycle
    /// </summary>
    [System.Serializable]
    public class TimePeriod
    {
        public Vector2 TimeStart;   // Contains the starting time of the period
        public Vector2 TimeEnd; // Contains the ending time of the period
        public Vector2 FogLinearStart;  // Contains the starting value of the fog in a linear fog calculation
        public Vector2 FogLinearEnd;    // Contains the ending value of the fog in a linear fog calculation
        public Color FogColorStart; // Contains the starting fog color
        public Color FogColorEnd;   // Contains the ending fog color
    }
}
