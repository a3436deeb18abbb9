/*
 * Provides an on-screen test button that toggles static batching of the first child. The first
 * press clones that child under the same parent, statically combines the clone and hides the
 * original; the next press destroys the clone and shows the original again. onOff tracks which of
 * the two states is current.
 */
using UnityEngine;

public class BatcherRuntime : MonoBehaviour {

	public Texture testingbuttonTexture;

	private GameObject IndustrialParent;
	private GameObject IndustrialCopy;

	private bool onOff;
	// Use this for initialization
	void Start () {
		IndustrialParent = transform.GetChild(0).gameObject;

		if(IndustrialParent == null)
		{
			Debug.LogError("nothing assigned for batching");
			return;
		}
	
	}
	
	/// <summary>
	/// Nothing is drawn until testingbuttonTexture is assigned, and the error is logged again on
	/// every GUI pass.
	/// </summary>
	void OnGUI () {
		if(testingbuttonTexture == null)
		{
			Debug.LogError("assign a texture on testing button");
			return;
		}
		
		
		//on off buttons
		if(GUI.Button(new Rect(240+10,250,50,50),testingbuttonTexture)){
			if(!onOff){
				CreateStaticCopy();
				IndustrialParent.SetActive(false);
				Debug.Log("Batched ON");
				onOff = true;
			}
			else
			{
				
				
				
				RemoveStaticCopy();
				Debug.Log("Batched OFF");
				onOff = false;
			}
			
			
		}
	
	}

	
	void CreateStaticCopy(){
		IndustrialCopy = Instantiate(IndustrialParent, IndustrialParent.transform.position, IndustrialParent.transform.rotation);
		
		IndustrialCopy.name = IndustrialParent.name + "_Batched";
		IndustrialCopy.transform.parent = IndustrialParent.transform.parent;
		StaticBatchingUtility.Combine(IndustrialCopy);
		
	
	}


	void RemoveStaticCopy(){
		Destroy(IndustrialCopy);
		IndustrialParent.SetActive(true);
		IndustrialCopy = null;
		
		
	}
}
