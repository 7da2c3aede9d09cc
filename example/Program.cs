/*
 * Reads an opponent count and cards from the command line, asks Calc_Main for the exact
 * win/tie/loss count of the hand, then runs two simulations: one against every opponent hand and
 * one against only as many of the best hands as GetMinBestHands says are needed. Every read or
 * lookup failure goes through Fail, which writes to standard error and returns exit code 1, and
 * success returns 0. ReadCard turns each argument into a Poker_Card, and the same array is passed
 * to every library call.
 */
using System;
using System.Text;
using TexHold_Core;

namespace Example
{
    /// <summary>
    /// Does the calling program's part: Example.exe OPPONENTS CARD CARD [CARD ...], with 2, 5, 6 or
    /// 7 cards, the player's two first, each a rank 2-10, J, Q, K or A and a suit c, s, d or h,
    /// e.g. "2 Ah Kh Qh Jh 2c".
    /// </summary>
    class Program
    {
        /// <summary>
        /// Deals per GetSimulationWTL call; both simulations use the same count.
        /// </summary>
        const int c_nSimCount = 50000;

        static int Main(string[] args)
        {
            // UTF-8 without a byte-order mark, so the suit symbols that Poker_Card.ToString
            // produces reach the console intact and no mark precedes the output.
            Console.OutputEncoding = new UTF8Encoding(false);
            int nNrOpp;
            // The length test short-circuits, so args[0] is never read when there are no
            // arguments; zero or negative counts are refused as well.
            if ((args.Length < 1) || !int.TryParse(args[0], out nNrOpp) || (nNrOpp < 1))
                return Fail("usage: Example.exe OPPONENTS CARD CARD [CARD ...], e.g. 2 Ah Kh Qh Jh 2c");

            // Any number of cards is read here, even none; the count check is left to GetPreflop,
            // which returns null for counts it does not take.
            Poker_Card[] cardArr = new Poker_Card[args.Length - 1];
            for (int i = 0; i < cardArr.Length; i++)
            {
                // Offset by one because args[0] holds the opponent count.
                cardArr[i] = ReadCard(args[i + 1]);
                if (cardArr[i] == null)
                    return Fail("cannot read card '" + args[i + 1] + "': rank 2-10, J, Q, K or A, then suit c, s, d or h");
            }

            Calc_Main main = Calc_Main.Create_New();
            if (main == null)
                return Fail("the starting-hand table could not be loaded");
            // Null also covers a card given twice, as the tests show for "Ah Ah Kd Qc Js".
            Preflop_Cards pfc = main.GetPreflop(cardArr);
            if (pfc == null)
                return Fail(cardArr.Length + " cards: no result; give 2, 5, 6 or 7 different cards");

            Console.WriteLine("Cards:    " + string.Join(" ", Array.ConvertAll(cardArr, c => c.ToString())));
            Console.WriteLine("Exact:    " + Tally(pfc.m_wtl));
            Console.WriteLine("Position: " + pfc.GetMyPos_Str());
            // One line per hand category from 0 to c_wMax - 1, each name padded to 16 columns so
            // the counts line up.
            for (int i = 0; i < Poker_Hand.c_wMax; i++)
                Console.WriteLine("  " + Poker_Hand.c_strRankNames[i].PadRight(16) + pfc.m_wtl.m_nRankDist[i]);

            int nNrBestHands = main.GetMinBestHands(pfc, cardArr, nNrOpp);
            Console.WriteLine("Best hands needed for " + nNrOpp + " opponents: " + nNrBestHands);
            // Passing the full opponent count as the number of best hands lets opponents be drawn
            // from every ranked hand.
            WTL wtlAll = main.GetSimulationWTL(pfc, cardArr, nNrOpp, pfc.m_listOpponents.Count, c_nSimCount);
            Console.WriteLine("Simulation, all hands:  " + Tally(wtlAll));
            WTL wtlBest = null;
            try
            {
                wtlBest = main.GetSimulationWTL(pfc, cardArr, nNrOpp, nNrBestHands, c_nSimCount);
            }
            catch (TypeInitializationException)
            {
                // The library gave up and its MessageBox found no display to show on.
            }
            Console.WriteLine("Simulation, best hands: " + ((wtlBest == null)
                ? "gave up: the best hands clash too often, more of them are needed" : Tally(wtlBest)));
            return 0;
        }

        static string Tally(WTL wtl)
        {
            // The return is printed to four decimals; the counts are printed as they are.
            return "win " + wtl.m_nWin + ", tie " + wtl.m_nTie + ", loss " + wtl.m_nLos + ", return " + wtl.GetReturn().ToString("0.0000");
        }

        static int Fail(string strMessage)
        {
            Console.Error.WriteLine(strMessage);
            return 1;
        }

        /// <summary>
        /// "10h", "Qs" and the like; null for anything else.
        /// </summary>
        static Poker_Card ReadCard(string str)
        {
            if (str.Length < 2)
                return null;
            // The rank is everything but the last character, so "10h" yields "10"; ToUpper lets
            // "q" match "Q". For example, "Qs" gives rank index 10, and 's' gives suit index 1 in
            // "csdh".
            int nRank = Array.IndexOf(new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" }, str.Substring(0, str.Length - 1).ToUpper());
            int nSuit = "csdh".IndexOf(char.ToLower(str[str.Length - 1]));
            if ((nRank < 0) || (nSuit < 0))
                return null;
            Poker_Card c = new Poker_Card();
            // The 0-based index from the list is shifted by cMinRank to give the stored rank.
            c.m_rank = nRank + Poker_Card.cMinRank;
            c.m_cs = nSuit;
            return c;
        }
    }
}
