/*
 * One cell of a card. It shows its number and colours its background and text from the StateConfig
 * entry for its current state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Gameplay.Pachinko 
{
    public class CardNumber : MonoBehaviour
    {
        [SerializeField] List<StateConfig> statesConfigs;
        int value;
        Text valueText;
        Image background;
        StateName state;

        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                valueText.text = value.ToString();
            }
        }
        public StateName State
        {
            get { return state; }
            set
            {
                state = value;
                // statesConfigs needs an entry for every state that is assigned, because Find
                // returns null for a missing one.
                StateConfig stateConfig = statesConfigs.Find(sc => sc.state == state);
                background.color = stateConfig.backgroundColor;
                valueText.color = stateConfig.textColor;
            }
        }

        /// <summary>
        /// The Value and State setters use the parts found here, so they work only after this
        /// object's Awake has run.
        /// </summary>
        void Awake() 
        {
            background = GetComponent<Image>();
            valueText = GetComponentInChildren<Text>();
        }

        [Serializable]
        public class StateConfig
        {
            public StateName state;
            public Color backgroundColor;
            public Color textColor;
        }

        public enum StateName
        {
            Unchecked,
            Checked,
            Luscious
        }
    }
}
