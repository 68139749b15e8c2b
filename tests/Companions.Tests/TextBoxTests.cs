/*
 * Tests for the dictation text box, each driven through a Dictation helper that dictates a
 * sentence into its Box and is disposed at the end of the test. They cover the find-and-replace
 * dialog, jumping between runs of dots, copy and paste that carries the recognized word records
 * with the text, deleting a selection with Backspace, playback that highlights words, and user
 * vocabularies that feed the engine. Positions are checked against the box's text and its
 * finalWords list, which must stay in step with each other.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using cz.jaldefen.drariza.LVCSR.API;
using SearchableControls;
using cz.jaldefen.drariza.LVCSR.OtherTypes;
using Xunit;

namespace Companions.Tests
{
    /// <summary>
    /// xUnit never runs tests of the same named collection in parallel, so these tests take turns
    /// with any other "engine" test.
    /// </summary>
    [Collection("engine")]
    public class TextBoxTests
    {
        [Fact]
        public void FindSelectsTheNextMatchAndReplaceChangesIt()
        {
            using (Dictation d = new Dictation())
            {
                d.Dictate("to je moje fotka a to je moje auto");
                // "to je " is six characters, so offset 7 is inside the first "moje" (6 to 9), and
                // the dialog opens filled with that word.
                d.Box.Select(7, 0);
                d.Box.findDialog_Show(true);
                FindDialog find = Application.OpenForms.OfType<FindDialog>().Single();
                Assert.Equal("moje", find.SearchText);
                // The dialog's search starts after the word the caret was in.
                find.Search();
                // The search should skip the word under the caret and land on the later "moje".
                int second = d.Box.Text.LastIndexOf("moje");
                Assert.Equal(second, d.Box.SelectionStart);
                Assert.Equal("moje", d.Box.SelectedText);
                find.ReplaceText = "tvoje";
                // Replace returns true when it changed a match; it then moves on to the next
                // match, which wraps round to the first "moje" at offset 6.
                Assert.True(find.Replace());
                Assert.Contains("a to je tvoje auto", d.Box.Text);
                Assert.Equal(6, d.Box.SelectionStart);
                Assert.Equal("moje", d.Box.SelectedText);
                find.Close();
            }
        }

        [Fact]
        public void FindNextCommasSelectsTheNextRunOfDotsAndWrapsAround()
        {
            using (Dictation d = new Dictation())
            {
                d.Dictate("dobrý den");
                // Appended directly rather than dictated, so the box holds one run of five dots
                // and a later run of four.
                d.Box.AppendText("a ..... b ....");
                int first = d.Box.Text.IndexOf("....."), second = d.Box.Text.LastIndexOf("....");
                d.Box.Select(0, 0);
                // Passing true searches forward; the third call wraps back to the first run, and
                // false then searches backward from it, wrapping to the last run.
                d.Box.FindNextCommas(true);
                Assert.Equal(new[] { first, 5 }, new[] { d.Box.SelectionStart, d.Box.SelectionLength });
                d.Box.FindNextCommas(true);
                Assert.Equal(new[] { second, 4 }, new[] { d.Box.SelectionStart, d.Box.SelectionLength });
                d.Box.FindNextCommas(true);
                Assert.Equal(new[] { first, 5 }, new[] { d.Box.SelectionStart, d.Box.SelectionLength });
                d.Box.FindNextCommas(false);
                Assert.Equal(new[] { second, 4 }, new[] { d.Box.SelectionStart, d.Box.SelectionLength });
            }
        }

        [Fact]
        public void CopyThenPasteKeepsTheWordsWithTheText()
        {
            using (Dictation d = new Dictation())
            {
                d.Dictate("dobrý den");
                // Copies the whole dictated text; pasting it at the end must double the word
                // records from 2 to 4.
                d.Box.CopyToClipboard(true);
                d.Box.Select(d.Box.TextLength, 0);
                d.Box.PasteFromClipboard();
                Assert.Equal(4, d.Box.finalWords.Count);
                Assert.Equal("den", d.Box.finalWords[3].chWord);
                // The fourth record must point at the pasted "den", compared ignoring
                // capitalization.
                Assert.Equal("den", d.Box.Text.Substring(d.Box.finalWords[3].lStartPosition, d.Box.finalWords[3].lLength).ToLower());
            }
        }

        [Fact]
        public void BackspaceDeletesTheSelectionAndEndsItsTextUpdate()
        {
            using (Dictation d = new Dictation())
            {
                d.Dictate("dobrý den");
                // The six characters cover the first word and its following space.
                d.Box.Select(0, 6);
                KeyEventArgs back = new KeyEventArgs(Keys.Back);
                // OnKeyDown is protected on Control, so reflection calls it as a real key press
                // would.
                typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(d.Box, new object[] { back });
                Assert.True(back.Handled);
                Assert.StartsWith("den", d.Box.Text);
                // Backspace must not leave the box stuck in a text update after deleting.
                Assert.False(d.Box.TextUpdateInProgress());
            }
        }

        [Fact]
        public void PlaybackHighlightsEachWordInTurnAndRunsToItsEnd()
        {
            using (Dictation d = new Dictation())
            {
                d.Dictate("dobrý den");
                // The main window sets this when the engine reports that it started.
                LvcsrAPI.LVCSRStarted = true;
                d.Box.Select(3, 0);
                List<int> highlighted = new List<int>();
                // Only selection changes made during playback are recorded, so the caret placed
                // before playback is not counted.
                d.Box.SelectionChanged += delegate { if (d.Box.stavSoundPlaying) highlighted.Add(d.Box.SelectionStart); };
                bool ended = false;
                d.Box.SoundPlayEnded += delegate { ended = true; };
                d.Box.PlaySoundOnWords(d.Box.TextLength, 0, true);
                Dictation.WaitFor(() => ended);
                Assert.False(d.Box.stavSoundPlaying);
                // Offsets 0 and 6 are the starts of the two words; after playback ends the caret
                // goes back to where it was.
                Assert.Equal(new[] { 0, 6 }, highlighted.Distinct().ToArray());
                Assert.Equal(3, d.Box.SelectionStart);
            }
        }

        [Fact]
        public void AUserWordReachesTheEngineAndIsRecognizedAndAReplaceWordPrintsItsUserForm()
        {
            using (Dictation d = new Dictation())
            {
                // A user word with its own transcription, so the engine can recognize it.
                UserVocItem item = new UserVocItem { chWord = "Kuba", chAnnotation = " " };
                item.lTranscriptions.Add("kuba");
                List<ReplaceWord> replace = new List<ReplaceWord> { new ReplaceWord { lWordText = "fotka", lUserText = "fotografie" } };
                // The three lists hold replace words, user vocabulary items and an empty third
                // vocabulary, each wrapped in an outer list.
                d.Box.PrepareVocabularies(new List<List<ReplaceWord>> { replace }, new List<List<UserVocItem>> { new List<UserVocItem> { item } }, new List<List<UserVocItem>> { new List<UserVocItem>() });
                d.Dictate("to je Kuba fotka");
                // The word records already hold the replace word's user form, and the text starts
                // with a capital letter.
                Assert.Equal(new[] { "to", "je", "Kuba", "fotografie" }, d.Box.finalWords.ConvertAll(w => w.chWord).ToArray());
                Assert.StartsWith("To je Kuba fotografie", d.Box.Text);
            }
        }
    }
}
