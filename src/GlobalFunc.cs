using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace TexHold_Core
{
    public static class GlobalFunc
    {
        #region StopWatch
        static System.Diagnostics.Stopwatch cStopWatch;
        /// <summary>
        /// One shared stopwatch; StopWatch_Stop_Str before any Start throws, and nested timings
        /// overwrite each other.
        /// </summary>
        public static void StopWatch_Start()
        {
            cStopWatch = new System.Diagnostics.Stopwatch();
            cStopWatch.Start();
        }
        /// <summary>
        /// Days are not shown, so spans over 24 hours wrap in the hours field.
        /// </summary>
        public static string StopWatch_Str(TimeSpan ts)
        {
            // Format and display the TimeSpan value.
            string elapsedTime = String.Format(
                "{0:00}:{1:00}:{2:00}.{3:000}",
                ts.Hours, ts.Minutes, ts.Seconds,
                ts.Milliseconds
                );

            return elapsedTime;
        }
        public static string StopWatch_Stop_Str()
        {
            cStopWatch.Stop();
            // Get the elapsed time as a TimeSpan value.
            TimeSpan ts = cStopWatch.Elapsed;

            return StopWatch_Str(ts);
        }
        public static void StopWatch_Stop_MB()
        {
            string elapsedTime = StopWatch_Stop_Str();

            // Display the elapsed time until the user 
            // closes this MessageBox.
            System.Windows.Forms.MessageBox.Show(elapsedTime);
        }

        #endregion
        public static string AssemblyVersion
        {
            get
            {
                Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                return v.ToString();
            }
        }
        public static string GetAppDir()
        {
            // This default is always overwritten by the directory of the executing assembly; the
            // result always ends in a backslash.
            string AppDir = @"C:\Temp\TexHold_App\";

            AppDir = System.Reflection.Assembly.GetExecutingAssembly().Location;
            AppDir = Path.GetDirectoryName(AppDir);
            AppDir += "\\";

            return AppDir;
        }
        public static bool Str2File(string strFileName, string strText)
        {
            FileStream fs = null;
            try
            {
                fs = File.Create(strFileName);
                // ASCII encoding turns every non-ASCII character, such as umlauts or suit symbols,
                // into '?'.
                byte[] buffer = Encoding.ASCII.GetBytes(strText);
                fs.Write(buffer, 0, buffer.Length);
                fs.Close();
            }
            catch (Exception)
            {
                if (fs != null)
                {
                    fs.Close();
                }
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Seven cards, two hole cards plus five board cards, reduced to one 64-bit key m_nKey by
    /// CalcWinKey.
    /// </summary>
    public class Cards7  // defines 7-cards-content for Poker-Winkey
    {
        #region Data
        public const int cCardCount = 7;
        public Poker_Card[] m_cards;

        // nur calc-werte
        public UInt64 m_nKey;
        /// <summary>
        /// Indexed directly by rank 2..14, so the array needs 15 slots; a rank outside 0..14
        /// throws.
        /// </summary>
        int[] m_rankDis;  // Array mit 15 Feldern, enthält die Anzahl aller Karten jedes Wertes, Index=Wert 0...14, 0,1...unbenutzt
        
        // Für Farbe erforderlich
        int[] m_suitDis;
        bool m_bOneSuit;
        int[] m_rankDis_s;  // Array mit 15 Feldern, enthält die Anzahl der Karten jedes Wertes in einer m. Farbe
        int[] m_rankDis_no; // Array mit 15 Feldern, enthält die Anzahl der Karten jedes Wertes, die nicht mit m. Farbe sind

        /// <summary>
        /// Only meaningful while m_bOneSuit is true; it is not reset by ResetCalcVal.
        /// </summary>
        int m_csOur = -1;  // Herzhafte Farbe identifiziert
        #endregion

        public Cards7()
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
            // nur calc-werte
            if (null == m_rankDis)
                m_rankDis = new int[Poker_Card.cRankCount];

            // nur calc-werte für Farben
            if (null == m_rankDis_s) m_rankDis_s = new int[Poker_Card.cRankCount];
            if (null == m_rankDis_no) m_rankDis_no = new int[Poker_Card.cRankCount];
            if (null == m_suitDis) m_suitDis = new int[Poker_Card.csCount];

            ResetCalcVal();
        }
        public void ResetCalcVal()  // setzt die Rechenwerte auf 0 zurück
        {
            // Die Elemente von m_rankDis werden auf 0 gesetzt, da sonst die Addition in CalcWinKey() falsch zählt.
            int i = 0;
            for (i = 0; i < Poker_Card.cRankCount; i++)
                m_rankDis[i] = 0;

            m_suitDis[0] = 0; m_suitDis[1] = 0; m_suitDis[2] = 0; m_suitDis[3] = 0;
            m_bOneSuit = false;
            m_nKey = 0;
        }
        /// <summary>
        /// Without five of a suit, each card adds rank * 16^n in ascending rank order, one hex
        /// digit per card. E.g. 2,2,5,9,J,K,A gives 0xEDB9522. With a suit of five or more, the
        /// other cards fill the low digits and the suited ranks are added from hex digit 7 upward.
        /// </summary>
        public void CalcWinKey()
        {
            ResetCalcVal();

            int i = 0;
            int j = 0;
            // Kartenverteilung nach Rängen und Farben erstellen
            for (i = 0; i < cCardCount; i++)
            {
                m_rankDis[m_cards[i].m_rank]++;
                m_suitDis[m_cards[i].m_cs]++;
            }
            // Prüfen, ob eine herzhafte Farbe vorhanden ist
            for (i = 0; i < Poker_Card.csCount; i++)
            {
                // Seven cards can hold at most one suit with five or more, so the first hit is the
                // only one.
                if (m_suitDis[i] >= 5)
                {
                    m_bOneSuit = true;
                    m_csOur = i;
                    break;
                }
            }
            if (false == m_bOneSuit)
            {
                UInt64 actKeyOrd = 1;
                // CalcWinKey - 1 Ergebnis durch Auswertung eines Kartensatzes nach Rängen
                for (i = Poker_Card.cMinRank; i <= Poker_Card.cMaxRank; i++)
                    if (m_rankDis[i] > 0)
                        for (j = 1; j <= m_rankDis[i]; j++)
                        {
                            m_nKey += actKeyOrd * (UInt64)i;
                            actKeyOrd *= 16;
                        }
            }
            else
            {
                // Sortier-Arrays für herzhafte Farbe initialisieren
                for (i = 0; i < Poker_Card.cRankCount; i++)
                {
                    m_rankDis_s[i] = 0;
                    m_rankDis_no[i] = 0;
                }
                // Sortieren nach herzhafter Farbe
                for (i = 0; i < cCardCount; i++)
                {
                    if (m_cards[i].m_cs == m_csOur)
                        m_rankDis_s[m_cards[i].m_rank]++;
                    else
                        m_rankDis_no[m_cards[i].m_rank]++;
                }

                UInt64 actKeyOrd = 1;  // sortier nach karten-wert
                UInt64 actKeyOrd_no = 1; // sortiere nach herzhafter farbe
                UInt64 ZeigerSet = 1;
                ZeigerSet = Math_Games.pow(16, 7);  // Setze den 7. hex-Wert als 1 für diese Farbe.

                // CalcWinKey - 2 sortiere nach worth in Kleur
                for (i = Poker_Card.cMinRank; i <= Poker_Card.cMaxRank; i++)
                {
                    if (m_rankDis_no[i] > 0)
                        for (j = 1; j <= m_rankDis_no[i]; j++)   // m_rankDis[i] = Anzahl Karten -> Schleifendurchlauf
                        {
                            m_nKey += actKeyOrd_no * (UInt32)i;
                            actKeyOrd_no *= 16;
                        }

                    // Each suited rank adds only once; with seven cards of one suit two can share
                    // no rank, so this does not lose cards.
                    if (m_rankDis_s[i] > 0)
                    {
                        m_nKey += ZeigerSet * actKeyOrd * (UInt32)i;
                        actKeyOrd *= 16;
                    }
                } // CalcWinKey - 2 END
            }
        }  // fun CalcWinKey
        /// <summary>
        /// Cards are copied by value into the internal array, so pfc and hand are not changed; the
        /// key is stored in m_nKey.
        /// </summary>
        public UInt64 CalcWinKey(Preflop_Cards pfc, Poker_Hand hand)  // Rückgabe des CalcWinKeys für ein Kartenset
        {
            m_cards[0].m_cs = pfc.m_cardHi.m_cs;
            m_cards[0].m_rank = pfc.m_cardHi.m_rank;
            m_cards[1].m_cs = pfc.m_cardLow.m_cs;
            m_cards[1].m_rank = pfc.m_cardLow.m_rank;

            m_cards[2].m_cs = hand.m_cards[0].m_cs;
            m_cards[3].m_cs = hand.m_cards[1].m_cs;
            m_cards[4].m_cs = hand.m_cards[2].m_cs;
            m_cards[5].m_cs = hand.m_cards[3].m_cs;
            m_cards[6].m_cs = hand.m_cards[4].m_cs;

            m_cards[2].m_rank = hand.m_cards[0].m_rank;
            m_cards[3].m_rank = hand.m_cards[1].m_rank;
            m_cards[4].m_rank = hand.m_cards[2].m_rank;
            m_cards[5].m_rank = hand.m_cards[3].m_rank;
            m_cards[6].m_rank = hand.m_cards[4].m_rank;

            CalcWinKey();
            return m_nKey;
        }
        /// <summary>
        /// Requires at least seven cards; only the first seven are used.
        /// </summary>
        public UInt64 CalcWinKey(Poker_Card[] cards)  // Übergabe einer Karten-Liste für CalcWinKey()
        {
            m_cards[0].m_cs = cards[0].m_cs;
            m_cards[1].m_cs = cards[1].m_cs;
            m_cards[2].m_cs = cards[2].m_cs;
            m_cards[3].m_cs = cards[3].m_cs;
            m_cards[4].m_cs = cards[4].m_cs;
            m_cards[5].m_cs = cards[5].m_cs;
            m_cards[6].m_cs = cards[6].m_cs;

            m_cards[0].m_rank = cards[0].m_rank;
            m_cards[1].m_rank = cards[1].m_rank;
            m_cards[2].m_rank = cards[2].m_rank;
            m_cards[3].m_rank = cards[3].m_rank;
            m_cards[4].m_rank = cards[4].m_rank;
            m_cards[5].m_rank = cards[5].m_rank;
            m_cards[6].m_rank = cards[6].m_rank;

            CalcWinKey();

            return m_nKey;
        }
        public override string ToString()
        {
            string s = "";
            for (int i = 0; i < cCardCount; i++)
                s += m_cards[i].ToString() + "; ";
            return s;
        }
    }  // end of class Cards
}
