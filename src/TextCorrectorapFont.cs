/*
 * Toggles go off and on in the first LateUpdate after each enable.
 */
using UnityEngine;

public class TextCorrectorapFont : MonoBehaviour {
	bool updated;
	[SerializeField]
	GameObject go;

	void OnEnable()
	{
		updated = false;	
	}
	
	
	void LateUpdate ()
	{
		if(updated)
			return;
		
		updated = true;
		
		go.SetActive(false);
		go.SetActive(true);
	}
	
	
}
