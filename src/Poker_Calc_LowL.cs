using System;
using System.Collections.Generic;

namespace TexHold_Core
{
    /// <summary>
    /// Five-card values without the seven-card table. A weight is the hand category
    /// (Poker_Hand.c_w*) times 16^5 plus up to five hex digits of ranks, highest first: the ranks
    /// of the larger groups first, then the kickers; a straight only by its top card. So a higher
    /// weight is a better hand, and equal hands have equal weights.
    /// </summary>
    public class Poker_Calc_LowL
    {
        #region data
        const int c_nCategoryShift = 20; // 5 hex digits of ranks below the category
        /// <summary>
        /// Poker_Hand.m_nKey (after CalcAll_NoWin) to weight, for every distinct five-card hand.
        /// </summary>
        Dictionary<int, UInt64> m_dictWeight;
        #endregion

        /// <summary>
        /// Fills the table from every multiset of five ranks, each once off-suit and, when the
        /// ranks are distinct, once as a flush: 7462 keys.
        /// </summary>
        public void InitWeightDictAndArray()
        {
            m_dictWeight = new Dictionary<int, UInt64>();
            Poker_Hand hand = new Poker_Hand();
            int[] arrRank = new int[Poker_Hand.cCardCount];
            for (arrRank[0] = Poker_Card.cMinRank; arrRank[0] <= Poker_Card.cMaxRank; arrRank[0]++)
                for (arrRank[1] = arrRank[0]; arrRank[1] <= Poker_Card.cMaxRank; arrRank[1]++)
                    for (arrRank[2] = arrRank[1]; arrRank[2] <= Poker_Card.cMaxRank; arrRank[2]++)
                        for (arrRank[3] = arrRank[2]; arrRank[3] <= Poker_Card.cMaxRank; arrRank[3]++)
                            for (arrRank[4] = arrRank[3]; arrRank[4] <= Poker_Card.cMaxRank; arrRank[4]++)
                            {
                                if (arrRank[0] == arrRank[4])
                                    continue; // five of one rank
                                bool bDistinct = true;
                                for (int i = 0; i < Poker_Hand.cCardCount; i++)
                                {
                                    hand.m_cards[i].m_rank = arrRank[i];
                                    // Equal ranks stand side by side, so i % 4 gives them distinct
                                    // suits, and 0,1,2,3,0 is never one suit.
                                    hand.m_cards[i].m_cs = i % Poker_Card.csCount;
                                    if ((i > 0) && (arrRank[i] == arrRank[i - 1]))
                                        bDistinct = false;
                                }
                                AddHand(hand);
                                if (bDistinct)
                                {
                                    for (int i = 0; i < Poker_Hand.cCardCount; i++)
                                        hand.m_cards[i].m_cs = Poker_Card.csKreuz;
                                    AddHand(hand);
                                }
                            }
        }

        void AddHand(Poker_Hand hand)
        {
            hand.CalcAll_NoWin();
            m_dictWeight.Add(hand.m_nKey, CalcWeight(hand));
        }

        /// <summary>
        /// The weight of a hand whose m_nKey is set (CalcAll_NoWin); InitWeightDictAndArray first.
        /// </summary>
        public UInt64 GetWeight(Poker_Hand hand)
        {
            return m_dictWeight[hand.m_nKey];
        }

        /// <summary>
        /// The category (Poker_Hand.c_w*) that a weight was made from.
        /// </summary>
        public static int GetCategory(UInt64 nWeight)
        {
            return (int)(nWeight >> c_nCategoryShift);
        }

        /// <summary>
        /// Weight from the rank and suit counts of CalcAll_NoWin.
        /// </summary>
        UInt64 CalcWeight(Poker_Hand hand)
        {
            // Distinct ranks ordered by group size, then rank, both descending: e.g. full house
            // 3,3,3,9,9 gives 3,9; two pairs K,K,4,4,A gives K,4,A.
            int[] arrRank = new int[Poker_Hand.cCardCount];
            int nRanks = 0;
            for (int nCnt = 4; nCnt >= 1; nCnt--)
                for (int r = Poker_Card.cMaxRank; r >= Poker_Card.cMinRank; r--)
                    if (hand.m_rankDis[r] == nCnt)
                        arrRank[nRanks++] = r;

            int nCategory = Poker_Hand.c_wHighCard;
            switch (nRanks)
            {
                case 5:
                    bool bStraight = (arrRank[0] - arrRank[4] == 4);
                    if ((arrRank[0] == 14) && (arrRank[1] == 5))
                    {
                        // A-2-3-4-5: the ace counts low, the straight is five high.
                        bStraight = true;
                        arrRank[0] = 5;
                    }
                    if (bStraight)
                    {
                        nRanks = 1;
                        nCategory = hand.m_bOneSuit ? Poker_Hand.c_wStraightFlush : Poker_Hand.c_wStraight;
                    }
                    else if (hand.m_bOneSuit)
                    {
                        nCategory = Poker_Hand.c_wFlush;
                    }
                    break;
                case 4:
                    nCategory = Poker_Hand.c_wOnePair;
                    break;
                case 3:
                    nCategory = (hand.m_rankDis[arrRank[0]] == 3) ? Poker_Hand.c_wThree : Poker_Hand.c_wTwoPairs;
                    break;
                case 2:
                    nCategory = (hand.m_rankDis[arrRank[0]] == 4) ? Poker_Hand.c_wFour : Poker_Hand.c_wFullHouse;
                    break;
            }

            UInt64 nWeight = (UInt64)nCategory << c_nCategoryShift;
            for (int i = 0; i < nRanks; i++)
                nWeight += (UInt64)arrRank[i] * Math_Games.pow(16, 4 - i);
            return nWeight;
        }
    }
}
