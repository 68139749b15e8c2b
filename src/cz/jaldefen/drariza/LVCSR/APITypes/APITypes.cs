/*
 * Managed types for the recognition engine API. They cover the event argument classes its
 * callbacks carry (results, volume, signal quality, warnings, sound), sequential-layout classes
 * matching result records in engine memory, settings classes and constants. LVCSRHandlersHolder
 * connects an LvcsrAPICallbacks object to the LvcsrHandlers the engine calls. Call InitCallbacks
 * first, otherwise clbks and getHandlers are null. Forms subscribe to events on clbks, as
 * foVolumeSettings does for signal quality.
 */
using System;
using System.Runtime.InteropServices;
using cz.jaldefen.drariza.LVCSR.API;
using cz.jaldefen.drariza.LVCSR.OtherTypes;

namespace cz.jaldefen.drariza.LVCSR
{
	namespace APITypes
	{
		/// <summary>
		/// A recognition result: the words from the decoder's first changed word on, with the result status bits.
		/// </summary>
		public class LvcsrResponse : EventArgs
		{
			/// <summary>Bits of iStatus.</summary>
			public const short RESULT_BROKEN = 0x01;
			/// <summary>
			/// Each constant is a single bit, so several can be set at once. For example, iStatus
			/// 0x21 makes both sRecording and sResultBroken true.
			/// </summary>
			public const short SILENCE_THRESHOLD = 0x02;
			public const short END_OF_DATA = 0x04;
			public const short DECODER_CHANGE = 0x08;
			public const short RESULT_SAME = 0x10;
			public const short RECORDING = 0x20;

			public Word[] Words;
			public short iStatus;
			public int lFirstWordIdx;
			public int lResultFrame;
			/// <summary>
			/// The constructor does not set this, so it stays null until a caller assigns it.
			/// </summary>
			public string sSource;

			public LvcsrResponse(Word[] aWords, short aStatus, int aFirstWordIdx, int aResultFrame)
			{
				Words = aWords;
				iStatus = aStatus;
				lFirstWordIdx = aFirstWordIdx;
				lResultFrame = aResultFrame;
			}

			/// <summary>
			/// END_OF_DATA has no property of its own; test it with (iStatus &amp; END_OF_DATA) !=
			/// 0.
			/// </summary>
			public bool sResultBroken { get { return (iStatus & RESULT_BROKEN) != 0; } }
			public bool sSilenceThreshold { get { return (iStatus & SILENCE_THRESHOLD) != 0; } }
			public bool sDecoderChange { get { return (iStatus & DECODER_CHANGE) != 0; } }
			public bool sResultSame { get { return (iStatus & RESULT_SAME) != 0; } }
			public bool sRecording { get { return (iStatus & RECORDING) != 0; } }
		}

		public class LvcsrSoundVolume : EventArgs
		{
			public float fSoundVolume;
			public short iStatus;
		}

		public enum LvcsrExceptWarnType
		{
			Except,
			Warn
		}

		public class LvcsrExceptWarn : EventArgs
		{
			public LvcsrExceptWarnType type;
			public string strDescription = "";
			public string strExtendDescription = "";
			public short iWarning;

			public LvcsrExceptWarn(LvcsrExceptWarnType aType)
			{
				type = aType;
			}
		}

		public class LvcsrSignalQuality : EventArgs
		{
			public float fQuality;
			public float fVolume;
			public bool bEndData;
			public int lFrameNumber;

			public LvcsrSignalQuality(float aQuality, float aVolume, bool aEndData)
			{
				fQuality = aQuality;
				fVolume = aVolume;
				bEndData = aEndData;
			}
		}

		public class LvcsrSoundOutputProgress : EventArgs
		{
			public float fTime;
			public string pchFileName;
		}

		public class LvcsrSound : EventArgs
		{
			public IntPtr pSamples;
			public int lSampleNumber;
			public bool bEndData;
		}

		/// <summary>
		/// Header of a result in the engine's memory.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class tResultBufferType
		{
			/// <summary>
			/// The array is marshalled inline as exactly MAX_PATH (260) bytes, which is why the
			/// initializer creates it at that length.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = LVCSR_Constants.MAX_PATH)]
			public byte[] apchSourceName = new byte[LVCSR_Constants.MAX_PATH];
			public short iStatus;
			public int lWordNumber;
			/// <summary>
			/// Only the address is marshalled. The lWordNumber tResultWord records behind it must
			/// be read from engine memory separately.
			/// </summary>
			public IntPtr pstWords;
			public int lDecoderUnitNumber;
			public int lFirstWordIdx;
			public int lResultFrame;
		}

		/// <summary>
		/// One word of a result in the engine's memory; times are in frames.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class tResultWord
		{
			public double dPosteriorProbability;
			public int lStartTime;
			public int lEndTime;
			public int lWordID;
		}

		public class tLVCSRSettings
		{
			public uint uintInputDeviceID;
			public uint uintOutputDeviceID;
		}

		public class tSetInfo
		{
			public string ID = "";
			public string Name = "";
			public string ProductNumber = "";
			public int LicenceMode;
			public int DecoderUnitNumber;
		}

		public enum DecoderUnitType : byte
		{
			SLOVA = 0,
			PISMENA = 1
		}

		public class tDecoderUnitSettings
		{
			public byte[] Description;
			public DecoderUnitType Type;
		}

		public class tLabelerUnitSettings
		{
			public int Adaptive;
		}

		public static class LVCSR_Constants
		{
			public const int MAX_PATH = 260;
			/// <summary>Recognition from the sound input.</summary>
			public const int SOURCE_SOUND = 1;
			/// <summary>Recognition from a file.</summary>
			public const int SOURCE_FILE = 2;
		}

		public static class LVCSR_Tags
		{
			/// <summary>First character of the annotation of a command word.</summary>
			public const char COMMAND = 'M';
		}

		/// <summary>
		/// Holds the callbacks object and the handlers the engine calls back.
		/// </summary>
		public class LVCSRHandlersHolder
		{
			public LvcsrAPICallbacks clbks;
			/// <summary>
			/// Keeping the LvcsrHandlers object in this field keeps its delegates reachable for as
			/// long as the holder lives.
			/// </summary>
			private global::LVCSR.LvcsrHandlers handlers;

			public void InitCallbacks()
			{
				// Calling InitCallbacks again replaces clbks. Subscriptions made on the earlier
				// object then stop receiving anything.
				clbks = new LvcsrAPICallbacks();
				handlers = new global::LVCSR.LvcsrHandlers();
				// The method groups bind to this clbks instance, so every engine callback is
				// forwarded to the events of that object.
				handlers.OnResult = clbks.OnResult;
				handlers.OnException = clbks.OnException;
				handlers.OnWarning = clbks.OnWarning;
				handlers.OnProgress = clbks.OnProgress;
				handlers.OnSoundVolume = clbks.OnSoundVolume;
				handlers.OnSound = clbks.OnSound;
				handlers.OnStatus = clbks.OnStatus;
				handlers.OnSoundOutputProgress = clbks.OnSoundOutputProgress;
			}

			public global::LVCSR.LvcsrHandlers getHandlers
			{
				get { return handlers; }
			}
		}
	}

	namespace API
	{
		public delegate void OnLongOperation(string aDescription);
		public delegate void OnFinalResultAdaptation(ref APITypes.tResultBufferType aResultBuffer);
		/// <summary>
		/// The buffer is passed by ref, so the callee can change or replace the header the caller
		/// sees.
		/// </summary>
		public delegate bool GetBoolValue(ref APITypes.tResultBufferType aResultBuffer);
	}
}
