/*
 * Draws random integers, mainly sets of distinct values in [0, maxValue) such as card indices,
 * from one Random shared by all instances. The flag array bArr marks values already taken, and
 * callers may keep it across calls so later draws avoid earlier ones. The two static tests make
 * many draws and show per-value counts in message boxes for a visual uniformity check.
 */
using System;
using System.Windows.Forms;

namespace TexHold_Core
{
    public class Random_Func
    {
        #region Data
        /// <summary>
        /// Created by the first constructor call and reused by every later instance.
        /// </summary>
        static Random s_rnd;
        #endregion

        public Random_Func()
        {
            if (null == s_rnd)
                s_rnd = new Random();
        }

        public int Next(int maxValue)
        {
            return s_rnd.Next(maxValue);
        }

        /// <summary>
        /// Picks the first value freely. For each further slot it draws from the remaining range
        /// size maxValue-i, shifts that number up once for each earlier pick at or below it, then
        /// walks upward past any slot still taken, wrapping to 0. bArr needs at least maxValue
        /// entries, and nRetArr may hold no more than maxValue.
        /// </summary>
        public void Next_OLD(int maxValue, bool[] bArr, int[] nRetArr)
        {
            int i = 0;
            int j = 0;
            int cnt = nRetArr.Length;

            for (i = 0; i < maxValue; i++)
                bArr[i] = false;

            nRetArr[0] = s_rnd.Next(maxValue);
            bArr[nRetArr[0]] = true;

            int eine_neue_Zahl = -1;
            int FreieIndexPos = -1;

            for (i = 1; i < cnt; i++)
            {
                eine_neue_Zahl = s_rnd.Next(maxValue - i);  // i = Anzahl bereits benutzter Karten

                FreieIndexPos = eine_neue_Zahl;
                for (j = 0; j < i; j++)
                {
                    if (nRetArr[j] <= eine_neue_Zahl)
                        FreieIndexPos++;
                }

                // wander im Wert nach oben, bis ein "freier" Wert gefunden wird.
                while (bArr[FreieIndexPos])
                {
                    FreieIndexPos++;
                    if (FreieIndexPos == maxValue)
                        FreieIndexPos = 0;
                }

                nRetArr[i] = FreieIndexPos;
                bArr[FreieIndexPos] = true;
            }
        }

        /// <summary>
        /// Rejection sampling: redraws until a value not yet marked in bArr comes up, then marks
        /// it. With bResetBArray false the existing marks stay, so values taken by earlier calls
        /// are excluded. At least nRetArr.Length values must still be free, or a redraw loop never
        /// ends.
        /// </summary>
        public void Next(int maxValue, bool[] bArr, int[] nRetArr, bool bResetBArray)
        {
            // nRetArr[0..cnt], cnt = nRetArr.Length
            int i = 0;
            int cnt = nRetArr.Length;

            /* Reset bArr[], falls erforderlich
             * Dann ist Variable bResetBArray=true
             */
            if (bResetBArray)
            {
                i = 0;
                while (i < maxValue)
                    bArr[i++] = false;
            }

            int c = -1;  // zufällige Ziehung
            c = s_rnd.Next(maxValue);

            // falls bResetBArray = false, müssen wir Ziehung mehrfach installieren
            if (false == bResetBArray)
                while (bArr[c])  // sollte in den meisten Fällen nicht ziehen
                    c = s_rnd.Next(maxValue);

            nRetArr[0] = c;
            bArr[nRetArr[0]] = true;

            for (i = 1; i < cnt; i++)
            {
                c = s_rnd.Next(maxValue);
                while (bArr[c])  // sollte in den meisten Fällen nicht ziehen
                    c = s_rnd.Next(maxValue);
                nRetArr[i] = c;
                bArr[c] = true;
            }
        }
        /// <summary>
        /// Convenience form that uses a fresh all-false array and returns nCount distinct values,
        /// so nCount must not exceed maxValue.
        /// </summary>
        public int[] Next(int maxValue, int nCount)
        {
            int i = 0;
            int[] nRetArr;

            nRetArr = new int[nCount];
            for (i = 0; i < nCount; i++)
                nRetArr[i] = -1;

            bool[] bArr = new bool[maxValue];

            Next(maxValue, bArr, nRetArr, true);

            return nRetArr;
        }  // GetRndHandsValues Handkarten ermitteln ENDE 
        
        /// <summary>
        /// True only if every value lies in [0, maxValue) and none repeats.
        /// </summary>
        bool NextRet_OK(int maxValue, int[] nRetArr)
        {
            int i;
            for (i = 0; i < nRetArr.Length; i++)
            {
                if (nRetArr[i] <0)
                    return false;

                if (nRetArr[i]>= maxValue)
                    return false;
            }

            bool[] bArr = new bool[maxValue];
            
            for (i = 0; i < maxValue; i++)
                bArr[i] = false;

            for (i = 0; i < nRetArr.Length; i++)
            {
                if (true == bArr[nRetArr[i]])
                    return false;
                bArr[nRetArr[i]] = true;
            }

            return true;
        }

        /// <summary>
        /// 10,000,000 deals of 13 from 52 give 130,000,000 draws, so each card should be counted
        /// near 2,500,000. Returns false on the first invalid deal.
        /// </summary>
        public static bool Test_Next()
        {
            Random_Func rnd = new Random_Func();

            int count = Poker_Card.cCardsInDeck;
            int cnt = 13;
            int i;
            int j;

            bool[] arr = new bool[count];
            
            int[] nRetArr = new int[cnt];
            int[] countPerCard = new int[count];

            for (i = 0; i < count; i++)
                countPerCard[i] = 0;

            GlobalFunc.StopWatch_Start();
            const int nCount = 10000000;

            for (i = 0; i < nCount; i++)
            {
                rnd.Next(count, arr, nRetArr, true);
                if (false == rnd.NextRet_OK(count, nRetArr))
                    return false;                
                for (j = 0; j < cnt; j++)
                    countPerCard[nRetArr[j]]++;                
            }
            GlobalFunc.StopWatch_Stop_MB();

            string s = "";
            for (i = 0; i < count; i++)
            {
                s += countPerCard[i];
                s += "\r\n";
            }

            MessageBox.Show(s);

            return true;
        }

        /// <summary>
        /// Single draws reach the same expected count: 130,000,000 / 52 = 2,500,000 per card.
        /// </summary>
        public static bool Test_RndSimple()
        {
            Random_Func rnd = new Random_Func();

            int count = Poker_Card.cCardsInDeck;
            int i = 0;
            int n = 0;

            int[] countPerCard = new int[count];

            for (i = 0; i < count; i++)
                countPerCard[i] = 0;

            for (i = 0; i < 130000000; i++)
            {
                n = rnd.Next(count);
                countPerCard[n]++;
            }
            
            string s = "";
            for (i = 0; i < count; i++)
            {
                s += countPerCard[i];
                s += "\r\n";
            }
            MessageBox.Show(s);

            return true;
        }
    }
}
