/*
 * Checks lower-level dictation rules. These cover how result status bits become LvcsrResponse
 * flags and how LvcsrAPICallbacks.OnResult reads a native result buffer. They also cover how
 * replacement rules rewrite vocabulary items, and how LVCSRRichTextBox moves word positions with
 * edits and groups spoken numbers. Buffer builds the unmanaged structures that OnResult reads:
 * tResultWord records laid out one after another, and a tResultBufferType pointing at them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using cz.jaldefen.drariza.LVCSR.API;
using cz.jaldefen.drariza.LVCSR.APITypes;
using cz.jaldefen.drariza.LVCSR.OtherTypes;
using Xunit;

namespace Companions.Tests
{
    [Collection("engine")]
    public class DictationRulesTests
    {
        [Fact]
        public void ResultStatusBitsBecomeFlags()
        {
            // Each constant is a separate bit, so the OR sets exactly these two flags and the
            // other three stay false.
            LvcsrResponse r = new LvcsrResponse(null, LvcsrResponse.SILENCE_THRESHOLD | LvcsrResponse.RECORDING, 0, 0);
            Assert.True(r.sSilenceThreshold);
            Assert.True(r.sRecording);
            Assert.False(r.sResultBroken);
            Assert.False(r.sDecoderChange);
            Assert.False(r.sResultSame);
            r = new LvcsrResponse(null, LvcsrResponse.RESULT_BROKEN | LvcsrResponse.DECODER_CHANGE | LvcsrResponse.RESULT_SAME, 0, 0);
            Assert.True(r.sResultBroken && r.sDecoderChange && r.sResultSame);
            Assert.False(r.sRecording || r.sSilenceThreshold);
        }

        /// <summary>
        /// Returns an unmanaged tResultBufferType with the given source name and one word per id;
        /// word i spans frames 10*i to 10*i+8.
        /// </summary>
        private static IntPtr Buffer(string aSource, params int[] aWordIds)
        {
            int wordSize = Marshal.SizeOf(typeof(tResultWord));
            // At least one record is allocated, so a call with no ids still gets a valid pointer.
            IntPtr words = Marshal.AllocHGlobal(Math.Max(1, aWordIds.Length) * wordSize);
            for (int i = 0; i < aWordIds.Length; i++)
                Marshal.StructureToPtr(new tResultWord { dPosteriorProbability = 0.5, lStartTime = 10 * i, lEndTime = 10 * i + 8, lWordID = aWordIds[i] }, new IntPtr(words.ToInt64() + i * wordSize), false);
            tResultBufferType rb = new tResultBufferType();
            Array.Copy(Encoding.UTF8.GetBytes(aSource), rb.apchSourceName, aSource.Length);
            rb.iStatus = LvcsrResponse.RECORDING;
            rb.lWordNumber = aWordIds.Length;
            rb.pstWords = words;
            // A fixed first-word index of 2, which the test expects to come back unchanged.
            rb.lFirstWordIdx = 2;
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(tResultBufferType)));
            Marshal.StructureToPtr(rb, buffer, false);
            return buffer;
        }

        [Fact]
        public void OnResultDropsAResultWithoutASourceAndReadsTheWordsOfOthers()
        {
            LvcsrAPICallbacks callbacks = new LvcsrAPICallbacks();
            List<LvcsrResponse> received = new List<LvcsrResponse>();
            callbacks.OnResultEvent += (s, r) => received.Add(r);

            // A result with an empty source name raises no event.
            callbacks.OnResult(Buffer("", 1));
            Assert.Empty(received);

            callbacks.OnResult(Buffer("/tmp/rec.wav", 4, 7, 9));
            LvcsrResponse res = Assert.Single(received);
            Assert.Equal("/tmp/rec.wav", res.sSource);
            Assert.Equal(2, res.lFirstWordIdx);
            Assert.Equal(new[] { 4, 7, 9 }, Array.ConvertAll(res.Words, w => w.lWordID));
            // Word 2 ends at frame 10*2+8 = 28, and its end time of 0.28 shows 100 frames per
            // second (28 / 100).
            Assert.Equal(28, res.Words[2].lEndFrame);
            Assert.Equal(0.28, res.Words[2].lEndTime, 5);
        }

        [Fact]
        public void ReplaceWordsChangeThePrintedFormAndCountOnlyFoundRules()
        {
            Vocabulary v = new Vocabulary();
            v.Items = new[] { new VocabularyItem("den"), new VocabularyItem("fotka"), new VocabularyItem("pes") };
            v.LengthPrimary = 3;
            v.GenerateNameHashtable();
            v.ReplaceWords = new List<ReplaceWord> {
                new ReplaceWord { lWordText = "chybí", lUserText = "x" },
                new ReplaceWord { lWordText = "fotka", lUserText = "fotografie" } };
            v.ReplaceWordsSystem = new List<ReplaceWord> { new ReplaceWord { lWordText = "pes", lUserText = "", bPrintWord = false } };
            // The "chybí" rule matches no item and is not counted, so "fotka" gets index 0 and the
            // printed form "fotografie". The system rule on "pes" gives -2 and hides the word, and
            // "den", with no rule, keeps -1.
            v.ProcessReplaceWords(true);
            Assert.Equal(0, v[1].iReplaceWordIndex);
            Assert.Equal("fotografie", v[1].chWord);
            Assert.Equal(-2, v[2].iReplaceWordIndex);
            Assert.False(v[2].bPrintWord);
            Assert.Equal(-1, v[0].iReplaceWordIndex);

            v.ReplaceWords.Clear();
            // With the user list emptied, the earlier replacement is undone: "fotka" returns and
            // its index goes back to -1.
            v.ProcessReplaceWords(false);
            Assert.Equal("fotka", v[1].chWord);
            Assert.Equal(-1, v[1].iReplaceWordIndex);
        }

        [Fact]
        public void WordPositionsFollowAnEdit()
        {
            using (Dictation d = new Dictation())
            {
                d.Box.Text = "aa bb cc dd";
                int[] starts = { 0, 3, 6, 9 };
                // Words start at offsets 0, 3, 6 and 9, each two characters long, matching the
                // text above.
                foreach (int s in starts) d.Box.finalWords.Add(new Word { lStartPosition = s, lLength = 2 });

                d.Box.Select(3, 2);
                // Replacing "bb" at 3..5 with four characters adds 2: the words after it move from
                // 6 and 9 to 8 and 11, and the replaced word's start becomes -2.
                d.Box.ReplaceSelection("xxxx", true);
                Assert.Equal("aa xxxx cc dd", d.Box.Text);
                Assert.Equal(new[] { 0, -2, 8, 11 }, d.Box.finalWords.ConvertAll(w => w.lStartPosition).ToArray());

                // This call moves only the word at 8 back by one, to 7; the word at 11 and the
                // replaced word keep their positions.
                d.Box.UpdateWordIndexes(8, -1, 0, 3);
                Assert.Equal(new[] { 0, -2, 7, 11 }, d.Box.finalWords.ConvertAll(w => w.lStartPosition).ToArray());
            }
        }
    
        [Fact]
        public void NumberWordsAreJoinedIntoAGroupedNumber()
        {
            using (Dictation d = new Dictation())
            {
                int silences = 0;
                // A space as the group separator gives "22 005" rather than "22005".
                d.Box.NUMBER_DELIMITER = ' ';
                d.Box.SilenceTresholdReached += delegate (ref LvcsrResponse r) { silences++; return true; };
                d.Box.RecordingStarted();
                LvcsrAPI.StartRecording(System.IO.Path.GetTempPath(), new int[2], false, null);
                // Twenty-two thousand five is 22 * 1000 + 5 = 22005, which is written with the
                // separator and follows the capitalized first word.
                d.Say("je dvacet dva tisíce pět");
                Dictation.WaitFor(() => silences == 1);
                LvcsrAPI.StopRecording(false);
                // Trimmed because the dictated text ends with a line break.
                Assert.Equal("Je 22 005", d.Box.Text.Trim());
            }
        }
    }
}
