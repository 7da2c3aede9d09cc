/*
 * Counts wins, ties and losses for a player's two hole cards against every possible opponent hand
 * once the flop, turn or river is known. Calc marks all known cards as used, then tries each
 * unused card pair as an opponent. For each one, LoopHands deals every remaining board completion,
 * and Preflop_Calc.Compare tallies the outcome. The per-opponent tallies are then summed, the
 * opponents ranked and the player's position found. Opponent pairs are numbered from 1, and each
 * instance handles only the numbers between m_nCalcIdx_S and m_nCalcIdx_E. This lets Calc_MT split
 * the work over a static array of instances, one per worker thread, and merge their results;
 * InitFlopCalcArray must run before Calc_MT or any use of m_fcArr.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TexHold_Core
{
    public class Flop_Calc
    {
        public Preflop_Calc m_preflopCalc;
        private Poker_Card[] m_cardArr;
        /// <summary>
        /// Compare_Fast cache from a board-set key to a stored hand and weight. Calc creates it
        /// only when exactly three board cards are known and leaves it null otherwise, so
        /// Compare_Fast needs a preceding flop Calc on the same instance.
        /// </summary>
        private Dictionary<UInt64, WTL_and_Hand> m_dictCmp;
        /// <summary>
        /// Bit key of the three fixed board cards, rebuilt on each Calc.
        /// </summary>
        private UInt64 m_nKey3;

        public const bool c_bUseC7C = true;

        /// <summary>
        /// Inclusive, 1-based range of opponent-pair ordinals that this instance evaluates in Calc.
        /// </summary>
        public Int64 m_nCalcIdx_S;
        public Int64 m_nCalcIdx_E;

        /// <summary>
        /// Shared by all instances: the worker count, one Flop_Calc per worker, and the per-worker
        /// thread records that Calc_MT polls and merges.
        /// </summary>
        public static int m_nNrThreads;
        public static Flop_Calc[] m_fcArr;
        public static infoFlopThread[] m_threadsFlop;

        #region CTOR

        /// <summary>
        /// Loads the seven-card weight table from the assembly resource, so each instance created
        /// here holds its own deserialized table.
        /// </summary>
        public Flop_Calc()
        {
            Cards7_Calc c7c = new Cards7_Calc();
            c7c.Read();
            m_preflopCalc = new Preflop_Calc(c7c);
        }

        public Flop_Calc(Poker_Calc_LowL pokerCalc)
        {
            m_preflopCalc = new Preflop_Calc(pokerCalc);
        }
        #endregion CTOR

        private int NrFlags(bool[] bArr)
        {
            int iRet = 0;
            for (int i = 0; i < bArr.Length; i++)
            {
                if (bArr[i]) iRet++;
            }
            return iRet;
        }

        /// <summary>
        /// Compare_Fast - update WTL and Distribution of :
        ///    1. pfc1, when giving a fixed hand. (  WTL.Add2RankDist(nWeight))
        ///    2. pcf1, compared to pcf2.
        /// </summary>
        /// <param name="pfc1">Preflop_Cards</param>
        /// <param name="pfc2">Preflop_Cards</param>
        /// <param name="hand">Poker_Hand</param>
        /// <returns>bool</returns> 
        public bool Compare_Fast(Preflop_Cards pfc1, Preflop_Cards pfc2, Poker_Hand hand)
        {
            // Board cards 0 to 2 stay fixed for the whole Calc, so adding the bits of cards 3 and
            // 4 to m_nKey3 gives a key for the five-card board that does not depend on the order
            // of the last two cards.
            UInt64 nHandKey = WTL_and_Hand.MakeKey(hand, m_nKey3);
            if (m_dictCmp.ContainsKey(nHandKey))
            {
                // On a hit, the stored weight is reused for pfc1 and only pfc2 is scored, against
                // the cached copy of the board.
                WTL_and_Hand wh = m_dictCmp[nHandKey];
                UInt64 nWeight = wh.m_nWeight;
                UInt64 nWeight2 = m_preflopCalc.GetBestWeight(pfc2, wh.m_hand, false);
                pfc1.m_wtl.Add2RankDist(nWeight);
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
            }
            else
            {
                // On a miss, the board is copied into a new Poker_Hand so the cached entry does
                // not change when the caller later overwrites the cards of hand.
                Poker_Hand hand2 = new Poker_Hand();
                for (int i = 0; i < Poker_Hand.cCardCount; i++)
                {
                    hand.m_cards[i].Copy2(hand2.m_cards[i]);
                }
                hand2.CalcAll_NoWin();
                // pfc1 is scored with true as the third argument and pfc2 with false; the cache
                // keeps pfc1's weight for later hits on the same board.
                UInt64 nWeight = m_preflopCalc.GetBestWeight(pfc1, hand2, true);
                UInt64 nWeight2 = m_preflopCalc.GetBestWeight(pfc2, hand2, false);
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
                WTL_and_Hand wh = new WTL_and_Hand();
                wh.m_hand = hand2;
                wh.m_nWeight = nWeight;
                m_dictCmp.Add(nHandKey, wh);
            }
            return true;
        }

        /// <summary>
        /// Deals every completion of the board for one opponent. With five known cards every unused
        /// pair fills board slots 3 and 4; with six, every unused card fills slot 4; with seven,
        /// the board is complete and Compare runs once. Each dealt card is marked in bArr while in
        /// use and cleared afterwards, so bArr leaves as it came in; a failed Compare aborts with
        /// false.
        /// </summary>
        private bool LoopHands(Poker_Card[] cardArr, bool[] bArr, Poker_Card[] deck, Preflop_Cards pfc1, Preflop_Cards pfc2, Poker_Hand hand)
        {
            int nCardsValid = Poker_Card.cCardsInDeck;
            int i = 0;
            int j = 0;
            long nCount = 0;
            if (5 == cardArr.Length)
            {
                #region loop 2
                // For a 52-card deck on the flop, 45 cards remain unused after the opponent's
                // pair, giving C(45,2) = 990 boards per opponent.
                for (i = 0; i < nCardsValid; i++)
                {
                    for (j = (i + 1); j < nCardsValid; j++)
                    {
                        if (!bArr[i] && !bArr[j])
                        {
                            nCount++;
                            bArr[i] = true;
                            bArr[j] = true;
                            deck[i].Copy2(hand.m_cards[3]);
                            deck[j].Copy2(hand.m_cards[4]);
                            if (!m_preflopCalc.Compare(pfc1, pfc2, hand))
                            {
                                return false;
                            }
                             
                            bArr[i] = false;
                            bArr[j] = false;
                        }
                    }
                }
                #endregion loop 2
            }
            else if (6 == cardArr.Length)
            {
                #region loop 3
                // On the turn, a 52-card deck leaves 44 possible river cards per opponent.
                for (i = 0; i < nCardsValid; i++)
                {
                    if (!bArr[i])
                    {
                        nCount++;
                        bArr[i] = true;
                        deck[i].Copy2(hand.m_cards[4]);
                        if (!m_preflopCalc.Compare(pfc1, pfc2, hand))
                        {
                            return false;
                        }
                        bArr[i] = false;
                    }
                }
                #endregion loop 3
            }
            else
            {
                #region no loop
                if (!m_preflopCalc.Compare(pfc1, pfc2, hand))
                {
                    return false;
                }
                #endregion no loop
            }
            return true;
        }

        private Preflop_Cards Calc(Poker_Card[] cardArr)
        {
            if (cardArr == null)
            {
                return null;
            }
            // Fewer than five cards means no flop is known, so the result is null.
            if (cardArr.Length < 5)
            {
                return null;
            }
            m_cardArr = cardArr;
            Poker_Card[] deck = Poker_Card.MakeOneDeck();
            int nCardsValid = Poker_Card.cCardsInDeck;
            bool[] bArr = new bool[nCardsValid];
            Preflop_Cards pfc1 = new Preflop_Cards(cardArr[0], cardArr[1]);
            Preflop_Cards pfc2 = new Preflop_Cards(cardArr[0], cardArr[1]);   
            Poker_Hand hand = new Poker_Hand();

            // optimization.
            int i = 0;
            int j = 0;
            // Cards after the two hole cards fill hand slots from 0: three on the flop, four on
            // the turn, five on the river. LoopHands fills the remaining slots.
            int nHandCnt=m_cardArr.Length-2;
            if (m_cardArr.Length > 2)
            {
                // update fixed cards (first card is 2) in flop calc. //
                 for (i = 0; i < (nHandCnt); i++)
                 {
                     // starts from 0,1 is player.
                     m_cardArr[i + 2].Copy2(hand.m_cards[i]);
                 }
            }

            // Key and cache are reset on every call so nothing from an earlier board carries into
            // this one.
            m_nKey3 = 0;
            m_dictCmp = null;
            // possible only after flop. 2 player + 3 cards ( 5 )
            if (3 == nHandCnt)
            {
                m_nKey3 = WTL_and_Hand.MakeKey3(hand);
                m_dictCmp = new Dictionary<ulong, WTL_and_Hand>();
            }
            #region Set bArr, for Flop_Hold_Calc only
            for (i = 0; i < nCardsValid; i++)
            {
                bArr[i] = false;
            }
            // Hole and board cards are taken out of play, so bArr now marks every card that
            // neither an opponent nor the board can receive.
            for (i = 0; i < m_cardArr.Length; i++)
            {
                int idx = Poker_Card.GetDeckIdx(m_cardArr[i]);
                bArr[idx] = true;
            }
            #endregion Set bArr, for Flop_Hold_Calc only

            // WTL per my two cards. ( assuming post flop only. 5,6 or 7 )
            WTL wtlMy = new WTL();
            // remove 2 cards.
            long nCountPairs = 0;
            // Every instance counts pairs in the same order, and nCountPairs advances even for
            // skipped pairs, so a pair has the same ordinal whichever instance sees it.
            for (i = 0; i < nCardsValid; i++)
            {
                for (j = (i + 1); j < nCardsValid; j++)
                {
                    if (!bArr[i] && !bArr[j])
                    {
                        nCountPairs++;
                        // Outside this instance's range a pair is counted but not evaluated; with
                        // the range 541 to 1081, the first 540 pairs are skipped.
                        if ((nCountPairs < m_nCalcIdx_S) || (nCountPairs > m_nCalcIdx_E))
                        {
                            continue;
                        }

                        bArr[i] = true;
                        bArr[j] = true;
                        // Each opponent gets its own new Preflop_Cards object, which is kept in
                        // pfc1's opponent list.
                        pfc2 = new Preflop_Cards(deck[i], deck[j]);
                        if (!LoopHands(cardArr, bArr, deck, pfc1, pfc2, hand))
                        {
                            return null;
                        }
                        // The opponent's tally comes from pfc1's tally against it, taken before
                        // that tally is folded into wtlMy and reset. This way each opponent record
                        // reflects only that one matchup.
                        pfc2.m_wtl.AddOpposit(pfc1.m_wtl);
                        pfc1.AddOpponent(pfc2);

                        // for sum of all opponents ... like add all WTLs ...
                        wtlMy.Add(pfc1.m_wtl);
                        // Reset my wtl for next opponent.
                        pfc1.ResetWTL();

                        // release the 2 cards to be opponent.
                        bArr[i] = false;
                        bArr[j] = false;
                    }
                }
            }

            // Every unused pair was counted, whether evaluated or not, so this must equal C(unseen
            // cards, 2). For a 52-card deck that is 1081 on the flop, 1035 on the turn and 990 on
            // the river.
            if (nCountPairs != Math_Games.CombinationsNoRep((Poker_Card.cCardsInDeck - cardArr.Length), 2))
            {
                return null;
            }
            // pfc1 ends up holding the sum over the opponents in range, which Calc_MT later adds
            // across workers.
            pfc1.ResetWTL();
            pfc1.m_wtl.Add(wtlMy);
            // sort opponents 
            pfc1.m_listOpponents.Sort(Preflop_Cards.CompareTwo);
            // Find my position ...
            if (!pfc1.CalcMyPos(true))
            {
                // CalcMyPos returns false when no opponent was evaluated, for example when the
                // range held no pairs.
                return null;
            }
            return pfc1;
        }

        public Preflop_Cards Calc_ST(Poker_Card[] cardArr)
        {
            // The end ordinal 10000 is above the 1081 pairs of a flop on a 52-card deck, so one
            // call covers every opponent pair.
            const int c_nHi=10000;

            // overkill ...
            m_nCalcIdx_S = 1;
            m_nCalcIdx_E = c_nHi;

            return Calc(cardArr);
        }

        /// <summary>
        /// Returns the processor count when it is one or two, and two otherwise, so there are at
        /// most two workers.
        /// </summary>
        public static int ThreadCount()
        {
            int nProcessorCnt = Environment.ProcessorCount;
            int i = 1;
            if (nProcessorCnt <= 2)
            {
                i = nProcessorCnt;
            }
            else
            {
                i = 2;
            }
            return i;
        }

        public static void InitFlopCalcArray()
        {
            // Runs once; later calls keep the existing instances and worker count.
            if (m_fcArr == null)
            {
                m_nNrThreads = ThreadCount();
                m_fcArr = new Flop_Calc[m_nNrThreads];
                for (int i = 0; i < m_nNrThreads; i++)
                {
                    m_fcArr[i] = new Flop_Calc();
                }
            }
        }

        protected static bool StartMyThreads(Poker_Card[] cardArr)
        {
            int i = 0;
            long nCombinations = Math_Games.CombinationsNoRep((Poker_Card.cCardsInDeck - cardArr.Length), 2);

            // Splits ordinals 1 to nCombinations into consecutive ranges, ending worker i at (i +
            // 1) * nCombinations / workers with integer division. For example, 1081 pairs over two
            // workers give 1 to 540 and 541 to 1081.
            for (i = 0; i < m_nNrThreads; i++)
            {
                if (i == 0)
                {
                    m_fcArr[i].m_nCalcIdx_S = 1;
                }
                else
                {
                    m_fcArr[i].m_nCalcIdx_S = m_fcArr[i - 1].m_nCalcIdx_E + 1;
                }

                if (i == 2)
                {
                    m_fcArr[i].m_nCalcIdx_E = nCombinations;
                }
                else
                {
                    m_fcArr[i].m_nCalcIdx_E = ((i + 1) * nCombinations / m_nNrThreads);
                }
            }
            
            // Each worker gets its own copy of the cards and is started with its index, which
            // FlopThreadFunc uses to pick its Flop_Calc and thread record.
            m_threadsFlop = new infoFlopThread[m_nNrThreads];
            for (i = 0; i < m_nNrThreads; i++)
            {
                m_threadsFlop[i] = new infoFlopThread();
                m_threadsFlop[i].cardArr = new Poker_Card[cardArr.Length];
                for (int j = 0; j < cardArr.Length; j++)
                {
                    m_threadsFlop[i].cardArr[j] = new Poker_Card();
                    cardArr[j].Copy2(m_threadsFlop[i].cardArr[j]);
                }
                m_threadsFlop[i].m_thread = new Thread(new ParameterizedThreadStart(FlopThreadFunc));
                m_threadsFlop[i].m_thread.Start(i);
            }
            return true;
        }

        /// <summary>
        /// Each worker touches only its own record and its own Flop_Calc instance, and stores
        /// either the result or null on failure.
        /// </summary>
        public static void FlopThreadFunc(object o)
        {
            int nIdx = Convert.ToInt32(o);
            m_threadsFlop[nIdx].m_preflopRet = m_fcArr[nIdx].Calc(m_threadsFlop[nIdx].cardArr);
        }

        public static Preflop_Cards Calc_MT(Poker_Card[] cardArr)
        {
            // With a single worker the split is skipped, and the first instance covers the whole
            // range.
            if (1 == m_nNrThreads)
            {
                return m_fcArr[0].Calc_ST(cardArr);
            }
            
            if (!StartMyThreads(cardArr))
            {
                return null;
            }
            int nThreadSleep = 100;
            nThreadSleep = 30; // !!! original is 100.

            // Starting at 1 makes the loop body run at least once. Each pass sleeps 30 ms, then
            // counts the threads still in the Running state, and the loop exits once none are.
            int nRunningThreadCnt = 1;
            int i = 0;
            // loop while some threads still on ...
            while (nRunningThreadCnt > 0)
            {
                Thread.Sleep(nThreadSleep);
                nRunningThreadCnt = 0;

                for (i = 0; i < m_threadsFlop.Length; i++)
                {
                    nRunningThreadCnt++;
                    if (m_threadsFlop[i].m_thread.ThreadState != ThreadState.Running) // not running...
                    {
                        nRunningThreadCnt--;
                    }
                }
            }
            // Sum All WTLs.
            Preflop_Cards MyHand = new Preflop_Cards(cardArr[0], cardArr[1]);
            // Adds each worker's total tally and gathers all opponents into one list; since the
            // ranges do not overlap, each opponent pair appears once.
            for (int j = 0; j < m_threadsFlop.Length; j++)
            {
                // A worker's Calc fails the same way as Calc_ST: the whole result is null.
                if (m_threadsFlop[j].m_preflopRet == null)
                {
                    return null;
                }
                MyHand.m_wtl.Add(m_threadsFlop[j].m_preflopRet.m_wtl);
                foreach (Preflop_Cards HisHand in m_threadsFlop[j].m_preflopRet.m_listOpponents)
                {
                    MyHand.AddOpponent(HisHand);
                }
            }                
            // Ranking is redone over the merged list, because each worker ranked only its own
            // part.
            MyHand.m_listOpponents.Sort(Preflop_Cards.CompareTwo);
            // Find my position ...
            if (!MyHand.CalcMyPos(true))
            {
                return null;
            }
            return MyHand;
        }

        public class infoFlopThread
        {
            public Thread m_thread;
            public Poker_Card[] cardArr;
            public Preflop_Cards m_preflopRet;

            public infoFlopThread()
            {
            }
        }

        /// <summary>
        /// Compare_Fast cache entry: a private copy of the five-card board and pfc1's weight on it.
        /// </summary>
        private class WTL_and_Hand
        {
            public WTL m_wtl;
            public Poker_Hand m_hand;
            public UInt64 m_nWeight;   // hand weight

            #region CTOR
            public WTL_and_Hand()
            {
            }
            #endregion CTOR

            /// <summary>
            /// One bit per card at its deck index, so distinct cards give distinct bits; deck
            /// indices 0 and 3 give 1 and 8.
            /// </summary>
            public static UInt64 MakeKey(Poker_Card c)
            {
                UInt64 nKey = 0;
                int idxCard = Poker_Card.GetDeckIdx(c);
                // 00000000.00000000.00000000.00000000.00000000.00000000.00000000.00000001
                UInt64 c64 = 1;
                nKey = c64 << idxCard;
                return nKey;
            }

            /// <summary>
            /// For three distinct cards, adding their bits gives the same result as OR-ing them;
            /// indices 0, 3 and 5 give 1 + 8 + 32 = 41.
            /// </summary>
            public static UInt64 MakeKey3(Poker_Hand hand)
            {
                UInt64 nKey = 0;

                for (int i = 0; i < 3; i++)
                {
                    nKey += MakeKey(hand.m_cards[i]);
                }
                return nKey;
            }

            public static UInt64 MakeKey(Poker_Hand hand, UInt64 nKey3)
            {
                UInt64 nKey = nKey3;

                nKey += MakeKey(hand.m_cards[3]);
                nKey += MakeKey(hand.m_cards[4]);

                return nKey;
            }
        }
    }
}
