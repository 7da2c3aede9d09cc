/*
 * Tests Calc_Main end to end through one shared instance: preflop lookups, exact flop, turn and
 * river counts, refusal of other card counts, and the simulations. Flop results are checked
 * against Flop_Calc's single-threaded Calc_ST, and turn results against a Flop_Calc built on
 * Poker_Calc_LowL, so these paths must agree count for count.
 */
using TexHold_Core;
using Xunit;
using static TexHold_Core.Tests.Test_Cards;

namespace TexHold_Core.Tests
{
    public class Calc_Main_Test
    {
        /// <summary>
        /// Built once for every test, because Create_New loads the starting-hand table.
        /// </summary>
        static readonly Calc_Main s_main = Calc_Main.Create_New();

        /// <summary>
        /// Passes when each neighbouring pair compares as less than or equal, which is the order
        /// List.Sort gives with CompareTwo.
        /// </summary>
        static void AssertSorted(Preflop_Cards pfc)
        {
            for (int i = 1; i < pfc.m_listOpponents.Count; i++)
                Assert.True(Preflop_Cards.CompareTwo(pfc.m_listOpponents[i - 1], pfc.m_listOpponents[i]) <= 0);
        }

        /// <summary>
        /// The total number of deals counted into a WTL.
        /// </summary>
        static long Count(WTL wtl)
        {
            return wtl.m_nWin + wtl.m_nTie + wtl.m_nLos;
        }

        [Fact]
        public void Preflop_RanksTheHandAmongAllOthers()
        {
            Preflop_Cards pfcAces = s_main.GetPreflop(Cards("Ah As"));
            // 50 cards remain after the pair, so there are C(50,2) = 1225 opponent hands; with the
            // player's own hand that makes 1226 places.
            Assert.Equal("1/1226", pfcAces.GetMyPos_Str());
            Assert.Equal(1225, pfcAces.m_listOpponents.Count);
            AssertSorted(pfcAces);
            Assert.InRange(pfcAces.m_wtl.GetReturn(), 0.6, 0.8);
            // At least 100000 deals lie behind the stored table entry.
            Assert.True(Count(pfcAces.m_wtl) >= 100000);

            Preflop_Cards pfc72 = s_main.GetPreflop(Cards("7c 2d"));
            Assert.InRange(pfc72.m_nMyPos, 1150, 1226);
            Assert.True(pfc72.m_wtl.GetReturn() < 0);
        }

        [Fact]
        public void Flop_TwoThreadsCountEveryOpponentAndBoard()
        {
            Preflop_Cards pfcRoyal = s_main.GetPreflop(Cards("Ah Kh Qh Jh Th"));
            // After five cards, 47 remain: C(47,2) = 1081 opponent hands, each facing C(45,2) =
            // 990 turn-and-river pairs. The royal flush wins every one of the 1081 × 990 deals.
            Assert.Equal(1081L * 990, pfcRoyal.m_wtl.m_nWin);
            Assert.Equal(0, pfcRoyal.m_wtl.m_nTie + pfcRoyal.m_wtl.m_nLos);
            Assert.Equal(1081L * 990, pfcRoyal.m_wtl.m_nRankDist[Poker_Hand.c_wStraightFlush]);
            Assert.Equal("1/1082", pfcRoyal.GetMyPos_Str());

            // The threads' halves add up to the single-threaded count.
            Poker_Card[] arrFlop = Cards("9c 8c Kd 7c 2s");
            Preflop_Cards pfcMT = s_main.GetPreflop(arrFlop);
            // The same cards run single-threaded through the first shared Flop_Calc, giving the
            // reference count.
            Preflop_Cards pfcST = Flop_Calc.m_fcArr[0].Calc_ST(arrFlop);
            Assert.Equal(1081, pfcMT.m_listOpponents.Count);
            AssertSorted(pfcMT);
            Assert.Equal(1081L * 990, Count(pfcMT.m_wtl));
            Assert.Equal(pfcST.m_wtl.m_nWin, pfcMT.m_wtl.m_nWin);
            Assert.Equal(pfcST.m_wtl.m_nTie, pfcMT.m_wtl.m_nTie);
            Assert.Equal(pfcST.m_wtl.m_nRankDist, pfcMT.m_wtl.m_nRankDist);
            Assert.Equal(pfcST.GetMyPos_Str(), pfcMT.GetMyPos_Str());

            // A card given twice: each thread's pair count is off, so no result, as on one thread.
            Assert.Null(s_main.GetPreflop(Cards("Ah Ah Kd Qc Js")));
        }

        [Fact]
        public void TurnAndRiver_MatchTheCountWithoutTable()
        {
            // 46 cards remain, so there are C(46,2) = 1035 opponents, each with 44 possible
            // rivers; 1035 × 44 = 45540 = 27503 + 972 + 17065.
            Poker_Card[] arrTurn = Cards("Ah Kd Qs Jc 4h 4d");
            Preflop_Cards pfcTurn = s_main.GetPreflop(arrTurn);
            Assert.Equal(1035, pfcTurn.m_listOpponents.Count);
            // Counted apart from this library, by brute force over the same hands.
            Assert.Equal(new long[] { 27503, 972, 17065 }, new[] { pfcTurn.m_wtl.m_nWin, pfcTurn.m_wtl.m_nTie, pfcTurn.m_wtl.m_nLos });

            Poker_Calc_LowL pokerCalc = new Poker_Calc_LowL();
            pokerCalc.InitWeightDictAndArray();
            // A Flop_Calc over a freshly initialised Poker_Calc_LowL gives the second count that
            // the turn result must match.
            Preflop_Cards pfcLowL = new Flop_Calc(pokerCalc).Calc_ST(arrTurn);
            Assert.Equal(pfcLowL.m_wtl.m_nWin, pfcTurn.m_wtl.m_nWin);
            Assert.Equal(pfcLowL.m_wtl.m_nTie, pfcTurn.m_wtl.m_nTie);
            Assert.Equal(pfcLowL.m_wtl.m_nRankDist, pfcTurn.m_wtl.m_nRankDist);
            Assert.Equal(pfcLowL.GetMyPos_Str(), pfcTurn.GetMyPos_Str());

            // A royal flush on the board: every opponent ties and shares the first place.
            Preflop_Cards pfcRiver = s_main.GetPreflop(Cards("2c 3d Ah Kh Qh Jh Th"));
            // 45 cards remain, so there are C(45,2) = 990 opponents, each with exactly one deal.
            Assert.Equal(990, pfcRiver.m_wtl.m_nTie);
            Assert.Equal(990, Count(pfcRiver.m_wtl));
            Assert.Equal("1/991", pfcRiver.GetMyPos_Str());
        }

        [Fact]
        public void GetPreflop_RefusesOtherCardCounts()
        {
            Assert.Null(s_main.GetPreflop(Cards("Ah As Kd")));
            Assert.Null(s_main.GetPreflop(Cards("Ah As Kd Qc")));
            // A null array is refused like a wrong count, without throwing.
            Assert.Null(s_main.GetPreflop(null));
        }

        [Fact]
        public void Simulation_AgainstAllOrOnlyTheBestHands()
        {
            Poker_Card[] arrCards = Cards("7c 2d");
            Preflop_Cards pfc = s_main.GetPreflop(arrCards);
            // The best hands are aces: three opponents need two disjoint pairs of them and a pair
            // of kings.
            Assert.InRange(s_main.GetMinBestHands(pfc, arrCards, 3), 3, 12);
            // Passing the full opponent count lets all hands be dealt; all 20000 deals are
            // counted.
            WTL wtlAll = s_main.GetSimulationWTL(pfc, arrCards, 3, pfc.m_listOpponents.Count, 20000);
            Assert.Equal(20000, Count(wtlAll));
            Assert.True(wtlAll.GetReturn() < 0);

            // A single opponent needs only the single best hand.
            int nBest = s_main.GetMinBestHands(pfc, arrCards, 1);
            Assert.Equal(1, nBest);
            WTL wtlBest = s_main.GetSimulationWTL(pfc, arrCards, 1, nBest, 20000);
            Assert.Equal(20000, Count(wtlBest));
            // Against only the best hand, 7-2 does at least 0.3 worse than its exact return
            // against all hands.
            Assert.True(wtlBest.GetReturn() < pfc.m_wtl.GetReturn() - 0.3);
        }
    }
}
