using UnityEngine;

public class StairsExit2 : MonoBehaviour
{
	private bool   m_sendEventA     = true;
	private bool   m_sendEventB     = true;

	/// <summary>
	/// Reports only during the tutorial, and each event at most once per instance.
	/// </summary>
	void SendEventStairs( bool opened ) {
		if(!TutorialController.tutorialOn) {
			return;
		}
		
		if( opened ) {
			if( m_sendEventA ) {
				PlayEvents.IncrementEvent("EVENT_ID_STAIRS_OPENED");
				m_sendEventA = false;
			}
		} else {
			if( m_sendEventB ) {
				PlayEvents.IncrementEvent("EVENT_ID_STAIRS_CLOSED");
				m_sendEventB = false;
			}
		}
	}
}
