/*
 * Shows one bingo card. Its number cells are found under numbersRoot in Awake, and Numbers writes
 * values into them in child order. Each ball that lands marks the cell holding that number as
 * Checked. Clear resets the bid and gain labels to zero and unchecks every cell.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace Gameplay.Pachinko 
{
    public class Card : MonoBehaviour
    {
        const string BID_PRE_TEXT = "APOSTA: ";
        const string GAIN_PRE_TEXT = "GANHO: ";

        [SerializeField] Transform numbersRoot;
        [SerializeField] Text bidText;
        [SerializeField] Text gainText;
        [SerializeField] BallInserter ballInserter;
        List<CardNumber> cardNumbers;
        int bid;
        int gain;

        public List<int> Numbers { set 
        {
            // The assigned list needs at least as many items as there are cells, and any extra
            // items are ignored.
            for (int i = 0; i < cardNumbers.Count; i++)
            {
                cardNumbers[i].Value = value[i];
            }
        }}
        int Bid { set 
        { 
            bid = value; 
            bidText.text = BID_PRE_TEXT + bid; 
        } }
        int Gain { set 
        { 
            gain = value; 
            gainText.text = GAIN_PRE_TEXT + gain; 
        } }


        void Awake()
        {
            cardNumbers = numbersRoot.GetComponentsInChildren<CardNumber>().ToList();
            ballInserter.OnBallInsertEnd += OnBallInsertEnd;
        }

        void OnBallInsertEnd(int ball)
        {
            // A ball whose number is not on this card finds no cell and leaves the card unchanged.
            // With duplicates, only the first matching cell is checked.
            var cardNumber = cardNumbers.Find(n => n.Value == ball);
            
            if (cardNumber != null)
            {
                cardNumber.State = CardNumber.StateName.Checked;
            }
        }

        public void Clear()
        {
            Bid = 0;
            Gain = 0;
            cardNumbers.ForEach(cn => cn.State = CardNumber.StateName.Unchecked);
        }
    }
}
