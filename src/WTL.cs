using System;

namespace TexHold_Core
{
    /// <summary>
    /// Win/tie/loss tally of one hand, with a count of the hand categories it showed down with.
    /// Stored in dat2.dat as part of each Preflop_Cards.
    /// </summary>
    [Serializable]
    public class WTL
    {
        #region data
        public Int64 m_nWin;
        public Int64 m_nTie;
        public Int64 m_nLos;
        /// <summary>
        /// Showdowns per hand category, indexed by Poker_Hand.c_wHighCard .. c_wStraightFlush.
        /// </summary>
        public Int64[] m_nRankDist = new Int64[Poker_Hand.c_wMax];
        #endregion

        public void Reset()
        {
            m_nWin = 0;
            m_nTie = 0;
            m_nLos = 0;
            for (int i = 0; i < Poker_Hand.c_wMax; i++)
            {
                m_nRankDist[i] = 0;
            }
        }

        /// <summary>
        /// Sums another tally, its category counts included, into this one.
        /// </summary>
        public void Add(WTL wtl)
        {
            m_nWin += wtl.m_nWin;
            m_nTie += wtl.m_nTie;
            m_nLos += wtl.m_nLos;
            for (int i = 0; i < Poker_Hand.c_wMax; i++)
            {
                m_nRankDist[i] += wtl.m_nRankDist[i];
            }
        }

        /// <summary>
        /// Adds the other side's view of a tally: its wins are my losses, its losses my wins.
        /// </summary>
        public void AddOpposit(WTL wtl)
        {
            m_nWin += wtl.m_nLos;
            m_nTie += wtl.m_nTie;
            m_nLos += wtl.m_nWin;
        }

        /// <summary>
        /// Counts one showdown under the category of a weight from Poker_Calc_LowL.
        /// </summary>
        public void Add2RankDist(UInt64 nWeight)
        {
            m_nRankDist[Poker_Calc_LowL.GetCategory(nWeight)]++;
        }

        /// <summary>
        /// (win - loss) / (win + tie + loss): 1 wins all, -1 loses all, 0 breaks even or is empty.
        /// </summary>
        public double GetReturn()
        {
            Int64 nAll = m_nWin + m_nTie + m_nLos;
            if (nAll == 0)
            {
                return 0;
            }
            return (double)(m_nWin - m_nLos) / nAll;
        }

        /// <summary>
        /// Comparison for List.Sort, ascending by return, so the strongest hands end the list.
        /// </summary>
        public static int CompareTwo(WTL wtl1, WTL wtl2)
        {
            return wtl1.GetReturn().CompareTo(wtl2.GetReturn());
        }
    }
}
