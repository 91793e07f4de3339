/*
 * Connects the game's buttons to the Pachinko Manager. Each click handler forwards to a Manager
 * call. Each state change the manager reports looks up the matching StateConfig, which sets which
 * buttons can be used and can relabel the two dual-purpose buttons. The handler is subscribed in
 * Awake, so it sees every state change raised from then on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Pachinko;
using System;

public class GameUI : MonoBehaviour
{
    [SerializeField] Manager manager;
    [SerializeField] Button menuButton;
    [SerializeField] Button changeNumbersButton;
    [SerializeField] Button changeBidButton;
    [SerializeField] Button turboExtraButton;
    [SerializeField] Button autoPlayButton;
    [SerializeField] Button playCancelButton;
    [SerializeField] List<StateConfig> stateConfigs;

    const string TURBO_BUTTON_TEXT = "Turbo";
    const string PLAY_BUTTON_TEXT = "Jogar";
    const string EXTRA_BUTTON_TEXT = "Extra";
    const string CANCEL_BUTTON_TEXT = "Cancelar";

    void Awake() 
    {
        manager.OnCurrentStateUpdate += OnCurrentStateUpdate;
    }

    void OnCurrentStateUpdate(Manager.StateName state)
    {
        // stateConfigs needs an entry for every state the manager can report, because Find returns
        // null for a missing one.
        StateConfig sc = stateConfigs.Find(config => config.state == state);
        changeNumbersButton.interactable = sc.changeNumbersActive;
        changeBidButton.interactable = sc.changeBidActive;
        turboExtraButton.interactable = sc.turboExtraActive;
        autoPlayButton.interactable = sc.autoPlayActive;
        playCancelButton.interactable = sc.playCancelActive;

        // An empty text leaves the current label as it is, so a config can change only the
        // interactable flags.
        if (!string.IsNullOrEmpty(sc.turboExtraText))
        {
            turboExtraButton.GetComponentInChildren<Text>().text = sc.turboExtraText;
        }

        if (!string.IsNullOrEmpty(sc.playCancelText))
        {
            playCancelButton.GetComponentInChildren<Text>().text = sc.playCancelText;
        }
    }

    public void OnMenuButtonClicked()
    {

    }

    public void OnChangeNumbersButtonClicked()
    {
        manager.ChangeNumbers();
    }

    public void OnChangeBidButtonClicked()
    {
        manager.ChangeBid();
    }

    public void OnTurboExtraButtonClicked()
    {
        // This button and the play button both start the game. The flag only decides whether the
        // ball inserter uses its turbo timing.
        manager.StartGame(true);
    }

    public void OnAutoPlayButtonClicked()
    {

    }

    public void OnPlayCancelButtonClicked()
    {
        manager.StartGame(false);
    }

    /// <summary>
    /// One row per manager state: the interactable flag for each button and optional labels.
    /// </summary>
    [Serializable]
    public class StateConfig
    {
        public Manager.StateName state;
        public bool changeNumbersActive;
        public bool changeBidActive;
        public bool turboExtraActive;
        public bool autoPlayActive;
        public bool playCancelActive;
        public string turboExtraText;
        public string playCancelText;
    }
}
