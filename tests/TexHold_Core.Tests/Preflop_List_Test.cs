/*
 * Writes the 169 starting-hand classes into six files and checks Merge against them. A full set
 * must produce an All.dat that reads like the embedded list; a set missing one class must be
 * refused, with no All.dat written. Each test works in its own random temp directory and deletes
 * it afterwards.
 */
using System.IO;
using TexHold_Core;
using Xunit;
using static TexHold_Core.Tests.Test_Cards;

namespace TexHold_Core.Tests
{
    public class Preflop_List_Test
    {
        /// <summary>
        /// Writes the 169 classes of dat2.dat beside the assembly into 1.dat..6.dat, leaving out
        /// nLeftOut of them, and merges them.
        /// </summary>
        static bool SplitAndMerge(string strDir, int nLeftOut)
        {
            Preflop_List pflAll = new Preflop_List();
            Assert.True(pflAll.ReadFromFile());
            Assert.Equal(169, pflAll.m_listPreflops.Count);
            Directory.CreateDirectory(strDir);
            for (int i = 1; i <= 6; i++)
            {
                Preflop_List pfl = new Preflop_List();
                // Round-robin: file i takes entries i-1, i+5, i+11 and so on. With nLeftOut = 1
                // the limit drops to 168, so entry 168, which would go to 1.dat, is in no file.
                for (int j = i - 1; j < pflAll.m_listPreflops.Count - nLeftOut; j += 6)
                    pfl.Add(pflAll.m_listPreflops[j]);
                Assert.True(pfl.WriteToFile(Path.Combine(strDir, i + ".dat")));
            }
            // Merge reads the six files from the directory and reports success.
            return Preflop_List.Merge(strDir);
        }

        [Fact]
        public void Merge_WritesAllDatThatReadsLikeTheEmbeddedList()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "TexHold_Merge_" + Path.GetRandomFileName());
            Assert.True(SplitAndMerge(strDir, 0));

            Preflop_List pfl = Preflop_List.GetMyPreflops(Path.Combine(strDir, "All.dat"));
            // The 169 classes expand to C(52,2) = 1326 hole pairs.
            Assert.Equal(1326, pfl.m_listPreflops.Count);
            Poker_Card[] arrCards = Cards("Kd Qd");
            Preflop_Cards pfcFile = pfl.GetPreflop_HiL(arrCards[0], arrCards[1]);
            Preflop_Cards pfcEmbedded = Preflop_List.GetMyPreflops().GetPreflop_HiL(arrCards[0], arrCards[1]);
            // Kd Qd must carry the same counts and position whether read from All.dat or from the
            // embedded list.
            Assert.Equal(pfcEmbedded.m_wtl.m_nWin, pfcFile.m_wtl.m_nWin);
            Assert.Equal(pfcEmbedded.GetMyPos_Str(), pfcFile.GetMyPos_Str());
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void Merge_RefusesAnIncompleteSet()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "TexHold_Merge_" + Path.GetRandomFileName());
            Assert.False(SplitAndMerge(strDir, 1));
            Assert.False(File.Exists(Path.Combine(strDir, "All.dat")));
            Directory.Delete(strDir, true);
        }
    }
}
