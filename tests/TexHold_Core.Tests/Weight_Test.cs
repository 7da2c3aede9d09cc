/*
 * Tests hand weights: Poker_Calc_LowL must order five-card hands by category, then by rank groups,
 * then by kickers, with suits ignored. Preflop_Calc must find the same best five of seven whether
 * it runs on Poker_Calc_LowL or on the Cards7_Calc table. Compare must tally wins, ties, losses
 * and the first hand's category, and the table must survive a save and load. One initialised
 * Poker_Calc_LowL serves every test as the reference.
 */
using System;
using System.IO;
using TexHold_Core;
using Xunit;
using static TexHold_Core.Tests.Test_Cards;

namespace TexHold_Core.Tests
{
    public class Weight_Test
    {
        /// <summary>
        /// InitWeightDictAndArray has to run before GetWeight, so the shared instance is built
        /// through MakePokerCalc.
        /// </summary>
        static readonly Poker_Calc_LowL s_pokerCalc = MakePokerCalc();

        static Poker_Calc_LowL MakePokerCalc()
        {
            Poker_Calc_LowL pokerCalc = new Poker_Calc_LowL();
            pokerCalc.InitWeightDictAndArray();
            return pokerCalc;
        }

        static UInt64 Weight(string strHand)
        {
            return s_pokerCalc.GetWeight(Hand(strHand));
        }

        [Fact]
        public void FiveCards_OrderByCategoryThenGroupsThenKickers()
        {
            string[] arrAscending = {
                "2c 3s 4d 5h 7c", "Ac Ks Qd Jh 9c",              // high card
                "2c 2s Ad Kh Qc", "3c 3s 2d 4h 5c",              // one pair
                "Kc Ks 4d 4h 2c", "Kc Ks 4d 4h Ac", "Kc Ks Qd Qh 2c", // two pairs: groups, then kicker
                "2c 2s 2d Ah Kc",                                // three of a kind
                "Ac 2s 3d 4h 5c", "2c 3s 4d 5h 6c", "Tc Js Qd Kh Ac", // the wheel is the lowest straight
                "2c 3c 4c 5c 7c",                                // flush
                "2c 2s 2d Ah Ac", "3c 3s 3d 2h 2c",              // full house: the three decide
                "2c 2s 2d 2h Ac", "3c 3s 3d 3h 2c",              // four of a kind
                "Ac 2c 3c 4c 5c", "Tc Jc Qc Kc Ac" };            // straight flush
            // The category of each hand, from 0 for high card up to 8 for straight flush.
            int[] arrCategory = { 0, 0, 1, 1, 2, 2, 2, 3, 4, 4, 4, 5, 6, 6, 7, 7, 8, 8 };
            for (int i = 0; i < arrAscending.Length; i++)
            {
                Assert.Equal(arrCategory[i], Poker_Calc_LowL.GetCategory(Weight(arrAscending[i])));
                if (i > 0)
                    Assert.True(Weight(arrAscending[i - 1]) < Weight(arrAscending[i]), arrAscending[i]);
            }
            // Only the ranks count: the same ranks in other suits weigh the same.
            Assert.Equal(Weight("Kc Ks 4d 4h Ac"), Weight("Kd Kh 4c 4s Ad"));
            Assert.Equal(Weight("2h 3h 4h 5h 7h"), Weight("2c 3c 4c 5c 7c"));
        }

        [Fact]
        public void BestFiveOfSeven_SameThroughFiveCardsAndTable()
        {
            Cards7_Calc c7c = new Cards7_Calc();
            // The table must be read before Preflop_Calc can use it.
            Assert.True(c7c.Read());
            Preflop_Calc[] arrCalc = { new Preflop_Calc(s_pokerCalc), new Preflop_Calc(c7c) };
            // Seven cards and their best five: a flush over a wheel, the higher of two full
            // houses, the top of six cards in a row.
            string[,] arrSets = {
                { "Ah 2c", "3h 4d 5h 9h Kh", "Ah Kh 9h 5h 3h" },
                { "Kc 7d", "Kd Kh 7c 7h 2s", "Kc Kd Kh 7c 7d" },
                { "9c 4d", "8d 7h 6s 5c 2h", "9c 8d 7h 6s 5c" } };
            for (int i = 0; i < arrSets.GetLength(0); i++)
            {
                Poker_Card[] arrHole = Cards(arrSets[i, 0]);
                Preflop_Cards pfc = new Preflop_Cards(arrHole[0], arrHole[1]);
                Poker_Hand hand = Hand(arrSets[i, 1]);
                foreach (Preflop_Calc pfCalc in arrCalc)
                    Assert.Equal(Weight(arrSets[i, 2]), pfCalc.GetBestWeight(pfc, hand, false));
            }
        }

        [Fact]
        public void Compare_CountsWinTieLossAndMyCategory()
        {
            Poker_Card[] arrCards = Cards("Ah Ad Kh Kd 2c 2s 7h 9d Jc");
            Preflop_Cards pfcAces = new Preflop_Cards(arrCards[0], arrCards[1]);
            Preflop_Cards pfcKings = new Preflop_Cards(arrCards[2], arrCards[3]);
            Preflop_Cards pfcDeuces = new Preflop_Cards(arrCards[4], arrCards[5]);
            Poker_Hand hand = Hand("7h 9d Jc 3s 4c");
            Preflop_Calc pfCalc = new Preflop_Calc(s_pokerCalc);
            Assert.True(pfCalc.Compare(pfcKings, pfcAces, hand));
            Assert.True(pfCalc.Compare(pfcKings, pfcDeuces, hand));
            // Cards changed after CalcAll_NoWin count as they are: a king on the board.
            hand.m_cards[4].m_rank = 13;
            pfCalc.Compare(pfcKings, pfcAces, hand);
            // Over three Compare calls the kings lost to the aces, beat the deuces, then beat the
            // aces with trips, giving 2 wins, 0 ties and 1 loss. The distribution records two
            // one-pair hands and one three of a kind.
            Assert.Equal(new long[] { 2, 0, 1 }, new[] { pfcKings.m_wtl.m_nWin, pfcKings.m_wtl.m_nTie, pfcKings.m_wtl.m_nLos });
            Assert.Equal(2, pfcKings.m_wtl.m_nRankDist[Poker_Hand.c_wOnePair]);
            Assert.Equal(1, pfcKings.m_wtl.m_nRankDist[Poker_Hand.c_wThree]);
            // The aces get no win and no category, even from the first Compare they won, so the
            // tallies land on the first argument.
            Assert.Equal(0, pfcAces.m_wtl.m_nWin + pfcAces.m_wtl.m_nRankDist[Poker_Hand.c_wOnePair]);
        }

        [Fact]
        public void WeightTable_SavedAndLoaded()
        {
            Cards7_Calc c7c = new Cards7_Calc();
            // A fresh Cards7_Calc that has not been read cannot be written.
            Assert.False(c7c.WriteToFile(Path.GetTempFileName()));
            Assert.True(c7c.Read());
            string strFile = Path.GetTempFileName();
            Assert.True(c7c.WriteToFile(strFile));

            Cards7_Calc c7cLoaded = new Cards7_Calc();
            Assert.True(c7cLoaded.ReadFromFile(strFile));
            Poker_Card[] arrHole = Cards("Qs Qd");
            Preflop_Cards pfc = new Preflop_Cards(arrHole[0], arrHole[1]);
            Poker_Hand hand = Hand("Qc 5s 5d 9h 2c");
            // The loaded table must give the same weight as Poker_Calc_LowL for queens full of
            // fives.
            Assert.Equal(Weight("Qs Qd Qc 5s 5d"), c7cLoaded.GetWeight(pfc, hand));
            File.Delete(strFile);
        }
    }
}
