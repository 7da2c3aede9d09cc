/*
 * Estimates how often a player's two hole cards win, tie or lose against a number of opponents by
 * Monte Carlo trials. GetSimulationWTL stores its arguments in fields and then runs one of two
 * trial loops. The first deals opponents random cards from the rest of the deck. The second picks
 * each opponent's hand from the tail of the player's m_listOpponents list. Each trial fills the
 * unknown board slots, then Add2WTL scores it against the static Preflop_Calc and adds exactly one
 * result to m_wtl. GetMinBestHands reuses the same fields and card-marking helper to size that
 * tail.
 */
namespace TexHold_Core
{
	using System.Collections.Generic;
	///////////////////////////////////////////////////////////////////
	// CLASS:		RND_Simulation_Main
	// PURPOSE:		Compare player's preflop cards to opponents' preflop cards, estimating the odds of winning. 
	//              					
	///////////////////////////////////////////////////////////////////
	public class RND_Simulation_Main
	{
		/// <summary>
		/// Shared by all instances and set on the first construction from the first Flop_Calc
		/// entry, so Flop_Calc.m_fcArr must be filled before any instance is created.
		/// </summary>
		private static Preflop_Calc s_preflopCalc;
		private Preflop_Cards m_preflop;
		/// <summary>
		/// Elements 0 and 1 are the player's hole cards; any further elements are known board
		/// cards, which both trial loops copy into the hand from slot 0.
		/// </summary>
		private Poker_Card[]  m_cardArr;
		private int           m_nNrOpp;
		private int           m_nNrBestHands;
		private int           m_nSimCount;
		private bool          m_bHandsFilter;
		private WTL           m_wtl;
		private Random_Func   m_rndFunc;

		///////////////////////////////////////////////////////////
		// Constructor
		///////////////////////////////////////////////////////////
		public RND_Simulation_Main()
		{
			if (s_preflopCalc == null)
			{
				s_preflopCalc = Flop_Calc.m_fcArr[0].m_preflopCalc;
			}
			m_rndFunc = new Random_Func();
		}

		/// <summary>
		/// Builds a full deck and keeps only cards not in m_cardArr, filling the result in deck
		/// order. The result length assumes every known card is distinct and present in the deck.
		/// </summary>
		private Poker_Card[] GetDeckRest()
		{
			Poker_Card[] pc_all = Poker_Card.MakeOneDeck();
			Poker_Card[] ret_pcArr = new Poker_Card[pc_all.Length - m_cardArr.Length];
			int j = -1;
			for (int i = 0; i < pc_all.Length; i++)
			{
				bool bTryAgain = false;
				for (int k = 0; k < m_cardArr.Length; k++)
				{
					if (m_cardArr[k].SameCard(pc_all[i]))
					{
						bTryAgain = true;
						break;
					}
				}
				if (!bTryAgain)
				{
					j++;
					ret_pcArr[j] = pc_all[i];
				}
			}
			return ret_pcArr;
		}

		/// <summary>
		/// Number of deck positions the random draw may choose from, one per card in GetDeckRest's
		/// result.
		/// </summary>
		private int GetMaxValue_NHF()
		{
			return Poker_Card.cCardsInDeck - m_cardArr.Length;
		}

		/// <summary>
		/// Two cards per opponent plus the missing board cards; for example, with 3 opponents, a
		/// cCardCount of 7 and 5 known cards, this is 6 + 2 = 8 draws per trial.
		/// </summary>
		private int GetCount_NHF() 
		{
			return m_nNrOpp * 2 + (Cards7.cCardCount - m_cardArr.Length);
		}

		/// <summary>
		/// Encodes rank times 16 to the power of m_cs, so rank 5 with m_cs 2 gives 5 * 256 = 1280.
		/// </summary>
		private int MakeCheckKey(Poker_Card c)
		{
			int key = c.m_rank * (int)Math_Games.pow(16ul, c.m_cs);
			return key;
		}

		/// <summary>
		/// Returns false at the first card whose key repeats among the player's cards, the
		/// opponents' cards and the hand's cards; it returns true only when all keys are distinct.
		/// </summary>
		private bool CheckCards(Preflop_Cards preflopPlayer, Preflop_Cards[] preflopOpp, Poker_Hand hand)
		{
			Dictionary<int, int> i_Hash = new Dictionary<int, int>();
			int key = 0;

			key = MakeCheckKey(preflopPlayer.m_cardHi);
			if (i_Hash.ContainsKey(key))
			{
				return false;
			}
			i_Hash.Add(key, key);
			key = MakeCheckKey(preflopPlayer.m_cardLow);
			if (i_Hash.ContainsKey(key))
			{
				return false;
			}
			i_Hash.Add(key, key);

			foreach (Preflop_Cards pc in preflopOpp)
			{
				key = MakeCheckKey(pc.m_cardHi);
				if (i_Hash.ContainsKey(key))
				{
					return false;
				}
				i_Hash.Add(key, key);
				key = MakeCheckKey(pc.m_cardLow);
				if (i_Hash.ContainsKey(key))
				{
					return false;
				}
				i_Hash.Add(key, key);
			}
			foreach (Poker_Card pc in hand.m_cards)
			{
				key = MakeCheckKey(pc);
				if (i_Hash.ContainsKey(key))
				{
					return false;
				}
				i_Hash.Add(key, key);
			}
			return true;
		}

		/// <summary>
		/// One loss against any opponent makes the whole trial a loss and returns at once.
		/// Otherwise any tie makes it a tie, and only clean wins against every opponent count as a
		/// win.
		/// </summary>
		private void Add2WTL(Preflop_Cards preflopPlayer, Preflop_Cards[] preflopOpp, Poker_Hand hand)
		{
			WTL wtl_opp = new WTL();
			for (int i = 0; i < preflopOpp.Length; i++)
			{
				// The player's counters are cleared before each Compare, so the loss check reads
				// only this opponent's result.
				preflopPlayer.m_wtl.m_nLos = 0;
				preflopPlayer.m_wtl.m_nTie = 0;
				preflopPlayer.m_wtl.m_nWin = 0;

				s_preflopCalc.Compare(preflopPlayer, preflopOpp[i], hand);
				if (preflopPlayer.m_wtl.m_nLos > 0)
				{
					m_wtl.m_nLos++;
					return;
				}
				wtl_opp.m_nTie += preflopPlayer.m_wtl.m_nTie;
				wtl_opp.m_nWin += preflopPlayer.m_wtl.m_nWin;
			}
			if (wtl_opp.m_nTie > 0)
			{
				m_wtl.m_nTie++;
				return;
			}
			m_wtl.m_nWin++;
		}

		/// <summary>
		/// Each trial draws count indices into deckRest. The first 2 * m_nNrOpp indices are
		/// consumed in pairs as opponent hands, and the rest fill board slots nr onward.
		/// </summary>
		private bool GetSimWTL_NHF()
		{
			int maxValue = GetMaxValue_NHF();
			int count = GetCount_NHF();
			Poker_Card[] deckRest = GetDeckRest();
			Poker_Hand pokerHand_sim = new Poker_Hand();
			m_wtl = new WTL();
			int i = 0;
			int k = 0;
			int m = 0;
			bool[] bArr = new bool[maxValue];
			int[] outputArr = new int[count];
			Poker_Card pc0 = new Poker_Card();
			Poker_Card pc1 = new Poker_Card();

			Preflop_Cards preflopPlayer = new Preflop_Cards(m_preflop.m_cardHi, m_preflop.m_cardLow);
			Preflop_Cards[] preflopOpp = new Preflop_Cards[m_nNrOpp];
			for (i = 0; i < m_nNrOpp; i++)
			{
				preflopOpp[i] = new Preflop_Cards(pc0, pc1);
			}
			// nr is the number of known board cards; those slots are copied once here and only
			// later slots are redrawn per trial.
			int nr = m_cardArr.Length - 2;
			if (m_cardArr.Length > 2)
			{
				for (i = 0; i < nr; i++)
				{
					m_cardArr[i + 2].Copy2(pokerHand_sim.m_cards[i]);
				}
			}
			for (i = 0; i < m_nSimCount; i++)
			{
				m_rndFunc.Next(maxValue, bArr, outputArr, true);
				// m is advanced before each use, so outputArr is read from index 0 in order.
				m = -1;
				for (k = 0; k < m_nNrOpp; k++)
				{
					m++;
					pc0 = deckRest[outputArr[m]];
					m++;
					pc1 = deckRest[outputArr[m]];
					preflopOpp[k].CopyFrom(pc0, pc1);
				}
				for (k = nr; k < Poker_Hand.cCardCount; k++)
				{
					m++;
					deckRest[outputArr[m]].Copy2(pokerHand_sim.m_cards[k]);
				}
				Add2WTL(preflopPlayer, preflopOpp, pokerHand_sim);
			}
			return true;
		}

		/// <summary>
		/// Only the missing board cards are drawn at random here, because opponents come from the
		/// opponent list.
		/// </summary>
		private int GetCount_HandsFilter() 
		{
			return Cards7.cCardCount - m_cardArr.Length;
		}

		/// <summary>
		/// Clears every mark, then marks each known card by its deck index so draws skip it.
		/// </summary>
		private void Init_bArr_HandsFilter(bool[] bArr) 
		{
			int i = 0;
			for (i = 0; i < bArr.Length; i++)
			{
				bArr[i] = false;
			}
			int id = -1;
			for (i = 0; i < m_cardArr.Length; i++)
			{
				id = Poker_Card.GetDeckIdx(m_cardArr[i]);
				bArr[id] = true;
			}
		}
		
		/// <summary>
		/// Opponents are drawn by rejection: a listed hand is redrawn while either of its cards is
		/// already marked. After 100000 failed redraws it shows a message and returns false, which
		/// makes the public call return null.
		/// </summary>
		private bool GetSimWTL_HandsFilter()
		{
			// The full deck is used here, so deck indices from GetDeckIdx and from the draw
			// address it directly.
			Poker_Card[] deckRest = Poker_Card.MakeOneDeck();
			Poker_Hand pokerHand_sim = new Poker_Hand();
			m_wtl = new WTL();
			int i = 0;
			int k = 0;
			int m = 0;
			int count = GetCount_HandsFilter();
			int maxValue = Poker_Card.cCardsInDeck;
			bool[] bArr = new bool[maxValue];
			int[] outputArr = new int[count];
			int ot = -1;
			int id1 = -1;
			int id2 = -1;
			int cnt_a = 0;
			Poker_Card pc0 = new Poker_Card();
			Poker_Card pc1 = new Poker_Card();

			Preflop_Cards preflopPlayer = new Preflop_Cards(m_preflop.m_cardHi, m_preflop.m_cardLow);
			Preflop_Cards[] preflopOpp = new Preflop_Cards[m_nNrOpp];
			for (i = 0; i < m_nNrOpp; i++)
			{
				preflopOpp[i] = new Preflop_Cards(pc0, pc1);
			}
			int nr = m_cardArr.Length - 2;
			if (m_cardArr.Length > 2)
			{
				for (i = 0; i < nr; i++)
				{
					m_cardArr[i + 2].Copy2(pokerHand_sim.m_cards[i]);
				}
			}
			for (i = 0; i < m_nSimCount; i++)
			{
				// Marks are reset every trial so the previous trial's opponent and board cards
				// become available again.
				Init_bArr_HandsFilter(bArr);

				// Cards for opponents
				for (k = 0; k < m_nNrOpp; k++)
				{
					ot = m_rndFunc.Next(m_nNrBestHands);
					// Counts from the end of the list, so a draw of 0 selects the last entry and a
					// draw of 2 the third from last.
					ot = m_preflop.m_listOpponents.Count - 1 - ot;
					id1 = Poker_Card.GetDeckIdx(m_preflop.m_listOpponents[ot].m_cardHi);
					id2 = Poker_Card.GetDeckIdx(m_preflop.m_listOpponents[ot].m_cardLow);
					cnt_a = 0;
					while (bArr[id1] || bArr[id2])
					{
						cnt_a++;
						if (cnt_a > 100000)
						{
							System.Windows.Forms.MessageBox.Show("Please increase the quantity/fraction of best opponents.");
							return false;
						}
						ot = m_rndFunc.Next(m_nNrBestHands);
						ot = m_preflop.m_listOpponents.Count - 1 - ot;
						id1 = Poker_Card.GetDeckIdx(m_preflop.m_listOpponents[ot].m_cardHi);
						id2 = Poker_Card.GetDeckIdx(m_preflop.m_listOpponents[ot].m_cardLow);
					}
					bArr[id1] = true;
					bArr[id2] = true;
					preflopOpp[k].CopyFrom(deckRest[id1], deckRest[id2]);
				}

				// Community Cards
				if (count > 0)
				{
					m_rndFunc.Next(maxValue, bArr, outputArr, false);

					m = -1;
					for (k = nr; k < Poker_Hand.cCardCount; k++)
					{
						m++;
						deckRest[outputArr[m]].Copy2(pokerHand_sim.m_cards[k]);
					}
				}
				Add2WTL(preflopPlayer, preflopOpp, pokerHand_sim);
			}
			return true;
		}

		///////////////////////////////////////////////////////////
		// GetSimulationWTL_LowL
		///////////////////////////////////////////////////////////
		private WTL GetSimulationWTL_LowL()
		{
			if (m_bHandsFilter)
			{
				if (!GetSimWTL_HandsFilter())
				{
					return null;
				}
			}
			else
			{
				if (!GetSimWTL_NHF())
				{
					return null;
				}
			}
			return m_wtl;
		}

		///////////////////////////////////////////////////////////
		// GetMinBestHands
		///////////////////////////////////////////////////////////
		public int GetMinBestHands(Preflop_Cards preflop, Poker_Card[] cardArr, int nNrOpp) 
		{
			if (preflop == null)
			{
				return -1;
			}
			m_preflop = preflop;
			m_cardArr = cardArr;
			m_nNrOpp = nNrOpp;

			int maxValue = Poker_Card.cCardsInDeck;
			bool[] bArr = new bool[maxValue];
			Init_bArr_HandsFilter(bArr);
			int id1 = -1;
			int id2 = -1;
			int iSum = 0;
			int nr_needed = 0;
			for (int k = preflop.m_listOpponents.Count - 1; k >= 0; k--)
			{
				nr_needed++;
				id1 = Poker_Card.GetDeckIdx(m_preflop.m_listOpponents[k].m_cardHi);
				id2 = Poker_Card.GetDeckIdx(m_preflop.m_listOpponents[k].m_cardLow);
				if (!bArr[id1] && !bArr[id2])
				{
					iSum++;
					bArr[id1] = true;
					bArr[id2] = true;
					if (iSum >= nNrOpp)
					{
						break;
					}
				}
			}
			return nr_needed;
		}

		///////////////////////////////////////////////////////////
		// GetSimulationWTL
		///////////////////////////////////////////////////////////
		public WTL GetSimulationWTL(Preflop_Cards preflop, Poker_Card[] cardArr, int nNrOpp, int nNrBestHands, int nSimCount)
		{
			if (preflop == null)
			{
				return null;
			}
			m_preflop = preflop;
			m_cardArr = cardArr;
			m_nNrOpp = nNrOpp;
			m_nNrBestHands = nNrBestHands;
			m_nSimCount = nSimCount;

			// The filtered path is chosen only when fewer best hands are requested than the list
			// holds; otherwise opponents are dealt from the remaining deck.
			m_bHandsFilter = nNrBestHands < preflop.m_listOpponents.Count;
			return GetSimulationWTL_LowL();
		}
	}
}
