/*
 * Tests the small building blocks: card text and deck indexes, hand and hole-pair keys, where a
 * hand places among its opponents, WTL arithmetic and ordering, and the GlobalFunc helpers for
 * timing, text files and the application directory. Several tests build Preflop_Cards directly and
 * set WTL fields by hand, so the expected values follow from the numbers written in the test.
 */
using System.Collections.Generic;
using System.IO;
using TexHold_Core;
using Xunit;
using static TexHold_Core.Tests.Test_Cards;

namespace TexHold_Core.Tests
{
    public class Cards_Test
    {
        [Fact]
        public void Cards_AsTextAndDeckIndex()
        {
            Poker_Card[] arrDeck = Poker_Card.MakeOneDeck();
            Assert.True(Poker_Card.Test_GetDeckIdx());
            // Deck slot 51 holds the ace of hearts, and GetDeckIdx maps Ah back to 51, so the deck
            // order and the index agree.
            Assert.Equal("A♥", arrDeck[51].ToString());
            Assert.Equal("10-Kreuz", arrDeck[32].ToString2());
            Assert.Equal(51, Poker_Card.GetDeckIdx(Cards("Ah")[0]));

            Poker_Card[] arrCards = Cards("5s Jd");
            Preflop_Cards pfc = new Preflop_Cards(arrCards[0], arrCards[1]);
            // The pair was built from 5s and Jd, but ToString puts the higher card first.
            Assert.Equal("J♦; 5♠", pfc.ToString());
            Assert.True(pfc.IsSimilar(Cards("Jd")[0], Cards("2c")[0]));
            Assert.False(pfc.IsSimilar(Cards("Jc")[0], Cards("5d")[0]));
        }

        [Fact]
        public void Keys_OfHandsAndHolePairs()
        {
            // Ranks ascending, one hex digit each; 0x100000 when not all one suit.
            Assert.Equal(0x1E5522, Hand("2c 2d 5s 5h Ac").m_nKey);
            // All clubs, so the 0x100000 flag is absent and only the five rank digits remain, with
            // the ace as E.
            Assert.Equal(0x0E9532, Hand("2c 3c 5c 9c Ac").m_nKey);

            Poker_Card[] arrCards = Cards("Kh Ah Ac Kc Ah Kd");
            Preflop_Cards pfc = new Preflop_Cards(arrCards[0], arrCards[1]);
            // A pair's key is built relative to the player's pair, here the pair itself; the
            // expected value is compared whole.
            pfc.BuildKeyOpt1(pfc);
            Assert.Equal(970755UL, pfc.m_nKeyOpt1);
            Preflop_Cards pfcOther = new Preflop_Cards(arrCards[2], arrCards[3]);
            pfcOther.BuildKeyOpt1(pfc);
            Assert.Equal(14UL * 65536 + 13 * 4096 + 1 + 4, pfcOther.m_nKeyOpt1);
            Preflop_Cards pfcOff = new Preflop_Cards(arrCards[4], arrCards[5]);
            pfcOff.BuildKeyOpt1(pfc);
            // Same ranks as pfcOther but not suited; the keys differ only in the low term, 8
            // against 1 + 4.
            Assert.Equal(14UL * 65536 + 13 * 4096 + 8, pfcOff.m_nKeyOpt1);
        }

        [Fact]
        public void Position_TiesShareAPlaceAndMyHandMovesTheWeakerDown()
        {
            Poker_Card[] arrCards = Cards("Ah Ad");
            Preflop_Cards pfc = new Preflop_Cards(arrCards[0], arrCards[1]);
            // With no opponents there is no position to calculate, so the result is false.
            Assert.False(pfc.CalcMyPos(false));
            int[,] arrWTL = { { 1, 0, 3 }, { 2, 0, 2 }, { 5, 0, 1 }, { 5, 0, 1 } };
            for (int i = 0; i < arrWTL.GetLength(0); i++)
            {
                // Every opponent reuses the same two cards; only the WTL set below affects
                // position.
                Preflop_Cards pfcOpp = new Preflop_Cards(arrCards[0], arrCards[1]);
                pfcOpp.m_wtl.m_nWin = arrWTL[i, 0];
                pfcOpp.m_wtl.m_nLos = arrWTL[i, 2];
                pfc.AddOpponent(pfcOpp);
            }
            // CalcMyPos(true) expects the opponents already sorted by CompareTwo.
            pfc.m_listOpponents.Sort(Preflop_Cards.CompareTwo);
            // Returns -0.5, 0, 0.67, 0.67 give 4, 3, 1, 1; my 0 ties the 3, and the weaker moves to 5.
            Assert.True(pfc.CalcMyPos(true));
            Assert.Equal("3/5", pfc.GetMyPos_Str());
            // The player's own WTL is empty, so its return is 0.
            Assert.Equal(new[] { 5, 3, 1, 1 }, pfc.m_listOpponents.ConvertAll(p => p.m_nMyPos));
        }

        [Fact]
        public void WTL_ReturnOppositeAndOrder()
        {
            WTL wtlEmpty = new WTL();
            // An empty WTL gives 0 rather than dividing by a zero total.
            Assert.Equal(0, wtlEmpty.GetReturn());
            WTL wtl = new WTL();
            wtl.m_nWin = 6; wtl.m_nTie = 2; wtl.m_nLos = 2;
            // The later assert on c_wThree shows this value is counted as three of a kind.
            wtl.Add2RankDist(0x300000);
            // (6 - 2) / 10 = 0.4: a tie counts as neither a win nor a loss in the return.
            Assert.Equal(0.4, wtl.GetReturn(), 10);
            WTL wtlOpp = new WTL();
            // Wins and losses swap, giving -0.4, but the rank distribution is not carried over.
            wtlOpp.AddOpposit(wtl);
            Assert.Equal(-0.4, wtlOpp.GetReturn(), 10);
            Assert.Equal(0, wtlOpp.m_nRankDist[Poker_Hand.c_wThree]);
            WTL wtlSum = new WTL();
            wtlSum.Add(wtl);
            wtlSum.Add(wtlOpp);
            // 6 + 2 wins, 2 + 2 ties, 2 + 6 losses.
            Assert.Equal(new long[] { 8, 4, 8 }, new[] { wtlSum.m_nWin, wtlSum.m_nTie, wtlSum.m_nLos });
            Assert.Equal(1, wtlSum.m_nRankDist[Poker_Hand.c_wThree]);

            List<WTL> list = new List<WTL> { wtl, wtlEmpty, wtlOpp };
            // CompareTwo orders by ascending return: -0.4, 0, 0.4.
            list.Sort(WTL.CompareTwo);
            Assert.Equal(new[] { wtlOpp, wtlEmpty, wtl }, list);
            wtlSum.Reset();
            Assert.Equal(0, wtlSum.m_nWin + wtlSum.m_nRankDist[Poker_Hand.c_wThree]);
        }

        [Fact]
        public void GlobalFunc_StopWatchTextFileAndAppDir()
        {
            // Only hours, minutes, seconds and milliseconds appear; the one day in the span is not
            // shown.
            Assert.Equal("02:03:04.005", GlobalFunc.StopWatch_Str(new System.TimeSpan(1, 2, 3, 4, 5)));
            GlobalFunc.StopWatch_Start();
            Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\d$", GlobalFunc.StopWatch_Stop_Str());

            string strFile = Path.GetTempFileName();
            Assert.True(GlobalFunc.Str2File(strFile, "K♥ Ä"));
            // Characters outside ASCII are read back as '?'.
            Assert.Equal("K? ?", File.ReadAllText(strFile));
            File.Delete(strFile);
            // A path below a file cannot be created; Str2File reports false instead of throwing.
            Assert.False(GlobalFunc.Str2File(Path.Combine(strFile, "missing", "x.txt"), "x"));

            // The file name is appended directly to GetAppDir, so that path must end with a
            // separator.
            Assert.True(File.Exists(GlobalFunc.GetAppDir() + Preflop_List.c_strDefFileName));
            Assert.Equal("1.0.0.0", GlobalFunc.AssemblyVersion);
        }
    }
}
