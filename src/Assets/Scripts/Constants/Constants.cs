/*
 * Holds reward and experience tuning lists plus fixed mission category texts, reached through a
 * static instance that the first Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Constants : MonoBehaviour {

    /// <summary>
    /// Later instances return early in Awake and leave this pointing at the first one.
    /// </summary>
    public static Constants instance;

    public List<int> BaseRewards = new List<int>();
    /// <summary>
    /// Defaults to 100, but as a serialized public field the value set in the Inspector wins.
    /// </summary>
    public int BaseXPReward = 100;

    public List<float> XpModifier = new List<float>();
    public List<int> ExperienceRequired = new List<int>();

    /// <summary>
    /// NonSerialized keeps these arrays out of the Inspector, so the texts always come from code;
    /// each array holds five entries.
    /// </summary>
    [NonSerialized]
    public string[] CategoryTitles = new string[]
    {
        "Pick up and deliver the cargo",
        "Pick up and deliver the cargo... IN THE DARK",
        "Pick up and the cargo from a different location and deliver it",
        "Deliver the type",
        "Deliver the cargo in one piece"
    };

    [NonSerialized]
    public string[] CategoryDescriptions = new string[]
    {
        "This mission is all about getting your cargo to the target location. Be careful with your cargo! Damage will bring your reward down!",
        "This mission is all about getting your cargo to the target location...In the dark!. Be careful with your cargo! Damage will bring your reward down!",
        "Your goal is to pick up the cargo from a different location and bring it to another location. Be careful with your cargo! Damage will bring your reward down! ",
        "Your cargo is very fragile! Your goal is to get it to the destination in one piece, but be careful! It breaks easily.",
        "bla bla bla bla bla"
    };

    void Awake()
    {
        if (instance)
            return;

        instance = this;
    }
}
