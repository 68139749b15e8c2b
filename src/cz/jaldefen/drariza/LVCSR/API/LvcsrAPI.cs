using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using cz.jaldefen.drariza.LVCSR.APITypes;
using cz.jaldefen.drariza.LVCSR.OtherTypes;
using Engine = LVCSR.Engine;

namespace cz.jaldefen.drariza.LVCSR.API
{
	/// <summary>
	/// The managed front of the recognition engine (LVCSR.dll): keeps what the program reads of the
	/// engine's state and forwards the calls to the engine.
	/// </summary>
	public static class LvcsrAPI
	{
		public const string DLL_NAME = "LVCSR.dll";

		public static bool LVCSRStarted = false;
		public static tSetInfo currentSetInfo;
		public static tLabelerUnitSettings currentLabelerUnitInfo = new tLabelerUnitSettings();

		/// <summary>
		/// One vocabulary per decoder unit, built from the engine's word lists by GetAllVocabularies.
		/// </summary>
		public static Vocabulary[] Slovnik = new Vocabulary[0];

		private static readonly string[] statusDescriptions = new string[] {
			"Inicializace", "Načítání kompletu", "LVCSR spuštěno", "Zpracování dat",
			"Rozpoznávání běží", "Rozpoznávání pozastaveno", "Zvukový vstup", "Rezerva",
			"Záznam běží", "Záznam pozastaven", "Přehrávání" };

		/// <summary>
		/// Throws a clear error when the engine's file is not in aDir.
		/// </summary>
		public static void CheckDLLPresent(string aDir)
		{
			if (!File.Exists(Path.Combine(aDir, DLL_NAME)))
				throw new FileNotFoundException("Nebyla nalezena knihovna rozpoznávače " + DLL_NAME + " v adresáři " + aDir + ". Přeinstalujte prosím program.", Path.Combine(aDir, DLL_NAME));
		}

		/// <summary>
		/// The engine's zero-terminated text.
		/// </summary>
		public static string CharToString(byte[] aChars)
		{
			if (aChars == null) return "";
			int end = Array.IndexOf(aChars, (byte)0);
			return Encoding.UTF8.GetString(aChars, 0, end == -1 ? aChars.Length : end);
		}

		/// <summary>
		/// The meaning of an engine status bit.
		/// </summary>
		public static string GetStatusDescription(byte aBit)
		{
			return aBit < statusDescriptions.Length ? statusDescriptions[aBit] : "Neznámý stav " + aBit;
		}

		public static void Initialize(string aSetFile, global::LVCSR.LvcsrHandlers aHandlers, tLVCSRSettings aSettings, bool aWait, string aUserName, string aConfirmationNumber, string aRegistrationNumber, int aSource)
		{
			Engine.Initialize(aSetFile, aHandlers, aSettings.uintInputDeviceID, aSettings.uintOutputDeviceID, aUserName, aConfirmationNumber, aRegistrationNumber, aSource);
			int adaptive;
			int.TryParse(Engine.Set["Adaptive"], out adaptive);
			currentLabelerUnitInfo = new tLabelerUnitSettings();
			currentLabelerUnitInfo.Adaptive = adaptive;
		}

		public static void Stop(bool aWait)
		{
			Engine.Stop(aWait);
		}

		public static void DeInitialize()
		{
			Engine.DeInitialize();
			LVCSRStarted = false;
		}

		/// <summary>
		/// Reads the information of a set file without loading it into the engine.
		/// </summary>
		public static void GetNewSetInfo(string aSetFile, tSetInfo aInfo)
		{
			FillSetInfo(Engine.ReadSetInfo(aSetFile), aInfo);
		}

		/// <summary>
		/// The information of the set loaded in the engine; aSetID is its identifier.
		/// </summary>
		public static tSetInfo GetSetInfo(out string aSetID)
		{
			tSetInfo info = new tSetInfo();
			FillSetInfo(Engine.Set, info);
			aSetID = info.ID;
			return info;
		}

		private static void FillSetInfo(global::LVCSR.RecognitionSet aSet, tSetInfo aInfo)
		{
			aInfo.ID = aSet["ID"];
			aInfo.Name = aSet["Name"];
			aInfo.ProductNumber = aSet["ProductNumber"];
			aInfo.LicenceMode = "DEMO".Equals(aSet["LicenceMode"]) ? 0 : 1;
			aInfo.DecoderUnitNumber = aSet.Units.Count;
		}

		/// <summary>
		/// Builds Slovnik from the word lists of the engine's decoder units.
		/// </summary>
		public static void GetAllVocabularies(int aDecoderUnitNumber)
		{
			Vocabulary[] vocabularies = new Vocabulary[aDecoderUnitNumber];
			for (int i = 0; i < aDecoderUnitNumber; i++)
			{
				global::LVCSR.DecoderUnit unit = Engine.Set.Units[i];
				Vocabulary v = new Vocabulary();
				v.LengthPrimary = unit.LengthPrimary;
				v.Items = new VocabularyItem[unit.Words.Count];
				for (int j = 0; j < unit.Words.Count; j++)
				{
					v.Items[j] = new VocabularyItem(unit.Words[j].Text);
					v.Items[j].chAnnotation = unit.Words[j].Annotation;
				}
				v.vocabularyInfo = new tDecoderUnitSettings();
				v.vocabularyInfo.Description = Encoding.UTF8.GetBytes(unit.Name ?? "");
				v.vocabularyInfo.Type = (DecoderUnitType)unit.Type;
				v.GenerateNameHashtable();
				vocabularies[i] = v;
			}
			Slovnik = vocabularies;
		}

		public static int GetLastSetDecoderUnit()
		{
			return 0;
		}

		public static int GetLastSetLabelerUnit()
		{
			return 0;
		}

		public static void ChangeDecoderUnit(int aUnit)
		{
		}

		public static void SetLabeler(int aLabelerUnit)
		{
		}

		/// <summary>
		/// The printed form of a vocabulary word: the '_' that keeps user words apart from system
		/// words are dropped at the end and read as spaces inside.
		/// </summary>
		public static string ProcessWord(string aWord)
		{
			if (aWord == null) return "";
			return aWord.TrimEnd('_').Replace('_', ' ');
		}

		#region Recording
		public static void StartRecording(string aDir, int[] aBuffers, bool aWait, string aFileName)
		{
			Engine.StartRecording(aDir);
		}

		public static void StopRecording(bool aWait)
		{
			Engine.StopRecording(aWait);
		}

		public static void PauseRecording(bool aWait)
		{
			Engine.PauseRecording(aWait);
		}

		public static void UnpauseRecording(bool aWait)
		{
			Engine.UnpauseRecording(aWait);
		}

		public static void ResultBreak()
		{
			Engine.ResultBreak();
		}

		public static void ResultBreak(int aUnit, int aFlags)
		{
			Engine.ResultBreak();
		}

		public static void SetDecoderUnitSilenceTimeThreshold(int aUnit, int aThreshold, bool aWait)
		{
			Engine.SetDecoderUnitSilenceTimeThreshold(aUnit, aThreshold);
		}

		public static void WordGraphRescore(IntPtr aResultBuffer)
		{
		}

		public static void WordGraphComputePosteriors(IntPtr aResultBuffer, bool aOnlyFromAcoustics)
		{
		}
		#endregion

		#region Playback
		public static void StartPlaying(string aFile, double aStartTime, double aEndTime)
		{
			Engine.StartPlaying(aFile, aStartTime, aEndTime);
		}

		public static void StopPlaying()
		{
			Engine.StopPlaying();
		}
		#endregion

		#region User words
		public static void DeleteNewWords(int aUnit)
		{
			Engine.DeleteNewWords(aUnit);
		}

		public static IntPtr NVICreate()
		{
			return Engine.NVICreate();
		}

		/// <summary>
		/// aIndex -1 sets the word's text, -2 its annotation.
		/// </summary>
		public static void NVISetItem(IntPtr aNvi, string aValue, int aIndex)
		{
			Engine.NVISetItem(aNvi, aValue, aIndex);
		}

		public static void NVIAddTransItem(IntPtr aNvi, string aTranscription)
		{
			Engine.NVIAddTransItem(aNvi, aTranscription);
		}

		public static void NVIDelete(IntPtr aNvi)
		{
			Engine.NVIDelete(aNvi);
		}

		/// <summary>
		/// A word without a transcription gets the one made from its written form.
		/// </summary>
		public static void CheckTranscriptions(List<string> aTranscriptions, string aWord, int aUnit)
		{
			if (aTranscriptions.Count == 0)
				aTranscriptions.Add(Universal.Utils.TranscribeText(ProcessWord(aWord), false, false).ToLower());
		}

		public static void AddNewWords(int aUnit, IntPtr[] aNvis, bool aWait)
		{
			Engine.AddNewWords(aUnit, aNvis);
		}
		#endregion

		#region Adaptation
		public static void LabelerAdaptation(int aLabelerUnit, bool aRun)
		{
			Engine.LabelerAdaptation(aLabelerUnit, aRun);
		}

		/// <summary>
		/// Adds the result's words to the adaptation data; returns the fraction of data collected for the
		/// next adaptation (1 and more: adapt), a negative value when adaptation is off.
		/// </summary>
		public static float LabelerAdaptationAddData(int aLabelerUnit, ref tResultBufferType aResultBuffer, float aTreshold)
		{
			IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(tResultBufferType)));
			try
			{
				Marshal.StructureToPtr(aResultBuffer, buffer, false);
				return Engine.LabelerAdaptationAddData(aLabelerUnit, buffer, aTreshold);
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		public static float LabelerAdapt(int aLabelerUnit)
		{
			return Engine.LabelerAdapt(aLabelerUnit);
		}

		/// <summary>
		/// Writes the loaded set, with its adaptation, to aSetFile.
		/// </summary>
		public static void SaveSet(string aSetFile)
		{
			Engine.SaveSet(aSetFile);
		}
		#endregion

		#region Licence
		public static string GenerateConfirmationNumber(string aVocFilePath, string aRegName)
		{
			return Engine.GenerateConfirmationNumber(aVocFilePath, aRegName);
		}

		public static bool TryActivate(string aVocFilePath, string aRegName, string aRegNum)
		{
			return Engine.TryActivate(aVocFilePath, aRegName, aRegNum);
		}
		#endregion

		/// <summary>
		/// Direct calls of the engine.
		/// </summary>
		public static class LvcsrAPIWrapper
		{
			public static void GetVersion(ref ulong aVersion, ref ulong aBuildVersion, ref ulong aSerialNumber)
			{
				Engine.GetVersion(ref aVersion, ref aBuildVersion, ref aSerialNumber);
			}

			public static float GetSoundVolume()
			{
				return Engine.GetSoundVolume();
			}

			public static void SetSoundVolume(float aVolume)
			{
				Engine.SetSoundVolume(aVolume);
			}

			/// <summary>
			/// The engine's volume in [aLow, aHigh] as a fraction 0..1 of that range.
			/// </summary>
			public static float VolumeTransform(float aVolume, float aLow, float aHigh)
			{
				return Math.Max(0f, Math.Min(1f, (aVolume - aLow) / (aHigh - aLow)));
			}

			/// <summary>
			/// A fraction 0..1 of the range [aLow, aHigh] as the engine's volume.
			/// </summary>
			public static float VolumeTransformInverse(float aLow, float aHigh, float aVolume)
			{
				return aLow + aVolume * (aHigh - aLow);
			}

			public static int GetLabelerAdaptationIteration(int aLabelerUnit)
			{
				return Engine.GetLabelerAdaptationIteration(aLabelerUnit);
			}
		}
	}
}
