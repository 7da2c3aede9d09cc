/*
 * Holds one two-card starting hand, stored with the higher rank first, together with its
 * win/tie/loss tally. For the player's own hand it also holds a list of opponent hands and their
 * rank positions. Evaluators fill the tally and the opponent list, sort the list with CompareTwo
 * and then call CalcMyPos, which first numbers the opponents by return and then places this hand
 * among them. The class serializes its cards, tally and opponent list, and BuildKeyOpt1 packs both
 * ranks and the suit relation to another hand into one number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TexHold_Core
{
    [Serializable]
    public class Preflop_Cards : ISerializable
    {
        // order for hi and low is important, that done CopyFrom method.
        public Poker_Card m_cardHi;
        public Poker_Card m_cardLow;
        public WTL m_wtl;

        // optimization 1.
        public UInt64 m_nKeyOpt1;

        public List<Preflop_Cards> m_listOpponents;
        /// <summary>
        /// Position among all hands, with 1 as the first place; -1 until CalcMyPos sets it. It is
        /// not serialized, so a deserialized object starts again at -1.
        /// </summary>
        public int m_nMyPos = -1;

        #region Serialization
        public Preflop_Cards(SerializationInfo info, StreamingContext ctxt)
        {
            m_cardHi = (Poker_Card)info.GetValue("m_cardHi", typeof(Poker_Card));
            m_cardLow = (Poker_Card)info.GetValue("m_cardLow", typeof(Poker_Card));
            m_wtl = (WTL)info.GetValue("m_wtl", typeof(WTL));
            m_listOpponents = (List<Preflop_Cards>)info.GetValue("m_listOpponents", typeof(List<Preflop_Cards>));
            // An empty list read back becomes null, matching GetObjectData writing a null list as
            // an empty one, so a null list survives the round trip.
            if (m_listOpponents.Count <= 0)
            {
                m_listOpponents = null;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // Replaces a null list with an empty one on this object itself, so m_listOpponents is
            // non-null after serializing.
            if (m_listOpponents == null)
            {
                m_listOpponents = new List<Preflop_Cards>();
            }
            info.AddValue("m_cardHi", m_cardHi);
            info.AddValue("m_cardLow", m_cardLow);
            info.AddValue("m_wtl", m_wtl);
            info.AddValue("m_listOpponents", m_listOpponents);
        }
        #endregion
        
        
        
        public Preflop_Cards(Poker_Card c1, Poker_Card c2)
        {
            m_wtl = new WTL();
            m_cardHi = new Poker_Card();
            m_cardLow = new Poker_Card();
            m_listOpponents = null;
            CopyFrom(c1, c2);
        }

        public void CopyFrom(Poker_Card c1, Poker_Card c2)
        {
            // With equal ranks, as in a pair, c2 goes to m_cardHi and c1 to m_cardLow.
            if (c1.m_rank > c2.m_rank)
            {
                c1.Copy2(m_cardHi);
                c2.Copy2(m_cardLow);
            }
            else
            {
                c2.Copy2(m_cardHi);
                c1.Copy2(m_cardLow);
            }
            m_wtl.Reset();
            m_nKeyOpt1 = 0;
        }

        /// <summary>
        /// Returns true when this hand shares a card with either given card, as judged by SameCard.
        /// </summary>
        public bool IsSimilar(Poker_Card c1, Poker_Card c2)
        {
            if (m_cardHi.SameCard(c1))
            {
                return true;
            }
            if (m_cardHi.SameCard(c2))
            {
                return true;
            }
            if (m_cardLow.SameCard(c1))
            {
                return true;
            }
            if (m_cardLow.SameCard(c2))
            {
                return true;
            }
            return false;
        }

        public bool IsSimilar(Preflop_Cards preflop)
        {
            return IsSimilar(preflop.m_cardHi, preflop.m_cardLow);
        }

        public override string ToString()
        {
            string str = "";
            str += m_cardHi.ToString() + "; ";
            str += m_cardLow.ToString();
            return str;
        }

        public void ResetWTL()
        {
            m_wtl.Reset();
        }

        /// <summary>
        /// The list is created on the first add; the opponent object itself is stored in it.
        /// </summary>
        public bool AddOpponent(Preflop_Cards pfcOpponent)
        {
            if (m_listOpponents == null)
            {
                m_listOpponents = new List<Preflop_Cards>();
            }
            m_listOpponents.Add(pfcOpponent);
            return true;
        }

        /// <summary>
        /// Numbers opponents from the last list element backwards, starting at 1. Equal returns
        /// share the position of the first hand in their group, so returns walked as 0.8, 0.5, 0.5,
        /// 0.2 get positions 1, 2, 2, 4.
        /// </summary>
        private bool CalcOppPos()
        {
            // assume already sorted.
            int nPos = 1;
            int nPosTie = 1;
            double dReturn = -1000;
            double dLastReturn = -1000;

            for (int i = (m_listOpponents.Count - 1); i >= 0; i--)
            {
                Preflop_Cards opp = m_listOpponents[i];
                dReturn = opp.m_wtl.GetReturn();
                if (dReturn == dLastReturn)
                {
                    opp.m_nMyPos = nPosTie;
                }
                else
                {
                    opp.m_nMyPos = nPos;
                    nPosTie = nPos;
                }
                dLastReturn = dReturn;
                nPos++;
            }
            return true;
        }

        public bool CalcMyPos(bool bAgainstMyHand)
        {
            if (m_listOpponents == null)
            {
                return false;
            }
            if (m_listOpponents.Count <= 0)
            {
                return false;
            }
            // assume already sorted.
            if (!CalcOppPos())
            {
                return false;
            }
            double dReturn = -1000;
            double dMyReturn = 0;
            // When bAgainstMyHand is true, my return stays 0 and positions are found for a return
            // of 0; otherwise this hand's own return is used.
            if (!bAgainstMyHand)
            {
                dMyReturn = m_wtl.GetReturn();
            }
            bool bFound = false;
            for (int i = (m_listOpponents.Count - 1); i >= 0; i--)
            {
                Preflop_Cards opp = m_listOpponents[i];
                dReturn = opp.m_wtl.GetReturn();
                if (dReturn == dMyReturn)
                {
                    if (!bFound)
                    {
                        bFound = true;
                        m_nMyPos = opp.m_nMyPos;
                    }
                }
                else if (dMyReturn > dReturn)
                {
                    if (!bFound)
                    {
                        bFound = true;
                        m_nMyPos = opp.m_nMyPos;
                    }
                    opp.m_nMyPos++;
                }
            }
            return true;
        }

        public string GetMyPos_Str()
        {
            // The total counts this hand plus its opponents, for example "2/1082" for a flop
            // evaluated against all 1081 pairs; a null opponent list throws here.
            string str = "" + m_nMyPos + "/" + (m_listOpponents.Count + 1).ToString();
            return str;
        }

        public bool BuildKeyOpt1(Preflop_Cards pfc)
        {
            m_nKeyOpt1 = 0;
            // Rank fields sit at 16^4 and 16^3, with suit flags in bits 0 to 6 below them. A
            // suited hand with high rank 10 and low rank 5 whose suits match pfc's exactly gives
            // 10*65536 + 5*4096 + 1 + 2 = 675843.
            m_nKeyOpt1 += (UInt64)m_cardHi.m_rank * (Math_Games.pow(16, 4));
            m_nKeyOpt1 += (UInt64)m_cardLow.m_rank * (Math_Games.pow(16, 3));
            bool bSameColor = (m_cardHi.m_cs == m_cardLow.m_cs);
            if (bSameColor)
            {
                m_nKeyOpt1 += Math_Games.pow(2, 0);
            }

            // check match of colors.
            // (*) - all 4 match exact.
            // (3) - all but one is different totally (4 combinations)
            // ( ) - only 2 match totally.
            // (2) - only one matchs totally.
            // (1) - two match in opposite style (2 combinations).

            if ((m_cardHi.m_cs == pfc.m_cardHi.m_cs) && (m_cardLow.m_cs == pfc.m_cardLow.m_cs))
            {
                // full match.
                m_nKeyOpt1 += Math_Games.pow(2, 1);
            }
            else if ((m_cardHi.m_cs != pfc.m_cardHi.m_cs) && (m_cardHi.m_cs != pfc.m_cardLow.m_cs) &&
                     (m_cardLow.m_cs != pfc.m_cardHi.m_cs) && (m_cardLow.m_cs != pfc.m_cardLow.m_cs))
            {
                // no match at all.
                m_nKeyOpt1 += Math_Games.pow(2, 2);
            }
            else if ((m_cardHi.m_cs == pfc.m_cardHi.m_cs) && (m_cardLow.m_cs != pfc.m_cardHi.m_cs) &&
                     (m_cardLow.m_cs != pfc.m_cardLow.m_cs))
            {
                //  3 -> 0 - match is 3.
                m_nKeyOpt1 += Math_Games.pow(2, 3);
            }
            else if ((m_cardHi.m_cs == pfc.m_cardLow.m_cs) && (m_cardLow.m_cs != pfc.m_cardHi.m_cs) &&
                     (m_cardLow.m_cs != pfc.m_cardLow.m_cs))
            {
                // 3 -> 1 - match is 3.
                m_nKeyOpt1 += Math_Games.pow(2, 4);
            }
            else if ((m_cardLow.m_cs == pfc.m_cardHi.m_cs) && (m_cardHi.m_cs != pfc.m_cardHi.m_cs) &&
                     (m_cardHi.m_cs != pfc.m_cardLow.m_cs))
            {
                // 3 -> 2 - match is 3.
                m_nKeyOpt1 += Math_Games.pow(2, 5);
            }
            else if ((m_cardLow.m_cs == pfc.m_cardLow.m_cs) && (m_cardHi.m_cs != pfc.m_cardHi.m_cs) &&
                     (m_cardHi.m_cs != pfc.m_cardLow.m_cs))
            {
                // 3 -> 3 - match is 3.
                m_nKeyOpt1 += Math_Games.pow(2, 6);
            }
            // At most one of the six suit-relation flags is added. Cases that no branch covers add
            // none, such as the crossed match where m_cardHi has pfc's low suit and m_cardLow its
            // high suit.
            return true;
        }

        /// <summary>
        /// Orders hands by their tallies through WTL.CompareTwo; this is the comparison used to
        /// sort opponent lists before ranking.
        /// </summary>
        public static int CompareTwo(Preflop_Cards pfc1, Preflop_Cards pfc2)
        {
            return WTL.CompareTwo(pfc1.m_wtl, pfc2.m_wtl);
        }
    }
}
