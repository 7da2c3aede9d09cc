using System;
using System.IO;
using TexHold_Core;

namespace Make_Data
{
    /// <summary>
    /// Makes the two data files that TexHold_Core embeds, with the library's own code:
    /// dat3.dat, the seven-card key to weight table (Cards7_Calc.CreateWeightDict), and dat2.dat,
    /// the 169 starting-hand classes with their tallies against one random opponent.
    /// Usage: Make_Data.exe OUTPUT_DIR DEALS_PER_CLASS. CreateWeightDict shows a MessageBox
    /// before it writes; make_data.sh runs this under Xvfb and presses OK.
    /// </summary>
    class Program
    {
        /// <summary>
        /// CreateWeightDict writes to m_strFile, so this points it at the output folder.
        /// </summary>
        class Cards7_Calc_File : Cards7_Calc
        {
            public Cards7_Calc_File(string strFile)
            {
                m_strFile = strFile;
            }
        }

        static int Main(string[] args)
        {
            string strDir = args[0];
            int nDeals = int.Parse(args[1]);
            string strDat3 = Path.Combine(strDir, "dat3.dat");

            Cards7_Calc_File c7c = new Cards7_Calc_File(strDat3);
            if (!c7c.CreateWeightDict())
            {
                Console.Error.WriteLine("CreateWeightDict failed");
                return 1;
            }
            Console.WriteLine("written " + strDat3);

            Preflop_Calc pfCalc = new Preflop_Calc(c7c);
            Random_Func rnd = new Random_Func();
            Preflop_List pfl = new Preflop_List();
            for (int nHi = Poker_Card.cMinRank; nHi <= Poker_Card.cMaxRank; nHi++)
            {
                for (int nLow = Poker_Card.cMinRank; nLow <= nHi; nLow++)
                {
                    // Pairs and off-suit hands take suits 0 and 1, suited hands suit 0 twice.
                    pfl.Add(MakeClass(nHi, nLow, 1, pfCalc, rnd, nDeals));
                    if (nLow < nHi)
                    {
                        pfl.Add(MakeClass(nHi, nLow, 0, pfCalc, rnd, nDeals));
                    }
                }
                Console.WriteLine("rank " + nHi + " done");
            }
            string strDat2 = Path.Combine(strDir, Preflop_List.c_strDefFileName);
            if (!pfl.WriteToFile(strDat2))
            {
                return 1;
            }
            Console.WriteLine("written " + strDat2);
            return 0;
        }

        /// <summary>
        /// One class, its tally counted by Preflop_Calc.Compare over nDeals random deals of an
        /// opponent hand and a board from the 50 other cards.
        /// </summary>
        static Preflop_Cards MakeClass(int nHi, int nLow, int nLowSuit, Preflop_Calc pfCalc, Random_Func rnd, int nDeals)
        {
            Poker_Card cHi = new Poker_Card();
            cHi.m_rank = nHi;
            Poker_Card cLow = new Poker_Card();
            cLow.m_rank = nLow;
            cLow.m_cs = nLowSuit;
            Preflop_Cards pfc = new Preflop_Cards(cHi, cLow);

            Poker_Card[] arrRest = new Poker_Card[Poker_Card.cCardsInDeck - 2];
            int n = 0;
            foreach (Poker_Card c in Poker_Card.MakeOneDeck())
            {
                if (!c.SameCard(cHi) && !c.SameCard(cLow))
                {
                    arrRest[n++] = c;
                }
            }
            Preflop_Cards pfcOpp = new Preflop_Cards(cHi, cLow);
            Poker_Hand hand = new Poker_Hand();
            bool[] bArr = new bool[arrRest.Length];
            int[] arrIdx = new int[7];
            for (int i = 0; i < nDeals; i++)
            {
                rnd.Next(arrRest.Length, bArr, arrIdx, true);
                pfcOpp.CopyFrom(arrRest[arrIdx[0]], arrRest[arrIdx[1]]);
                for (int k = 0; k < Poker_Hand.cCardCount; k++)
                {
                    arrRest[arrIdx[k + 2]].Copy2(hand.m_cards[k]);
                }
                pfCalc.Compare(pfc, pfcOpp, hand);
            }
            return pfc;
        }
    }
}
