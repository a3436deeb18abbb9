/*
 * Shared pools of faces, first and last names, delivery verbs and cargo types used to build random
 * truckers and jobs. It also keeps usedNames, which TruckerData checks so that no two truckers it
 * generates share a name.
 */
using System.Collections.Generic;
using UnityEngine;

public class TruckerDatabase : MonoBehaviour
{
    public static TruckerDatabase instance;
    public List<Sprite> maleTruckerFaces = new List<Sprite>();
    public List<Sprite> femaleTruckerFaces = new List<Sprite>();
    public List<string> maleTruckerFirstNames = new List<string>();
    public List<string> femaleTruckerFirstNames = new List<string>();
    public List<string> truckerLastNames = new List<string>();
    public List<string> deliverSynonyms = new List<string>();
    public List<string> usedNames = new List<string>();
    public List<string> cargoTypes = new List<string>();
    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// The first instance to initialise becomes the shared one; later ones are ignored.
    /// </summary>
    public void Init()
    {
        if(instance != null)
        {
            return;
        }
        instance = this;
    }
}
