using TexHold_Core;
using Xunit;

// Flop_Calc.m_fcArr and RND_Simulation_Main share state between calls, as in the program that
// loads the library, which calls them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TexHold_Core.Tests
{
    static class Test_Cards
    {
        /// <summary>
        /// "Ah Td 2c" to cards: rank 2-9, T, J, Q, K, A and suit c, s, d, h (Poker_Card.cs* order).
        /// </summary>
        public static Poker_Card[] Cards(string strCards)
        {
            string[] arrStr = strCards.Split(' ');
            Poker_Card[] arrCards = new Poker_Card[arrStr.Length];
            for (int i = 0; i < arrStr.Length; i++)
            {
                arrCards[i] = new Poker_Card();
                arrCards[i].m_rank = "--23456789TJQKA".IndexOf(arrStr[i][0]);
                arrCards[i].m_cs = "csdh".IndexOf(arrStr[i][1]);
            }
            return arrCards;
        }

        public static Poker_Hand Hand(string strCards)
        {
            Poker_Hand hand = new Poker_Hand();
            hand.m_cards = Cards(strCards);
            hand.CalcAll_NoWin();
            return hand;
        }
    }
}
