using System;

namespace TexHold_Core
{
    /// <summary>
    /// Best five of seven cards (two hole cards plus a board of five) and the showdown of two
    /// players on one board. Works either from five-card values (Poker_Calc_LowL, 21 choices) or
    /// from the seven-card table (Cards7_Calc). One instance per thread: it keeps scratch cards.
    /// </summary>
    public class Preflop_Calc
    {
        #region data
        Poker_Calc_LowL m_pokerCalc;
        Cards7_Calc m_cards7Calc;
        Poker_Card[] m_cards7;
        Poker_Hand m_hand5;
        #endregion

        #region CTOR
        public Preflop_Calc(Poker_Calc_LowL pokerCalc)
        {
            m_pokerCalc = pokerCalc;
            m_cards7 = new Poker_Card[Cards7.cCardCount];
            m_hand5 = new Poker_Hand();
        }

        public Preflop_Calc(Cards7_Calc cards7Calc)
        {
            m_cards7Calc = cards7Calc;
        }
        #endregion CTOR

        /// <summary>
        /// The weight of the best five of pfc's two cards and hand's five, read from the cards as
        /// they are (hand's counts and key are not used). With bAdd2RankDist it is also counted in
        /// pfc.m_wtl's category counts.
        /// </summary>
        public UInt64 GetBestWeight(Preflop_Cards pfc, Poker_Hand hand, bool bAdd2RankDist)
        {
            UInt64 nWeight;
            if (m_cards7Calc != null)
            {
                nWeight = m_cards7Calc.GetWeight(pfc, hand);
            }
            else
            {
                nWeight = GetBestWeight_LowL(pfc, hand);
            }
            if (bAdd2RankDist)
            {
                pfc.m_wtl.Add2RankDist(nWeight);
            }
            return nWeight;
        }

        /// <summary>
        /// Leaves out each pair of the seven cards in turn and keeps the highest weight.
        /// </summary>
        UInt64 GetBestWeight_LowL(Preflop_Cards pfc, Poker_Hand hand)
        {
            m_cards7[0] = pfc.m_cardHi;
            m_cards7[1] = pfc.m_cardLow;
            for (int i = 0; i < Poker_Hand.cCardCount; i++)
            {
                m_cards7[i + 2] = hand.m_cards[i];
            }
            UInt64 nBest = 0;
            for (int nOut1 = 0; nOut1 < Cards7.cCardCount; nOut1++)
            {
                for (int nOut2 = nOut1 + 1; nOut2 < Cards7.cCardCount; nOut2++)
                {
                    int n = 0;
                    for (int i = 0; i < Cards7.cCardCount; i++)
                    {
                        if ((i != nOut1) && (i != nOut2))
                        {
                            m_cards7[i].Copy2(m_hand5.m_cards[n++]);
                        }
                    }
                    m_hand5.CalcAll_NoWin();
                    UInt64 nWeight = m_pokerCalc.GetWeight(m_hand5);
                    if (nWeight > nBest)
                    {
                        nBest = nWeight;
                    }
                }
            }
            return nBest;
        }

        /// <summary>
        /// Scores both players on the same board and adds one win, tie or loss to pfc1.m_wtl,
        /// counting pfc1's category.
        /// </summary>
        public bool Compare(Preflop_Cards pfc1, Preflop_Cards pfc2, Poker_Hand hand)
        {
            UInt64 nWeight = GetBestWeight(pfc1, hand, true);
            UInt64 nWeight2 = GetBestWeight(pfc2, hand, false);
            if (nWeight == nWeight2)
            {
                pfc1.m_wtl.m_nTie++;
            }
            else if (nWeight > nWeight2)
            {
                pfc1.m_wtl.m_nWin++;
            }
            else
            {
                pfc1.m_wtl.m_nLos++;
            }
            return true;
        }
    }
}
