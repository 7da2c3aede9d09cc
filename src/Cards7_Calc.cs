/*
 * Builds, stores and loads a table that maps a seven-card key to the best hand weight of those
 * cards. CreateWeightDict walks every seven-card combination of one deck and asks Cards7 for a
 * key. Only for keys not seen yet, it scores the cards through Preflop_Calc, with the first two
 * cards as hole cards and the other five as the board. The table is written with BinaryFormatter
 * and read back from a file or from a resource embedded in the assembly. GetWeight answers
 * lookups, so a load or a build must have run first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Windows.Forms;


namespace TexHold_Core
{
    public class Cards7_Calc 
    {
        /// <summary>
        /// Null until CreateWeightDict, ReadFromFile or Read succeeds, so GetWeight throws if it is
        /// called before any of them.
        /// </summary>
        protected Dictionary<UInt64, UInt64> m_dictWeight;
        protected Cards7 m_cards7;
        protected String m_strFile = @"C:\Temp\dat3.dat";

        public Cards7_Calc()
        {
            m_cards7 = new Cards7();
        }

        public UInt64 GetWeight(Preflop_Cards pfc, Poker_Hand hand)
        {
            UInt64 nKey = m_cards7.CalcWinKey(pfc, hand);
            // A key that is not in the table throws KeyNotFoundException; no default weight is
            // returned.
            return m_dictWeight[nKey];
        }

        public bool CreateWeightDict()
        {
            m_dictWeight = new Dictionary<ulong, ulong>();

            Poker_Card[] deck = Poker_Card.MakeOneDeck();

            int i0 = 0;
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            int i4 = 0;
            int i5 = 0;
            int i6 = 0;

            // Seven card objects that are reused: each combination is copied into them, so no new
            // cards are allocated per iteration.
            Poker_Card[] c7 = new Poker_Card[Cards7.cCardCount];
            int c;
            for (c = 0; c < Cards7.cCardCount; c++)
            {
                c7[c] = new Poker_Card();
            }
            Cards7 cards7 = new Cards7();
            UInt64 nKey = 0;
            UInt64 weight = 0;
            Preflop_Cards pfc = new Preflop_Cards(new Poker_Card(), new Poker_Card());
            Poker_Hand hand = new Poker_Hand();
            Preflop_Calc pfCalc = null;

            Poker_Calc_LowL pokerCalc = new Poker_Calc_LowL();
            pokerCalc.InitWeightDictAndArray();
            pfCalc = new Preflop_Calc(pokerCalc);

            long nCount = 0;
            long nAdded = 0;
            // Expected number of combinations, checked against nCount after the loops; for a
            // 52-card deck this is C(52,7) = 133,784,560.
            long nCombinations = Math_Games.CombinationsNoRep(Poker_Card.cCardsInDeck, Cards7.cCardCount);

            // Strictly increasing indices i0 < i1 < ... < i6 visit each seven-card set exactly
            // once, always in the same card order.
            for (i0 = 0; i0 < Poker_Card.cCardsInDeck; i0++)
            {
                for (i1 = (i0 + 1); i1 < Poker_Card.cCardsInDeck; i1++)
                {
                    for (i2 = (i1 + 1); i2 < Poker_Card.cCardsInDeck; i2++)
                    {
                        for (i3 = (i2 + 1); i3 < Poker_Card.cCardsInDeck; i3++)
                        {
                            for (i4 = (i3 + 1); i4 < Poker_Card.cCardsInDeck; i4++)
                            {
                                for (i5 = (i4 + 1); i5 < Poker_Card.cCardsInDeck; i5++)
                                {
                                    for (i6 = (i5 + 1); i6 < Poker_Card.cCardsInDeck; i6++)
                                    {
                                        nCount++;
                                        deck[i0].Copy2(c7[0]);
                                        deck[i1].Copy2(c7[1]);
                                        deck[i2].Copy2(c7[2]);
                                        deck[i3].Copy2(c7[3]);
                                        deck[i4].Copy2(c7[4]);
                                        deck[i5].Copy2(c7[5]);
                                        deck[i6].Copy2(c7[6]);
                                        nKey = cards7.CalcWinKey(c7);
                                        // The build stops here with false; it keeps the partly
                                        // filled dictionary and writes no file.
                                        if (0 == nKey)
                                        {
                                            return false;
                                        }
                                        // Sets that give the same key share one entry. The weight
                                        // is computed only for the first such set in loop order,
                                        // and nAdded counts these new keys.
                                        if (!m_dictWeight.ContainsKey(nKey))
                                        {
                                            // add to Dict.
                                            deck[i0].Copy2(pfc.m_cardHi);
                                            deck[i1].Copy2(pfc.m_cardLow);
                                            deck[i2].Copy2(hand.m_cards[0]);
                                            deck[i3].Copy2(hand.m_cards[1]);
                                            deck[i4].Copy2(hand.m_cards[2]);
                                            deck[i5].Copy2(hand.m_cards[3]);
                                            deck[i6].Copy2(hand.m_cards[4]);
                                            // The hand is recalculated through CalcAll_NoWin after
                                            // its five cards are overwritten, before GetBestWeight
                                            // scores it against the hole cards.
                                            hand.CalcAll_NoWin();
                                            weight = pfCalc.GetBestWeight(pfc, hand, false);

                                            m_dictWeight.Add(nKey, weight);
                                            nAdded++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A mismatch means the loops did not cover every combination, so the build reports
            // false without saving.
            if (nCount != nCombinations)
            {
                return false;
            }
            MessageBox.Show("DictSize = " + m_dictWeight.Count + " / Added = " + nAdded);

            if (!WriteToFile(m_strFile))
            {
                return false;
            }


            return true;
        }

        public bool WriteToFile(String strFile)
        {
            if (m_dictWeight == null)
            {
                return false;
            }
            // write binary file to disk.
            FileStream fsOut = new FileStream(strFile, FileMode.Create, FileAccess.Write);
            // The stream opened above uses FileMode.Create, so an existing file is replaced. A
            // failure to open propagates to the caller, and finally closes the stream even when
            // Serialize throws.
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fsOut, m_dictWeight);
            }
            finally
            {
                fsOut.Close();
            }
            return true;
        }

        public bool ReadFromFile(string strFile)
        {
            FileStream fsIn = null;
            try
            {
                // Read Binary File to my object.
                fsIn = new FileStream(strFile, FileMode.Open, FileAccess.Read);
                BinaryFormatter formatter = new BinaryFormatter();

                // If Deserialize or the cast throws, m_dictWeight keeps its previous value because
                // the assignment never happens.
                m_dictWeight = (Dictionary<UInt64, UInt64>)formatter.Deserialize(fsIn);
                fsIn.Close();
            }
            catch (Exception e)
            {
                // Any failure, from a missing file to a stream holding another type, closes an
                // open stream, shows the message and returns false.
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }

        private bool ReadFromAssembly()
        {
            Stream s = null;
            try
            {
                //  "dat3.dat"
                string strName = "TexHold_Core.dat3.dat";
                Assembly asmb = Assembly.GetExecutingAssembly();
                // GetManifestResourceStream returns null when no resource has this name;
                // Deserialize then throws, and the catch below reports it and returns false.
                s = asmb.GetManifestResourceStream(strName);
                BinaryFormatter formatter = new BinaryFormatter();

                m_dictWeight = (Dictionary<UInt64, UInt64>)formatter.Deserialize(s);
                s.Close();
            }
            catch (Exception e)
            {
                if (s != null)
                {
                    s.Close();
                }
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always loads the embedded copy; in this class m_strFile is used only by
        /// CreateWeightDict.
        /// </summary>
        public bool Read()
        {
            return ReadFromAssembly();
        }

        /// <summary>
        /// Builds the table from scratch, which also writes it to m_strFile, and returns the
        /// dictionary, or null after showing an error.
        /// </summary>
        public static Dictionary<UInt64, UInt64> CreateDict()
        {
            Cards7_Calc calc = new Cards7_Calc();
            if (!calc.CreateWeightDict())
            {
                MessageBox.Show("Error - CreateWeightDict");
                return null;
            }
            return calc.m_dictWeight;
        }

        /// <summary>
        /// Cross-checks one fixed seven-card set. The weight computed directly through Preflop_Calc
        /// is compared with the weight stored in a freshly built table, and both are shown in
        /// hexadecimal.
        /// </summary>
        public static void Test1()
        {
            Cards7 c7 = new Cards7();
            Poker_Card[] c1 = new Poker_Card[Cards7.cCardCount];
            int n;
            for (n = 0; n < Cards7.cCardCount; n++)
            {
                c1[n] = new Poker_Card();
            }
            // Suits and ranks are set by hand so that the key, the direct weight and the table
            // lookup all use the same seven cards.
            c1[0].m_cs = 0;
            c1[1].m_cs = 0;
            c1[2].m_cs = 1;
            c1[3].m_cs = 2;
            c1[4].m_cs = 3;
            c1[5].m_cs = 3;
            c1[6].m_cs = 0;
            c1[0].m_rank = 6;
            c1[1].m_rank = 2;
            c1[2].m_rank = 5;
            c1[3].m_rank = 11;
            c1[4].m_rank = 3;
            c1[5].m_rank = 14;
            c1[6].m_rank = 12;
            UInt64 nKey1 = c7.CalcWinKey(c1);
            string str = Convert.ToString((Int64)nKey1, 16);

            Preflop_Cards pfc = new Preflop_Cards(new Poker_Card(), new Poker_Card());
            Poker_Hand hand = new Poker_Hand();
            Preflop_Calc pfCalc = null;

            Poker_Calc_LowL pokerCalc = new Poker_Calc_LowL();
            pokerCalc.InitWeightDictAndArray();
            pfCalc = new Preflop_Calc(pokerCalc);

            c1[0].Copy2(pfc.m_cardHi);
            c1[1].Copy2(pfc.m_cardLow);
            c1[2].Copy2(hand.m_cards[0]);
            c1[3].Copy2(hand.m_cards[1]);
            c1[4].Copy2(hand.m_cards[2]);
            c1[5].Copy2(hand.m_cards[3]);
            c1[6].Copy2(hand.m_cards[4]);
            UInt64 nWeight = pfCalc.GetBestWeight(pfc, hand, false);
            string str2 = Convert.ToString((Int64)nWeight, 16);

            // Runs the full build, so this test takes as long as CreateWeightDict and overwrites
            // the data file.
            Dictionary<UInt64, UInt64> d = Cards7_Calc.CreateDict();
            UInt64 nWeight2 = d[nKey1];
            string str3 = Convert.ToString((Int64)nWeight2, 16);
            MessageBox.Show(str2 + " - " + str3);
        }
    }
}
