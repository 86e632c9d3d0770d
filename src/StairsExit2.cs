/*
 * Reports the stairs opened and closed events to PlayEvents only while the tutorial is on, each at
 * most once per component instance.
 */
using UnityEngine;

public class StairsExit2 : MonoBehaviour
{
	private bool   m_sendOpenedEvent     = true;
	private bool   m_sendClosedEvent     = true;

	void SendEventStairs( bool opened ) {
		if(!TutorialController.tutorialOn) {
			return;
		}
		
		if( opened ) {
			if( m_sendOpenedEvent ) {
				PlayEvents.IncrementEvent("EVENT_ID_STAIRS_OPENED");
				m_sendOpenedEvent = false;
			}
		} else {
			if( m_sendClosedEvent ) {
				PlayEvents.IncrementEvent("EVENT_ID_STAIRS_CLOSED");
				m_sendClosedEvent = false;
			}
		}
	}
}
