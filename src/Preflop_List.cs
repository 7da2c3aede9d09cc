/*
 * Keeps the 169 Texas Hold'em starting-hand classes and expands them to every concrete two-card
 * combination. The loaders run in a fixed order: read the class list from a file or an embedded
 * resource, let MakeDict index it by a rank/suited key, then let InflateList use that index to
 * build the concrete list. The concrete list replaces m_listPreflops, while the dictionary keeps
 * pointing at the class entries. GetPreflop_HiL needs both. Merge joins six partial files into
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TexHold_Core
{
    public class Preflop_List  // liste aller möglichen Pre-Flops
    {
        #region data
        public const string c_strDefFileName = "dat2.dat";  // vollständige Preflops

        /// <summary>
        /// 13 pairs, plus 78 suited and 78 offsuit non-pairs.
        /// </summary>
        const int c_nCountPreflops = 169; // Anzahl SpieleranfangsHände
        public List<Preflop_Cards> m_listPreflops;
        Dictionary<UInt64, Preflop_Cards> m_dictPreflops;
        #endregion
        #region dict/list funcs
        public bool Add(Preflop_Cards preflop)
        {
            if (null == m_listPreflops)
                m_listPreflops = new List<Preflop_Cards>();

            m_listPreflops.Add(preflop);

            return true;
        }
        /// <summary>
        /// Puts the high rank in the second hex digit and the low rank in the first, and shifts the
        /// whole key two digits further when both cards share a suit. Ace-king offsuit gives
        /// 14*16+13 = 237, and suited gives 237*256 = 60672. A pair is never suited, so each class
        /// gets its own key.
        /// </summary>
        UInt64 MakeDictKey(Preflop_Cards preflop)
        {
            UInt64 res = 0;

            res = (UInt64)preflop.m_cardHi.m_rank * Math_Games.pow(16,1) + (UInt64)preflop.m_cardLow.m_rank;
            if (preflop.m_cardHi.m_cs == preflop.m_cardLow.m_cs)
                res *= Math_Games.pow(16,2);

            return res;
        }
        /// <summary>
        /// Maps two concrete cards to their stored class entry, or returns null if no class has
        /// that key. The key comes from the high and low cards as the Preflop_Cards constructor
        /// sets them. MakeDict must have succeeded first.
        /// </summary>
        public Preflop_Cards GetPreflop(Poker_Card c1, Poker_Card c2)
        {
            Preflop_Cards pfc = new Preflop_Cards(c1, c2);
            UInt64 key = MakeDictKey(pfc);

            if (!m_dictPreflops.ContainsKey(key))
                return null;

            pfc = m_dictPreflops[key];
            return pfc;
        }
        /// <summary>
        /// Drops the whole dictionary and fails if any entry holds the same card twice or two
        /// entries produce the same key, so no partial index is left behind.
        /// </summary>
        public bool MakeDict()
        {
            if (null==m_listPreflops) return false;

            m_dictPreflops = new Dictionary<UInt64, Preflop_Cards>();
            foreach (Preflop_Cards pfc in m_listPreflops)
            {
                if ((pfc.m_cardHi.m_rank == pfc.m_cardLow.m_rank) && (pfc.m_cardHi.m_cs == pfc.m_cardLow.m_cs))
                {
                    m_dictPreflops = null;
                    return false;
                }

                UInt64 key = MakeDictKey(pfc);
                if (m_dictPreflops.ContainsKey(key))
                {
                    m_dictPreflops = null;
                    return false;
                }

                m_dictPreflops.Add(key, pfc);
            }

            return true;
        }
        /// <summary>
        /// Visits each unordered pair of the 52 cards once, 52*51/2 = 1326 pairs, and gives each
        /// pair a new entry carrying its class's m_wtl values. A pair without a class entry aborts
        /// before the list is replaced. Both the loop count and the list size must equal
        /// CombinationsNoRep(52, 2).
        /// </summary>
        public bool InflateList()
        {
            Poker_Card[] arrDeck = Poker_Card.MakeOneDeck();
            List<Preflop_Cards> List2 = new List<Preflop_Cards>();

            Int64 count = 0;
            for (int i = 0; i < arrDeck.Length; i++)
                for (int j = i + 1; j < arrDeck.Length; j++)
                {
                    Poker_Card c1 = arrDeck[i];
                    Poker_Card c2 = arrDeck[j];

                    Preflop_Cards pfc = GetPreflop(c1, c2);
                    if (null == pfc) return false;

                    Preflop_Cards pfc2 = new Preflop_Cards(c1, c2);
                    pfc2.m_wtl.Add(pfc.m_wtl);

                    List2.Add(pfc2);

                    count++;
                }
            if (count != Math_Games.CombinationsNoRep(arrDeck.Length, 2))
                return false;

            if (List2.Count != Math_Games.CombinationsNoRep(arrDeck.Length, 2))
                return false;

            m_listPreflops = List2;

            return true;
        }
        /// <summary>
        /// Returns a fresh entry for the two cards, holding the class values and, as opponents, the
        /// stored entries for which IsSimilar is false, sorted with CompareTwo. Returns null if the
        /// class is missing or CalcMyPos fails.
        /// </summary>
        public Preflop_Cards GetPreflop_HiL(Poker_Card c1, Poker_Card c2)
        {
            Preflop_Cards pfc = GetPreflop(c1, c2);

            if (null == pfc) return null;

            Preflop_Cards pfcY = new Preflop_Cards(c1, c2);
            pfcY.m_wtl.Add(pfc.m_wtl);

            pfcY.m_listOpponents = new List<Preflop_Cards>();
            foreach (Preflop_Cards pfcO in m_listPreflops)
                if (!pfcY.IsSimilar(pfcO))
                    pfcY.m_listOpponents.Add(pfcO);

            pfcY.m_listOpponents.Sort(Preflop_Cards.CompareTwo);

            if(!pfcY.CalcMyPos(false))
                return null;

            return pfcY;
        }
        bool SortOpponents()
        {
            if (null == m_listPreflops) return false;
            foreach(Preflop_Cards pfc in m_listPreflops)
                if (null != pfc.m_listOpponents)
                    pfc.m_listOpponents.Sort(Preflop_Cards.CompareTwo);

            return true;
        }
        #endregion

        #region Reading/Writing Preflop_Cards to file
        /// <summary>
        /// FileMode.Create overwrites an existing file. The finally closes the stream even when
        /// serialization throws, and that exception still reaches the caller.
        /// </summary>
        public bool WriteToFile(string strFile)
        {
            if (null == m_listPreflops) return false;
            FileStream fs = new FileStream(strFile, FileMode.Create, FileAccess.Write);
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                bf.Serialize(fs, m_listPreflops);
            }
            finally
            {
                fs.Close();
            }

            return true;
        }
        /// <summary>
        /// Any failure while opening or deserializing is shown in a message box and returned as
        /// false; m_listPreflops is then left as it was.
        /// </summary>
        public bool ReadFromFile(string strFile)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                m_listPreflops = (List<Preflop_Cards>)bf.Deserialize(fs);

                fs.Close();
            }
            catch (Exception e)
            {
                if (fs != null)
                {
                    fs.Close();
                }
                System.Windows.Forms.MessageBox.Show(e.Message);
                return false;
            }

            return true;
        }
        bool ReadFromAssembly() // Preflops in Resource-Stream mit Namen dat2.dat
        {
            Stream s = null;
            try
            {
                // Quelle: http://www.codeproject.com/cs/library/resourceinthis.asp
                string name = "TexHold_Core" + "." + c_strDefFileName;

                System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
                s = a.GetManifestResourceStream(name);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                       new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                m_listPreflops = (List<Preflop_Cards>)bf.Deserialize(s);

                s.Close();
            }
            catch (Exception e)
            {
                if (s != null)
                {
                    s.Close();
                }
                System.Windows.Forms.MessageBox.Show(e.Message);
                return false;
            }

            return true;
        }
        public bool ReadFromFile()   // Lese Preflop_Cards vollständig aus Datei dat2.dat 
        {
            string strDir = GlobalFunc.GetAppDir();
            string strFile = System.IO.Path.Combine(strDir, c_strDefFileName);
            if (!ReadFromFile(strFile))
                return false;
            return true;
        }
        #endregion

        #region Static funcs
        /// <summary>
        /// Order matters: MakeDict must index the 169 classes before InflateList replaces the list
        /// with concrete pairs. Returns null if any step fails.
        /// </summary>
        public static Preflop_List GetMyPreflops(string strFile) // lese Preflop-Daten aus Datei
        {
            Preflop_List pfl = new Preflop_List();

            if (!pfl.ReadFromFile(strFile))
                return null;


            if (!pfl.MakeDict())
                return null;

            if (!pfl.InflateList())
                return null;

            return pfl;
        }
        /// <summary>
        /// Same three steps as above, but reads the class list from the embedded resource.
        /// </summary>
        public static Preflop_List GetMyPreflops() // lese Preflop-Daten aus Assembly
        {
            Preflop_List pfl = new Preflop_List();

            if (!pfl.ReadFromAssembly())
                return null;

            if (!pfl.MakeDict())
                return null;

            if (!pfl.InflateList())
                return null;

            return pfl;
        }
        /// <summary>
        /// Reads 1.dat to 6.dat from strDir and appends their entries; the total must be exactly
        /// 169 before All.dat is written. Returns false as soon as one file fails to read.
        /// </summary>
        public static bool Merge(string strDir)
        {
            Preflop_List pflAll = new Preflop_List();
            for (int i = 1; i <= 6; i++)
            {
                string file = i.ToString() + ".dat";
                string strPath = Path.Combine(strDir,file);

                Preflop_List pfl = new Preflop_List();
                if (!pfl.ReadFromFile(strPath))
                    return false;

                foreach (Preflop_Cards pfc in pfl.m_listPreflops)
                    pflAll.Add(pfc);
            }
            if (Preflop_List.c_nCountPreflops != pflAll.m_listPreflops.Count)
                return false;

            string strFileWrite = Path.Combine(strDir, "All.dat");
            pflAll.WriteToFile(strFileWrite);

            return true;
        }
        #endregion
    }



}
