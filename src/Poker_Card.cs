/*
 * Represents one playing card as a rank and a suit, and gives it text forms, a fixed slot in a
 * 52-card deck and binary serialization. Rank and suit are plain public ints with no range checks,
 * so callers must keep rank in 2..14 and suit in 0..3. MakeOneDeck and GetDeckIdx depend on the
 * same rank-major ordering, and the serialization pair depends on matching key names.
 */
using System;
using System.Runtime.Serialization;

namespace TexHold_Core
{
    // Poker-Karte enthält nichts von Winkey o.ä.
    [Serializable]
    public class Poker_Card : ISerializable
    {
        #region Binary Serialization
        // Quelle: http://www.codeproject.com/csharp/serialization.asp

        public Poker_Card(SerializationInfo info, StreamingContext ctxt)    // Deserialize -aufruf
        {
            // Restores the two fields under the same key names that GetObjectData writes; renaming
            // either key breaks reading data saved earlier.
            m_rank = (int)info.GetValue("m_rank", typeof(int));
            m_cs = (int)info.GetValue("m_cs", typeof(int));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt) // Serialize - Aufruf
        {
            info.AddValue("m_rank", m_rank);
            info.AddValue("m_cs", m_cs);
        }
        #endregion

        #region data
        public const int cMinRank = 2;
        public const int cMaxRank = 14;
        /// <summary>
        /// A size of 15 lets a rank index count arrays directly; slots 0 and 1 stay unused.
        /// </summary>
        public const int cRankCount = 15;

        public const int csKreuz = 0;
        public const int csPik = 1;
        public const int csKaro = 2;
        public const int csHerz = 3;

        public const int csCount = 4;

        public const int cCardsInDeck = 52;

        public int m_cs;
        public int m_rank = cMinRank;
        #endregion

        public Poker_Card()
        {
            m_rank = cMinRank;
            m_cs = csKreuz;
        }
        /// <summary>
        /// Copies this card into c, not the other way round.
        /// </summary>
        public void Copy2(Poker_Card c)
        {
            c.m_rank = m_rank;
            c.m_cs = m_cs;
        }
        public bool SameCard(Poker_Card c)
        {
            if ((c.m_rank == m_rank) && (c.m_cs == m_cs)) return true;
            return false;
        }
        public string GetStrRank()
        {
            string s = null;
            switch (m_rank)
            {
                case 11: s = "J"; break;
                case 12: s = "Q"; break;
                case 13: s = "K"; break;
                case 14: s = "A"; break;
                // Ranks 2 to 10 print as their number, and so does any out-of-range rank.
                default: s = m_rank.ToString(); break;
            }
            return s;
        }
        public string GetStrSuit()
        {
            string s = "";
            switch (m_cs)
            {
                // ♣ ♦ ♥ ♠
                case csKreuz: s = "♣"; break;
                case csPik: s = "♠"; break;
                case csKaro: s = "♦"; break;
                case csHerz: s = "♥"; break;
            }
            return s;
        }
        #region ToString-Stuff
        /// <summary>
        /// Long form such as "A-Herz", using the suit constant names; ToString gives the short form
        /// with a suit symbol.
        /// </summary>
        public string ToString2()
        {
            string s = "";

            s = GetStrRank() + "-";

            switch (m_cs)
            {
                case csKreuz: s += "Kreuz"; break;
                case csPik: s += "Pik"; break;
                case csKaro: s += "Karo"; break;
                case csHerz: s += "Herz"; break;
            }
            return s;
        }
        public override string ToString()
        {
            string s = "";

            s = GetStrRank();
            s += GetStrSuit();

            return s;
        }
        #endregion
        public static Poker_Card[] MakeOneDeck()
        {
            Poker_Card[] cards = null;

            cards = new Poker_Card[cCardsInDeck];
            int i = 0;
            for (i = 0; i < cCardsInDeck; i++)
                cards[i] = new Poker_Card();

            int cnt = -1;
            // Rank-major fill: the four suits of rank 2 take slots 0..3, rank 3 takes 4..7, and so
            // on up to the aces at 48..51.
            for (int iRank = cMinRank; iRank <= cMaxRank; iRank++)
                for (int iCs = 0; iCs <= 3; iCs++)
                {
                    cnt++;
                    cards[cnt].m_rank = iRank;
                    cards[cnt].m_cs = iCs;
                }

            return cards;
        }
        /// <summary>
        /// Inverse of MakeOneDeck's order: the ace of hearts gives (14-2)*4+3 = 51, and the two of
        /// clubs gives 0.
        /// </summary>
        public static int GetDeckIdx(Poker_Card c)
        {
            // Rank-Min(Rank)=1 --> csCount 
            int iRet = (c.m_rank - cMinRank) * csCount + c.m_cs;
            return iRet;
        }
        public static bool Test_GetDeckIdx()
        {
            // Passes only if every card of a freshly built deck maps back to its own slot.
            Poker_Card[] arrDeck = MakeOneDeck();

            for (int i = 0; i < arrDeck.Length; i++)
            {
                int actIdx = GetDeckIdx(arrDeck[i]);
                if (actIdx != i)
                    return false;
            }
            return true;
        }
    }
}
