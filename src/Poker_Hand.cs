/*
 * Holds a five-card hand and turns it into a numeric key built from its rank counts and from
 * whether all cards share a suit. CalcAll_NoWin is the entry point: it clears the counts, tallies
 * ranks and suits from m_cards, and then packs the ranks into m_nKey. The category constants and
 * c_strRankNames only share index positions. Nothing here assigns a category or m_nWeight, which
 * is only reset and copied.
 */
using System;

namespace TexHold_Core
{
    public class Poker_Hand
    {
        #region Data
        public const int c_wStraightFlush = 8;
        public const int c_wFour = 7;
        public const int c_wFullHouse = 6;
        public const int c_wFlush = 5;
        public const int c_wStraight = 4;
        public const int c_wThree = 3;
        public const int c_wTwoPairs = 2;
        public const int c_wOnePair = 1;
        public const int c_wHighCard = 0;

        /// <summary>
        /// Indexed by the c_w constants above, so the order must match their values 0..8.
        /// </summary>
        public static string[] c_strRankNames = {
                                                "High card", "One pair", "Two pairs", 
                                                "Three of a kind", "Straight", "Flush",
                                                "Full house", "Four of a kind", "Straight flush"        
                                              };

        /// <summary>
        /// One more than c_wStraightFlush, usable as an array bound over the categories.
        /// </summary>
        public const int c_wMax = 9; // c_wMax >= max Value(c_wStraightFlush, c_wHighCard )

        public const int cCardCount = 5;
        public Poker_Card[] m_cards;

        public int[] m_rankDis;  // Array mit 15 Feldern, enthält die Anzahl aller Karten jedes Wertes, Index=Wert 0...14, 0,1...unbenutzt
        public int[] m_suitDis;
        public bool m_bOneSuit;
        public int m_nKey;

        public UInt64 m_nWeight;  // 0.. UInt64.MaxValue

        #endregion
        #region Init
        public Poker_Hand()
        {
            Init();
        }
        void Init()
        {
            if (null == m_cards)
            {
                m_cards = new Poker_Card[cCardCount];
                for (int i = 0; i < cCardCount; i++)
                    m_cards[i] = new Poker_Card();
            }
            if (null == m_rankDis)
                m_rankDis = new int[Poker_Card.cRankCount];
            if (null == m_suitDis)
                m_suitDis = new int[Poker_Card.csCount];

            ResetCalcVal();
        }
        public void ResetCalcVal()
        {
            int i = 0;

            for (i = 0; i < Poker_Card.cRankCount; i++)
                m_rankDis[i] = 0;

            for (i = 0; i < Poker_Card.csCount; i++)
                m_suitDis[i] = 0;

            m_bOneSuit = false;
            m_nWeight = 0; m_nKey = 0;
        }
        #endregion
        #region CalcWinKey
        /// <summary>
        /// Adds onto the existing counts, so ResetCalcVal must run first or the values of an
        /// earlier hand accumulate. m_bOneSuit becomes true only when one suit holds all five
        /// cards.
        /// </summary>
        public void Card2SuitAndRank()
        {
            for (int i = 0; i < cCardCount; i++)
            {
                m_rankDis[m_cards[i].m_rank]++;
                m_suitDis[m_cards[i].m_cs]++;
            }

            m_bOneSuit = false;
            for (int i = 0; i < Poker_Card.csCount; i++)
                if (5 == m_suitDis[i])
                {
                    m_bOneSuit = true;
                    break;
                }
        }
        /// <summary>
        /// Writes one hex digit per card, with the lowest rank in the lowest digit; a pair takes
        /// two digits. For 2,2,5,9,K: 2 + 2*16 + 5*256 + 9*4096 + 13*65536 = 0xD9522. Five digits
        /// of at most 14 stay below 0x100000, so adding 0x100000 puts every non-flush key above
        /// every flush key and the two kinds never collide. keyOrd tops out at 16^5, which still
        /// fits an int.
        /// </summary>
        void CalcWinKey()
        {
            m_nKey = 0;
            {
                int keyOrd = 1;
                for (int i = Poker_Card.cMinRank; i <= Poker_Card.cMaxRank; i++)
                    if (m_rankDis[i] > 0)
                        for (int j = 1; j <= m_rankDis[i]; j++)
                        {
                            m_nKey += keyOrd * i;
                            keyOrd *= 16;
                        }
                if (!m_bOneSuit)
                    m_nKey += 1048576;  // entspricht 0x100000: ohne Farbe ergibt sich ein höherer Zahlenwert + Differenzierung zu FarbHand
            }
        }
        #endregion
        public void CalcAll_NoWin()
        {
            ResetCalcVal();
            Card2SuitAndRank();
            CalcWinKey();
        }
        /// <summary>
        /// Deep-copies the cards and counts into h, so h must already own its arrays, as a
        /// constructed Poker_Hand does.
        /// </summary>
        public void Copy2(Poker_Hand h)
        {
            for (int i = 0; i < cCardCount; i++)
                m_cards[i].Copy2(h.m_cards[i]);
            for (int i = 0; i < Poker_Card.cRankCount; i++)
                h.m_rankDis[i] = m_rankDis[i];
            for (int i = 0; i < Poker_Card.csCount; i++)
                h.m_suitDis[i] = m_suitDis[i];
            h.m_bOneSuit = m_bOneSuit;
            h.m_nWeight = m_nWeight;
            h.m_nKey = m_nKey;
        }
        public Poker_Hand GetCopy()
        {
            Poker_Hand h = new Poker_Hand();
            this.Copy2(h);

            return h;
        }
        #region Show
        public override string ToString()
        {
            string s = "";
            for (int i = 0; i < cCardCount; i++)
                s += m_cards[i].ToString() + "; ";
            return s;
        }
        #endregion
    }
}
