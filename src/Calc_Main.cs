/*
 * Routes a request for hand statistics by how many cards are known. Two hole cards go to a
 * preloaded preflop table, five cards to the multi-threaded flop evaluator, and six or seven to
 * the single-threaded evaluator on the first shared Flop_Calc. Simulation calls go to one
 * RND_Simulation_Main, created on first use and kept. Create_New is the entry point: it returns
 * null when the preflop table cannot be loaded, and it fills the static Flop_Calc array that
 * GetPreflop needs for any five-to-seven card request.
 */
namespace TexHold_Core
{
    public class Calc_Main
    {
        Preflop_List m_Preflops;

        // for Callbacks
        RND_Simulation_Main m_rndSim;

        public Calc_Main()
        {
            LoadPreflops();
        }

        private bool LoadPreflops()
        {
            m_Preflops = Preflop_List.GetMyPreflops();
            if (m_Preflops == null)
            {
                return false;
            }
            return true;
        }

        public bool IsOK()
        {
            if (m_Preflops == null)
            {
                return false;
            }
            return true;
        }

        public int GetMinBestHands(Preflop_Cards preflop, Poker_Card[] cardArr, int nNrOpp)
        {
            if (m_rndSim == null)
            {
                m_rndSim = new RND_Simulation_Main();
            }
            return m_rndSim.GetMinBestHands(preflop, cardArr, nNrOpp);
        }

        public WTL GetSimulationWTL(Preflop_Cards preflop, Poker_Card[] cardArr, int nNrOpp, int nNrBestHands, int nSimCount)
        {
            if (m_rndSim == null)
            {
                m_rndSim = new RND_Simulation_Main();
            }
            WTL wtlRet = m_rndSim.GetSimulationWTL(preflop, cardArr, nNrOpp, nNrBestHands, nSimCount);
            return wtlRet;
        }

        public Preflop_Cards GetPreflop(Poker_Card[] cardArr)
        {
            if (cardArr == null)
            {
                return null;
            }
            Preflop_Cards pfc = null;
            // Any other length, including three or four cards, returns null.
            switch (cardArr.Length)
            {
                case 2: // HiLow.
                    pfc = m_Preflops.GetPreflop_HiL(cardArr[0], cardArr[1]);
                    break;
                case 5: // Flop has Preflop += 3 cards.
                    pfc = Flop_Calc.Calc_MT(cardArr);
                    break;
                case 6: // Turn has Preflop += 4 cards. - stright calc, very expensive.
                    pfc = Flop_Calc.m_fcArr[0].Calc_ST(cardArr);
                    break;
                case 7: // River has Preflop += 5 cards. - stright calc, very expensive.
                    pfc = Flop_Calc.m_fcArr[0].Calc_ST(cardArr);
                    break;
                default:
                    return null;
            }
            return pfc;
        }

        public static Calc_Main Create_New()
        {
            Calc_Main main = new Calc_Main();
            if (!main.IsOK())
            {
                return null;
            }
            Flop_Calc.InitFlopCalcArray();
            return main;
        }

    }
}
