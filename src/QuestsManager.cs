/*
 * Keeps one persistent instance that hooks Play Games Services event and quest callbacks while the
 * player is signed in. Initialize either loads all events and subscribes the four handlers, or,
 * when signed out, unsubscribes them; Deactivate always unsubscribes. The eventsListenerAdded flag
 * guards both directions, so repeated calls never add a handler twice. Handlers log when debug is
 * on, grant gold for claimed milestone rewards, and show localized popups for accepted quests and
 * claimed rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Prime31;
using System;

public class QuestsManager : MonoBehaviour
{
	/// Init
	public static QuestsManager instance;
	private bool debug = false;
	private bool eventsListenerAdded = false;

	private void Awake()
	{
		// The first instance survives scene loads and any later copy destroys its own GameObject,
		// so scene reloads keep a single set of listeners.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
			debug = Constants.QUESTS_DEBUG;
			eventsListenerAdded = false;
		}
		else if (instance != this)
		{
			Destroy(this.gameObject);
		}
	}

	/// Manager functions
	public void Initialize()
	{
		if (debug)
		{
			print(" === QuestManager Initialized === ");	
		}

		// Check if signed in first then load all the events, otherwise remove the event hooks
		if (!PlayGameServices.isSignedIn())
		{
			// Remove the event hooks for quests
			RemoveEventListener();
			return;
		}

		// Since we are already connected lets load all events immediately
		PlayGameServices.loadAllEvents();
	
		// Add events
		AddEventListener();
	}

	public void Deactivate()
	{
		if (debug) {
			print(" === QuestManager Deactivated === ");
		}

		// Remove the event hooks for quests
		RemoveEventListener();
	}

	
	/// EVENT LISTENERS
	// All events being loaded
	void allEventsLoadedEvent(List<GPGEvent> events)
	{
		int count = events.Count;
		string allEvents = string.Empty;
		
		for (int i = 0; i < count; i ++)
		{
			GPGEvent genericEvent = events[i];

			// The event list is built even when debug is off, but it is only printed when debug is
			// on.
			allEvents += ("  |_" + genericEvent.name + " " + genericEvent.eventId + " " + genericEvent.count + "\n");		
		}

		if (debug) {
			print("event: allEventsLoadedEvent " + count + "\n" + allEvents);	
		}
	}

	// Quest Reward recieved
	void HandlequestClaimedRewardsForQuestMilestoneEvent( GPGQuestMilestone milestone )
	{
		// rewardData must be a numeric string; Convert.ToInt32 throws FormatException on other
		// text. The parsed value is added as gold.
		int points = System.Convert.ToInt32(milestone.rewardData);
		
		Profile.AddGold(points, true);
		GameObject globals = GameObject.Find("_Main Camera");
		if (globals != null)
			globals.SendMessage("UpdateGoldUI");

		if (debug) {
			print("event: claimed reward: \n    |_Gold Reward: " + points);
		}

		Popup("STR_QUEST_COMPLETE", points);
	}
	
	// Quest Completed
	void HandlequestCompletedEvent( GPGQuest quest )
	{
		string rewardData = quest.currentMilestone.rewardData;
		
		if (debug) {
			print("event: completed quest:\n    |_" + quest.name + " " + quest.questId + "\n    |_Reward: " + rewardData);
		}
	}

	// Quest Accepted
	void acceptedQuestEvent( GPGQuest quest )
	{
		if (debug) {
			print("event: aceepted quest:\n    |_" + quest.name + " " + quest.questId);	
		}

		Popup("STR_QUEST_ACCEPT", 0);
	}

	public void Popup(string text, int value){
		PopUpManager popUpManager = PopUpManager.GetInstance();

		string popUpText = string.Empty;
		// A value of 0 skips string.Format, so a milestone that rewards 0 gold shows the raw
		// localized text, like the accept popup.
		if(value != 0){
			popUpText = string.Format(Localization.Get(text), value);
		}else{
			popUpText = Localization.Get(text);
		}

		
		popUpManager.Show(string.Empty, popUpText, PopUpManager.PopUpButtons.OK);
	}

	public void AddEventListener()
	{
		if (eventsListenerAdded){
			return;
		}
		
		if (debug) {
			print("    |_Quest Manager EventListeners added === ");
		}
		
		// The flag is set here and cleared in RemoveEventListener, which keeps each subscription
		// matched by one unsubscription.
		eventsListenerAdded = true;
		GPGManager.allEventsLoadedEvent += allEventsLoadedEvent;
		GPGManager.questListLauncherAcceptedQuestEvent += acceptedQuestEvent;
		GPGManager.questCompletedEvent += HandlequestCompletedEvent;
		GPGManager.questClaimedRewardsForQuestMilestoneEvent += HandlequestClaimedRewardsForQuestMilestoneEvent;
	}

	public void RemoveEventListener()
	{
		if (!eventsListenerAdded){
			return;
		}
		
		if (debug) {
			print("    |_Quest Manager EventListeners removed");
		}
		
		eventsListenerAdded = false;
		GPGManager.allEventsLoadedEvent -= allEventsLoadedEvent;
		GPGManager.questListLauncherAcceptedQuestEvent -= acceptedQuestEvent;
		GPGManager.questCompletedEvent -= HandlequestCompletedEvent;
		GPGManager.questClaimedRewardsForQuestMilestoneEvent -= HandlequestClaimedRewardsForQuestMilestoneEvent;
	}
	
	
}
