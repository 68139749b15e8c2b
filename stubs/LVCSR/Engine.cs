// STAND-IN of the recognition engine LVCSR.dll, which is not available here and is not rebuilt.
// It reads the recognition set (a plain text file: "key=value" lines, an empty line, then one
// word a line as "word<TAB>annotation"), and instead of a microphone it takes "speech" as text
// lines appended to a file (environment variable LVCSR_SPEECH_FILE, default speech.txt beside the
// program). Each new line becomes partial results word by word and then a final result with the
// silence threshold bit; a word may carry its confidence as "word:0.4". Results are handed to the
// callbacks as a result buffer in unmanaged memory. Playback reports progress and status without
// sound. Its licence check always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace LVCSR
{
    /// <summary>
    /// The callbacks the engine calls.
    /// </summary>
    public class LvcsrHandlers
    {
        public Action<IntPtr> OnResult;
        public Action<string> OnException;
        public Action<short, string> OnWarning;
        public Action<int, float, float, bool> OnProgress;
        public Action<short, float> OnSoundVolume;
        public Action<IntPtr, int, bool> OnSound;
        public Action<uint, uint> OnStatus;
        public Action<float, string> OnSoundOutputProgress;
    }

    public class EngineWord
    {
        public string Text;
        public string Annotation;
        public List<string> Transcriptions = new List<string>();
    }

    public class DecoderUnit
    {
        public string Name;
        public byte Type;
        public int LengthPrimary;
        public List<EngineWord> Words = new List<EngineWord>();
    }

    /// <summary>
    /// A recognition set file: its header values and its decoder unit.
    /// </summary>
    public class RecognitionSet
    {
        public Dictionary<string, string> Info = new Dictionary<string, string>();
        public List<DecoderUnit> Units = new List<DecoderUnit>();

        public string this[string aKey]
        {
            get { string v; return Info.TryGetValue(aKey, out v) ? v : ""; }
        }

        public static RecognitionSet Load(string aFile)
        {
            RecognitionSet set = new RecognitionSet();
            DecoderUnit unit = new DecoderUnit();
            bool header = true;
            foreach (string line in File.ReadAllLines(aFile, Encoding.UTF8))
            {
                if (header)
                {
                    if (line.Trim().Length == 0) { header = false; continue; }
                    int eq = line.IndexOf('=');
                    if (eq > 0) set.Info[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    continue;
                }
                if (line.Trim().Length == 0) continue;
                string[] parts = line.Split('\t');
                unit.Words.Add(new EngineWord { Text = parts[0].Trim(), Annotation = parts.Length > 1 && parts[1].Length > 0 ? parts[1] : " " });
            }
            unit.Name = set["Name"];
            unit.LengthPrimary = unit.Words.Count;
            set.Units.Add(unit);
            return set;
        }

        public void Save(string aFile)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Info) sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
            sb.Append('\n');
            DecoderUnit unit = Units[0];
            for (int i = 0; i < unit.LengthPrimary; i++) sb.Append(unit.Words[i].Text).Append('\t').Append(unit.Words[i].Annotation).Append('\n');
            File.WriteAllText(aFile, sb.ToString(), new UTF8Encoding(false));
        }
    }

    /// <summary>
    /// Layout of the result header in unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ResultBuffer
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public byte[] apchSourceName;
        public short iStatus;
        public int lWordNumber;
        public IntPtr pstWords;
        public int lDecoderUnitNumber;
        public int lFirstWordIdx;
        public int lResultFrame;
    }

    /// <summary>
    /// Layout of one result word in unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ResultWord
    {
        public double dPosteriorProbability;
        public int lStartTime;
        public int lEndTime;
        public int lWordID;
    }

    public static class Engine
    {
        // Engine status bits (OnStatus).
        public const uint STATUS_STARTED = 0x04;
        public const uint STATUS_RECORDING = 0x100;
        public const uint STATUS_RECORDING_PAUSED = 0x200;
        public const uint STATUS_PLAYING = 0x400;

        // Result status bits (ResultBuffer.iStatus).
        public const short RESULT_BROKEN = 0x01;
        public const short SILENCE_THRESHOLD = 0x02;
        public const short RESULT_RECORDING = 0x20;

        public const int FRAMES_PER_SECOND = 100;
        private const int WORD_FRAMES = 30;
        private const int GAP_FRAMES = 10;
        /// <summary>Confident words that make one adaptation cycle.</summary>
        public const int ADAPTATION_WORDS = 20;

        private static readonly object locker = new object();
        private static LvcsrHandlers handlers;
        private static RecognitionSet set;
        private static string setFile;
        private static uint status;
        private static Thread worker;
        private static volatile bool running;
        private static long speechPosition;
        private static string sourceFile;
        private static int sourceFrame;
        private static List<ResultWord> currentWords = new List<ResultWord>();
        private static volatile bool playing;
        private static volatile bool breakRequested;
        private static float soundVolume = 0.5f;
        private static int silenceThreshold = 50;
        private static int adaptationData;
        private static int adaptationIterations;
        private static bool adaptationOn;
        private static int nextHandle = 1;
        private static readonly Dictionary<int, EngineWord> newWords = new Dictionary<int, EngineWord>();

        public static string SpeechFile
        {
            get
            {
                string f = Environment.GetEnvironmentVariable("LVCSR_SPEECH_FILE");
                return string.IsNullOrEmpty(f) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "speech.txt") : f;
            }
        }

        public static RecognitionSet Set
        {
            get { return set; }
        }

        public static void GetVersion(ref ulong aVersion, ref ulong aBuildVersion, ref ulong aSerialNumber)
        {
            aVersion = (1UL << 48) | (0UL << 32) | (0UL << 16);
            aBuildVersion = 1;
            aSerialNumber = 0;
        }

        public static RecognitionSet ReadSetInfo(string aSetFile)
        {
            return RecognitionSet.Load(aSetFile);
        }

        public static void Initialize(string aSetFile, LvcsrHandlers aHandlers, uint aInputDevice, uint aOutputDevice, string aUserName, string aConfirmationNumber, string aRegistrationNumber, int aSource)
        {
            lock (locker)
            {
                handlers = aHandlers;
                setFile = aSetFile;
                set = RecognitionSet.Load(aSetFile);
                adaptationData = 0;
                adaptationIterations = 0;
                running = true;
                worker = new Thread(Work) { IsBackground = true, Name = "LVCSR stand-in" };
                worker.Start();
            }
            SetStatus(STATUS_STARTED, true);
        }

        public static void Stop(bool aWait)
        {
            if (IsSet(STATUS_RECORDING)) StopRecording(aWait);
        }

        public static void DeInitialize()
        {
            running = false;
            playing = false;
            if (worker != null && worker != Thread.CurrentThread) worker.Join(2000);
            worker = null;
            SetStatus(STATUS_STARTED, false);
            handlers = null;
        }

        public static void StartRecording(string aDirectory)
        {
            lock (locker)
            {
                sourceFile = Path.Combine(aDirectory, "lvcsr_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".wav");
                sourceFrame = 0;
                currentWords.Clear();
                SkipSpokenSpeech();
                WriteSilentWav(sourceFile, 0);
            }
            SetStatus(STATUS_RECORDING, true);
        }

        public static void StopRecording(bool aWait)
        {
            if (!IsSet(STATUS_RECORDING)) return;
            lock (locker)
            {
                SendResult(new List<ResultWord>(), 0, 0);
                currentWords.Clear();
            }
            SetStatus(STATUS_RECORDING_PAUSED, false);
            SetStatus(STATUS_RECORDING, false);
        }

        public static void PauseRecording(bool aWait)
        {
            if (IsSet(STATUS_RECORDING)) SetStatus(STATUS_RECORDING_PAUSED, true);
        }

        public static void UnpauseRecording(bool aWait)
        {
            if (IsSet(STATUS_RECORDING_PAUSED))
            {
                // What was "said" while paused is not heard.
                lock (locker) SkipSpokenSpeech();
                SetStatus(STATUS_RECORDING_PAUSED, false);
            }
        }

        /// <summary>
        /// Ends the current utterance: its words come as a broken result, from the engine's own
        /// thread as all results do.
        /// </summary>
        public static void ResultBreak()
        {
            if (sourceFile != null) breakRequested = true;
        }

        private static void SendBrokenResult()
        {
            breakRequested = false;
            List<ResultWord> words;
            lock (locker)
            {
                words = new List<ResultWord>(currentWords);
                currentWords.Clear();
            }
            SendResult(words, 0, (short)(RESULT_BROKEN | (IsSet(STATUS_RECORDING) ? RESULT_RECORDING : 0)));
        }

        public static void SetDecoderUnitSilenceTimeThreshold(int aUnit, int aThreshold)
        {
            silenceThreshold = aThreshold;
        }

        public static float GetSoundVolume()
        {
            return soundVolume;
        }

        public static void SetSoundVolume(float aVolume)
        {
            soundVolume = aVolume;
            Action<short, float> h = handlers == null ? null : handlers.OnSoundVolume;
            if (h != null) h(0, aVolume);
        }

        #region Playback
        public static void StartPlaying(string aFile, double aStartTime, double aEndTime)
        {
            playing = true;
            SetStatus(STATUS_PLAYING, true);
            new Thread(delegate ()
            {
                for (double t = aStartTime; playing && t <= aEndTime; t += 0.05)
                {
                    Action<float, string> p = handlers == null ? null : handlers.OnSoundOutputProgress;
                    if (p != null) p((float)t, aFile);
                    Thread.Sleep(5);
                }
                Action<float, string> last = handlers == null ? null : handlers.OnSoundOutputProgress;
                if (playing && last != null) last((float)aEndTime, aFile);
                playing = false;
                SetStatus(STATUS_PLAYING, false);
            }) { IsBackground = true }.Start();
        }

        public static void StopPlaying()
        {
            playing = false;
        }
        #endregion

        #region Vocabulary
        public static IntPtr NVICreate()
        {
            lock (newWords)
            {
                int h = nextHandle++;
                newWords[h] = new EngineWord { Annotation = " " };
                return new IntPtr(h);
            }
        }

        public static void NVISetItem(IntPtr aNvi, string aValue, int aIndex)
        {
            lock (newWords)
            {
                EngineWord w = newWords[aNvi.ToInt32()];
                if (aIndex == -1) w.Text = aValue;
                else if (aIndex == -2) w.Annotation = string.IsNullOrEmpty(aValue) ? " " : aValue;
            }
        }

        public static void NVIAddTransItem(IntPtr aNvi, string aTranscription)
        {
            lock (newWords) newWords[aNvi.ToInt32()].Transcriptions.Add(aTranscription);
        }

        public static void NVIDelete(IntPtr aNvi)
        {
            lock (newWords) newWords.Remove(aNvi.ToInt32());
        }

        /// <summary>
        /// Adds the user words after the primary words of the unit.
        /// </summary>
        public static void AddNewWords(int aUnit, IntPtr[] aNvis)
        {
            lock (newWords)
                foreach (IntPtr nvi in aNvis)
                {
                    EngineWord w = newWords[nvi.ToInt32()];
                    if (w.Transcriptions.Count == 0) throw new ArgumentException("Slovo '" + w.Text + "' nemá žádnou transkripci.");
                    set.Units[aUnit].Words.Add(w);
                }
        }

        public static void DeleteNewWords(int aUnit)
        {
            DecoderUnit unit = set.Units[aUnit];
            unit.Words.RemoveRange(unit.LengthPrimary, unit.Words.Count - unit.LengthPrimary);
        }
        #endregion

        #region Adaptation
        public static void LabelerAdaptation(int aLabelerUnit, bool aRun)
        {
            adaptationOn = aRun;
        }

        /// <summary>
        /// Adds the confident words of a result; returns the fraction of data for the next cycle.
        /// </summary>
        public static float LabelerAdaptationAddData(int aLabelerUnit, IntPtr aResultBuffer, float aThreshold)
        {
            if (!adaptationOn) return -1;
            ResultBuffer rb = (ResultBuffer)Marshal.PtrToStructure(aResultBuffer, typeof(ResultBuffer));
            int size = Marshal.SizeOf(typeof(ResultWord));
            for (int i = 0; i < rb.lWordNumber; i++)
            {
                ResultWord w = (ResultWord)Marshal.PtrToStructure(new IntPtr(rb.pstWords.ToInt64() + i * size), typeof(ResultWord));
                if (w.dPosteriorProbability >= aThreshold) adaptationData++;
            }
            return adaptationData / (float)ADAPTATION_WORDS;
        }

        /// <summary>
        /// One adaptation cycle over the collected data.
        /// </summary>
        public static float LabelerAdapt(int aLabelerUnit)
        {
            adaptationData = 0;
            adaptationIterations++;
            return adaptationIterations;
        }

        public static int GetLabelerAdaptationIteration(int aLabelerUnit)
        {
            return adaptationIterations;
        }

        /// <summary>
        /// Writes the set with its adaptation state.
        /// </summary>
        public static void SaveSet(string aFile)
        {
            set.Info["Adapted"] = adaptationIterations.ToString();
            set.Save(aFile);
        }
        #endregion

        #region Licence
        public static string GenerateConfirmationNumber(string aSetFile, string aRegName)
        {
            RecognitionSet s = RecognitionSet.Load(aSetFile);
            uint h = 2166136261;
            foreach (char c in s["ID"] + "|" + s["ProductNumber"] + "|" + aRegName)
                h = (h ^ c) * 16777619;
            return (h % 100000000).ToString("0000-0000");
        }

        /// <summary>
        /// The licence check of this stand-in always refuses.
        /// </summary>
        public static bool TryActivate(string aSetFile, string aRegName, string aRegNum)
        {
            return false;
        }
        #endregion

        #region Recognition
        private static bool IsSet(uint aBit)
        {
            return (status & aBit) != 0;
        }

        private static void SetStatus(uint aBit, bool aOn)
        {
            uint old = status;
            status = aOn ? status | aBit : status & ~aBit;
            Action<uint, uint> h = handlers == null ? null : handlers.OnStatus;
            if (old != status && h != null) h(status, aBit);
        }

        private static void Work()
        {
            while (running)
            {
                Thread.Sleep(50);
                if (breakRequested) SendBrokenResult();
                if (!IsSet(STATUS_RECORDING) || IsSet(STATUS_RECORDING_PAUSED)) continue;
                foreach (string line in ReadNewSpeech()) Utter(line);
            }
        }

        /// <summary>
        /// Only lines appended from now on are heard.
        /// </summary>
        private static void SkipSpokenSpeech()
        {
            speechPosition = File.Exists(SpeechFile) ? new FileInfo(SpeechFile).Length : 0;
        }

        private static List<string> ReadNewSpeech()
        {
            List<string> lines = new List<string>();
            lock (locker)
            {
                if (!File.Exists(SpeechFile)) return lines;
                using (FileStream fs = new FileStream(SpeechFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    if (fs.Length < speechPosition) speechPosition = 0;
                    fs.Position = speechPosition;
                    byte[] data = new byte[fs.Length - speechPosition];
                    int read = fs.Read(data, 0, data.Length);
                    int end = Array.LastIndexOf(data, (byte)'\n', read - 1 < 0 ? 0 : read - 1);
                    if (end < 0) return lines;
                    speechPosition += end + 1;
                    foreach (string l in Encoding.UTF8.GetString(data, 0, end).Split('\n'))
                        if (l.Trim().Length > 0) lines.Add(l.Trim());
                }
            }
            return lines;
        }

        /// <summary>
        /// One utterance: partial results word by word, then the final one with the silence bit.
        /// </summary>
        private static void Utter(string aLine)
        {
            // The callbacks run after the lock is released: the program may call the engine from
            // them on another thread.
            List<Action> callbacks = new List<Action>();
            lock (locker)
            {
                currentWords.Clear();
                foreach (string token in aLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    double posterior = 0.95;
                    string text = token;
                    int colon = token.LastIndexOf(':');
                    if (colon > 0 && double.TryParse(token.Substring(colon + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out posterior))
                        text = token.Substring(0, colon);
                    else posterior = 0.95;
                    int id = FindWord(text);
                    if (id == -1) continue;
                    ResultWord w = new ResultWord { dPosteriorProbability = posterior, lStartTime = sourceFrame, lEndTime = sourceFrame + WORD_FRAMES, lWordID = id };
                    sourceFrame += WORD_FRAMES + GAP_FRAMES;
                    currentWords.Add(w);
                    // The signal of a spoken word: its level is the input volume, its quality the confidence.
                    Action<int, float, float, bool> progress = handlers == null ? null : handlers.OnProgress;
                    int frame = sourceFrame, index = currentWords.Count - 1;
                    if (progress != null) callbacks.Add(() => progress(frame, (float)posterior, soundVolume, false));
                    callbacks.Add(() => SendResult(new List<ResultWord> { w }, index, RESULT_RECORDING));
                }
                sourceFrame += silenceThreshold;
                WriteSilentWav(sourceFile, sourceFrame);
                List<ResultWord> final = new List<ResultWord>(currentWords);
                if (final.Count > 0) callbacks.Add(() => SendResult(final, 0, (short)(RESULT_RECORDING | SILENCE_THRESHOLD)));
                currentWords.Clear();
            }
            foreach (Action callback in callbacks) callback();
        }

        private static int FindWord(string aText)
        {
            List<EngineWord> words = set.Units[0].Words;
            for (int i = 0; i < words.Count; i++)
                if (string.Equals(words[i].Text, aText, StringComparison.CurrentCultureIgnoreCase)) return i;
            return -1;
        }

        private static void SendResult(List<ResultWord> aWords, int aFirstWordIdx, short aStatus)
        {
            Action<IntPtr> h = handlers == null ? null : handlers.OnResult;
            if (h == null) return;
            int wordSize = Marshal.SizeOf(typeof(ResultWord));
            IntPtr words = Marshal.AllocHGlobal(Math.Max(1, aWords.Count) * wordSize);
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResultBuffer)));
            try
            {
                for (int i = 0; i < aWords.Count; i++) Marshal.StructureToPtr(aWords[i], new IntPtr(words.ToInt64() + i * wordSize), false);
                ResultBuffer rb = new ResultBuffer();
                rb.apchSourceName = new byte[260];
                byte[] name = Encoding.UTF8.GetBytes(sourceFile ?? "");
                Array.Copy(name, rb.apchSourceName, Math.Min(name.Length, 259));
                rb.iStatus = aStatus;
                rb.lWordNumber = aWords.Count;
                rb.pstWords = words;
                rb.lFirstWordIdx = aFirstWordIdx;
                rb.lResultFrame = sourceFrame;
                Marshal.StructureToPtr(rb, buffer, false);
                h(buffer);
            }
            catch (Exception e)
            {
                Action<string> ex = handlers == null ? null : handlers.OnException;
                if (ex != null) ex(e.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                Marshal.FreeHGlobal(words);
            }
        }

        /// <summary>
        /// The recording of an utterance: silence as long as the recognized speech.
        /// </summary>
        private static void WriteSilentWav(string aFile, int aFrames)
        {
            const int rate = 8000;
            int samples = aFrames * rate / FRAMES_PER_SECOND;
            using (BinaryWriter w = new BinaryWriter(new FileStream(aFile, FileMode.Create)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
                w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
                w.Write(new byte[samples * 2]);
            }
        }
        #endregion
    }
}
