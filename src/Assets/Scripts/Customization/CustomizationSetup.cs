/*
 * Applies the Stats on this vehicle to its decal, paint and plate components once, at Start.
 */
using UnityEngine;

public class CustomizationSetup : MonoBehaviour {

	void Start () {
        Setup();
    }

	void Setup()
    {
		DecalModifier dm = GetComponent<DecalModifier>();
		MaterialModifier  mm = GetComponent<MaterialModifier>();
		LicenseModifier  lm = GetComponent<LicenseModifier>();
		Stats  sm = GetComponent<Stats> ();


		// A negative DecalGroup leaves the decals untouched.
		if (dm != null && 
            sm.DecalGroup >= 0)
            dm.SetDecal(sm.DecalID, Database.instance.GetDecal(sm.DecalGroup));

			if (mm != null) {
				// Matte is checked before metal here, unlike ValidateSetup; the other kind is
				// normally -1.
				if (sm.MatteMaterial >= 0) {
					mm.SetMaterial (Database.instance.CarMatteMaterials [sm.MatteMaterial]);
				} else if (sm.MetalMaterial >= 0) {
					mm.SetMaterial (Database.instance.CarMetalMaterials [sm.MetalMaterial]);
				}
			}

			if (lm != null)
            lm.SetPlateText(sm.licensePlate);

    }

}
