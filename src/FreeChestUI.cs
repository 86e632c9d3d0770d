/*
 * Runs the free chest screen. Display(true) shows it only while the "freeChest" timer value is
 * above zero. The first tap in OpenChest lowers the timer by 1, rolls the rewards into m_rewards,
 * grants them at once and plays the open animation. Later taps reveal the stored rewards one by
 * one through NextReward and m_dropIndex. m_rewardInTween makes taps wait until OnRewardTweenEnd
 * clears it, and m_opened separates the rolling tap from the reveal taps.
 */
using UnityEngine;
using System.Collections;
using Yoonity.Ad;
using System.Collections.Generic;
using System.Linq;
using Yoonity.Game;
using Yoonity;
using Loot;
using System;

public class FreeChestUI : Singleton<FreeChestUI> {

    [SerializeField]
    private Animator m_chestAnimator;
    [SerializeField]
    private UILabel m_tapLabel;

    [Header("Reward")]
    [SerializeField]
    private UITweener[ ] m_rewardTweens;
    [SerializeField]
    private UILabel m_rewardLabel;
    [SerializeField]
    private UILabel m_double;
    [SerializeField]
    private UILabel m_rewardCounterLabel;
    [SerializeField]
    private UISprite m_rewardSprite;

    /// <summary>
    /// Maps a reward id to its amount for the current opening. "gold" and "gem" are fixed keys and
    /// the other keys are store item ids. A repeated item id adds to its entry, so there can be
    /// fewer entries than rolls.
    /// </summary>
    private Dictionary<string, int> m_rewards = new Dictionary<string, int>();

    [Header("Sound")]
    [SerializeField]
    private AudioClip[ ] m_clips;

    private GameTimer m_timer;

    private bool m_inScreen;
    public bool inScreen { get { return m_inScreen; } }

    private bool m_opened;    
    private bool m_rewardInTween;

    private float m_interval;

    private FreeChestDropData.FreeChestDrop[ ] m_drops;
    private byte m_dropIndex;

    /// <summary>
    /// When true, every rolled amount is doubled and NextReward shows it as a base plus a green
    /// bonus. Display(true) resets it, so it must be set after the screen is shown and before the
    /// first tap.
    /// </summary>
    public bool videoWatched;

    private AudioSource m_source;

    protected override void Awake ( ) {
        // Init
        InitSinglenton(false);
        m_tapLabel.text = Localization.Get("STR_TAP_TO_OPEN");
        m_source = GetComponent<AudioSource>();
        m_source.clip = m_clips[ 0 ];
        gameObject.SetActive(false);

        m_double.text = Localization.Get("STR_DOUBLEREWARDS");
    }

    public void OnRewardTweenEnd ( ) {
        m_rewardInTween = false;
        m_rewardLabel.alpha = 1;
    }

    // FUNCTIONALITY

    IEnumerator PlayAnimation ( Animator anim, string animName, Action onComplete ) {
        // One frame is skipped so the state switch from Play can take effect. The loops then wait
        // for the named state to start and for one full pass of it, which is normalizedTime 1.
        anim.Play(animName);
        yield return null;

        while ( !anim.GetCurrentAnimatorStateInfo(0).IsName(animName)) {

            yield return null;
        }
        while ( anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 ) {
            yield return null;
        }
        // The callback runs only if layer 0 is not in a transition at that moment; otherwise the
        // coroutine ends without calling it.
        if ( onComplete != null && !anim.IsInTransition(0) ) {

            onComplete.Fire();
        }
    }

    // PUBLIC
    public void Display ( bool visible ) {

        // The timer is looked up again on every call. Repeating the current visibility does
        // nothing. Showing is refused when the timer is missing or its value is at or below zero,
        // and hiding also needs the timer to exist.
        m_timer = GameTimerManager.instance.GetTimer("freeChest");

        if ( m_inScreen == visible || m_timer == null || (visible && m_timer.value <= 0) ) {            
            return;
        }

        m_inScreen = visible;

        gameObject.SetActive(m_inScreen);

        if ( !visible ) {

            m_chestAnimator.Play("idle");

            m_rewardTweens[0].ResetToBeginning();
            m_rewardTweens[1].ResetToBeginning();

        } else {

            m_chestAnimator.Play("idle");
            m_tapLabel.gameObject.SetActive(true);
            m_double.transform.parent.gameObject.SetActive(Constants.ADS_BUTTON);

            // Reset
            m_rewardLabel.alpha = 0;
            m_rewardCounterLabel.text = string.Empty;
            m_opened = videoWatched = false;
           
        }
    }

    public void OpenChest ( ) {

        if ( m_timer != null ) {

            // Rolling needs a freshly shown screen, no running tween and a timer value of at least
            // 1. The value is lowered before any roll.
            if ( !m_opened && !m_rewardInTween && m_timer.value >= 1 ) {

                m_rewardInTween = true;

                // -1
                m_timer.Add(-1);

                // Roll dice
                FreeChestDropData dataBase = GameDataManager.GetDataBase <  FreeChestDropData > ();
                // Profile stuff
                m_rewards.Clear();

                // i counts granted rewards up to dataBase.amount and j counts passes. Pass 0 tries
                // gold from data[0], pass 1 tries gem from data[1], and every later pass draws an
                // item from data[2] onward, so gold and gem appear at most once. With amount 3, a
                // gold hit and a gem miss leave i at 1 after two passes, and item passes go on
                // until two more items count.
                for ( int i = 0, j = 0, count = dataBase.amount; i < count; ) {

                    // Get item
                    if ( j == 0 ) {

                        FreeChestDropData.FreeChestDrop data = dataBase.data[ j ];
                        // The result is used as the index of the chosen weight. With rate 30 the
                        // weights are {30, 70}, and index 0 grants gold. The clamp keeps the miss
                        // weight within 0 to 100.
                        int roll = LootMath.GetDropRate(1000, new float[ ] { data.rate, Mathf.Clamp(100 - data.rate, 0, 100) });

                        if ( roll == 0 ) {

                            // Random.Range with ints excludes the maximum, so min 10 and max 20
                            // give 10 to 19, or 20 to 38 after a watched video.
                            m_rewards.Add("gold", UnityEngine.Random.Range((int) data.min, (int) data.max) * (videoWatched ? 2 : 1));
                            Profile.AddGold(m_rewards["gold"], true);

                            i++;
                        }
                    } else if ( j == 1 ) {

                        FreeChestDropData.FreeChestDrop data = dataBase.data[ j ];
                        int roll = LootMath.GetDropRate(1000, new float[ ] { data.rate, Mathf.Clamp(100 - data.rate, 0, 100) });

                        if ( roll == 0 ) {

                            m_rewards.Add("gem", UnityEngine.Random.Range((int) data.min, (int) data.max) * (videoWatched ? 2 : 1));
                            Profile.AddGem(m_rewards[ "gem" ], true);

                            i++;
                        }
                    } else {

                        // Get drop amount
                        float[ ] dropRates = new float[ dataBase.data.Length - 2 ];

                        for ( int k = 0, l = dataBase.data.Length - 2; k < l; k++ ) {

                            dropRates[ k ] = dataBase.data[ k + 2 ].rate;
                        }

                        // Choose drop
                        int roll = LootMath.GetDropRate(1000, dropRates) + 2;
                        FreeChestDropData.FreeChestDrop data = dataBase.data[ roll ];

                        // Only a pick of type 1 that resolves to a StoreItem counts toward i; any
                        // other pick is simply followed by another pass.
                        if ( data.type == 1 ) {

                            StoreItem item = StoreItem.GetItem(data.id);

                            if ( item != null ) {

                                int amount = UnityEngine.Random.Range((int) data.min, (int) data.max) * (videoWatched ? 2 : 1);

                                // Merged rolls show as one reveal with the summed amount, while i
                                // has counted each of them.
                                if ( m_rewards.ContainsKey(data.id) ) {
                                    m_rewards[ data.id ] += amount;
                                } else {
                                    m_rewards.Add(data.id, amount);
                                }

                                switch ( item.type ) {

                                    case StoreItem.ItemType.Consumable:
                                        int currentValue = PlayerPrefs.GetInt(item.itemQtKey) + amount;
                                        PlayerPrefs.SetInt(item.itemQtKey, currentValue);
                                        item.UpdateQtLabels();
                                        break;
                                    case StoreItem.ItemType.ForgeStone:
                                        Profile.AddMaterial(item.forgeStoneType, amount);
                                        Profile.SaveMaterial();
                                        item.UpdateQtLabels();
                                        break;
                                }

                                i++;
                            }
                        }
                    }

                    j++;
                }

                // Save
                PlayerPrefs.Save();

                // Hide button for a while 
                m_double.transform.parent.gameObject.SetActive(false);

                // Tell it to be patient
                m_tapLabel.gameObject.SetActive(false);

                // Play that sweet sweet animation and claim the reward!
                StartCoroutine(PlayAnimation(m_chestAnimator, "open", ( ) => {
                    // Runs after the open animation completes. The camera object is found by name
                    // and told to refresh gold, and RequireReceiver makes Unity log an error if
                    // nothing on it handles UpdateGoldUI.
                    GameObject mainCamera = GameObject.Find("_Main Camera");
                    if ( mainCamera != null ) {
                        mainCamera.SendMessage("UpdateGoldUI", SendMessageOptions.RequireReceiver);
                    }

                    // OK babe, you can ask for more now!
                    m_opened = true;
                    m_dropIndex = 0;
                    NextReward();
                }
            ));

            } else {

                // A tap while the chest opens or a reward is still tweening in is ignored so
                // rewards cannot be skipped.
                if ( m_rewardInTween ) {
                    return;
                }

                // Once NextReward runs out of entries, the screen closes and the rewards are
                // dropped. A first tap with a timer below 1 also lands here, and with no stored
                // rewards it closes the screen.
                if ( !NextReward() ) {
                    Display(false);
                    m_rewards.Clear();
                }
            }
        }
    }

    bool NextReward ( ) {

        // With no rewards, Count - 1 is -1, so every index fails.
        if ( m_dropIndex < 0 || m_dropIndex > m_rewards.Count - 1 ) {

            return false;
        }

        m_source.Play();

        // In tween        
        m_rewardInTween = true;        

        // Glitterzz
        m_rewardTweens[0].ResetToBeginning();
        m_rewardTweens[0].PlayForward();

        m_rewardTweens[1].ResetToBeginning();
        m_rewardTweens[1].PlayForward();

        m_rewardTweens[2].ResetToBeginning();
        m_rewardTweens[2].PlayForward();

        // Shows how many rewards remain after this one: with 3 rewards, index 0 shows "2x" and the
        // last shows "0x".
        m_rewardCounterLabel.text = ( m_rewards.Count - m_dropIndex - 1 ) + "x";

        // Reset
        m_rewardLabel.alpha = 0;

        string key = m_rewards.Keys.ElementAt(m_dropIndex);
        int value = m_rewards.Values.ElementAt(m_dropIndex);

        // Pick local reward text and additional properties
        if ( key.Equals("gold") ) {

            m_rewardSprite.spriteName = "icon_coin";
            // Amounts were doubled when rolled, so with a watched video the label splits them
            // back: 30 becomes "+15" followed by a green "(+15)" in the label's colour tags.
            m_rewardLabel.text =  "+" + (videoWatched ? ( value / 2 ) +" [00ff00](+" + ( value / 2 ) + ")[-]" : value.ToString() ) + "  " + Localization.Get("STR_IAP_GOLD_GENERAL");

        } else if ( key.Equals("gem") ) {

            m_rewardSprite.spriteName = "icon_gem";
            m_rewardLabel.text = "+" +(videoWatched ? (value / 2 ) +" [00ff00] (+" + ( value / 2 ) + ")[-]" : value.ToString() ) + "  " + Localization.Get("STR_IAP_GEMS_GENERAL");

        } else {

            StoreItem item = StoreItem.GetItem(key);
            m_rewardSprite.spriteName = IconDictionary.consumableID_IconsDct[key];
            m_rewardLabel.text =  "+" + (videoWatched ? ( value / 2 ) + " [00ff00] (+" + ( value / 2 ) + ")[-]" : value.ToString()) + "  " + item.itemNameTarget.text;
        }
        
        // Next reward
        m_dropIndex++;

        return true;
    }
}
