using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using global::Universal;
using cz.jaldefen.drariza.LVCSR.API;
using cz.jaldefen.drariza.LVCSR.APITypes;
using cz.jaldefen.drariza.LVCSR.OtherTypes;
using LVCSRDiktat.SpellCheckers;
using SearchableControls;
using System.Collections;
namespace LVCSRDiktat {
    /// <summary>
    /// Reuses the update batching and character-format messages of ExtendedRichTextBox, and serves
    /// ISpellCheck through the explicit Select and SelectionStart members near the end of the
    /// class.
    /// </summary>
    public class LVCSRRichTextBox : ExtendedRichTextBox, ISpellCheck {
        /// <summary>
        /// The type of data source the LVCSRRichTextBox currently uses.
        /// </summary>
        public enum SourceType : byte { FILE = 1, SOUND = 2, OFFLINE = 3, NULL = 4 }

        /// <summary>
        /// Color of user words.
        /// </summary>
        public static Color COLOR_USER = Color.Blue;

        /// <summary>
        /// Color of system words.
        /// </summary>
        public static Color COLOR_SYSTEM = Color.Red;

        /// <summary>
        /// Color of normal words.
        /// </summary>
        public static Color COLOR_NORMAL = Color.Black;

        /// <summary>
        /// Color of commands.
        /// </summary>
        public static Color COLOR_COMMAND = Color.Gray;

        /// <summary>
        /// Color of templates.
        /// </summary>
        public static Color COLOR_TEMPLATE = Color.Green;

        /// <summary>
        /// Color of unknown commands.
        /// </summary>
        public static Color COLOR_UNKNOWN_COMMAND = Color.Gray;

        /// <summary>
        /// Color of words not in vocabulary.
        /// </summary>
        public static Color COLOR_NOT_IN_VOC = Color.Gray;

        /// <summary>
        /// Background color of the currently played words.
        /// </summary>
        public Color COLOR_BG_PLAY = System.Drawing.Color.SkyBlue;

        /// <summary>
        /// PublicWord prints a word in COLOR_TEXT_OK when its posterior probability, rounded to two
        /// decimals, reaches TEXT_TRESHOLD, and in COLOR_TEXT_NO otherwise; PrintWords and ClearAll
        /// also reset to COLOR_TEXT_OK.
        /// </summary>
        public Color COLOR_TEXT_OK = Color.Black;
        public Color COLOR_TEXT_NO = Color.Blue;

        /// <summary>
        /// Default treshold for diplaying Postprobability differences.
        /// </summary>
        public double TEXT_TRESHOLD = 0.9;

        /// <summary>
        /// Char delimiter for dispaying numbers.
        /// </summary>
        public char NUMBER_DELIMITER = ' ';

        /// <summary>
        /// Default text font.
        /// </summary>
        public Font TEXT_FONT = new Font("Times New Roman CE", 12f, FontStyle.Regular);

        /// <summary>
        /// Specifies if the word following a colon starts with an upper case letter.
        /// </summary>
        public bool colonUpperCase = true;

        /// <summary>
        /// Specifies if text editing (typing, pressing BACKSPACE and DEL) 
        /// is turned off (or turned on).
        /// </summary>
        private bool editEnabled = true;

        /// <summary>
        /// Specifies if last recognized word may be erased by pressing BACKSPACE.
        /// </summary>
        private bool lastWordDeleteEnabled = true;

        /// <summary>
        /// The type of source we are currently recognizing.<br/><br/>
        /// Value SourceType.NULL means that we aren´t recognizing.
        /// </summary>
        public SourceType nowRecognizing = SourceType.NULL;

        /// <summary>
        /// List of recognized words.<br/><br/>
        /// If result is accessible then the words must always be in this list.
        /// </summary>
        public List<Word> finalWords = new List<Word>();

        /// <summary>
        /// List of Wavs which will be played.
        /// </summary>
        protected List<WavToPlay> wavsToPlay = new List<WavToPlay>();

        /// <summary>
        /// List of Wavs and Wav indexes which will be played. Used for highliting and playing thru text.
        /// </summary>
        protected List<WavToPlayWordIndexes> wavsToPlayIndexes = new List<WavToPlayWordIndexes>();

        /// <summary>
        /// This class holds information about WAVs playing - text position, which wav, etc.
        /// </summary>
        public wavPlayStatsClass wavPlayStats = new wavPlayStatsClass();

        /// <summary>
        /// Constructor of class LVCSRRichTextBox.
        /// </summary>
        public LVCSRRichTextBox() : base() {
            //settings of component
            this.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            // Lets Tab reach this_KeyPress, which lets character 9 through as typed text.
            this.AcceptsTab = true;
            this.DetectUrls = false;
            // Keeps the selection visible while focus is elsewhere, for example while the find
            // dialog is active.
            this.HideSelection = false;
            //other initialization
            this.KeyDown += new KeyEventHandler(this_KeyDown);
            // Handlers for keys, mouse and selection changes are attached here; the recognition
            // callbacks are attached only later, in Initialize.
            this.MouseDown += new MouseEventHandler(this_MouseDown);
            this.KeyPress += new KeyPressEventHandler(this_KeyPress);
            this.KeyUp += new KeyEventHandler(this_KeyUp);
            this.SelectionChanged += new EventHandler(this_SelectionChanged);
            this.GotFocus += new EventHandler(this_GotFocus);
            // Tooltip for word hints; animation and fading are off so it can be moved and hidden
            // on every mouse move without delay.
            myToolTip = new System.Windows.Forms.ToolTip();
            myToolTip.UseAnimation = false;
            myToolTip.UseFading = false;
            // Mouse move and leave show and hide the word hints, and both return at once while
            // HintEnabled is false.
            this.MouseLeave += new EventHandler(recognized_MouseLeave);
            this.MouseMove += new MouseEventHandler(recognized_MouseMove);
        }

        /// <summary>
        /// Initializes This component must be initialized after first usage of API. Otherwise LVCSR.Net.dll is loaded in main thread and causes very time-consuming releasing of API function
        /// </summary>
        /// <param name="aCallbackHandlers">Callbacks from API.</param>
        /// <param name="aStopRecordSound">A stream that does contain stop-recording sound.</param>
        public void Initialize(LVCSRHandlersHolder aCallbackHandlers, Stream aStopRecordSound) {
            // Kept for PrintWords, which rewinds this stream to position 0 before each play, so
            // the stream has to be seekable.
            this.stopRecordSound = aStopRecordSound;
            // findDialog
            this.findDialog = new SearchableControls.FindDialog();
            this.findDialog.ParentControl = this;
            this.findDialog.ReplaceAvailable = true;
            this.findDialog.SearchRegularExpression = null;
            this.findDialog.ReplaceRequested += new SearchableControls.ReplaceEventHandler(this.findDialog_ReplaceRequested);
            this.findDialog.SearchRequested += new SearchableControls.SearchEventHandler(this.findDialog_SearchRequested);
            // Sends a raw window message to the control's handle; reading Handle here also makes
            // WinForms create the handle if it does not exist yet.
            Win32.SendMessage(this.Handle, 1144u, 0u, 0u);
            this.stavSoundPlaying = false;
            // callbackHandlers must be set before CallbacksConnect, which returns without
            // subscribing while it is null.
            this.callbackHandlers = aCallbackHandlers;
            this.CallbacksConnect();
        }

        /// <summary>
        /// Destructor of class LVCSRRichTextBox.
        /// </summary>
        ~LVCSRRichTextBox() {
            // Unsubscribes from the API callbacks, then drops the word list and reports the
            // destruction through SendStatusMessage if anyone listens.
            CallbacksDisconnect();
            this.callbackHandlers = null;
            this.finalWords = null;
            if (this.SendStatusMessage != null) this.SendStatusMessage("Destroyed");
        }

        /// <summary>
        /// Disconnects callbacks.
        /// </summary>
        public void CallbacksDisconnect() {
            // Returns without doing anything when not connected, so calling this twice, or before
            // Initialize, does nothing.
            if (this.callbackHandlers == null) return;
            if (!this.callbackConnected) return;
            // The flag is cleared before unsubscribing, so CallbacksConnect can hook the handlers
            // up again later.
            this.callbackConnected = false;
            // Removing a freshly made delegate works because delegate equality compares target and
            // method, not the instance.
            this.callbackHandlers.clbks.OnResultEvent -= new EventHandler<LvcsrResponse>(this.OnLvcsrResponseHandler);
            this.callbackHandlers.clbks.OnSoundOutputProgressEvent -= new EventHandler<LvcsrSoundOutputProgress>(this.OnLvcsrSoundOutputProgressHandler);
            this.callbackHandlers.clbks.OnStatusEvent -= new EventHandler<LvcsrStatus>(this.OnLvcsrStatusHandler);
        }

        /// <summary>
        /// Connects callbacks.
        /// </summary>
        public void CallbacksConnect() {
            if (this.callbackHandlers == null) return;
            // Guards against subscribing twice, which would deliver each result, status and
            // progress event twice.
            if (this.callbackConnected) return;
            this.callbackConnected = true;
            this.callbackHandlers.clbks.OnResultEvent += new EventHandler<LvcsrResponse>(this.OnLvcsrResponseHandler);
            this.callbackHandlers.clbks.OnSoundOutputProgressEvent += new EventHandler<LvcsrSoundOutputProgress>(this.OnLvcsrSoundOutputProgressHandler);
            this.callbackHandlers.clbks.OnStatusEvent += new EventHandler<LvcsrStatus>(this.OnLvcsrStatusHandler);
        }
        /// <summary>
        /// Set in Initialize; holds the callback source whose clbks events are subscribed and
        /// unsubscribed.
        /// </summary>
        protected LVCSRHandlersHolder callbackHandlers;
        protected bool callbackConnected;

        /// <summary>
        /// Hook that runs after the lost-word check and before the new words are spliced into
        /// finalWords; empty here, so derived classes can read or change the response.
        /// </summary>
        internal virtual void fillResponseData(LvcsrResponse aResponse) {
        }

        /// <summary>
        /// Holds information on current state of sound playing component class.
        /// </summary>
        public bool stavSoundPlaying;

        /// <summary>
        /// Called from API when a result comes.
        /// </summary>
        private void OnLvcsrResponseHandler(object aSrc, LvcsrResponse aResponse) {
            // Results come from the API's thread, so they are marshaled with a synchronous Invoke
            // and handled one at a time in arrival order; a disposed control drops them.
            if (InvokeRequired) {
                EventHandler<LvcsrResponse> del = new EventHandler<LvcsrResponse>(OnLvcsrResponseHandler);
                if (!this.IsDisposed) this.Invoke(del, new object[] { aSrc, aResponse });
                return;
            }
            try {
                // During file recognition the result frame is reported as progress before anything
                // else.
                if (this.nowRecognizing == SourceType.FILE && this.FileProcess != null)
                    this.FileProcess(aResponse.lResultFrame);

                // isM marks a result whose last word carries annotation M! or M>, the commands
                // PrintWords acts on; when the first character is M, the annotation must have at
                // least two characters.
                bool isM = false;
                if (aResponse.Words.Length != 0) {
                    Word lastWord = aResponse.Words[aResponse.Words.Length - 1];
                    if (lastWord.chAnnotation[0] == 'M') if (lastWord.chAnnotation[1] == '!' || lastWord.chAnnotation[1] == '>') isM = true;
                }
                // Throttling: a result that is the same as the last, on the same decoder, while
                // still recording, is dropped when iResultTime is 0 or fewer than iResultTime ms
                // have passed since the last redraw, unless it has words and ends in one of those
                // commands.
                if (aResponse.sResultSame && !aResponse.sDecoderChange && aResponse.sRecording) {
                    if (iResultTime == 0 || (Environment.TickCount - lastTickCount) < iResultTime) {
                        if (aResponse.Words.Length == 0) return;
                        if (!isM) return;
                    }
                }
                // The result starts beyond the words already stored, so there is a gap. Example:
                // firstCurrIndex 10, lastCurrIndex 12, lFirstWordIdx 4 gives 12 - 14 = -2, so two
                // words are missing.
                if (this.lastCurrIndex - (this.firstCurrIndex + aResponse.lFirstWordIdx) < 0) {
                    Console.WriteLine("Ztratili jsme nějaká slova v čase " + aResponse.lResultFrame + ".");

                    // Writes the current word list with its index fields, the text and the
                    // incoming result to three ERROR files under Settings.DirMain for diagnosis.
                    TSave_Words fw = new TSave_Words();
                    fw.Words = this.finalWords;
                    fw.SetAttribute("firstCurrIndex", firstCurrIndex.ToString());
                    fw.SetAttribute("lastCurrIndex", lastCurrIndex.ToString());
                    fw.SetAttribute("firstCurrIndexRTF", firstCurrIndexRTF.ToString());
                    fw.SetAttribute("lastCurrIndexRTF", lastCurrIndexRTF.ToString());
                    fw.SetAttribute("wordCount", finalWords.Count.ToString());
                    ObjectXmlSerializer<TSave_Words>.Save(fw, Utils.GetSafeFileName(Settings.DirMain, "ERROR_FINALWORDS.xml", true, true));

                    File.WriteAllText(Utils.GetSafeFileName(Settings.DirMain, "ERROR_TEXT.txt", true, true), this.Text, Encoding.GetEncoding(1250));

                    fw = new TSave_Words();
                    fw.Words = new List<Word>(aResponse.Words);
                    fw.SetAttribute("sSource", aResponse.sSource);
                    fw.SetAttribute("iStatus", aResponse.iStatus.ToString());
                    fw.SetAttribute("lFirstWordIdx", aResponse.lFirstWordIdx.ToString());
                    ObjectXmlSerializer<TSave_Words>.Save(fw, Utils.GetSafeFileName(Settings.DirMain, "ERROR_RESULT.xml", true, true));
                    
                    Log.Error("Ztratili jsme nějaká slova v čase " + aResponse.lResultFrame + ".");

                    // Puts empty placeholder words with posterior 1 in front of the result to fill
                    // the gap, so the result then starts exactly at lastCurrIndex; in the example
                    // two placeholders are added and lFirstWordIdx becomes 2.
                    List<Word> tmp = new List<Word>(aResponse.Words);
                    for (int i = 0; i < this.firstCurrIndex + aResponse.lFirstWordIdx - this.lastCurrIndex; i++) {
                        Word actWord = new Word();
                        actWord.dPosteriorProbability = 1;
                        actWord.XmlChWordFromServer = "";
                        tmp.Insert(0, actWord);
                    }
                    aResponse.Words = tmp.ToArray();
                    aResponse.lFirstWordIdx = this.lastCurrIndex - this.firstCurrIndex;
                    // Tells the user the gap happened and asks for the log and ERROR files.
                    MessageBox.Show("HA! A je to! pak, ze se to nepovede shodit :). Prosim o poslani Companions.log, Companions_talk.log a 3 souboru ERROR*.* z adresare programu.");
                }
                // Absolute index in finalWords of the first word this result changes.
                int firstIdxRecog = (this.firstCurrIndex + aResponse.lFirstWordIdx);
                // With throttling on, leastIndexTick keeps the smallest lFirstWordIdx seen since
                // the last redraw, so changes from results that were stored but not printed are
                // reprinted as well.
                if (iResultTime != 0) {
                    this.leastIndexTick = Math.Min(this.leastIndexTick, aResponse.lFirstWordIdx);
                    firstIdxRecog = this.firstCurrIndex + this.leastIndexTick;
                }
                while (aResponse.lFirstWordIdx > 0 && this.finalWords.Count > firstIdxRecog && this.finalWords[firstIdxRecog].lStartPosition < 0) firstIdxRecog--;
                // defStartPos is where the rewritten text will begin: the result start for a new
                // utterance, otherwise the old position of the first changed word or, if that
                // index is past the list end, one character after the previous word. Example:
                // previous word at 40 with length 5 gives 46.
                int defStartPos = this.firstCurrIndexRTF;
                if (aResponse.lFirstWordIdx > 0) {
                    if (this.finalWords.Count <= firstIdxRecog) {
                        defStartPos = this.finalWords[firstIdxRecog - 1].lStartPosition + this.finalWords[firstIdxRecog - 1].lLength + 1;
                    } else {
                        defStartPos = this.finalWords[firstIdxRecog].lStartPosition;
                    }
                }
                
                fillResponseData(aResponse);
                // Replaces the old tail of the current result, from firstCurrIndex + lFirstWordIdx
                // up to lastCurrIndex, with the incoming words; the padding above keeps the
                // removal count from going negative.
                this.finalWords.RemoveRange(this.firstCurrIndex + aResponse.lFirstWordIdx, this.lastCurrIndex - (this.firstCurrIndex + aResponse.lFirstWordIdx));
                this.finalWords.InsertRange(this.firstCurrIndex + aResponse.lFirstWordIdx, aResponse.Words);

                // The incoming words have no positions yet; the first word to reprint gets
                // defStartPos because PrintWords reads it to decide where to cut the old text.
                if (aResponse.Words.Length > 0) {
                    this.finalWords[firstIdxRecog].lStartPosition = defStartPos;
                }
                // The current result now ends right after the inserted words.
                this.lastCurrIndex = this.firstCurrIndex + aResponse.lFirstWordIdx + aResponse.Words.Length;
                // raise saved state event
                
                if (this.DocumentSaveStateChanged != null) this.DocumentSaveStateChanged(false, true);
                // Results without a command that arrive within iResultTime of the last redraw are
                // stored but not printed; leastIndexTick makes the next redraw cover them.
                if (!isM && !aResponse.sDecoderChange && aResponse.sRecording) {
                    if (iResultTime != 0 && (Environment.TickCount - lastTickCount < iResultTime)) {
                        return;
                    }
                }
                // Only redraws update the throttle timestamp.
                if (iResultTime != 0) this.lastTickCount = Environment.TickCount;

                // The shown length and the first indexes are captured before PrintWords changes
                // them, so the size change of the printed region can be measured.
                int originalAmountShown = (this.lastCurrIndexRTF - this.firstCurrIndexRTF);
                int oldFirstCurrIdxRTF = this.firstCurrIndexRTF;
                int oldFirstCurIdx = this.firstCurrIndex;
                // PrintWords updates firstCurrIndex, lastCurrIndex and lastCurrIndexRTF through
                // ref, and on a decoder change also firstCurrIndexRTF.
                PrintWords(aResponse, this, ref this.firstCurrIndex, ref this.lastCurrIndex, firstIdxRecog, ref this.lastCurrIndexRTF, this.finalWords);
                // finalMode is set by PrintWords when the utterance ended; it tells the correction
                // hook to do a full update and is then reset.
                UpdateCorrection(firstIdxRecog, this.finalMode);
                this.finalMode = false;
                int newAmountShown = this.lastCurrIndexRTF - oldFirstCurrIdxRTF;

                // delta is how much the printed region grew. Example: it was 100..120 (20 chars)
                // and now ends at 126, so delta is 6.
                int delta = (newAmountShown - originalAmountShown);
                // UpdateWordIndexes below shifts by delta the words after lastCurrIndex that start
                // at or after the old first word's position; the index is clamped to the last
                // word, and an empty list leaves the threshold at 0.
                if (this.finalWords.Count <= oldFirstCurIdx) oldFirstCurIdx = this.finalWords.Count - 1;
                oldFirstCurrIdxRTF = 0;
                if (oldFirstCurIdx >= 0) oldFirstCurrIdxRTF = this.finalWords[oldFirstCurIdx].lStartPosition;
                // Starts the next throttle window from this result's own first index.
                if (iResultTime != 0) leastIndexTick = aResponse.lFirstWordIdx;
                UpdateWordIndexes(oldFirstCurrIdxRTF, delta, this.lastCurrIndex, this.finalWords.Count);

                // A break or a pause in speech ends the current result.
                if (aResponse.sResultBroken || aResponse.sSilenceThreshold) {
                    // GetContext(1) sets contextUpperCase from the word just before the caret, so
                    // the next result knows whether to start with a capital.
                    this.SelectionStart = this.lastCurrIndexRTF;
                    GetContext(1);
                    // On a pause with words, ".\n" is added unless a SilenceTresholdReached
                    // handler returns true; ReplaceSelection keeps word positions in step, and the
                    // next word starts with a capital.
                    if (aResponse.sSilenceThreshold && aResponse.Words.Length > 0) {
                        this.Select(lastCurrIndexRTF, 0);
                        bool silTrs = false;
                        if (SilenceTresholdReached != null) {
                            silTrs = SilenceTresholdReached(ref aResponse);
                        }
                        if (!silTrs) {
                            this.ReplaceSelection(".\n", true);
                            contextUpperCase = true;
                        }
                    }

                    // A ResulBreakReached handler returning true stops all further handling, so
                    // the current result indexes stay as they are.
                    if (aResponse.sResultBroken) {
                        // check event
                        bool resultBroken = false;
                        if (ResulBreakReached != null) {
                            resultBroken = ResulBreakReached(ref aResponse);
                        }
                        if (resultBroken) return;
                    }

                    //if its a real break, user commanded break or last one was a break
                    if (lastCurrIndex > 0 && aResponse.sResultBroken && this.deleteLastWordAfterBreakResult) {
                        // this fixes the broken case when no change acured in frame in so that no changes where made in the final words. than the aLastWord word pos markers fell off

                        // all comands finnish? deletes the last word of the command it self.
                        int[] nTag = FindNearestTaggedWord(this.SelectionStart);
                        // The tagged word's own range, plus one more character when a space
                        // follows, is deleted through ReplaceSelection so the other positions
                        // shift.
                        int delCount = this.finalWords[nTag[0]].lLength;
                        int delStart = this.finalWords[nTag[0]].lStartPosition;
                        if (this.TextLength > delStart + delCount) {
                            if (this.Text[delStart + delCount].Equals(' ')) delCount++;
                        }
                        this.Select(delStart, delCount);
                        this.ReplaceSelection("", true);

                        this.firstCurrIndexRTF = FindNearestSafeInsertSpot();
                        this.lastCurrIndexRTF = this.firstCurrIndexRTF;

                        int[] indexes = FindNearestTaggedWord(this.firstCurrIndexRTF);
                        // The new result starts after the whole group of the nearest earlier word.
                        // Example: word 7 with nextWords 2 gives index 10; no earlier word gives
                        // 0.
                        this.firstCurrIndex = indexes[0] + 1 + (indexes[0] == -1 ? 0 : this.finalWords[indexes[0]].nextWords);
                        this.lastCurrIndex = this.firstCurrIndex;
                    } else {
                        // a manual word command, command and not finnished or just normal break result.
                        this.firstCurrIndex = this.lastCurrIndex;
                        this.lastCurrIndex = this.firstCurrIndex;
                        this.firstCurrIndexRTF = FindNearestSafeInsertSpot();
                        this.lastCurrIndexRTF = this.firstCurrIndexRTF;
                    }
                } else {
                    // this wasnt a break nor a regular result. so it must be a end of stream, or decoder change (by end of stream -> nextff - > decoder change)
                    if (!aResponse.sRecording && !aResponse.sDecoderChange) {
                        RaiseNewTempFileCreated(aResponse.sSource);
                        if (this.RecognizedFinalResult != null)
                            this.RecognizedFinalResult(this, aResponse);
                    }
                }
            } catch (Exception ex) {
                // Any failure is rethrown wrapped in LoggableException.
                throw new LoggableException(ex);
            }
        }

        /// <summary>
        /// Called from API when a sound interface status is changed (such as playing).
        /// </summary>
        protected virtual void OnLvcsrStatusHandler(object aSrc, LvcsrStatus aResponse) {
            // Only a status change of exactly 1024 is handled; bit 1024 of lStatus is what this
            // class treats as the playing flag.
            if (aResponse.lStatusChange != 1024u) return;
            if (InvokeRequired) {
                EventHandler<LvcsrStatus> del = new EventHandler<LvcsrStatus>(OnLvcsrStatusHandler);
                // Uses asynchronous BeginInvoke, and only once the handle exists; StopPlaying
                // relies on this reaching the UI thread while it pumps messages.
                if (base.IsHandleCreated) this.BeginInvoke(del, aSrc, aResponse);
                return;
            }
            this.stavSoundPlaying = (aResponse.lStatus & 1024u) != 0;
            // While still playing nothing else happens; all the code below runs when playback
            // stops.
            if ((aResponse.lStatus & 1024u) != 0) return;
            // Starts the next queued segment and records its file and start time, so the progress
            // handler keeps matching ranges to the right wav.
            if (this.wavsToPlay.Count > 0) {
                WavToPlay wavToPlay = this.wavsToPlay[0];
                this.wavsToPlay.RemoveAt(0);
                this.wavPlayStats.currWav = wavToPlay.sFile;
                this.wavPlayStats.thisWavStartTime = wavToPlay.iStartTime;
                LvcsrAPI.StartPlaying(wavToPlay.sFile, wavToPlay.iStartTime, wavToPlay.iEndTime);
                return;
            }
            // Queue finished: remaining ranges are dropped, the highlight is removed, editing is
            // unlocked, the selection from before playback is restored, and SoundPlayEnded is
            // raised.
            this.wavsToPlayIndexes.Clear();

            // changes to highlighting
            this.TextUpdateBegin();
            Select(wavPlayStats.currStart, wavPlayStats.currLength);
            this.SelectionBackColorClear();
            this.recognizedReadOnly = false;
            Select(wavPlayStats.lastStart, wavPlayStats.lastLength);
            this.TextUpdateEnd();
            // end
            if (SoundPlayEnded != null) this.SoundPlayEnded(this, null);
        }

        /// <summary>
        /// Clears highlighting.
        /// </summary>
        public void SelectionBackColorClear() {
            // clear the highlights from sound playing
            ExtendedRichTextBox.CHARFORMAT2 fm = new ExtendedRichTextBox.CHARFORMAT2();
            // EM_SETCHARFORMAT with wParam 1 (SCF_SELECTION) applies to the selection; a mask and
            // effect of CFM_BACKCOLOR, which is also CFE_AUTOBACKCOLOR, restores the automatic
            // background.
            fm.crBackColor = -1;
            fm.dwMask = CFM_BACKCOLOR;
            fm.dwEffects = CFM_BACKCOLOR;
            // The rich edit control uses cbSize to recognize the CHARFORMAT2 layout, so it is set
            // from the marshaled size.
            fm.cbSize = Marshal.SizeOf(fm);
            if (!this.IsDisposed)
                ExtendedRichTextBox.SendMessage(new HandleRef(this, this.Handle), EM_SETCHARFORMAT, 1, ref fm);
        }

        /// <summary>
        /// Called from API when a sound output progress is made (such as playing).
        /// </summary>
        private void OnLvcsrSoundOutputProgressHandler(object aSrc, LvcsrSoundOutputProgress aResponse) {
            // Progress arrives on the API's thread and is marshaled synchronously; disposed
            // controls skip it.
            if (this.InvokeRequired) {
                EventHandler<LvcsrSoundOutputProgress> del = new EventHandler<LvcsrSoundOutputProgress>(OnLvcsrSoundOutputProgressHandler);
                if (!this.IsDisposed) {
                    this.Invoke(del, new object[] { aSrc, aResponse });
                }
                return;
            }
            // Nothing happens until the playing time, rounded to 5 decimals, reaches the next
            // range start, and ranges that belong to a wav other than currWav are left waiting.
            if (this.wavsToPlayIndexes.Count == 0) return;
            if (Math.Round(aResponse.fTime, 5) < this.wavsToPlayIndexes[0].iStartTime) return;
            if (!this.wavsToPlayIndexes[0].lWav.Equals(this.wavPlayStats.currWav)) return;
            
            // Clears the previous highlight, colors the new range with COLOR_BG_PLAY, records it
            // for later clearing, and collapses the selection; each callback moves by at most one
            // range.
            this.TextUpdateBegin();
            Select(wavPlayStats.currStart, wavPlayStats.currLength);
            this.SelectionBackColorClear();
            int iStartPos = this.wavsToPlayIndexes[0].lStartPos;
            int iLength = this.wavsToPlayIndexes[0].lEndPos - iStartPos;
            Select(iStartPos, iLength);
            this.SelectionBackColor = COLOR_BG_PLAY;
            this.wavPlayStats.currStart = iStartPos;
            this.wavPlayStats.currLength = iLength;
            Select(this.SelectionStart, 0);
            this.wavsToPlayIndexes.RemoveAt(0);
            this.TextUpdateEnd(true);
            this.recognizedUpdating = false;
            // Hides the caret while the highlight moves through the text.
            Win32.HideCaret(this.Handle);
        }
        /// <summary>
        /// Prepares dictation at the caret: deletes any selection, moves to a safe insert spot,
        /// takes capitalization from the context, locks keyboard editing, and sets both result
        /// ranges to empty at that spot.
        /// </summary>
        public virtual void RecordingStarted() {
            this.deleteLastWordAfterBreakResult = false;
            this.stopSent = false;
            // With aForce false an empty selection is left alone, because "" already equals the
            // selected text.
            this.ReplaceSelection("", false);
            this.firstCurrIndexRTF = FindNearestSafeInsertSpot();
            GetContext(1);
            this.lastCurrIndexRTF = this.firstCurrIndexRTF;
            this.SelectionStart = this.firstCurrIndexRTF;
            this.recognizedReadOnly = true;

            this.lastTickCount = Environment.TickCount;
            // The new result's index follows the whole group of the nearest earlier tagged word,
            // or is 0 when no such word exists.
            int[] indexes = FindNearestTaggedWord(this.firstCurrIndexRTF);
            this.firstCurrIndex = indexes[0] + 1 + (indexes[0] == -1 ? 0 : this.finalWords[indexes[0]].nextWords);
            this.lastCurrIndex = this.firstCurrIndex;
            // Resets the throttle minimum so the first result prints from its own index.
            this.leastIndexTick = 0;
            Select();
        }

        public void prepareToClose() {
            // Stops playback only when playing, so closing never waits for a status change that
            // will not come.
            if (this.stavSoundPlaying) {
                wavsToPlayIndexes.Clear();
                wavsToPlay.Clear();
                StopPlaying();
            }
        }
        /// <summary>
        /// Queues are cleared first so the status handler does not start another segment, then
        /// messages are pumped until that handler, which runs on this thread, clears
        /// stavSoundPlaying.
        /// </summary>
        public void StopPlaying() {
            wavsToPlay.Clear();
            wavsToPlayIndexes.Clear();
            LvcsrAPI.StopPlaying();
            while (this.stavSoundPlaying) {
                System.Threading.Thread.Sleep(10);
                Application.DoEvents();
            }
        }
        /// <summary> sends a word to the component. This function will integrate this word into the last position in "finalWords" store
        /// </summary>
        internal virtual void PublicWord(string aWord, bool aSpace, double aAposter, List<int> aWordsIndexes, bool aDecoderChange, bool aPrintIt, byte aSpecialParam) {
            if (this.PublicWordDummyMode) return;
            Word actWord = this.finalWords[aWordsIndexes[0]];
            // The position skips the leading space when one is written before the word.
            actWord.lStartPosition = this.SelectionStart + (aSpace ? 1 : 0);

            if (Math.Round(aAposter, 2) >= this.TEXT_TRESHOLD)
                this.SelectionColor = COLOR_TEXT_OK;
            else this.SelectionColor = COLOR_TEXT_NO;
            if (aSpecialParam == 0) {
                // A period with no space in front is not printed when the text before the caret
                // already ends in a period, so "." after an ordinal number's dot does not double
                // it.
                if (aWord.Equals(".") && !aSpace) {
                    if (this.SelectionStart > 0 && this.Text[this.SelectionStart - 1].Equals('.')) {
                        aPrintIt = false;
                    }
                }
                if (aPrintIt)
                    this.SelectedText = (aSpace ? " " : "") + aWord;
                actWord.lLength = aWord.Length;
            } else {
                // aSpecialParam 1 prints a template and 2 an unknown command, each in its own
                // color and always printed, whatever aPrintIt says.
                if (aSpecialParam == 1) {
                    this.SelectionColor = COLOR_TEMPLATE;
                    this.SelectedText = (aSpace ? " " : "") + aWord;
                    actWord.lLength = aWord.Length;
                }
                if (aSpecialParam == 2) {
                    this.SelectionColor = COLOR_UNKNOWN_COMMAND;
                    this.SelectedText = (aSpace ? " " : "") + aWord;
                    actWord.lLength = aWord.Length;
                }
            }

            // Counts the extra entries merged into this printed word. Example: two number entries
            // printed as "23" give nextWords 1.
            actWord.nextWords = aWordsIndexes.Count - 1;
            // Unprinted words get length 0 and position -2, so FindNearestTaggedWord and playback
            // skip them.
            if (!aPrintIt) {
                actWord.lLength = 0;
                actWord.lStartPosition = -2;
            }
            // Clearing the caller's list lets the next printed word start its own group.
            aWordsIndexes.Clear();
        }

        /// <summary>
        /// Converts number to format with delimiters.
        /// </summary>
        /// <param name="aValue">A value to process.</param>
        public string GetNumberFormatString(long aValue) {
            StringBuilder tmp = new StringBuilder(aValue.ToString());
            if (aValue < 10000) return tmp.ToString();
            if (this.NUMBER_DELIMITER.Equals((char)0)) return tmp.ToString();
            string ret = "";
            int eCnt = 0;
            for (int i = tmp.Length - 1; i >= 0; i--) {
                eCnt++;
                ret = tmp[i] + ret;
                // The check i != 0 keeps a delimiter off the front: 123456 gives "123 456", not "
                // 123 456".
                if (eCnt == 3 && i != 0) {
                    ret = NUMBER_DELIMITER + ret;
                    eCnt = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// KeyDown event of this container.
        /// </summary>
        private void this_KeyDown(object sender, KeyEventArgs e) {
            this.ChangeCaret();

            // While dictation or playback locks the text, or editing is off, Enter, Delete and
            // Backspace are swallowed.
            if (this.recognizedReadOnly || !this.editEnabled) {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) e.Handled = true;
            }
            // Insert toggles overwrite mode through the property, which also redraws the caret.
            if (e.KeyData == Keys.Insert) {
                this.OverwriteMode = !this.overwriteMode;
                if (!this.overwriteMode) this.SelectionStart = this.SelectionStart;
                e.Handled = true;
            }
            //result
            if (!e.Handled) {
                switch (e.KeyCode) {
                    // Delete with no modifiers and not at the text end selects the next character
                    // if nothing is selected, then falls through to the Backspace code so both
                    // deletions use ReplaceSelection.
                    case Keys.Delete:
                        if (!e.Control && !e.Alt && !e.Shift
                            && this.SelectionStart != this.TextLength) {
                            this.TextUpdateBegin();
                            if (this.SelectionLength == 0)
                                this.SelectionLength++;
                        } else break;
                        goto case Keys.Back;
                    case Keys.Back:
                        if (!e.Control && !e.Alt && !e.Shift) {
                            // Backspace with no selection selects the character before the caret;
                            // at position 0 nothing happens. The update batch is started once per
                            // key, because Delete has already started it.
                            if (this.SelectionLength == 0) {
                                if (this.SelectionStart == 0) break;
                                this.TextUpdateBegin();
                                this.SelectionStart--;
                                this.SelectionLength++;
                            } else if (e.KeyCode == Keys.Back)
                                this.TextUpdateBegin(); // Delete has begun its update above
                            // Deleting through ReplaceSelection shifts or invalidates word
                            // positions, which a plain control edit would not do.
                            this.ReplaceSelection("", false);
                            this.TextUpdateEnd();
                            e.Handled = true;
                        }
                        break;
                }
            }
            if (e.Handled) return;
            // All other keys are marked handled except Alt+F4, the navigation keys, Ctrl+Insert,
            // Ctrl+C and Ctrl+A.
            e.Handled = true;
            if (e.Alt && e.KeyCode == Keys.F4) e.Handled = false;
            if (e.KeyCode == Keys.Home) e.Handled = false;
            if (e.KeyCode == Keys.End) e.Handled = false;
            if (e.KeyCode == Keys.PageDown) e.Handled = false;
            if (e.KeyCode == Keys.PageUp) e.Handled = false;
            if (e.KeyCode == Keys.Down) e.Handled = false;
            if (e.KeyCode == Keys.Up) e.Handled = false;
            if (e.KeyCode == Keys.Left) e.Handled = false;
            if (e.KeyCode == Keys.Right) e.Handled = false;
            if (e.Control && e.KeyCode == Keys.Insert) e.Handled = false;
            if (e.Control && e.KeyCode == Keys.C) e.Handled = false;
            if (e.Control && e.KeyCode == Keys.A) e.Handled = false;
        }

        /// <summary>
        /// KeyPress event of this container.
        /// </summary>
        private void this_KeyPress(object sender, KeyPressEventArgs e) {
            // Control characters and DEL are ignored, except Tab and Enter; Enter becomes '\n',
            // the line break used everywhere else in this class.
            if (e.KeyChar < 32 || e.KeyChar == 127) e.Handled = true;
            if (e.KeyChar == 9) e.Handled = false;
            if (e.KeyChar == 13) {
                e.Handled = false;
                e.KeyChar = '\n';
            }
            // Typing is blocked during dictation or playback and when editing is off.
            if (this.recognizedReadOnly || !this.editEnabled) e.Handled = true;
            if (!e.Handled) {
                if (this.overwriteMode) {
                    // Overwrite mode replaces the next character, but never a line break, so
                    // typing at a line end does not join lines.
                    if (this.SelectionStart != this.TextLength && this.SelectionLength == 0) {
                        char c = this.Text[this.SelectionStart];
                        if (!c.Equals('\n'))
                            this.SelectionLength++;
                    }
                    this.ReplaceSelection(e.KeyChar.ToString(), true);
                } else this.ReplaceSelection(e.KeyChar.ToString(), false);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Set by BACKSPACE in this_KeyUp and reset by RecordingStarted; tells the next broken
        /// result to delete the last word.
        /// </summary>
        public bool deleteLastWordAfterBreakResult;
        /// <summary>
        /// KeyUp event of this container.
        /// </summary>
        private void this_KeyUp(object sender, KeyEventArgs e) {
            // BACKSPACE during dictation asks the API for a result break; the break result then
            // deletes the last tagged word in OnLvcsrResponseHandler.
            if (this.recognizedReadOnly)
                if (this.lastWordDeleteEnabled)
                    if (e.KeyData == Keys.Back) {
                        this.deleteLastWordAfterBreakResult = true;
                        LvcsrAPI.ResultBreak();
                    }
        }

        /// <summary>
        /// Allows saving of text, finalWords and Audio data also into a zip file.<br/><br/>
        /// Handle WAVs is in this routine.
        /// </summary>
        public bool saveFile(string aFileName, string aFileTypeExt, TSave_Words aSave) {
            // Uses compression level 1 and no extra wav files.
            string[] tmp = null;
            return this.saveFile(aFileName, aFileTypeExt, ref tmp, aSave, 1);
        }

        /// <summary>
        /// Allows saving of text, finalWords and Audio data also into a zip file.<br/><br/>
        /// Handle WAVs is in this routine.
        /// </summary>
        public bool saveFile(string aFileName, string aFileTypeExt, TSave_Words aSave, int aCompressionLevel) {
            string[] tmp = null;
            return this.saveFile(aFileName, aFileTypeExt, ref tmp, aSave, aCompressionLevel);
        }

        /// <summary>
        /// Allows saving of text, finalWords and Audio data also into a zip file.
        /// </summary>
        public bool saveFile(string aFileName, string aFileTypeExt, ref string[] aWavFiles, TSave_Words aSave, int aCompressionLevel) {
            bool ret = false;
            // The extension is matched in upper case, so ".lvcsr" and ".LVCSR" behave the same.
            switch (aFileTypeExt.ToUpper()) {
                case ".LVCSR":
                    List<ZipFileEntry> pack = new List<ZipFileEntry>();

                    // aSave.Words is filled with CopyIt results of each word, and the sSource
                    // rewriting below is done on those entries.
                    aSave.Words = new List<Word>(this.finalWords.Count);
                    for (int i = 0; i < this.finalWords.Count; i++) {
                        aSave.Words.Add(this.finalWords[i].CopyIt());
                    }
                    Dictionary<string, string> wavDict = new Dictionary<string, string>();
                    string wavStreamName = "";
                    // Each source path is replaced by its bare file name, which is the name the
                    // wav is stored under in the Sources folder and the name openFile and
                    // insertFile extract.
                    foreach (Word w in aSave.Words) {
                        if (w.sSource != null) {
                            if (!wavDict.ContainsKey(w.sSource))
                                wavDict.Add(w.sSource, Path.GetFileName(w.sSource));
                            wavDict.TryGetValue(w.sSource, out wavStreamName);
                            w.sSource = wavStreamName;
                        }
                    }
                    // Extra wav files given by the caller are packed even if no word refers to
                    // them.
                    if (aWavFiles != null) {
                        foreach (string oneWav in aWavFiles) {
                            if (!wavDict.ContainsKey(oneWav)) wavDict.Add(oneWav, Path.GetFileName(oneWav));
                        }

                    }

                    // The word list is serialized into words.xml inside the archive.
                    MemoryStream ms_save = new MemoryStream();
                    ObjectXmlSerializer<TSave_Words>.Save(aSave, ms_save);
                    pack.Add(new ZipFileEntry(null, ms_save, "words.xml"));

                    MemoryStream ms = new MemoryStream();
                    // The RTF is taken on the UI thread; ClearRTF and ClearRTFEnded bracket it so
                    // listeners can change formatting before export and restore it after.
                    this.Invoke((MethodInvoker)delegate() {
                        if (ClearRTF != null) ClearRTF(0, this.TextLength);
                        SaveFile(ms, RichTextBoxStreamType.RichText);
                        if (ClearRTFEnded != null) ClearRTFEnded(0, this.TextLength);
                    });
                    pack.Add(new ZipFileEntry(null, ms, "main.rtf"));
                    // On return aWavFiles lists every source path considered, packed or not.
                    aWavFiles = new string[wavDict.Count];
                    int ii = 0;
                    foreach (string wav in wavDict.Keys) aWavFiles[ii++] = wav;
                    foreach (string wav in wavDict.Keys) {
                        // A missing wav only triggers a warning; the archive is still written
                        // without it, so its words cannot be played after loading.
                        if (File.Exists(wav)) {
                            pack.Add(new ZipFileEntry("Sources", wav));
                        } else MessageBox.Show("Nenalezen zdrojový WAV soubor '" + Path.GetFileName(wav) + "'\r\nRozpoznaný text, který z něj vznikl nepůjde přehrát.", "Chyba při ukládání", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    try {
                        // Archive errors are shown and turn into a false result instead of an
                        // exception.
                        ret = Zipper.CreateArchive(aFileName, pack, true, aCompressionLevel);
                    } catch (Exception e) {
                        MessageBox.Show(Utils.GetExceptionForShowing(e), "Chyba při ukládání", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ret = false;
                    }
                    break;
                case ".RTF":
                    // Same ClearRTF bracket as the archive case, around taking the Rtf string.
                    if (ClearRTF != null) ClearRTF(0, this.TextLength);
                    string bufr = this.Rtf;
                    if (ClearRTFEnded != null) ClearRTFEnded(0, this.TextLength);
                    try {
                        File.WriteAllText(aFileName, bufr);
                        ret = true;
                    } catch (Exception e) {
                        MessageBox.Show(Utils.GetExceptionForShowing(e), "Chyba při ukládání", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ret = false;
                    }
                    break;
                case ".TXT":
                    try {
                        // Plain text is written in code page 1250.
                        File.WriteAllText(aFileName, this.Text, Encoding.GetEncoding(1250));
                        ret = true;
                    } catch (Exception e) {
                        MessageBox.Show(Utils.GetExceptionForShowing(e), "Chyba při ukládání", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ret = false;
                    }
                    break;
                default:
                    // An unknown extension is reported, logged and returns false without writing
                    // anything.
                    MessageBox.Show("Neznámý typ souboru", "Uložit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Log.Error("Neznámý typ souboru: " + aFileTypeExt);
                    return false;
            }
            return ret;
        }
        public bool openFile(string aFileName, string aWavSavePath, string aFileTypeExt, out TSave_Words aLoadedData, bool aOverwriteExistingFile, bool aTrimPath) {
            aLoadedData = null;
            // Every open starts from an empty document, stopping any playback.
            ClearAll();
            // RTF and TXT files load as text only, with no word data, then report the whole text
            // as inserted and the document as saved.
            if (aFileTypeExt.Equals(".RTF", StringComparison.CurrentCultureIgnoreCase)) {
                FileStream fs = new FileStream(aFileName, FileMode.Open);
                try {
                    this.LoadFile(fs, RichTextBoxStreamType.RichText);
                } finally {
                    fs.Close();
                }
                if (AfterReplace != null) AfterReplace(0, "", this.TextLength);
                if (this.DocumentSaveStateChanged != null) this.DocumentSaveStateChanged(true, false);
                return true;
            } else if (aFileTypeExt.Equals(".TXT", StringComparison.CurrentCultureIgnoreCase)) {
                FileStream fs = new FileStream(aFileName, FileMode.Open);
                try {
                    this.LoadFile(fs, RichTextBoxStreamType.PlainText);
                } finally {
                    fs.Close();
                }
                if (AfterReplace != null) AfterReplace(0, "", this.TextLength);
                if (this.DocumentSaveStateChanged != null) this.DocumentSaveStateChanged(true, false);
                return true;
            }
            TSave_Words saved;
            string currentSetId;
            try {
                //load zip
                Zipper.OpenArchive(aFileName);
                // RepairData runs on the loaded metadata before its vocabulary ID is compared with
                // the current set.
                saved = Zipper.ExtractMainData();
                if (saved != null) {
                    saved.RepairData();
                }
                LvcsrAPI.GetSetInfo(out currentSetId);

                // If the file belongs to another set, an OpenSet handler returning true takes over
                // and this returns false; otherwise the user is told and the file opens in the
                // current set.
                if (!saved.VocabularyID.Equals(currentSetId)) {
                    Zipper.CloseArchive();
                    if (OpenSet != null) {
                        if (OpenSet(saved.VocabularyName, aFileName)) return false;
                    }
                    MessageBox.Show(String.Format("Tento soubor je určen pro komplet \"{0}\", který nemáte nainstalován.\r\nBude otevřen v právě zvoleném kompletu.", saved.VocabularyName), "Otevřít soubor", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The archive was closed before OpenSet ran, so it is opened again for the
                    // extraction below.
                    Zipper.OpenArchive(aFileName);
                }
            } catch (Exception e) {
                // Any failure closes the archive, is shown and logged, and returns false.
                Zipper.CloseArchive();
                MessageBox.Show(Utils.GetExceptionForShowing(e), "Otevřít soubor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error("Otevřít soubor", e);
                return false;
            }
            // The stored RTF replaces the control's text, then the whole text is reported as
            // inserted.
            MemoryStream ms_recogd = Zipper.ExtractOneFileToMemory("main.rtf");
            this.LoadFile(ms_recogd, RichTextBoxStreamType.RichText);
            if (AfterReplace != null) AfterReplace(0, "", this.TextLength);
            ms_recogd.Close();
            Dictionary<string, string> wavs = new Dictionary<string, string>();
            string newName;
            // Each archived wav is extracted only once; later words with the same stored name
            // reuse the extracted path. A word whose wav could not be extracted keeps its bare
            // name.
            foreach (Word actWord in saved.Words) {
                if (actWord.sSource != null) {
                    if (wavs.TryGetValue(actWord.sSource, out newName)) {
                        actWord.sSource = newName;
                    } else {
                        ZipFileResult val = Zipper.ExtractOneFile("Sources/" + actWord.sSource, aWavSavePath, aOverwriteExistingFile, aTrimPath);
                        if (val != null) {
                            wavs.Add(actWord.sSource, val.extractedTo);
                            actWord.sSource = val.extractedTo;
                            RaiseNewTempFileCreated(val.extractedTo);
                        }
                    }
                }
            }
            Zipper.CloseArchive();
            this.finalWords = saved.Words;

            // SearchForItInVocabulary runs on every loaded word against the vocabularies now
            // loaded.
            foreach (Word actWord in this.finalWords) {
                actWord.SearchForItInVocabulary();
            }

            // New dictation is appended after all loaded words.
            this.firstCurrIndex = this.finalWords.Count;
            this.lastCurrIndex = this.firstCurrIndex;
            // The caller gets the metadata without the word list, which stays in finalWords.
            aLoadedData = saved;
            aLoadedData.Words = null;
            Version vv = new Version(saved.ProgramVersion);
            if (vv.CompareTo(new Version("1.0.1.0")) < 0) {
                string bufs = this.Rtf;
                bufs = Regex.Replace(bufs, @"\\'07(.*?)\\'08", "");
                bufs = bufs.Replace("\\v0", "");
                bufs = bufs.Replace("\\v\\", "\\");
                bufs = bufs.Replace("\\v ", "");
                this.Rtf = bufs;
                DialogResult savingWavs = MessageBox.Show("Tento soubor je uložen ve starém formátu, bude otevřen pouze jako formátovaný text.\r\nChcete uložit WAV soubory, které obsahuje?", "Otevřít soubor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                FolderBrowserDialog fbf = new FolderBrowserDialog();
                fbf.Description = "Vyberte adresář, do kterého se uloží wavy";
                bool moveTempWavs = false;
                // Wavs are moved only after Yes and a chosen folder; No, Cancel or a cancelled
                // folder dialog deletes them.
                if (savingWavs == DialogResult.Yes && fbf.ShowDialog() == DialogResult.OK) moveTempWavs = true;
                Dictionary<string, string> newPaths = new Dictionary<string, string>();
                int ii = 0;
                foreach (Word w in this.finalWords) {
                    if (w.sSource != null && !newPaths.ContainsKey(w.sSource)) {
                        // Targets are numbered by order of first appearance. Example: "dict.lvcsr"
                        // gives dict_0.wav, dict_1.wav and so on in the chosen folder.
                        newPaths.Add(w.sSource, fbf.SelectedPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(aFileName) + "_" + (ii++) + ".wav");
                    }
                }
                // wavs maps each archived source to its extracted temporary file.
                foreach (KeyValuePair<string, string> kvp in wavs) {
                    // A failure on one file is reported and the loop goes on with the next.
                    try {
                        if (moveTempWavs)
                            File.Move(kvp.Value, newPaths[kvp.Value]);
                        else File.Delete(kvp.Value);
                    } catch {
                        MessageBox.Show("Soubor " + kvp.Value + " se nepodařilo přesunout.");
                    }
                }
                this.finalWords.Clear();
            }
            if (this.DocumentSaveStateChanged != null) this.DocumentSaveStateChanged(true, false);
            return true;
        }
        public virtual void ClearAll() {
            // Highlight, queue and playback are cleared first; StopPlaying waits until playback
            // really ends.
            SelectionBackColorClear();
            this.wavsToPlay.Clear();
            this.StopPlaying();
            // Both result ranges are reset, because the text and word list they point into are
            // cleared next.
            this.firstCurrIndex = 0;
            this.lastCurrIndex = 0;
            this.firstCurrIndexRTF = 0;
            this.lastCurrIndexRTF = 0;
            this.Clear();
            if (this.finalWords != null) this.finalWords.Clear();
            // The default font and text color are applied so new text starts in the standard look.
            this.Font = this.TEXT_FONT;
            this.ForeColor = this.COLOR_TEXT_OK;
            if (this.DocumentSaveStateChanged != null) this.DocumentSaveStateChanged(true, false);
            if (this.Cleared != null) this.Cleared();
        }
        /// <summary>
        /// Reads only the archive metadata, for example to check a file before opening it; any
        /// failure returns null.
        /// </summary>
        public TSave_Words checkFileData(string aFileName) {
            try {
                Zipper.OpenArchive(aFileName);
                TSave_Words loaded = Zipper.ExtractMainData();
                Zipper.CloseArchive();
                return loaded;
            } catch {
                Zipper.CloseArchive();
                return null;
            }
        }

        /// <summary>
        /// Inserts an archive's text and words at the caret, unlike openFile, which replaces the
        /// document.
        /// </summary>
        public bool insertFile(string aFileName, string aWavSavePath, bool aOverwriteExistingFile, bool aTrimPath) {
            TSave_Words saved;
            string currentSetId;
            try {
                //load zip
                Zipper.OpenArchive(aFileName);
                LvcsrAPI.GetSetInfo(out currentSetId);
                saved = Zipper.ExtractMainData();
                if (saved != null) {
                    saved.RepairData();
                }
                // The vocabulary ID is compared, but the result has no effect on what follows.
                saved.VocabularyID.Equals(currentSetId);
            } catch (Exception e) {
                Zipper.CloseArchive();
                MessageBox.Show(Utils.GetExceptionForShowing(e), "Vložit soubor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error("Vložit soubor", e);
                return false;
            }
            // Deletes the selection first so the insert point is a single caret position.
            this.ReplaceSelection("", true);
            MemoryStream ms_recogd = Zipper.ExtractOneFileToMemory("main.rtf");
            int currPos = this.SelectionStart;
            int[] indexes = FindNearestTaggedWord(currPos);
            // The inserted words go right after the whole group of the nearest earlier tagged
            // word.
            indexes[0] = indexes[0] + 1 + (indexes[0] == -1 ? 0 : this.finalWords[indexes[0]].nextWords);
            // Existing words at or after the caret are shifted by the inserted text length before
            // the text arrives.
            UpdateWordIndexes(currPos, saved.TextLength, 0, this.finalWords.Count);
            StreamReader strRd = new StreamReader(ms_recogd);
            string strAdded = strRd.ReadToEnd();
            strRd.Close();
            ms_recogd.Close();
            // The last \par is removed so the inserted RTF does not add a paragraph break at the
            // insert point.
            int lastPar = strAdded.LastIndexOf("\\par");
            if (lastPar != -1) {
                strAdded = strAdded.Substring(0, lastPar) + strAdded.Substring(lastPar + 4, strAdded.Length - lastPar - 4);
            }
            if (BeforeReplace != null) BeforeReplace(this.SelectionStart);
            this.SelectedRtf = strAdded;
            // Reports the inserted length as the caret movement since currPos.
            if (AfterReplace != null) AfterReplace(currPos, "", this.SelectionStart - currPos);
            if (this.DocumentSaveStateChanged != null) this.DocumentSaveStateChanged(false, false);
            Dictionary<string, string> wavs = new Dictionary<string, string>();
            string newName;
            foreach (Word actWord in saved.Words) {
                if (actWord.sSource != null) {
                    if (wavs.TryGetValue(actWord.sSource, out newName)) {
                        actWord.sSource = newName;
                    } else {
                        ZipFileResult val = Zipper.ExtractOneFile("Sources/" + actWord.sSource, aWavSavePath, aOverwriteExistingFile, aTrimPath);
                        if (val != null) {
                            wavs.Add(actWord.sSource, val.extractedTo);
                            actWord.sSource = val.extractedTo;
                            RaiseNewTempFileCreated(val.extractedTo);
                        }
                    }
                }
            }
            foreach (Word actWord in saved.Words) {
                actWord.SearchForItInVocabulary();
            }
            // The inserted words keep positions relative to the archive's text start, so they are
            // shifted by the insert position. Example: 5 at caret 120 becomes 125.
            this.finalWords.InsertRange(indexes[0], saved.Words);
            UpdateWordIndexes(0, currPos, indexes[0], indexes[0] + saved.Words.Count);
            Zipper.CloseArchive();
            return true;
        }

        /// <summary>
        /// Updates indexes in words. Called when string changes in RTF.
        /// </summary>
        /// <param name="aStartPositionRTF">The start position of the change.</param>
        /// <param name="aDelta">Change in RTF text.</param>
        /// <param name="aFirstIndex">The first word index to update.</param>
        /// <param name="aLastIndex">The word index after the last one to update.</param>
        public void UpdateWordIndexes(int aStartPositionRTF, int aDelta, int aFirstIndex, int aLastIndex) {
            // Adds aDelta to every word in [aFirstIndex, aLastIndex) that starts at or after
            // aStartPositionRTF; words with negative positions stay as they are. Example: start
            // 50, delta 3 moves a word at 50 to 53 and leaves one at 49.
            for (int i = aFirstIndex; i < aLastIndex; i++) {
                // <= may be used deending on whether the selected position is modified or not
                if (this.finalWords[i].lStartPosition >= aStartPositionRTF && this.finalWords[i].lStartPosition >= 0)
                    this.finalWords[i].lStartPosition += aDelta;
            }
        }

        /// <summary>
        /// Finds the nearest word from the one represented by aStartPositionRTF.<br/>
        /// If there is a word at aStartPositionRTF position, this function returns it.
        /// </summary>
        /// <param name="aStartPositionRTF">The start position of the serch in RTF control.</param>
        public int[] FindNearestTaggedWord(int aStartPositionRTF) {
            int[] ret = new int[] { -1, -1 };
            //first pass
            for (int i = 0; i < this.finalWords.Count; i++) {
                if (this.finalWords[i].lStartPosition >= 0)
                    if (this.finalWords[i].lStartPosition < aStartPositionRTF)
                        if (this.finalWords[i].lStartPosition + this.finalWords[i].lLength > aStartPositionRTF) {
                            ret[0] = i; ret[1] = i;
                            return ret;
                        }
                // The first word starting at or after the position ends the search; the one before
                // it, skipping words without a position, is the left neighbor.
                if (this.finalWords[i].lStartPosition >= 0)
                    if (this.finalWords[i].lStartPosition >= aStartPositionRTF) {
                        ret[1] = i; ret[0] = i - 1;
                        while (ret[0] > -1 && this.finalWords[ret[0]].lStartPosition < 0) ret[0] -= 1;
                        return ret;
                    }
            }
            //second pass
            ret[0] = this.finalWords.Count - 1;
            while (ret[0] > -1 && this.finalWords[ret[0]].lStartPosition < 0) ret[0] -= 1;
            return ret;
        }

        /// <summary>
        /// Returns the word only when the current selection covers exactly one word with no merged
        /// entries; the lookups use SelectionStart and SelectionLength, and the arguments are
        /// compared with the word's start and length.
        /// </summary>
        public Word IsSelectionEntireWord(int aStart, int aLength) {
            if (aLength == 0) return null;
            int[] indexes = FindNearestTaggedWord(this.SelectionStart);
            if (indexes[1] == -1) return null;
            Word firstWord = this.finalWords[indexes[1]];
            if (firstWord.lStartPosition != aStart) return null;
            int[] indexes2 = FindNearestTaggedWord(this.SelectionStart + this.SelectionLength);
            if (indexes2[0] == -1) return null;
            Word lastWord = this.finalWords[indexes2[0]];
            if (lastWord.lLength != aLength) return null;
            if (indexes[1] != indexes2[0]) return null;
            if (firstWord.nextWords != 0) return null;
            return firstWord;
        }

        /// <summary>
        /// Holds recursion level of TextUpdateBegin & TextUpdateEnd functions.
        /// </summary>
        private int TextUpdateRunning = 0;

        /// <summary>
        /// Checks if text update is in progress now. If so, then it is not necessary to begin
        /// a new one. This saves CPU time.
        /// </summary>
        public bool TextUpdateInProgress() {
            return TextUpdateRunning != 0;
        }

        /// <summary>
        /// Begins the update process (without redrawing) of RichTextBox text.
        /// </summary>
        public override void TextUpdateBegin() {
            // Inner calls only count, which lets helpers such as PrintWords batch updates inside a
            // caller's batch.
            TextUpdateRunning++;
            if (TextUpdateRunning > 1) return;
            base.TextUpdateBegin();
            this.recognizedUpdating = true;
        }

        /// <summary>
        /// Ends the update process (without redrawing) of RichTextBox text.
        /// </summary>
        public override void TextUpdateEnd() {
            this.TextUpdateEnd(false);
        }

        /// <summary>
        /// Ends the update process (without redrawing) of RichTextBox text.
        /// </summary>
        public override void TextUpdateEnd(bool aSkipSetEventMask) {
            TextUpdateRunning--;
            if (TextUpdateRunning > 0) return;
            base.TextUpdateEnd(aSkipSetEventMask);
            this.recognizedUpdating = false;
        }

        /// <summary>
        /// Prints the recognized words into the text.
        /// </summary>
        /// <param name="aResponse">The recognition result.</param>
        /// <param name="aRichTextBox">The target text box.</param>
        /// <param name="aFirstCurrIndex">Index of the first word of the current result.</param>
        /// <param name="aLastCurrIndex">Index after the last word of the current result.</param>
        /// <param name="firstIndexToPrint">index in array </param>
        /// <param name="lastCurrIndexRTF">Position in the text after the current result.</param>
        /// <param name="aFinalWords">The list of words.</param>
        private void PrintWords(LvcsrResponse aResponse, RichTextBox aRichTextBox, ref int aFirstCurrIndex, ref int aLastCurrIndex, int firstIndexToPrint, ref int lastCurrIndexRTF, List<Word> aFinalWords) {
            int lastWordToRemove = -1;
            try {
                TextUpdateBegin();
                // An utterance that ends without a decoder change puts the next correction update
                // in full mode.
                if (!aResponse.sRecording && !aResponse.sDecoderChange) {
                    //end of utterance
                    this.finalMode = true;
                }

                // actNumber -1 means no number is pending; the state that follows collects
                // number-part words until the number is printed as one word.
                long actNumber = -1;
                long actStart, actEnd;
                bool space = false;
                bool isNum = false;
                string actMod = "";
                string actModBuffer;
                long actEndMilis = 0;
                double actWordPostProb = 1;

                // Indexes of the entries making up the pending printed word; PublicWord takes the
                // first as the owner and the count for nextWords.
                List<int> actWordsIndexes = new List<int>();

                bool nextLetterUpperCaseFlag = true;
                int lastUnitNumber = 0;
                PublicWordDummyMode = false;
                //cut off the last track
                int finalWordsStartPos = lastCurrIndexRTF;
                if (aFinalWords.Count > firstIndexToPrint) finalWordsStartPos = aFinalWords[firstIndexToPrint].lStartPosition;
                if (aLastCurrIndex - aFirstCurrIndex == 0) finalWordsStartPos = firstCurrIndexRTF;
                aRichTextBox.Select(finalWordsStartPos, lastCurrIndexRTF - finalWordsStartPos);
                aRichTextBox.SelectedText = "";
                aRichTextBox.SelectionColor = this.COLOR_TEXT_OK;

                // A reprint from the result start takes its first capital from contextUpperCase.
                // Otherwise it starts one entry earlier in dummy mode, which rebuilds that entry's
                // number state without printing it again.
                if (firstIndexToPrint - aFirstCurrIndex == 0) {
                    nextLetterUpperCaseFlag = this.contextUpperCase;
                } else {
                    firstIndexToPrint--;
                    PublicWordDummyMode = true;
                    nextLetterUpperCaseFlag = false;
                }

                bool needContinue = false;
                for (int currIndex = firstIndexToPrint; currIndex < aLastCurrIndex; currIndex++) {
                    needContinue = false;
                    // Leaving dummy mode at the real first word: needContinue records that the
                    // earlier entry was a number, so an L word can still join it, and the earlier
                    // entry's state is dropped.
                    if (PublicWordDummyMode && currIndex == firstIndexToPrint + 1) {
                        PublicWordDummyMode = false;
                        firstIndexToPrint++;
                        needContinue = actNumber != -1;
                        actNumber = -1;
                        space = false;
                        actWordsIndexes.Clear();
                    }
                    Word actWord = aFinalWords[currIndex];

                    isNum = false;
                    // Entries from a decoder unit of type PISMENA set isNum, which turns off
                    // capitals and leading spaces and handles a leading '#'; unit 0 is never
                    // checked.
                    if (actWord.lDecoderUnitNumber != 0) {
                        // this is a one-character-word unit
                        if (LvcsrAPI.Slovnik[actWord.lDecoderUnitNumber].vocabularyInfo.Type == DecoderUnitType.PISMENA)
                            isNum = true;
                    }
                    // C entries are number parts; the annotation after C is split on '_' into a
                    // value, a second field and an optional modifier, whose presence adds "."
                    // after the printed number.
                    if (actWord.chAnnotation[0] == 'C') {
                        string[] tmp = actWord.chAnnotation.Substring(1).Split('_');
                        actStart = int.Parse(tmp[0]);
                        actEnd = int.Parse(tmp[1]);
                        if (tmp.Length > 2) actModBuffer = tmp[2];
                        else actModBuffer = null;
                        // A value that is a nonzero multiple of 1000000 and is not followed by
                        // another C entry is printed as the word's own text after flushing any
                        // pending number.
                        if (actStart != 0 && actStart % 1000000 == 0) {
                            if (currIndex + 1 == aFinalWords.Count
                                || aFinalWords[currIndex + 1].chAnnotation[0] != 'C') {
                                if (actNumber >= 0) {
                                    PublicWord(
                                        this.GetNumberFormatString(actNumber)
                                        + (actMod != null ? "." : ""), space, actWordPostProb, actWordsIndexes,
                                        lastUnitNumber != actWord.lDecoderUnitNumber, true, 0);
                                    lastUnitNumber = actWord.lDecoderUnitNumber;
                                    space = true;
                                    nextLetterUpperCaseFlag = false;
                                }
                                StringBuilder bufStrB0 = new StringBuilder(actWord.chWord);
                                if (nextLetterUpperCaseFlag)
                                    bufStrB0[0] = bufStrB0[0].ToString().ToUpper()[0];

                                actWordsIndexes.Add(currIndex);
                                PublicWord(bufStrB0.ToString(), space, actWord.dPosteriorProbability, actWordsIndexes,
                                    lastUnitNumber != actWord.lDecoderUnitNumber, actWord.bPrintWord, 0);
                                lastUnitNumber = actWord.lDecoderUnitNumber;
                                space = true;
                                nextLetterUpperCaseFlag = false;
                                actNumber = -1;
                                continue;
                            }
                        }
                        // With no number pending, this entry starts one.
                        if (actNumber < 0) {
                            actNumber = actStart;
                            actEndMilis = actEnd;
                            actMod = actModBuffer;
                            actWordPostProb = actWord.dPosteriorProbability;
                            actWordsIndexes.Add(currIndex);
                        } else if ((actStart < 100 && actEndMilis - actEnd < 2)
                            || (actStart == 100 && ((actNumber % 1000) == 10 || (actNumber % 1000) >= 20))
                            || ((actStart % 1000) == 0 && actNumber >= actStart && actNumber < 1000 * actStart)
                            || (actMod == null && actModBuffer != null)
                            || (actMod != null && actModBuffer == null)
                            || (actMod != null && actModBuffer != null && actMod.CompareTo(actModBuffer) != 0)) {
                            PublicWord(
                                this.GetNumberFormatString(actNumber)
                                + (actMod != null ? "." : ""), space, actWordPostProb, actWordsIndexes,
                                lastUnitNumber != actWord.lDecoderUnitNumber, true, 0);
                            lastUnitNumber = actWord.lDecoderUnitNumber;
                            // No space follows a printed 0.
                            space = actNumber != 0;
                            nextLetterUpperCaseFlag = false;

                            actNumber = actStart;
                            actEndMilis = actEnd;
                            actMod = actModBuffer;
                            actWordPostProb = actWord.dPosteriorProbability;
                            actWordsIndexes.Add(currIndex);
                        } else if (actStart < 100) {
                            actNumber += actStart;
                            actEndMilis = actEnd;
                            actMod = actModBuffer;
                            actWordPostProb *= actWord.dPosteriorProbability;
                            actWordsIndexes.Add(currIndex);
                        } else {
                            // Larger values multiply a smaller pending number, 3 then 100 gives
                            // 300, or replace a pending 0.
                            if (actNumber < actStart) {
                                if (actNumber == 0) actNumber = actStart;
                                else
                                    actNumber *= actStart;

                            } else {
                                // A pending number divisible by the value grows by the value: 400
                                // then 200 gives 600.
                                if ((actNumber % actStart) == 0) {
                                    actNumber += actStart;

                                } else {
                                    // Otherwise the remainder r becomes r times the value: 1003
                                    // then 100 has r = 3 and adds 3*100 - 3 = 297, giving 1300.
                                    actNumber += ((actNumber % actStart) * actStart - actNumber % actStart);
                                }
                            }

                            actEndMilis = actEnd;
                            actMod = actModBuffer;
                            actWordPostProb *= actWord.dPosteriorProbability;
                            actWordsIndexes.Add(currIndex);
                        }
                    } else {
                        // An L entry after a number and before another C entry prints the
                        // annotation's second character with no space around it, so the digits on
                        // both sides join it; the number before is flushed unless it was already
                        // printed before a dummy-mode restart.
                        if (actWord.chAnnotation[0] == 'L') {
                            if (actNumber >= 0 || needContinue) {
                                if (currIndex + 1 < aFinalWords.Count && aFinalWords[currIndex + 1].chAnnotation[0] == 'C') {
                                    if (!needContinue) {
                                        PublicWord(this.GetNumberFormatString(actNumber), space, actWordPostProb, actWordsIndexes,
                                        lastUnitNumber != actWord.lDecoderUnitNumber, true, 0);
                                    }
                                    actWordsIndexes.Add(currIndex);
                                    PublicWord(actWord.chAnnotation[1].ToString(), false, actWord.dPosteriorProbability,
                                        actWordsIndexes, lastUnitNumber != actWord.lDecoderUnitNumber, actWord.bPrintWord, 0);
                                    lastUnitNumber = actWord.lDecoderUnitNumber;
                                    space = false;
                                    nextLetterUpperCaseFlag = false;
                                    actNumber = -1;
                                    continue;
                                }
                            }
                        }
                        // Any other entry ends a pending number first.
                        if (actNumber >= 0) {
                            PublicWord(this.GetNumberFormatString(actNumber) + (actMod != null ? "." : ""), space, actWordPostProb, actWordsIndexes,
                                false, true, 0);
                            space = true;
                            nextLetterUpperCaseFlag = false;
                            actNumber = -1;
                        }
                        if (actWord.chAnnotation[0] == 'M') {
                            //yukace:{M*} - |new_line, change decoder to yukace to:{M>service} etc.
                            bool isNotCommand = true;
                            // M| prints a line break and makes the next word start with a capital.
                            if (actWord.chAnnotation[1] == '|') {
                                //new line
                                isNotCommand = false;
                                actWordsIndexes.Add(currIndex);
                                PublicWord("\n", false, actWord.dPosteriorProbability, actWordsIndexes, lastUnitNumber != actWord.lDecoderUnitNumber,
                                        actWord.bPrintWord, 0);
                                lastUnitNumber = actWord.lDecoderUnitNumber;
                                space = false;
                                nextLetterUpperCaseFlag = true;
                            } else if (actWord.chAnnotation[1] == '!') {
                                isNotCommand = false;
                                if (actWord.lEndFrame >= aResponse.lResultFrame) {
                                    continue;
                                }
                                lastWordToRemove = currIndex;
                                // Setting currIndex to the limit ends the loop after this entry;
                                // the entries from here on are removed after the loop.
                                currIndex = aLastCurrIndex;
                                if (this.stopSent == false) {
                                    this.stopSent = true;
                                    if (this.nowRecognizing != SourceType.NULL && this.StopRequested != null)
                                        this.StopRequested(this, null);
                                    if (this.nowRecognizing == SourceType.FILE) break;
                                    Application.DoEvents();
                                    // The shared stop sound is rewound before every play, because
                                    // it is the same stream each time.
                                    this.stopRecordSound.Seek(0, SeekOrigin.Begin);
                                    SoundPlayerAsync.PlaySound(this.stopRecordSound);
                                }
                            } else if (actWord.chAnnotation[1] == '>') {
                                isNotCommand = false;
                                if (actWord.lEndFrame >= aResponse.lResultFrame) {
                                    continue;
                                }
                                int newDecoderUnitNumber = int.Parse(actWord.chAnnotation.Substring(2));
                                LvcsrAPI.ChangeDecoderUnit(newDecoderUnitNumber);
                                if (this.DecoderUnitChange != null) this.DecoderUnitChange(newDecoderUnitNumber);
                                lastWordToRemove = currIndex;
                                currIndex = aLastCurrIndex;
                            }
                            // Any other M entry is a command the program does not know; a
                            // ProcessCommand handler can rewrite its text, and returning false
                            // prints it as a normal word instead of in the unknown-command color.
                            if (isNotCommand) {
                                actWordsIndexes.Add(currIndex);
                                byte tmpParam = 2;
                                string actText = actWord.chWord;
                                if (this.ProcessCommand != null) {
                                    if (ProcessCommand(ref actWord, ref aResponse, ref actText)) tmpParam = 2;
                                    else tmpParam = 0;
                                }
                                if (nextLetterUpperCaseFlag && !isNum)
                                    actText = actText[0].ToString().ToUpper() + actText.Substring(1);
                                PublicWord(actText, space, actWord.dPosteriorProbability, actWordsIndexes,
                                    lastUnitNumber != actWord.lDecoderUnitNumber, true, tmpParam);
                                lastUnitNumber = actWord.lDecoderUnitNumber;
                                space = true;
                            }
                        } else if (actWord.chAnnotation[0] == 'P') {
                            //user entered template
                            actWordsIndexes.Add(currIndex);
                            String tmpStr1 = null;
                            if (this.GetTemplate != null) {
                                tmpStr1 = GetTemplate(actWord.chAnnotation.Substring(1));
                            }
                            if (tmpStr1 == null) tmpStr1 = '<' + LvcsrAPI.ProcessWord(actWord.chWord) + '>';
                            PublicWord(tmpStr1, space, actWord.dPosteriorProbability, actWordsIndexes,
                                    lastUnitNumber != actWord.lDecoderUnitNumber, actWord.bPrintWord, 1);
                            lastUnitNumber = actWord.lDecoderUnitNumber;
                            space = true;
                            nextLetterUpperCaseFlag = true;
                        } else {
                            // Plain words: no space is written at a result start, for spelled
                            // letters, or before a single , . : ; ? ! ) or ]; a capital is applied
                            // when flagged, except for spelled letters without a space.
                            StringBuilder bufStrB1 = new StringBuilder(LvcsrAPI.ProcessWord(actWord.chWord));
                            if (!space || isNum || (actWord.chWord.Length == 1 && actWord.chWord.IndexOfAny(",.:;?!)]".ToCharArray()) != -1)) {
                                space = false;
                                if (nextLetterUpperCaseFlag && !isNum) bufStrB1[0] = bufStrB1.ToString().ToUpper()[0];
                            } else {
                                space = true;
                                if (nextLetterUpperCaseFlag)
                                    bufStrB1[0] = bufStrB1.ToString().ToUpper()[0];
                            }
                            // A spelled letter starting with '#' has that character replaced by a
                            // space.
                            if (isNum && bufStrB1[0] == '#') bufStrB1[0] = ' ';
                            actWordsIndexes.Add(currIndex);
                            bool checkParMark = false;
                            // A straight double quote becomes a closing quote when the nearest
                            // quote before the caret is an opening one with no line break since
                            // it; otherwise it becomes an opening quote.
                            if (actWord.chWord.Equals("\"")) {
                                int parMarkPos = this.Text.LastIndexOfAny("„“".ToCharArray(), this.SelectionStart - 1);
                                if (parMarkPos != -1) {
                                    if (this.Text[parMarkPos].Equals('„')) {
                                        string parSubStr = this.Text.Substring(0, this.SelectionStart);
                                        parSubStr = parSubStr.Substring(parMarkPos);
                                        if (parSubStr.LastIndexOf('\n') == -1) {
                                            checkParMark = true; space = false;
                                        }
                                    }
                                }
                                PublicWord(checkParMark ? "“" : "„", space, actWord.dPosteriorProbability,
                                    actWordsIndexes, lastUnitNumber != actWord.lDecoderUnitNumber, actWord.bPrintWord, 0);
                            } else PublicWord(bufStrB1.ToString(), space, actWord.dPosteriorProbability,
                                    actWordsIndexes, lastUnitNumber != actWord.lDecoderUnitNumber, actWord.bPrintWord, 0);
                            lastUnitNumber = actWord.lDecoderUnitNumber;
                            space = true;
                            nextLetterUpperCaseFlag = false;

                            // After ( or [ no space follows; after . ? ! the next word gets a
                            // capital, and after a colon too when colonUpperCase is set; after an
                            // opening quote no space follows.
                            if (actWord.chWord.Length == 1) {
                                if (actWord.chWord.IndexOfAny("([".ToCharArray()) != -1)
                                    // no space before them
                                    space = false;
                                else if (actWord.chWord.IndexOfAny(".?!".ToCharArray()) != -1)
                                    // end of sentence, so set next letter uppercase-flag
                                    nextLetterUpperCaseFlag = true;
                                if (this.colonUpperCase && actWord.chWord.IndexOf(':') != -1)
                                    nextLetterUpperCaseFlag = true;
                                if (actWord.chWord.Equals("\"") && !checkParMark) space = false;
                            }
                        }
                    }
                }
                // A number still pending when the loop ends is printed last.
                if (actNumber >= 0) PublicWord(this.GetNumberFormatString(actNumber) + (actMod != null ? "." : ""), space, actWordPostProb, actWordsIndexes,
                                lastUnitNumber != aFinalWords[aFinalWords.Count - 1].lDecoderUnitNumber, true, 0);
                // A stop or decoder command and everything after it are dropped from finalWords,
                // and the result end moves back to that index.
                if (lastWordToRemove != -1) {
                    aFinalWords.RemoveRange(lastWordToRemove, aLastCurrIndex - lastWordToRemove);
                    aLastCurrIndex = lastWordToRemove;
                }
                aRichTextBox.SelectionColor = this.COLOR_TEXT_OK;
                // The caret has ended up after the printed text, so it marks the new result end.
                lastCurrIndexRTF = aRichTextBox.SelectionStart;
                // End of stream unlocks keyboard editing.
                if (!aResponse.sRecording && !aResponse.sDecoderChange) {
                    //end of stream
                    recognizedReadOnly = false;
                } else if (aResponse.sDecoderChange) {
                    //all unrecognizable parts of text error fixed
                    if ((lastCurrIndexRTF - firstCurrIndexRTF) > 0) {
                        aRichTextBox.SelectedText = " ";
                        lastCurrIndexRTF++;
                    }
                    this.firstCurrIndex = this.lastCurrIndex;
                    this.firstCurrIndexRTF = this.lastCurrIndexRTF;
                }
            }
            finally {
                // finally keeps TextUpdateBegin and TextUpdateEnd balanced even when printing
                // throws.
                TextUpdateEnd();
            }
        }
        /// <summary>
        /// For each decoder unit, removes previously added words, rebuilds Items as the primary
        /// items plus user then system items, registers them with the engine through temporary
        /// native item handles, and rebuilds the name table.
        /// </summary>
        public void ProcessUserItems(List<List<UserVocItem>> userVocItems, List<List<UserVocItem>> userVocItemsSystem) {
            // Both lists are padded with empty lists so every vocabulary has an entry.
            if (userVocItems == null) return;
            // pokud neexistuje index, přidám jej
            for (int i = userVocItems.Count; i < LvcsrAPI.Slovnik.Length; i++)
                userVocItems.Add(new List<UserVocItem>());
            for (int i = userVocItemsSystem.Count; i < userVocItems.Count; i++)
                userVocItemsSystem.Add(new List<UserVocItem>());
            try {
                bool somethingChanged = false;
                for (int j = 0; j < userVocItems.Count; j++) {

                    // Čistka v mých slovech, odstraním všechna uživatelská slova pokud se mají přidat zase stejná          Ted beru v potaz i systemova slova
                    int toDel = LvcsrAPI.Slovnik[j].Items.Length - LvcsrAPI.Slovnik[j].LengthPrimary;
                    // Items beyond LengthPrimary are earlier additions; they are deleted before
                    // the words are added again, so repeated calls do not duplicate them.
                    if (toDel > 0) {
                        LvcsrAPI.DeleteNewWords(j);
                        somethingChanged = true;
                    }
                    // Once somethingChanged is true it stays true, so every later unit is rebuilt
                    // as well, even with no words of its own.
                    if ((userVocItems[j].Count + userVocItemsSystem[j].Count) > 0 || somethingChanged) {
                        somethingChanged = true;
                        // zvětší pole pro slovníky
                        VocabularyItem[] exItems = LvcsrAPI.Slovnik[j].Items;
                        // The new array holds exactly the primary items followed by user and
                        // system words.
                        LvcsrAPI.Slovnik[j].Items = new VocabularyItem[LvcsrAPI.Slovnik[j].LengthPrimary + userVocItems[j].Count + userVocItemsSystem[j].Count];
                        Array.Copy(exItems, 0, LvcsrAPI.Slovnik[j].Items, 0,
                            LvcsrAPI.Slovnik[j].LengthPrimary);
                        List<IntPtr> interfaces = new List<IntPtr>();
                        for (int i = 0; i < userVocItems[j].Count + userVocItemsSystem[j].Count; i++) {
                            UserVocItem tmpUserVocItem = null;
                            // One index runs over both lists, user words first. Example: with 2
                            // user words and 1 system word, i = 2 takes system word 0.
                            if (i < userVocItems[j].Count) {
                                tmpUserVocItem = userVocItems[j][i];
                            } else {
                                tmpUserVocItem = userVocItemsSystem[j][i - userVocItems[j].Count];
                            }
                            // jestli neexistuje slovník pro transkripce
                            // jmeno slova bude nastaveno na hodnotu ___.x jk nejakfiom jsme zaludili,
                            // ze v tabulce uz je a pokud nepridam neco totiz, tak budem mit lichy slovo
                            object tmpWordId = LvcsrAPI.Slovnik[j].nameTable[tmpUserVocItem.chWord];
                            // A name already used by a primary item gets '_' appended until it is
                            // free. Example: "word" becomes "word_". Name-table values are item
                            // indexes, which is why the cast works.
                            while (tmpWordId != null && (int)tmpWordId < LvcsrAPI.Slovnik[j].LengthPrimary) {
                                tmpUserVocItem.chWord = tmpUserVocItem.chWord + "_";
                                tmpWordId = LvcsrAPI.Slovnik[j].nameTable[tmpUserVocItem.chWord];
                            }
                            // Each word gets a native item handle carrying its name, annotation
                            // and checked transcriptions.
                            IntPtr actInterface = LvcsrAPI.NVICreate();
                            LvcsrAPI.NVISetItem(actInterface, tmpUserVocItem.chWord, -1);
                            LvcsrAPI.NVISetItem(actInterface, tmpUserVocItem.chAnnotation, -2);
                            LvcsrAPI.CheckTranscriptions(tmpUserVocItem.lTranscriptions, tmpUserVocItem.chWord, j);
                            foreach (String z in tmpUserVocItem.lTranscriptions) {
                                LvcsrAPI.NVIAddTransItem(actInterface, z);
                            }

                            VocabularyItem itemToAdd = new VocabularyItem(tmpUserVocItem.chWord);
                            itemToAdd.chAnnotation = tmpUserVocItem.chAnnotation;
                            if (i < userVocItems[j].Count)
                                itemToAdd.type = VocabularyItemType.USER;
                            else
                                itemToAdd.type = VocabularyItemType.SYSTEM;

                            LvcsrAPI.Slovnik[j].Items[LvcsrAPI.Slovnik[j].LengthPrimary + i] = itemToAdd;
                            interfaces.Add(actInterface);
                        }
                        // All handles of the unit are added at once and deleted right after.
                        LvcsrAPI.AddNewWords(j, interfaces.ToArray(), false);
                        // v tomhle bode by se mely uvolnit prostredky v LVCSR.dll
                        for (int i = 0; i < interfaces.Count; i++)
                            LvcsrAPI.NVIDelete(interfaces[i]);
                    }

                    // nastaví je v komplertu jako uživatelská slova užívaná v modelu
                    LvcsrAPI.Slovnik[j].UserVocItems = userVocItems[j];
                    LvcsrAPI.Slovnik[j].UserVocItemsSystem = userVocItemsSystem[j];
                    // vyrobí tabulku odkazů ze jmen slov na jejich indexy ve slovníku
                    LvcsrAPI.Slovnik[j].GenerateNameHashtable();
                }

                // Replace-word rules are processed again for every unit whenever any vocabulary
                // changed.
                if (somethingChanged) {
                    // projedu všechny dekoderové jednotky jestli nemají nejaký globální problém
                    for (int j = 0; j < userVocItems.Count; j++)
                        LvcsrAPI.Slovnik[j].ProcessReplaceWords(false);
                }
            } catch (Exception ex) {
                // Errors are shown and logged; this returns normally, with some units possibly
                // left unprocessed.
                MessageBox.Show(Utils.GetExceptionForShowing(ex), "Nastala chyba při přidávání uživatelských slov.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error("Nastala chyba při přidávání uživatelských slov", ex);
            }
        }
        /// <summary>
        /// Loads all vocabularies of the current set, then adds user words, then attaches and
        /// processes each unit's replace words, in that order.
        /// </summary>
        public void PrepareVocabularies(List<List<ReplaceWord>> replaceWords, List<List<UserVocItem>> userVocItems, List<List<UserVocItem>> userVocItemsSystem) {
            try {
                String currentSetId;
                tSetInfo currentSetInfo = LvcsrAPI.GetSetInfo(out currentSetId);
                LvcsrAPI.GetAllVocabularies(currentSetInfo.DecoderUnitNumber);

                if (userVocItems != null) ProcessUserItems(userVocItems, userVocItemsSystem);
                if (replaceWords != null) {
                    for (int i = 0; i < replaceWords.Count; i++) {
                        LvcsrAPI.Slovnik[i].ReplaceWords = replaceWords[i];
                        LvcsrAPI.Slovnik[i].ProcessReplaceWords(true);
                    }
                }
            } catch (Exception ex) {
                MessageBox.Show(Utils.GetExceptionForShowing(ex), "Nastala chyba při načítání slovníků.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error("Nastala chyba při načítání slovníků", ex);
            }
        }

        /// <summary>
        /// Moves the caret to a spot between words, adding spaces where needed, shifts word
        /// positions by the added count, and returns the new caret position.
        /// </summary>
        public virtual int FindNearestSafeInsertSpot() {
            int posInRTF = this.SelectionStart;
            int addedTotal = 0;
            // A caret past the end is clamped to the text length.
            if (posInRTF >= this.TextLength) posInRTF = this.TextLength;
            int[] wordIndexes = FindNearestTaggedWord(posInRTF);
            if (posInRTF != 0) {
                // If the caret is inside or right at the end of a tagged word, it moves to that
                // word's end and a space is added there. Example: text "ab cd" with caret at 2
                // becomes "ab  cd" with caret at 3.
                if (wordIndexes[0] > -1 && finalWords[wordIndexes[0]].lStartPosition + finalWords[wordIndexes[0]].lLength >= posInRTF) {
                    // No space is added after a line-break command, a hidden H section, or a
                    // spelled letter while the spelling decoder unit is still the active one.
                    if (!finalWords[wordIndexes[0]].chAnnotation.Equals("M|")
                        && !finalWords[wordIndexes[0]].chAnnotation.Equals("H")
                        && (finalWords[wordIndexes[0]].lDecoderUnitNumber == 0
                        || (LvcsrAPI.Slovnik[finalWords[wordIndexes[0]].lDecoderUnitNumber].vocabularyInfo.Type != DecoderUnitType.PISMENA
                        || LvcsrAPI.GetLastSetDecoderUnit() != finalWords[wordIndexes[0]].lDecoderUnitNumber))) {
                        //the last word is ok
                        this.SelectionStart = finalWords[wordIndexes[0]].lStartPosition + finalWords[wordIndexes[0]].lLength;
                        this.SelectionLength = 0;
                        if (BeforeReplace != null) BeforeReplace(this.SelectionStart);
                        this.SelectedText = " ";
                        posInRTF = this.SelectionStart;
                        addedTotal++;
                    }
                } else {
                    string actText = this.Text;
                    // In untagged text, a caret not preceded by whitespace moves to the next
                    // whitespace or the text end and a space is added there. Example: "abcd" with
                    // caret at 2 becomes "abcd " with caret at 5.
                    if (actText[posInRTF - 1] != ' ' && actText[posInRTF - 1] != '\t' && actText[posInRTF - 1] != '\n') {
                        //i am in the middle of last word
                        int fillIndex = actText.IndexOfAny(new char[] { ' ', '\t', '\n' }, posInRTF);
                        if (fillIndex == -1) fillIndex = actText.Length;
                        this.SelectionStart = fillIndex;
                        this.SelectionLength = 0;
                        if (BeforeReplace != null) BeforeReplace(fillIndex);
                        this.SelectedText = " ";
                        posInRTF = fillIndex + 1;
                        addedTotal++;
                    }
                }
            }
            if (addedTotal != 0 && AfterReplace != null) AfterReplace(posInRTF - 1, "", addedTotal);
            int addedTotal2 = 0;

            //if there is no space after the actual one, add a space after
            string actText1 = this.Text;
            // A caret directly before a non-whitespace character gets a space after it, so the new
            // text does not stick to the next word.
            if (posInRTF < actText1.Length && actText1[posInRTF] != ' ' && actText1[posInRTF] != '\t' && actText1[posInRTF] != '\n') {
                //i am in the middle of next word
                this.SelectionStart = posInRTF;
                this.SelectionLength = 0;
                if (BeforeReplace != null) BeforeReplace(posInRTF);
                this.SelectedText = " ";
                addedTotal2++;
            }
            if (addedTotal2 != 0 && AfterReplace != null) AfterReplace(posInRTF, "", addedTotal2);
            addedTotal += addedTotal2;
            // Every added space shifts the words from the left neighbor onward that start at or
            // after the first inserted space.
            if (addedTotal != 0) UpdateWordIndexes(posInRTF - 1, addedTotal, (wordIndexes[0] == -1 ? 0 : wordIndexes[0]), this.finalWords.Count);

            this.SelectionStart = posInRTF;
            return posInRTF;
        }

        /// <summary>
        /// Empty hook that runs right before playback starts.
        /// </summary>
        protected virtual void PlaySoundOnWordsModify() {
        }

        /// <summary>
        /// Plays sound at the position in the component.
        /// </summary>
        /// <param name="aStartPos">Start position in the RTF component.</param>
        /// <param name="aSelLength">Select lenght in the RTF component.</param>
        /// <param name="aPlayToEnd">Play to the end of the whole text.</param>
        public void PlaySoundOnWords(int aStartPos, int aSelLength, bool aPlayToEnd) {
            if (!LvcsrAPI.LVCSRStarted) return;
            if (this.stavSoundPlaying) return;
            // With no selection and aPlayToEnd, everything from the caret to the end plays, or the
            // whole text when the caret is at the end.
            if (aSelLength == 0) {
                if (aPlayToEnd) {
                    if (aStartPos == this.TextLength) {
                        aStartPos = 0;
                        aSelLength = this.TextLength;
                    } else {
                        aSelLength = this.TextLength - aStartPos;
                    }
                }
            }

            this.wavsToPlay.Clear();
            this.wavsToPlayIndexes.Clear();

            int[] wordIndexes = FindNearestTaggedWord(aStartPos);
            WavToPlay actWavToPlay = new WavToPlay();
            WavToPlayWordIndexes actWtpwi = new WavToPlayWordIndexes();
            int maxIndex = -1;
            int minIndex = -1;

            // For a selection, the words from the first one after its start to the last one before
            // its end are played.
            if (aSelLength != 0) {
                //testing existence of words in selection
                //cant SND selection play from mid-word
                int[] wordIndexesMax = FindNearestTaggedWord(aStartPos + aSelLength);
                minIndex = wordIndexes[1];
                maxIndex = wordIndexesMax[0];
                if (minIndex == -1) minIndex = maxIndex;
                if (maxIndex == -1) maxIndex = minIndex;
                // Both indexes are -1 only when no tagged word exists.
                if (!(minIndex == maxIndex && minIndex == -1)) {
                    //inrange words check
                    for (int i = minIndex; i <= maxIndex; i++) {
                        Word actWord = this.finalWords[i];
                        if (actWord.lStartPosition >= 0) {
                            // A word from the same wav continues the segment; the segment is split
                            // only when it does not follow the previous word's end time.
                            if ((actWord.sSource != null) && actWord.sSource.Equals(actWavToPlay.sFile)) {
                                if (actWavToPlay.iEndTime != actWord.lStartTime) {
                                    int from = this.wavsToPlayIndexes[this.wavsToPlayIndexes.Count - 1].lEndPos;
                                    int gapLength = actWord.lStartPosition - from;
                                    string sep = this.Text.Substring(from, gapLength);
                                    // A time gap with only whitespace between the words starts a
                                    // new segment. A gap holding typed text instead keeps the
                                    // segment and adds a range, trimmed of whitespace, that
                                    // highlights that text while the gap's audio plays.
                                    if (sep.Trim().Equals("")) {
                                        if (actWavToPlay.sFile != null) this.wavsToPlay.Add(actWavToPlay);
                                        actWavToPlay = new WavToPlay();
                                        actWavToPlay.sFile = actWord.sSource;
                                        actWavToPlay.iStartTime = actWord.lStartTime;
                                    } else {
                                        actWtpwi.index = -1;
                                        actWtpwi.iStartTime = actWavToPlay.iEndTime;
                                        actWtpwi.iEndTime = actWord.lStartTime;
                                        actWtpwi.lStartPos = from + (sep.Length - sep.TrimStart().Length);
                                        actWtpwi.lEndPos = actWord.lStartPosition - (sep.Length - sep.TrimEnd().Length);
                                        actWtpwi.lWav = actWavToPlay.sFile;
                                        this.wavsToPlayIndexes.Add(actWtpwi);
                                    }
                                }
                                // The segment and the range end with the last entry of the word's
                                // group, so merged words play in full.
                                actWavToPlay.iEndTime = actWord.lEndTime;
                                for (int k = 1; k <= actWord.nextWords; k++)
                                    actWavToPlay.iEndTime = this.finalWords[i + k].lEndTime;
                                actWtpwi.index = i;
                                actWtpwi.iStartTime = actWord.lStartTime;
                                actWtpwi.iEndTime = actWavToPlay.iEndTime;
                                actWtpwi.lStartPos = actWord.lStartPosition;
                                actWtpwi.lEndPos = actWord.lStartPosition + actWord.lLength;
                                actWtpwi.lWav = actWavToPlay.sFile;
                                this.wavsToPlayIndexes.Add(actWtpwi);
                            } else {
                                // A word from another wav closes the current segment, if it has a
                                // file, and opens a new one.
                                if (actWavToPlay.sFile != null) this.wavsToPlay.Add(actWavToPlay);
                                actWavToPlay = new WavToPlay();
                                actWavToPlay.sFile = actWord.sSource;
                                actWavToPlay.iStartTime = actWord.lStartTime;
                                actWavToPlay.iEndTime = actWord.lEndTime;
                                for (int k = 1; k <= actWord.nextWords; k++)
                                    actWavToPlay.iEndTime = this.finalWords[i + k].lEndTime;
                                actWtpwi.index = i;
                                actWtpwi.iStartTime = actWord.lStartTime;
                                actWtpwi.iEndTime = actWavToPlay.iEndTime;
                                actWtpwi.lWav = actWavToPlay.sFile;
                                actWtpwi.lStartPos = actWord.lStartPosition;
                                actWtpwi.lEndPos = actWord.lStartPosition + actWord.lLength;
                                this.wavsToPlayIndexes.Add(actWtpwi);
                            }
                        }
                    }
                }
            } else {//selection length == 0
                // With no selection, the caret's surroundings decide: inside a word, that word
                // plays; before the first word, the audio up to it plays; after the last, the
                // audio after it; between two words, the gap between them.
                if (!(wordIndexes[0] == wordIndexes[1] && wordIndexes[0] == -1)) {
                    if (wordIndexes[0] == wordIndexes[1]) {
                        actWavToPlay.sFile = this.finalWords[wordIndexes[0]].sSource;
                        actWavToPlay.iStartTime = this.finalWords[wordIndexes[0]].lStartTime;
                        actWavToPlay.iEndTime = this.finalWords[wordIndexes[0]].lEndTime;
                        for (int k = 1; k <= this.finalWords[wordIndexes[0]].nextWords; k++)
                            actWavToPlay.iEndTime = this.finalWords[wordIndexes[0] + k].lEndTime;
                        actWtpwi.index = wordIndexes[0];
                        actWtpwi.iStartTime = actWavToPlay.iStartTime;
                        actWtpwi.iEndTime = actWavToPlay.iEndTime;
                        actWtpwi.lStartPos = this.finalWords[wordIndexes[0]].lStartPosition;
                        actWtpwi.lEndPos = this.finalWords[wordIndexes[1]].lStartPosition + this.finalWords[wordIndexes[1]].lLength;
                        actWtpwi.lWav = actWavToPlay.sFile;
                        this.wavsToPlayIndexes.Add(actWtpwi);
                    } else if (wordIndexes[0] == -1) {
                        maxIndex = 0;
                        actWavToPlay.iStartTime = 0;
                        // Looks for the first word with a position, but never past the
                        // next-to-last entry.
                        for (int k = 0; k < this.finalWords.Count - 1; k++) {
                            maxIndex = k;
                            if (this.finalWords[maxIndex].lStartPosition >= 0) break;
                        }
                        actWavToPlay.iEndTime = this.finalWords[maxIndex].lStartTime;
                        actWavToPlay.sFile = this.finalWords[maxIndex].sSource;
                        actWtpwi.index = -1;
                        actWtpwi.iStartTime = 0;
                        actWtpwi.iEndTime = int.MaxValue;
                        actWtpwi.lStartPos = 0;
                        actWtpwi.lEndPos = this.TextLength;
                        if (wordIndexes[1] != -1)
                            actWtpwi.lEndPos = this.finalWords[wordIndexes[1]].lStartPosition;
                        actWtpwi.lWav = actWavToPlay.sFile;
                        this.wavsToPlayIndexes.Add(actWtpwi);
                    } else if (wordIndexes[1] == -1) {
                        // Looks backward for the last word with a position.
                        for (int k = 1; k <= this.finalWords.Count; k++) {
                            minIndex = this.finalWords.Count - k;
                            if (this.finalWords[minIndex].lStartPosition >= 0) break;
                        }
                        actWavToPlay.iStartTime = this.finalWords[minIndex].lEndTime;
                        actWavToPlay.iEndTime = 0;
                        actWavToPlay.sFile = this.finalWords[minIndex].sSource;
                        actWtpwi.index = -1;
                        actWtpwi.iStartTime = actWavToPlay.iStartTime;
                        actWtpwi.iEndTime = int.MaxValue;
                        actWtpwi.lEndPos = this.TextLength;
                        actWtpwi.lStartPos = 0;
                        actWtpwi.lWav = actWavToPlay.sFile;
                        if (wordIndexes[0] != -1)
                            actWtpwi.lStartPos = this.finalWords[wordIndexes[0]].lStartPosition + this.finalWords[wordIndexes[0]].lLength;
                        this.wavsToPlayIndexes.Add(actWtpwi);
                    } else {
                        // The gap runs from the end of the left word's group to the start of the
                        // right word; text typed in the gap is highlighted, trimmed of surrounding
                        // whitespace.
                        maxIndex = wordIndexes[0] + this.finalWords[wordIndexes[0]].nextWords;
                        minIndex = wordIndexes[1];
                        actWavToPlay.iStartTime = this.finalWords[maxIndex].lEndTime;
                        actWavToPlay.iEndTime = this.finalWords[minIndex].lStartTime;
                        actWavToPlay.sFile = this.finalWords[maxIndex].sSource;
                        actWtpwi.index = -1;
                        actWtpwi.iStartTime = actWavToPlay.iStartTime;
                        actWtpwi.iEndTime = actWavToPlay.iEndTime;
                        int gapStart = this.finalWords[wordIndexes[0]].lStartPosition + this.finalWords[wordIndexes[0]].lLength;
                        string sep = this.Text.Substring(gapStart, this.finalWords[minIndex].lStartPosition - gapStart);
                        actWtpwi.lEndPos = this.finalWords[wordIndexes[1]].lStartPosition;
                        actWtpwi.lStartPos = gapStart;
                        if (!sep.Trim().Equals("")) {
                            actWtpwi.lEndPos = actWtpwi.lEndPos - (sep.Length - sep.TrimEnd().Length);
                            actWtpwi.lStartPos = actWtpwi.lStartPos + (sep.Length - sep.TrimStart().Length);
                        }
                        actWtpwi.lWav = actWavToPlay.sFile;
                        // Words from different wavs leave no common audio for the gap, so nothing
                        // is queued and the range gets equal times and is dropped below.
                        if (!(String.Equals(this.finalWords[minIndex].sSource, actWavToPlay.sFile))) {
                            actWavToPlay.sFile = null;
                            actWtpwi.iEndTime = 0;
                            actWtpwi.iStartTime = 0;
                            actWtpwi.lWav = "";
                        }
                        this.wavsToPlayIndexes.Add(actWtpwi);
                    }
                }
            }

            if (actWavToPlay.sFile != null) this.wavsToPlay.Add(actWavToPlay);

            // Ranges with equal start and end times are removed, as are segments and ranges whose
            // wav file is missing; a null or empty name also counts as missing.
            for (int k = this.wavsToPlayIndexes.Count - 1; k >= 0; k--) {
                if (this.wavsToPlayIndexes[k].iStartTime == this.wavsToPlayIndexes[k].iEndTime)
                    this.wavsToPlayIndexes.RemoveAt(k);
            }
            for (int k = this.wavsToPlay.Count - 1; k >= 0; k--) {
                if (!File.Exists(this.wavsToPlay[k].sFile))
                    this.wavsToPlay.RemoveAt(k);
            }
            for (int k = this.wavsToPlayIndexes.Count - 1; k >= 0; k--) {
                if (!File.Exists(this.wavsToPlayIndexes[k].lWav))
                    this.wavsToPlayIndexes.RemoveAt(k);
            }
            if (this.wavsToPlay.Count > 0) {
                // pausePls is true if any segment has positive length; when none has,
                // SoundPlayEnded is raised right after the start notice.
                bool pausePls = false;
                foreach (WavToPlay wav in this.wavsToPlay) {
                    if ((wav.iEndTime - wav.iStartTime) > 0) {
                        pausePls = true;
                        break;
                    }
                }
                this.PlaySoundOnWordsModify();
                WavToPlay firstWav = this.wavsToPlay[0];
                this.wavsToPlay.RemoveAt(0);
                // The highlight starts at the first range, or at aStartPos when there is none; the
                // current selection is saved so it can be restored when playback ends.
                int startRed = aStartPos;
                if (this.wavsToPlayIndexes.Count > 0) startRed = this.wavsToPlayIndexes[0].lStartPos;
                this.wavPlayStats.Initialize();
                this.wavPlayStats.lastLength = this.SelectionLength;
                this.wavPlayStats.lastStart = this.SelectionStart;
                this.wavPlayStats.currStart = startRed;
                this.wavPlayStats.currWav = firstWav.sFile;
                this.wavPlayStats.thisWavStartTime = firstWav.iStartTime;
                TextUpdateBegin();
                this.Select(this.wavPlayStats.currStart, 0);
                TextUpdateEnd();
                // Keyboard editing is locked during playback; the status handler unlocks it when
                // the queue is empty.
                this.recognizedReadOnly = true;
                if (this.SoundPlayStarted != null) this.SoundPlayStarted(startRed);
                if (!pausePls && this.SoundPlayEnded != null) this.SoundPlayEnded(this, null);
                LvcsrAPI.StartPlaying(firstWav.sFile, firstWav.iStartTime, firstWav.iEndTime);
            }
        }
        /// <summary>
        /// MouseDown event of this container.
        /// </summary>
        private void this_MouseDown(object sender, MouseEventArgs e) {
            // Any click stops playback; a left click also makes the click position, not the old
            // selection, the place the caret returns to.
            if (this.stavSoundPlaying) {
                if (e.Button == MouseButtons.Left) {
                    this.wavPlayStats.lastLength = 0;
                    this.wavPlayStats.lastStart = this.SelectionStart;
                }
                this.wavsToPlayIndexes.Clear();
                this.wavsToPlay.Clear();
                this.StopPlaying();
            }
            // play sound on click right button
            if (e.Button == MouseButtons.Right) {
                // A right click plays sound when the GetActionEnabled handler allows "PlaySound",
                // or when there is no handler.
                if (this.GetActionEnabled == null || this.GetActionEnabled("PlaySound")) {
                    if (this.Text.Length == 0) return;
                    Point mousePos = new Point(e.X, e.Y);
                    int charInd = this.GetCharIndexFromPosition(mousePos);
                    // A click inside the selection plays the selection.
                    if (this.SelectionLength != 0) {
                        if (charInd >= this.SelectionStart && charInd <= (this.SelectionStart + this.SelectionLength)) {
                            this.PlaySoundOnWords(this.SelectionStart, this.SelectionLength, false);
                            return;
                        }
                    }

                    Point xy = this.GetPositionFromCharIndex(charInd);
                    // Otherwise the click must be within one font height of the nearest character;
                    // squared distances are compared. Example: Font.Height 16 gives 256, and a
                    // click 10 right and 12 down gives 244, so it plays.
                    int radius = this.Font.Height * this.Font.Height;
                    int dist = (mousePos.X - xy.X) * (mousePos.X - xy.X) + (mousePos.Y - xy.Y) * (mousePos.Y - xy.Y);
                    if (dist > radius) return;
                    this.PlaySoundOnWords(charInd, 0, false);
                    return;
                }
            }
            this.ChangeCaret();
        }
        /// <summary>
        /// Replaces selected text. Beacause it is an especial method, it is not possible to using "=" operator.<br/><br/>
        /// Due to this, command is written like this: ReplaceSelection("new text")
        /// </summary>
        /// <param name="aText">The new text of pressed key.</param>
        /// <param name="aForce">Replaces even if the selected text equals the new text.</param>
        public void ReplaceSelection(string aText, bool aForce) {
            this.ReplaceSelection(aText, aForce, true);
        }

        /// <summary>
        /// Replaces selected text. Beacause it is an especial method, it is not possible to using "=" operator.<br/><br/>
        /// Due to this, command is written like this: ReplaceSelection("new text")
        /// </summary>
        /// <param name="aText">The new text of pressed key.</param>
        /// <param name="aForce">Replaces even if the selected text equals the new text.</param>
        /// <param name="aChangeSaveStatus">Changes status to "Not saved".</param>
        public void ReplaceSelection(string aText, bool aForce, bool aChangeSaveStatus) {
            // Any edit stops playback first and keeps the caret where it was.
            if (this.stavSoundPlaying) {
                int selStart = this.SelectionStart;
                this.wavsToPlayIndexes.Clear();
                this.wavsToPlay.Clear();
                this.StopPlaying();
                this.Select(selStart, 0);
            }
            // Without aForce, replacing text with the same text does nothing.
            if (this.SelectedText.Equals(aText) && !aForce) return;

            // change unsaved status
            if (aChangeSaveStatus)
                if (this.DocumentSaveStateChanged != null) this.DocumentSaveStateChanged(false, true);

            // first, remove class variables. if update text before removing variables -> exception
            if (BeforeReplace != null) BeforeReplace(this.SelectionStart);
            int oldLength = this.SelectedText.Length;
            int delta = aText.Length - oldLength;
            // Words starting inside the replaced range, and words straddling its start, get -2
            // together with their group; words at or after its end move by the length change.
            // Example: replacing 4 chars at 10 with "xy" makes a word at 12 -2, moves one at 20 to
            // 18, and makes one at 8 with length 5 -2.
            for (int i = 0; i < this.finalWords.Count; i++) {
                if (this.finalWords[i].lStartPosition >= this.SelectionStart) {
                    if (this.finalWords[i].lStartPosition < this.SelectionStart + oldLength) {
                        this.finalWords[i].lStartPosition = -2;
                        for (int j = 1; j <= this.finalWords[i].nextWords; j++)
                            this.finalWords[i + j].lStartPosition = -2;
                        continue;
                    }
                    if (this.finalWords[i].lStartPosition >= 0)
                        this.finalWords[i].lStartPosition += delta;
                }
                if (this.finalWords[i].lStartPosition < this.SelectionStart) {
                    if ((this.finalWords[i].lStartPosition + this.finalWords[i].lLength) > this.SelectionStart) {
                        this.finalWords[i].lStartPosition = -2;
                        for (int j = 1; j <= this.finalWords[i].nextWords; j++)
                            this.finalWords[i + j].lStartPosition = -2;
                    }
                }
            }
            // then update text
            if (AfterReplace != null) {
                String oldText = this.SelectedText;
                int selStart = this.SelectionStart;

                this.SelectedText = aText;
                AfterReplace(selStart, oldText, aText.Length);
            } else {
                this.SelectedText = aText;
            }
        }

        /// <summary>
        /// Word categories used to choose the tooltip color in recognized_MouseMove.
        /// </summary>
        public enum WordType : byte { NONE, STANDARD, COMMAND, USER, SYSTEM }
        public bool recognizedUpdating;
        /// <summary>
        /// Annotation of an unannotated section; the tooltip shows such entries as a fixed label
        /// and FindNearestSafeInsertSpot adds no space after them.
        /// </summary>
        public static string LVCSR_Tags_HIDE = "H";

        /// <summary>
        /// Holds information on text format. True - final words.
        /// </summary>
        private bool finalMode;
        /// <summary>
        /// finalWords indexes of the current result, as a half-open range [firstCurrIndex,
        /// lastCurrIndex).
        /// </summary>
        public int firstCurrIndex;
        public int lastCurrIndex;
        /// <summary>
        /// Text range [firstCurrIndexRTF, lastCurrIndexRTF) holding the current result's printed
        /// text, which PrintWords deletes and rewrites.
        /// </summary>
        public int firstCurrIndexRTF;
        public int lastCurrIndexRTF;
        /// <summary>
        /// Minimum milliseconds between redraws while recording; 0 prints every result that is not
        /// an unchanged repeat.
        /// </summary>
        public int iResultTime;
        /// <summary>
        /// Smallest lFirstWordIdx since the last redraw; see OnLvcsrResponseHandler.
        /// </summary>
        private int leastIndexTick;

        private int lastTickCount;
        /// <summary>
        /// Set by GetContext; tells PrintWords whether a result that starts at its beginning starts
        /// with a capital.
        /// </summary>
        public bool contextUpperCase;
        /// <summary>
        /// True during dictation and playback; blocks typing and edit keys, and enables BACKSPACE
        /// as a result break.
        /// </summary>
        public bool recognizedReadOnly;
        private bool overwriteMode;
        /// <summary>
        /// Ensures StopRequested and the stop sound happen once per recording, because every
        /// reprint goes over the stop command again.
        /// </summary>
        private bool stopSent;
        private Stream stopRecordSound;
        /// <summary>
        /// Where a search starts and where it wraps around, set by findDialog_Show.
        /// </summary>
        protected int originalSelectionStart;

        internal SearchableControls.FindDialog findDialog;

        /// <summary>
        /// Gets or sets decision if text editing (typing, pressing BACKSPACE and DEL) 
        /// is turned off (or turned on).
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Povolí/zakáže vpisovaní textu")]
        public bool EditEnabled {
            get { return editEnabled; }
            // Refreshes the caret because overwrite mode draws a custom caret only while editing
            // is enabled.
            set {
                editEnabled = value;
                ChangeCaret();
                if (!this.overwriteMode) this.SelectionStart = this.SelectionStart;
            }
        }
        /// <summary>
        /// Gets or sets decision if last recognized word may be erased by pressing BACKSPACE.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Povolí/zakáže mazání posledního slova při diktování pomocí BACKSPACE")]
        public bool LastWordDeleteEnabled {
            get { return lastWordDeleteEnabled; }
            set { lastWordDeleteEnabled = value; }
        }
        /// <summary>
        /// Gets or sets OverwriteMode.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Povolí/zakáže mód přepisu v editBoxu.")]
        public bool OverwriteMode {
            get { return overwriteMode; }
            set {
                this.overwriteMode = value;
                ChangeCaret();
            }
        }

        /// <summary>
        /// When true, PublicWord writes nothing; PrintWords sets it while it rebuilds the state of
        /// the entry before a reprint.
        /// </summary>
        internal bool PublicWordDummyMode;

        /// <summary>
        /// Raised once per recording when the spoken stop command becomes final.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Nastane, pokud přijde slovní příkaz pro zastavení rozpoznávání.")]
        public event EventHandler StopRequested;

        [Category("LVCSRRichTextBox"), Description("Nastane, po slovním příkazu pro změnu slovníku.")]
        public event DecoderUnitChangeDelegate DecoderUnitChange;

        /// <summary>
        /// Represnts the method that handles the SoundPlayStarted event.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Nastane, jakmile se pustí přehrávání řeči.")]
        public event SoundPlayStartedDelegate SoundPlayStarted;

        [Category("LVCSRRichTextBox"), Description("Nastane, jakmile se přehrávání řeči zastaví.")]
        public event EventHandler SoundPlayEnded;

#pragma warning disable 1591

        /// <summary>
        /// Arguments are (saved, not forced): loading and clearing send (true, false), edits and
        /// results (false, true), insertFile (false, false).
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Nastane, při uložení, načtení, novém dokumentu nebo při změně v něm.")]
        public event SaveDelegate DocumentSaveStateChanged;

        [Category("LVCSRRichTextBox"), Description("Informuje o postupu zpracování souboru při rozpoznávání ze souboru. Ve framech.")]
        public event FileProcessDelegate FileProcess;

        [Category("LVCSRRichTextBox"), Description("Nastane, pokud byl vytvořen nový dočasný soubor.")]
        public event StringDelegate NewTempFileCreated;

        [Category("LVCSRRichTextBox"), Description("Nastane, po příchodu závěrečného výsledku rozpoznávání.")]
        public event EventHandler<LvcsrResponse> RecognizedFinalResult;

        [Category("LVCSRRichTextBox"), Description("Nastane, pokud při otevření souboru je potřeba zvolit jiný komplet.")]
        public event OpenSetDelegate OpenSet;

        [Category("LVCSRRichTextBox"), Description("Umožní určit, zda je daná akce zrovna povolena nebo ne.")]
        public event GetActionEnabledDelegate GetActionEnabled;

        /// <summary>
        /// Raised after text changes with the start, the old text and the new length.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Informuje o změně textu komponenty.")]
        public event AfterReplaceDelegate AfterReplace;

        [Category("LVCSRRichTextBox"), Description("Nastane než bude změněn text komponenty, určeno k nastavení fontu.")]
        public event BeforeReplaceDelegate BeforeReplace;

        [Category("LVCSRRichTextBox"), Description("Nastane pokud je zapotřebí indikovat nějakou zprávu.")]
        public event StringDelegate SendStatusMessage;

        [Category("LVCSRRichTextBox"), Description("Nastane pokud je potřeba získat část RTF textu.")]
        public event ClearRTFDelegate ClearRTF;

        [Category("LVCSRRichTextBox"), Description("Nastane poté co byla ona část RTF textu zpracována.")]
        public event ClearRTFDelegate ClearRTFEnded;

        [Category("LVCSRRichTextBox"), Description("Nastane poté co byla komponenta vymazána.")]
        public event VoidDelegate Cleared;

        /// <summary>
        /// A handler returning true stops the ".\n" being added on a pause.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Nastala pauza v řeči.")]
        public event StatusReached SilenceTresholdReached;

        /// <summary>
        /// A handler returning true ends all handling of a broken result.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Nastalo vynucene přerušení nahrávání.")]
        public event StatusReached ResulBreakReached;

        [Category("LVCSRRichTextBox"), Description("Požaduje se text šablony.")]
        public event GetTemplateDelegate GetTemplate;

        /// <summary>
        /// A handler returning true keeps the unknown-command color; false prints the text as a
        /// normal word.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Přijat neznámý příkaz, dotaz co s ním.")]
        public event ProcessCommandDelegate ProcessCommand;

        public delegate void AfterReplaceDelegate(int aPos, string aOldText, int aNewTextLength);
        public delegate void BeforeReplaceDelegate(int aPos);
        public delegate void ClearRTFDelegate(int aStart, int aLength);
        public delegate void DecoderUnitChangeDelegate(int aNewUnitNumber);
        public delegate void FileProcessDelegate(int aTime);
        public delegate bool GetActionEnabledDelegate(string aDesiredAction);
        public delegate string GetTemplateDelegate(string aTemplate);
        public delegate bool OpenSetDelegate(string aRequestedSet, string aRequestedOpenFile);
        public delegate bool ProcessCommandDelegate(ref Word word, ref LvcsrResponse aResulBuffer, ref string aPrintText);
        public delegate void SaveDelegate(bool aSaved, bool aNotForced);
        public delegate void SoundPlayStartedDelegate(int aStartPosition);
        public delegate bool StatusReached(ref LvcsrResponse aResulBuffer);
        public delegate void StringDelegate(string aParam);
        public delegate void VoidDelegate();
#pragma warning restore 1591		
        /// <summary>
        /// Explicit ISpellCheck members forward to the control's own selection.
        /// </summary>
        void ISpellCheck.Select(int aStart, int aLength) {
            this.Select(aStart, aLength);
        }
        int ISpellCheck.SelectionStart { get { return this.SelectionStart; } }

        //slouží u slov, které nemají svou korespondenci 
        //ve slovníku než se dlá procesing
        [DebuggerDisplay("{position}, {text}")]
        public class ContextClass {
            public int position;
            public string text;
            public int iIndex;
            public ContextClass(int aPostion, string aText, int aIndex) {
                this.position = aPostion;
                this.text = aText;
                this.iIndex = aIndex;
            }
        }

        [DebuggerDisplay("Time = {iStartTime}-{iEndTime} {System.IO.Path.GetFileName(sFile)}")]
        protected struct WavToPlay {
            public string sFile;
            public double iStartTime;
            public double iEndTime;
        }

        [DebuggerDisplay("Pos = {lStartPos}, Time = {iStartTime}-{iEndTime} {System.IO.Path.GetFileName(lWav)}")]
        protected struct WavToPlayWordIndexes {
            public double iStartTime;
            public double iEndTime;
            public int index;
            public int lStartPos;
            public int lEndPos;
            public string lWav;
        }
        /// <summary>
        /// Playback bookkeeping shared by PlaySoundOnWords and both playback callbacks; Initialize
        /// resets every field.
        /// </summary>
        public class wavPlayStatsClass {
            public int lastStart = 0;
            public int lastLength = 0;
            public int currStart = 0;
            public int currLength = 0;
            public double currTime = 0;
            public string currWav = "";
            public double thisWavStartTime = 0;
            public void Initialize() {
                this.lastStart = 0;
                this.lastLength = 0;
                this.currStart = 0;
                this.currLength = 0;
                this.currTime = 0;
                this.currWav = "";
                this.thisWavStartTime = 0;
            }
        }
        /// <summary>
        /// Last mouse position seen; a MouseMove at the same point is ignored, so the hint is not
        /// rebuilt.
        /// </summary>
        private System.Drawing.Point recognized_MouseMoveLastPoint = new System.Drawing.Point(-1, -1);
        #region hint
        private ToolTip myToolTip;
        private bool hintEnabled = false;

        /// <summary>
        /// Gets or sets decision if word hints (nad-word ballons) are shown or not.
        /// </summary>
        [Category("LVCSRRichTextBox"), Description("Povolí/zakáže zobrazení popisku nad slovy.")]
        public bool HintEnabled {
            set {
                this.hintEnabled = value;
                // Turning hints off hides any tooltip that is showing.
                if (!value) myToolTip.Hide(this);
            }
            get { return this.hintEnabled; }
        }

        /// <summary>
        /// MouseMove event of this container.
        /// </summary>
        private void recognized_MouseMove(object sender, MouseEventArgs e) {
            // Shows a tooltip for the word or gap nearest the cursor, colored by word type; the
            // finally block hides it on every early return.
            if (!this.hintEnabled) return;
            if (recognized_MouseMoveLastPoint.Equals(e.Location)) return;
            recognized_MouseMoveLastPoint = e.Location;
            bool retVal = false;
            WordType currentWordType = WordType.NONE;
            try {
                if (this.Text.Length == 0) return;
                // Uses the current cursor position converted to client coordinates, not the
                // event's location.
                Point mousePos = PointToClient(new Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));
                int charInd = this.GetCharIndexFromPosition(mousePos);
                int[] wordInds = FindNearestTaggedWord(charInd);
                Point xy = this.GetPositionFromCharIndex(charInd);
                int radius = this.Font.Height * this.Font.Height;
                int dist = (mousePos.X - xy.X) * (mousePos.X - xy.X) + (mousePos.Y - xy.Y) * (mousePos.Y - xy.Y);
                // Same one-font-height reach test as the right-click playback.
                if (dist > radius) return;
                string text = "";
                // Inside a word only that word is described; at the text edges a first-word or
                // last-word label is added; between two words both are shown unless their
                // descriptions match.
                if (wordInds[0].Equals(wordInds[1])) {
                    text = this.recognized_MouseMove_format_word(wordInds[0], out currentWordType);
                } else if (wordInds[1] == -1) {
                    if (wordInds[0] == -1) {
                        text = "";
                    } else {
                        text = this.recognized_MouseMove_format_word(wordInds[0], out currentWordType);
                        text = text + "\r\n POSLEDNÍ SLOVO";
                    }
                } else if (wordInds[0] == -1) {
                    text = "PRVNÍ SLOVO\r\n" + this.recognized_MouseMove_format_word(wordInds[1], out currentWordType);
                } else {
                    string textLow = this.recognized_MouseMove_format_word(wordInds[0], out currentWordType);
                    string textHigh = this.recognized_MouseMove_format_word(wordInds[1], out currentWordType);
                    // Between two words the color is the normal one, whatever types the two words
                    // have.
                    currentWordType = WordType.STANDARD;
                    if (textLow.Equals(textHigh)) text = textLow;
                    else text = "MEZI SLOVY\r\n" + textLow + "\r\n-----\r\n" + textHigh;
                }
                switch (currentWordType) {
                    case WordType.NONE: myToolTip.ForeColor = LVCSRRichTextBox.COLOR_NOT_IN_VOC; break;
                    case WordType.COMMAND: myToolTip.ForeColor = LVCSRRichTextBox.COLOR_COMMAND; break;
                    case WordType.USER: myToolTip.ForeColor = LVCSRRichTextBox.COLOR_USER; break;
                    case WordType.SYSTEM: myToolTip.ForeColor = LVCSRRichTextBox.COLOR_SYSTEM; break;
                    default: myToolTip.ForeColor = LVCSRRichTextBox.COLOR_NORMAL; break;
                }
                myToolTip.Show(text.Trim(), this, e.Location + new System.Drawing.Size(0, Cursor.HotSpot.Y));
                retVal = true;
            } finally {
                if (!retVal) myToolTip.Hide(this);
            }
        }

        /// <summary>
        /// Format word text for tooltip in MouseMove event.
        /// </summary>
        private string recognized_MouseMove_format_word(int aWordIndex, out WordType aWordType) {
            string text = "";
            string wordStr = "";
            aWordType = WordType.STANDARD;
            if (aWordIndex == -1) return "";
            List<int> wordIndexes = new List<int>();
            wordIndexes.Add(aWordIndex);
            for (int m = 1; m <= this.finalWords[aWordIndex].nextWords; m++)
                wordIndexes.Add(aWordIndex + m);
            foreach (int i in wordIndexes) {
                Word actWord = this.finalWords[i];
                // Known words take their text from the vocabulary item, unknown ones (ID -1) from
                // the recognized text.
                if (actWord.lWordID != -1) {
                    wordStr = LvcsrAPI.Slovnik[actWord.lDecoderUnitNumber][actWord.lWordID].chWordFromServer;
                } else {
                    wordStr = actWord.chWord;
                }
                if (!text.Equals(""))
                    text += "\r\n";
                string formatString = String.Format("{2:0.00} {0}{1}",
                    wordStr, (actWord.chAnnotation.Equals(" ") ? ""
                    : "(" + actWord.chAnnotation + ")"), actWord.dPosteriorProbability);
                if (actWord.chAnnotation.Equals(LVCSR_Tags_HIDE))
                    formatString = "Neanotovaný úsek";
                text += formatString;
                // A command annotation marks the type SYSTEM, a vocabulary item of type USER or
                // SYSTEM overrides it, and an unknown ID gives NONE; groups of several entries
                // always count as STANDARD.
                if (actWord.lWordID != -1) {
                    if (!actWord.chAnnotation.Equals(""))
                        if (actWord.chAnnotation[0].Equals(cz.jaldefen.drariza.LVCSR.APITypes.LVCSR_Tags.COMMAND)) {
                            aWordType = WordType.SYSTEM;
                        }
                    switch (LvcsrAPI.Slovnik[actWord.lDecoderUnitNumber][actWord.lWordID].type) {
                        case VocabularyItemType.USER: aWordType = WordType.USER; break;
                        case VocabularyItemType.SYSTEM: aWordType = WordType.SYSTEM; break;
                    }
                } else {
                    aWordType = WordType.NONE;
                }
            }
            if (wordIndexes.Count > 1) aWordType = WordType.STANDARD;
            return text;
        }

        /// <summary>
        /// MouseLeave event of this container.
        /// </summary>
        private void recognized_MouseLeave(object sender, EventArgs e) {
            if (!this.hintEnabled) return;
            myToolTip.Hide(this);
        }
        #endregion
        /// <summary>
        /// Returns the vocabulary IDs of the aCount words before the caret, oldest first, and sets
        /// contextUpperCase from the last of them. Tagged words use their stored IDs; other text is
        /// looked up by name.
        /// </summary>
        public int[] GetContext(int aCount) {
            int[] ret = new int[aCount];
            string lastWord = "";
            int lastWordIdx = aCount - 1;
            string txt = this.Text;
            string actWord = "";
            // Copy of unit 0's name table with every chWordFromUser added under its item index;
            // existing names keep their entries.
            Hashtable revertDict = new Hashtable(LvcsrAPI.Slovnik[0].nameTable);
            //doplnime do hešovací tabulky i uživatelská slova pro tento jazyk
            int i = 0;
            foreach (VocabularyItem um in LvcsrAPI.Slovnik[0].Items) {
                if (um.chWordFromUser != null)
                    if (!revertDict.ContainsKey(um.chWordFromUser))
                        revertDict.Add(um.chWordFromUser, i);
                i++;
            }
            //doplnim nulu
            object lineBreakEntry = revertDict["|_"];
            // A missing "|_" entry makes line breaks count as ID 0.
            int lineBreakId = lineBreakEntry == null ? 0 : (int)lineBreakEntry;

            //rozsah ¨modifikovaných slov
            int[] lastMod = new int[] { -1, -1 };

            // lastModWord is the nearest tagged word before the caret; the scan below uses its
            // stored IDs instead of reading its text.
            lastMod = FindNearestTaggedWord(this.SelectionStart);
            Word lastModWord = null;
            if (lastMod[0] > -1)
                lastModWord = finalWords[lastMod[0]];

            int index = this.SelectionStart - 1;
            // Walks the text backward one character at a time, filling ret from the end until
            // aCount IDs are found.
            for (int i1 = index; lastWordIdx >= 0; i1--) {
                if (i1 == -1) {
                    //slova na začátku textu
                    if (!actWord.Equals(""))
                        this.GetContext_internal(ref revertDict, ref actWord, ref lastWordIdx, ref ret, ref aCount, ref lastWord);
                    // Reaching the text start fills the remaining slots with -1, which later
                    // decides capitals.
                    for (; lastWordIdx >= 0; ) ret[lastWordIdx--] = -1;
                } else if (lastModWord != null && i1 == lastModWord.lStartPosition + lastModWord.lLength - 1) {
                    //předchozí slovo, výsledek které byl možná nahrazen
                    i1 = lastModWord.lStartPosition;

                    // Reaching a tagged word's last character adds its group's IDs, last entry
                    // first: unit-0 entries add lWordID (0 when -1), and spelling units add the
                    // START_SPELLING ID. The scan then continues before the word.
                    List<int> idxsLast = new List<int>();
                    idxsLast.Add(lastMod[0]);
                    for (int k = 1; k <= lastModWord.nextWords; k++)
                        idxsLast.Add(lastMod[0] + k);
                    for (int l = idxsLast.Count - 1; l >= 0; l--) {
                        Word actWord1 = finalWords[idxsLast[l]];
                        if (lastWordIdx >= 0)
                            if (actWord1.lDecoderUnitNumber == 0) {
                                int x = actWord1.lWordID;
                                if (x == -1) x = 0;
                                ret[lastWordIdx--] = x;
                            }
                        if (lastWordIdx >= 0)
                            if (LvcsrAPI.Slovnik[actWord1.lDecoderUnitNumber].vocabularyInfo.Type == DecoderUnitType.PISMENA) {
                                object spellingStartEntry = revertDict["START_SPELLING"];
                                int spellingStartId = spellingStartEntry == null ? 0 : (int)spellingStartEntry;
                                ret[lastWordIdx--] = spellingStartId;
                            }
                    }

                    // Moves to the previous tagged word that has a position.
                    lastModWord = null;
                    lastMod[0] = lastMod[0] - 1;
                    while (lastMod[0] > -1 && finalWords[lastMod[0]].lStartPosition < 0)
                        lastMod[0] -= 1;
                    if (lastMod[0] > -1)
                        lastModWord = finalWords[lastMod[0]];
                } else {
                    // When the caret was inside the tagged word, the scan passes below its start
                    // without meeting its end, so the next earlier tagged word takes over.
                    if (lastModWord != null)
                        if (i1 <= lastModWord.lStartPosition) {
                            lastModWord = null;
                            lastMod[0] = lastMod[0] - 1;
                            while (lastMod[0] > -1 && finalWords[lastMod[0]].lStartPosition < 0)
                                lastMod[0] -= 1;
                            if (lastMod[0] > -1)
                                lastModWord = finalWords[lastMod[0]];
                        }

                    // '\r' is skipped, '\n' ends a word and adds the line-break ID, and spaces or
                    // tabs end a word.
                    if ('\r' == txt[i1]) {
                    } else if ('\n' == txt[i1]) {
                        //probel, vložíme slovo
                        if (!actWord.Equals(""))
                            this.GetContext_internal(ref revertDict, ref actWord, ref lastWordIdx, ref ret, ref aCount, ref lastWord);
                        if (lastWordIdx >= 0) ret[lastWordIdx--] = lineBreakId;
                    } else if (" \t".IndexOf(txt[i1]) != -1) {
                        //probel, vložíme slovo
                        if (!actWord.Equals(""))
                            this.GetContext_internal(ref revertDict, ref actWord, ref lastWordIdx, ref ret, ref aCount, ref lastWord);
                    } else {
                        // Characters are prepended, so the word builds up in reading order.
                        actWord = txt[i1] + actWord;
                    }
                }
            }
            this.contextUpperCase = false;
            bool decided = false;
            // -1 in the last slot means the caret is at the text start: capital.
            if (!decided && ret[aCount - 1] == -1) {
                decided = true;
                contextUpperCase = true;
            }
            // 0 means an unknown word: capital only if its text ends in . ? or !.
            if (!decided && ret[aCount - 1] == 0) {
                decided = true;
                contextUpperCase = false;
                if (!(lastWord.Equals("")))
                    if (".?!".IndexOf(lastWord[lastWord.Length - 1]) != -1)
                        contextUpperCase = true;
            }
            VocabularyItem testBuffr = null;
            if (!decided) {
                // A known single-character . ? or ! gives a capital.
                testBuffr = LvcsrAPI.Slovnik[0][ret[aCount - 1]];
                if (testBuffr.chWord.Length == 1 && testBuffr.chWord.IndexOfAny(".?!".ToCharArray()) != -1) {
                    decided = true;
                    contextUpperCase = true;
                }
            }
            // A known new-line command (annotation M|) gives a capital.
            if (!decided && !testBuffr.chAnnotation.Equals(""))
                if (testBuffr.chAnnotation[0] == 'M' && testBuffr.chAnnotation[1] == '|') {
                    contextUpperCase = true;
                    decided = true;
                }
            // -1 is turned into 0 before returning, so callers only see valid IDs.
            for (i = 0; i < ret.Length; i++) if (ret[i] == -1) ret[i] = 0;
            return ret;
        }

        /// <summary>
        /// Adds the ID of one typed word to lastWords from the back and clears slovo. The lookup
        /// tries the exact form, then the form with a lower-case first letter, then the form
        /// without a trailing , . ? or ! whose ID is known. Unknown words add 0.
        /// </summary>
        private void GetContext_internal(ref Hashtable revertDict, ref string slovo, ref int lastWordIdx, ref int[] lastWords, ref int aCount, ref string lastWord) {
            object actRetVal = revertDict[slovo];
            if (actRetVal == null) {
                StringBuilder noBigWord = new StringBuilder(slovo);
                if (noBigWord[0] == noBigWord.ToString().ToUpper()[0]) {
                    noBigWord[0] = noBigWord.ToString().ToLower()[0];
                }
                actRetVal = revertDict[noBigWord.ToString()];
            }
            if (actRetVal == null) {
                // Splitting off punctuation adds its ID first, so in reading order it follows the
                // word. Example: "Hello." not found, "." known, "Hello" known gives [...,
                // id(Hello), id(.)].
                if (",.?!".IndexOf(slovo[slovo.Length - 1]) != -1) {
                    object punctuationId = revertDict[slovo[slovo.Length - 1].ToString()];
                    if (punctuationId != null) {
                        slovo = slovo.Substring(0, slovo.Length - 1);
                        actRetVal = revertDict[slovo];
                        if (actRetVal == null) {
                            StringBuilder noBigWord = new StringBuilder(slovo);
                            if (noBigWord[0] == noBigWord.ToString().ToUpper()[0]) {
                                noBigWord[0] = noBigWord.ToString().ToLower()[0];
                            }
                            actRetVal = revertDict[noBigWord.ToString()];
                        }
                        if (actRetVal != null) {
                            //prirazeni lastWord
                            if (lastWordIdx == aCount - 1) lastWord = slovo[slovo.Length - 1].ToString();
                            if (lastWordIdx >= 0) lastWords[lastWordIdx--] = (int)punctuationId;
                        }
                    }
                }
            }
            if (actRetVal == null) actRetVal = 0;
            //prirazeni lastWord
            if (lastWordIdx == aCount - 1) lastWord = slovo;
            slovo = "";
            if (lastWordIdx >= 0)
                lastWords[lastWordIdx--] = (int)actRetVal;
        }

        #region Text Processing
        /// <summary>
        /// Appends ContextClass entries for one typed word and clears slovo; the lookup tries the
        /// same forms as GetContext_internal. aPos is the separator before the word, so aPos + 1 is
        /// the word start.
        /// </summary>
        private void GetContextAsText_internal(ref Hashtable revertDict, ref string slovo, ref List<ContextClass> lastWords, ref string lastWord, ref int aPos) {
            string found = slovo;

            object actRetVal = revertDict[slovo];
            if (actRetVal == null) {
                StringBuilder noBigWord = new StringBuilder(slovo);
                if (noBigWord[0] == noBigWord.ToString().ToUpper()[0]) {
                    noBigWord[0] = noBigWord.ToString().ToLower()[0];
                }
                found = noBigWord.ToString();
                actRetVal = revertDict[found];
            }
            if (actRetVal == null) {
                if (",.?!".IndexOf(slovo[slovo.Length - 1]) != -1) {
                    object punctuationId = revertDict[slovo[slovo.Length - 1].ToString()];
                    string actChr = slovo[slovo.Length - 1].ToString();
                    if (punctuationId != null) {
                        string slovo1 = slovo.Substring(0, slovo.Length - 1);
                        found = slovo1;
                        actRetVal = revertDict[slovo1];
                        if (actRetVal == null) {
                            StringBuilder noBigWord = new StringBuilder(slovo1);
                            if (noBigWord[0] == noBigWord.ToString().ToUpper()[0]) {
                                noBigWord[0] = noBigWord.ToString().ToLower()[0];
                            }
                            found = noBigWord.ToString();
                            actRetVal = revertDict[found];
                        }
                        // The punctuation entry is placed right after the stripped word, at aPos +
                        // 1 + its length.
                        if (actRetVal != null) {
                            //prirazeni lastWord
                            lastWord = slovo[slovo.Length - 1].ToString();
                            lastWords.Add(new ContextClass(aPos + 1 + found.Length, actChr, LvcsrAPI.Slovnik[0].GetWordIndex(actChr)));
                        } else {
                            found = slovo;
                        }
                    }
                }
            }
            //prirazeni lastWord
            lastWord = slovo;
            slovo = "";
            // A word of digits only is converted to words; when that gives several, the last and
            // then the first are added.
            char[] numbs = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            string tmpWord = found;
            for (int i = 0; i < numbs.Length; i++) {
                tmpWord = tmpWord.Replace(numbs[i], ' ');
            }
            if (tmpWord.Trim().Equals("")) {
                found = Utils.ConvertNumberToWord(long.Parse(found));
                string[] foundSubs = found.Split(' ');
                if (foundSubs.Length > 1) {
                    lastWords.Add(new ContextClass(aPos + 1, foundSubs[foundSubs.Length - 1], LvcsrAPI.Slovnik[0].GetWordIndex(foundSubs[foundSubs.Length - 1])));
                }
                found = foundSubs[0];
            }
            // The entry's index is the vocabulary index of the text that was found, or of the
            // original text.
            lastWords.Add(new ContextClass(aPos + 1, found, LvcsrAPI.Slovnik[0].GetWordIndex(found)));
        }

        /// <summary>
        /// Returns entries for the whole text from the end backward, so ret is in reverse reading
        /// order; typed words come from the text and tagged words from finalWords.
        /// </summary>
        public List<ContextClass> GetContextAsText() {
            List<ContextClass> ret = new List<ContextClass>(finalWords.Count);
            string lastWord = "";
            string txt = this.Text;
            string actWord = "";
            Hashtable revertDict = new Hashtable(LvcsrAPI.Slovnik[0].nameTable);
            //doplnime do hešovací tabulky i uživatelská slova pro tento jazyk
            int i = 0;
            foreach (VocabularyItem um in LvcsrAPI.Slovnik[0].Items) {
                if (um.chWordFromUser != null)
                    if (!revertDict.ContainsKey(um.chWordFromUser))
                        revertDict.Add(um.chWordFromUser, i);
                i++;
            }

            //rozsah ¨modifikovaných slov
            int[] lastMod = new int[] { -1, -1 };
            // Starts from the last tagged word in the document.
            lastMod = FindNearestTaggedWord(this.Text.Length);
            Word lastModWord = null;
            if (lastMod[0] > -1)
                lastModWord = finalWords[lastMod[0]];

            int index = this.Text.Length - 1;
            for (int i1 = index; i1 >= -1; i1--) {
                if (i1 == -1) {
                    //slova na začátku textu
                    if (!actWord.Equals(""))
                        this.GetContextAsText_internal(ref revertDict, ref actWord, ref ret, ref lastWord, ref i1);
                } else if (lastModWord != null && i1 == lastModWord.lStartPosition + lastModWord.lLength - 1) {
                    //předchozí slovo, výsledek které byl možná nahrazen
                    if (!actWord.Equals(""))
                        this.GetContextAsText_internal(ref revertDict, ref actWord, ref ret, ref lastWord, ref i1);
                    // The typed characters collected so far are flushed before jumping to the
                    // tagged word's start.
                    i1 = lastModWord.lStartPosition;

                    List<int> idxsLast = new List<int>();
                    idxsLast.Add(lastMod[0]);
                    for (int k = 1; k <= lastModWord.nextWords; k++)
                        idxsLast.Add(lastMod[0] + k);
                    // For a group owner in unit 0, the group's last entry is added at the owner's
                    // position, then the owner itself unless it has no position or is the "|_"
                    // line break; spelling-unit entries add START_SPELLING.
                    for (int l = idxsLast.Count - 1; l >= 0; l--) {
                        Word actWord1 = finalWords[idxsLast[l]];
                        if (actWord1.lDecoderUnitNumber == 0) {
                            if (actWord1.nextWords > 0) {
                                ret.Add(new ContextClass(actWord1.lStartPosition,
                                    finalWords[idxsLast[l] + actWord1.nextWords].chWord,
                                    finalWords[idxsLast[l] + actWord1.nextWords].lWordID));
                            }
                            if (actWord1.lStartPosition >= 0)
                                if (!actWord1.chWord.Equals("|_"))
                                    ret.Add(new ContextClass(actWord1.lStartPosition, actWord1.chWord, actWord1.lWordID));
                        }

                        if (LvcsrAPI.Slovnik[actWord1.lDecoderUnitNumber].vocabularyInfo.Type == DecoderUnitType.PISMENA)
                            if (actWord1.lStartPosition >= 0)
                                ret.Add(new ContextClass(actWord1.lStartPosition, "START_SPELLING", LvcsrAPI.Slovnik[0].GetWordIndex("START_SPELLING")));
                    }

                    lastModWord = null;
                    lastMod[0] = lastMod[0] - 1;
                    while (lastMod[0] > -1 && finalWords[lastMod[0]].lStartPosition < 0)
                        lastMod[0] -= 1;
                    if (lastMod[0] > -1)
                        lastModWord = finalWords[lastMod[0]];
                } else {
                    // When the scan passes below a tagged word's start without meeting its end,
                    // the previous tagged word takes over, as in GetContext.
                    if (lastModWord != null)
                        if (i1 <= lastModWord.lStartPosition) {
                            lastModWord = null;
                            lastMod[0] = lastMod[0] - 1;
                            while (lastMod[0] > -1 && finalWords[lastMod[0]].lStartPosition < 0)
                                lastMod[0] -= 1;
                            if (lastMod[0] > -1)
                                lastModWord = finalWords[lastMod[0]];
                        }

                    if ('\r' == txt[i1]) {
                    } else if ('\n' == txt[i1]) {
                        //probel, vložíme slovo
                        if (!actWord.Equals(""))
                            this.GetContextAsText_internal(ref revertDict, ref actWord, ref ret, ref lastWord, ref i1);
                    } else if (" \t".IndexOf(txt[i1]) != -1) {
                        //probel, vložíme slovo
                        if (!actWord.Equals(""))
                            this.GetContextAsText_internal(ref revertDict, ref actWord, ref ret, ref lastWord, ref i1);
                    } else {
                        actWord = txt[i1] + actWord;
                    }
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// The first search runs from originalSelectionStart to the end; later ones continue after
        /// the current match, up to originalSelectionStart once wrapped. A miss that reached the
        /// text end wraps once to 0..originalSelectionStart. Example: origin 50 in 200 chars
        /// searches 50..200, then 0..50 with RestartedFromDocumentTop set.
        /// </summary>
        private void findDialog_SearchRequested(object sender, SearchEventArgs e) {
            int start, end;
            if (e.FirstSearch) {//prví hledání
                start = this.originalSelectionStart;
                end = this.Text.Length;
            } else {
                start = this.SelectionStart + this.SelectionLength;
                if (this.originalSelectionStart >= start) {
                    end = this.originalSelectionStart;
                } else {
                    end = this.Text.Length;
                }
            }
            bool FindOK = this.SubSearch(e.SearchRegularExpression, start, end, e);
            if (!FindOK && end == this.Text.Length) {
                FindOK = this.SubSearch(e.SearchRegularExpression, 0, this.originalSelectionStart, e);
                if (FindOK) e.RestartedFromDocumentTop = true;
            }
            if (FindOK) e.Successful = true;
        }

        internal bool SubSearch(Regex regularExpression, int start, int end, SearchEventArgs e) {
            // Match(text, start, length) searches only inside [start, end).
            Match match = regularExpression.Match(this.Text, start, end - start);

            if (match.Success) {
                int wcOffs = 0;
                int wcSLen = 0;
                // For whole-word searches, groups 1 and 3 hold the text around the word, and their
                // lengths are trimmed off the selection.
                if (e.WholeWord) {
                    wcOffs = match.Groups[1].Captures[0].ToString().Length;
                    wcSLen = match.Groups[3].Captures[0].ToString().Length;
                }

                this.Select(match.Index + wcOffs, match.Length - wcOffs - wcSLen);
                try {
                    this.ScrollToCaret();
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message);
                }
                // The dialog is moved outside the rectangle from the match start to its end, plus
                // one font height, so it does not cover the match.
                Point p1 = this.PointToScreen(this.GetPositionFromCharIndex(match.Index));
                Point p2 = this.PointToScreen(this.GetPositionFromCharIndex(match.Index + match.Length));
                p2.Y = p2.Y + this.Font.Height;
                this.findDialog.SetPositionOutside(new System.Drawing.Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y));
                return true;
            }

            return false;
        }

        internal virtual void findDialog_ReplaceRequested(object sender, ReplaceEventArgs e) {
            this.ReplaceSelection(e.ReplaceText, true);
        }

        /// <summary>
        /// Opens the dialog with a search term: with no selection, the letters and digits around
        /// the caret, with the search starting after them; a one-line selection as its own text; a
        /// multi-line selection with no term.
        /// </summary>
        public void findDialog_Show(bool aReplace) {
            if (this.SelectedText.Length == 0) {
                //select current word
                int startSel = this.SelectionStart;
                while (startSel > 0 && Char.IsLetterOrDigit(this.Text, startSel - 1)) startSel--;

                int endSel = this.SelectionStart;
                while (endSel < this.Text.Length && Char.IsLetterOrDigit(this.Text, endSel)) endSel++;

                this.originalSelectionStart = endSel;
                this.findDialog.Show(this.Text.Substring(startSel, endSel - startSel), aReplace);
            } else {
                if (!this.SelectedText.Contains("\n")) {
                    this.originalSelectionStart = this.SelectionStart;
                    this.findDialog.Show(this.SelectedText, aReplace);
                } else {
                    this.originalSelectionStart = this.SelectionStart;
                    this.findDialog.Show(aReplace);
                }
            }
        }

        public void findNextDo() {
            // With no pattern yet the dialog opens; otherwise the next match is searched and a
            // failed or finished search is reported and reset to Ready.
            if (this.findDialog.SearchRegularExpression == null) {
                findDialog_Show(false);
                return;
            }
            this.findDialog.Search();
            switch (this.findDialog.SearchMode) {
                case FindDialog.SearchModes.SearchFailed:
                    MessageBox.Show(this, "Hledaný text nebyl nalezen");
                    this.findDialog.SearchMode = FindDialog.SearchModes.Ready;
                    break;
                case FindDialog.SearchModes.SearchFinished:
                    MessageBox.Show(this, "Prohledávání dokumentu skončilo");
                    this.findDialog.SearchMode = FindDialog.SearchModes.Ready;
                    break;
            }
        }

        /// <summary>
        /// Selects the next, or previous, run of at least four dots, skipping matches inside a
        /// tagged word that has more than dots; forward searches wrap from the start and backward
        /// searches wrap from the end.
        /// </summary>
        public void FindNextCommas(bool aForward) {
            string bufferTxt = this.Text;
            int find = -2;
            int offset = 0;
            if (aForward) {
                while (find == -2) {
                    find = Find("....", this.SelectionStart + this.SelectionLength + offset, -1, RichTextBoxFinds.NoHighlight);
                    if (find != -1) {
                        // Position find + 1 is used because FindNearestTaggedWord counts a word as
                        // containing a position only after its start, so a word starting at the
                        // match still counts.
                        int[] wordinds = FindNearestTaggedWord(find + 1);
                        if (wordinds[0] == wordinds[1] && wordinds[0] != -1
                            && !finalWords[wordinds[0]].chWord.Replace(".", "").Equals("")) {
                            // A skipped match moves the next search to find plus that word's
                            // length.
                            offset = finalWords[wordinds[0]].lLength + find - this.SelectionStart - this.SelectionLength;
                            find = -2;
                        } else {
                            // The whole run of consecutive dots is selected, not just the four
                            // found.
                            int cnt = 0;
                            while (find + cnt < bufferTxt.Length)
                                if (bufferTxt[find + cnt].Equals('.')) cnt++; else break;
                            this.Select(find, cnt);
                            return;
                        }
                    }
                }
                if (find != -1) return;
                //vypravíme druhou část
                find = -2;
                offset = 0;
                while (find == -2) {
                    find = Find("....", offset, this.SelectionStart + this.SelectionLength, RichTextBoxFinds.NoHighlight);
                    if (find != -1) {
                        int[] wordinds = FindNearestTaggedWord(find + 1);
                        if (wordinds[0] == wordinds[1] && wordinds[0] != -1
                            && !finalWords[wordinds[0]].chWord.Replace(".", "").Equals("")) {
                            offset = find + finalWords[wordinds[0]].lLength;
                            find = -2;
                        } else {
                            int cnt = 0;
                            while (find + cnt < bufferTxt.Length)
                                if (bufferTxt[find + cnt].Equals('.')) cnt++; else break;
                            this.Select(find, cnt);
                            return;
                        }
                    }
                }
                return;
            }
            while (find == -2) {
                // Reverse search from the text start up to the caret; a match's end is find + 4,
                // and dots are counted backward from there.
                find = Find("....", 0, this.SelectionStart - offset, RichTextBoxFinds.NoHighlight | RichTextBoxFinds.Reverse);
                if (find != -1) {
                    int[] wordinds = FindNearestTaggedWord(find + 1);
                    if (wordinds[0] == wordinds[1] && wordinds[0] != -1
                        && !finalWords[wordinds[0]].chWord.Replace(".", "").Equals("")) {
                        offset = this.SelectionStart - find;
                        find = -2;
                    } else {
                        int cnt = 0;
                        find = find + 4;
                        while (find - cnt > 0)
                            if (bufferTxt[find - cnt - 1].Equals('.')) cnt++; else break;
                        this.Select(find - cnt, cnt);
                        return;
                    }
                }
            }
            if (find != -1) return;
            //zpETKA
            find = -2;
            offset = 0;
            while (find == -2) {
                // Second reverse pass from the caret to the end, shrinking its end past skipped
                // matches.
                find = Find("....", this.SelectionStart, this.TextLength - offset, RichTextBoxFinds.NoHighlight | RichTextBoxFinds.Reverse);
                if (find != -1) {
                    int[] wordinds = FindNearestTaggedWord(find + 1);
                    if (wordinds[0] == wordinds[1] && wordinds[0] != -1
                        && !finalWords[wordinds[0]].chWord.Replace(".", "").Equals("")) {
                        offset = this.TextLength - find;
                        find = -2;
                    } else {
                        int cnt = 0;
                        find = find + 4;
                        while (find - cnt > 0 && bufferTxt[find - cnt - 1].Equals('.')) cnt++;
                        this.Select(find - cnt, cnt);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook that PrintWords' caller runs after each redraw, with the first reprinted
        /// index and whether the utterance ended.
        /// </summary>
        internal virtual void UpdateCorrection(int aFirstWordToPrint, bool aFullUpdate) {
        }

        /// <summary>
        /// Appends RTF text and its words at the end of the document; the words are placed after
        /// the last group and their zero-based positions moved by the old text length.
        /// </summary>
        public void InsertWordsAtEnd(string aRTFText, int aTextLength, List<Word> aWords) {
            if (aTextLength == 0) return;
            int pozStart = this.TextLength;
            int[] wordIndexes = FindNearestTaggedWord(pozStart);
            wordIndexes[0] = wordIndexes[0] + 1 + (wordIndexes[0] == -1 ? 0 : finalWords[wordIndexes[0]].nextWords);
            if (BeforeReplace != null) BeforeReplace(this.SelectionStart);
            this.Select(pozStart, 0);
            this.SelectedRtf = aRTFText;
            this.finalWords.InsertRange(wordIndexes[0], aWords);
            UpdateWordIndexes(0, pozStart, wordIndexes[0], wordIndexes[0] + aWords.Count);
            if (AfterReplace != null) AfterReplace(pozStart, "", aTextLength);
        }
        /// <summary>
        /// The custom format holds serialized words with positions relative to the copied text; it
        /// is inserted with the clipboard RTF, which CopyToClipboard stores alongside it.
        /// </summary>
        public void PasteFromClipboard() {
            if (Clipboard.ContainsData("LVCSR format")) {
                MemoryStream ms = new MemoryStream(Clipboard.GetData("LVCSR format") as byte[]);
                TSave_Words tmp = ObjectXmlSerializer<TSave_Words>.Load(ms);
                foreach (Word actWord in tmp.Words) actWord.SearchForItInVocabulary();
                // Order matters: delete the selection, find the insert index, shift existing words
                // by TextLength, insert the RTF, then add the words moved by the insert position.
                this.ReplaceSelection("", true);
                int pos = this.SelectionStart;
                int[] wordIndexes = FindNearestTaggedWord(pos);
                wordIndexes[0] = wordIndexes[0] + 1 + (wordIndexes[0] == -1 ? 0 : finalWords[wordIndexes[0]].nextWords);
                if (BeforeReplace != null) BeforeReplace(this.SelectionStart);
                this.UpdateWordIndexes(pos, tmp.TextLength, 0, this.finalWords.Count);
                this.SelectedRtf = Clipboard.GetText(TextDataFormat.Rtf);
                this.finalWords.InsertRange(wordIndexes[0], tmp.Words);
                UpdateWordIndexes(0, pos, wordIndexes[0], wordIndexes[0] + tmp.Words.Count);
                // The caret ends after the pasted text, so the start is that position minus its
                // length.
                if (AfterReplace != null) AfterReplace(this.SelectionStart - tmp.TextLength, "", tmp.TextLength);
            } else {
                // Foreign RTF is measured by loading it into a temporary RichTextBox, so existing
                // words can be shifted by its plain-text length.
                if (Clipboard.ContainsText(TextDataFormat.Rtf)) {
                    this.ReplaceSelection("", true);
                    string rtfText = Clipboard.GetText(TextDataFormat.Rtf);
                    RichTextBox temp = new RichTextBox();
                    temp.Rtf = rtfText;
                    int iLength = temp.TextLength;
                    temp.Dispose();
                    if (BeforeReplace != null) BeforeReplace(this.SelectionStart);
                    this.UpdateWordIndexes(this.SelectionStart, iLength, 0, this.finalWords.Count);
                    this.SelectedRtf = Clipboard.GetText(TextDataFormat.Rtf);
                    if (AfterReplace != null) AfterReplace(this.SelectionStart - iLength, "", iLength);
                } else if (Clipboard.ContainsText()) {
                    // Plain text goes through ReplaceSelection like typing.
                    this.ReplaceSelection(Clipboard.GetText(), true);
                }
            }
        }
        public void CopyToClipboard(bool aEntireText) {
            // Without aEntireText an empty selection copies nothing.
            if (!aEntireText && this.SelectionLength == 0) return;
            string txt = null;
            if (!aEntireText) txt = this.SelectedText;
            else txt = this.Text;
            DataObject data = new DataObject();
            if (!txt.Equals("")) {
                // RTF and plain text with \r\n line breaks are put on the clipboard, bracketed by
                // ClearRTF and ClearRTFEnded.
                if (aEntireText) {
                    if (ClearRTF != null) ClearRTF(0, this.TextLength);
                    data.SetText(Rtf, TextDataFormat.Rtf);
                    data.SetText(this.Text.Replace("\n", "\r\n"));
                } else {
                    if (ClearRTF != null) ClearRTF(this.SelectionStart, this.SelectionLength);
                    data.SetText(SelectedRtf, TextDataFormat.Rtf);
                    data.SetText(this.SelectedText.Replace("\n", "\r\n"));
                }
                if (ClearRTFEnded != null) ClearRTFEnded(0, this.TextLength);
            }
            TSave_Words saving = new TSave_Words();
            saving.TextLength = this.SelectionLength;
            if (aEntireText) saving.TextLength = this.TextLength;

            if (aEntireText) {
                saving.Words = this.finalWords;
            } else {
                saving.Words = new List<Word>();
                int selectionStart = this.SelectionStart;
                int[] wordIndexes = FindNearestTaggedWord(this.SelectionStart);
                for (int i = wordIndexes[1]; i != -1 && i < this.finalWords.Count; i++) {
                    Word actWord = this.finalWords[i];
                    if (actWord.lStartPosition >= 0) {
                        if (actWord.lStartPosition + actWord.lLength > this.SelectionStart + this.SelectionLength)
                            break;
                        if (actWord.lStartPosition >= this.SelectionStart) {
                            Word newWord = actWord.CopyIt();
                            newWord.lStartPosition = actWord.lStartPosition - selectionStart;
                            saving.Words.Add(newWord);
                            for (int m = 1; m <= newWord.nextWords; m++) {
                                saving.Words.Add(this.finalWords[i + m].CopyIt());
                            }
                        }
                    }
                }
            }

            MemoryStream ms = new MemoryStream();
            ObjectXmlSerializer<TSave_Words>.Save(saving, ms);
            // The custom format is added only when some text was copied.
            if (!txt.Equals(""))
                data.SetData("LVCSR format", ms.ToArray());
            // Passing true keeps the data on the clipboard after the program exits.
            Clipboard.SetDataObject(data, true);
        }

        /// <summary>
        /// SelectionChanged event of this container.
        /// </summary>
        private void this_SelectionChanged(object sender, EventArgs e) {
            ChangeCaret();
        }

        /// <summary>
        /// GotFocuse event of this container.
        /// </summary>
        private void this_GotFocus(object sender, EventArgs e) {
            // Deferred with BeginInvoke, so the caret is redrawn after the focus change has been
            // handled.
            this.BeginInvoke(new MethodInvoker(ChangeCaret));
        }

        /// <summary>
        /// Changes appearance of caret.
        /// </summary>
        public void ChangeCaret() {
            if (this.editEnabled && this.overwriteMode
                && this.SelectionLength == 0 && this.SelectionStart < this.TextLength) {
                Graphics buffr = this.CreateGraphics();
                string selText = this.Text[this.SelectionStart].ToString();
                SizeF buffrSize = buffr.MeasureString(selText, this.SelectionFont);
                float charSize = buffrSize.Width * this.ZoomFactor;
                if (!selText.Equals(" ")) {
                    SizeF buffrSize2 = buffr.MeasureString(" ", this.SelectionFont);
                    charSize -= buffrSize2.Width * this.ZoomFactor;
                }
                buffr.Dispose();
                Win32.CreateCaret(this.Handle, IntPtr.Zero, (int)charSize,
                    (int)(this.SelectionFont.Height * this.ZoomFactor));
                Win32.ShowCaret(Handle);
            }
        }

        public void ClearFinalWords() {
            // Removes entries marked -2; running backward keeps unvisited indexes stable while
            // removing.
            for (int i = this.finalWords.Count - 1; i >= 0; i--)
                if (this.finalWords[i].lStartPosition == -2)
                    this.finalWords.RemoveAt(i);
        }

        /// <summary>
        /// Lets callers raise ClearRTF (false) or ClearRTFEnded (true) for the whole text.
        /// </summary>
        public void DoClearRTF(bool aEnded) {
            if (!aEnded)
                if (this.ClearRTF != null) ClearRTF(0, this.TextLength);
            if (aEnded)
                if (this.ClearRTFEnded != null) ClearRTFEnded(0, this.TextLength);
        }
        public void RaiseNewTempFileCreated(string aParam) {
            if (this.NewTempFileCreated != null)
                this.NewTempFileCreated(aParam);
        }
        public void RaiseSoundPlayEnded(object sender, EventArgs e) {
            if (this.SoundPlayEnded != null)
                this.SoundPlayEnded(sender, e);
        }
    }
}
