/*
 * A roadside decoration. On OnAppear it registers with the road's front segment, and if it has a
 * Folder it unfolds over 0.4–1.5 s, optionally posting a sound outside the Menu scene. On
 * OnRoadFold it folds back and deactivates once OnFoldComplete arrives, or deactivates at once if
 * it has no Folder.
 */
using UnityEngine;

public class OpenWorldDecoObject : MonoBehaviour {
	
	private Folder folder;
	public bool playSoundOnAppear;
	public string appearSound = "Play_OpenWorld_Depliable";

	void OnAppear(){
		OpenWorldManager.Instance.road.FrontSegment.linkedObjects
			.Add(gameObject);
		folder = GetComponent<Folder>();
		if (folder != null) {
			if (playSoundOnAppear) {
				if (Application.loadedLevelName != "Menu")
					AkSoundEngine.PostEvent(appearSound, this.gameObject);	
			}
			
			folder.foldListener = gameObject;
			folder.Unfold(Random.Range(0.4f, 1.5f));
		}
	}
	
	void OnRoadFold(){
		Disappear();
	}
	
	void Disappear(){
		if (folder) {
			GetComponent<Folder>().Fold();
		}
		else{
			gameObject.SetActive(false);
		}
	}
	
	
	void OnFoldComplete(){
		gameObject.SetActive(false);
	}
}
