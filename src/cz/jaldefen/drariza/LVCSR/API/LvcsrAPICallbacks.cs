/*
 * Bridges callbacks from the native recognition layer to .NET events. Subscribers attach through
 * synchronized event accessors that change the private delegate fields, and each On method reads
 * its field once into a local and invokes it when not null. OnResult does the most work: it reads
 * the native result header, lets the GetBoolValue handlers decide whether native rescoring or
 * posterior computation runs on the buffer in place, reads the header again, copies every word
 * into a managed array and raises the result event before offering final adaptation.
 * ResultWordSize, set once in the static constructor, is the stride used to walk the native word
 * array.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace cz.jaldefen.drariza.LVCSR.API
{
	# region Callbacks Class

	public class LvcsrAPICallbacks
	{
		/// <summary>
		/// Marshaled size in bytes of one native result word, used in OnResult as the distance
		/// between consecutive words.
		/// </summary>
		private static int ResultWordSize;

		private EventHandler<APITypes.LvcsrResponse> EventHandlerOnEvent;
		private EventHandler<APITypes.LvcsrSoundVolume> EventHandlerOnSoundVolumeEvent;
		private EventHandler<APITypes.LvcsrExceptWarn> EventHandlerOnExceptWarnEvent;
		private EventHandler<APITypes.LvcsrSignalQuality> EventHandlerOnSignalQualityEvent;
		private EventHandler<APITypes.LvcsrSoundOutputProgress> EventHandlerOnSoundOutputProgressEvent;
		private EventHandler<APITypes.LvcsrStatus> EventHandlerOnStatusEvent;
		private EventHandler<APITypes.LvcsrSound> EventHandlerOnSoundEvent;
		private OnLongOperation EventHandlerOnLongOperationBegin;
		private OnLongOperation EventHandlerOnLongOperationEnd;
		private OnFinalResultAdaptation EventHandlerOnFinalResultAdaptation;
		/// <summary>
		/// The GetBoolValue handlers are queries: their return values decide whether OnResult runs
		/// native processing on the buffer.
		/// </summary>
		private GetBoolValue EventHandlerGetComputePosteriors;
		private GetBoolValue EventHandlerGetRescoreResult;
		/// <summary>
		/// Backs the public GetOnlineComputePosteriors event; OnResult asks it only when the low
		/// four status bits are all zero.
		/// </summary>
		private GetBoolValue EventHandlerGetOnlyCNOutputFromAcoustics;

		/// <summary>
		/// Passed to the native posterior computation in both OnResult branches that call it.
		/// </summary>
		public bool CMonlyFromAcoustics = false;

		/// <summary>
		/// Runs once per type, before any instance exists, so the stride is ready before the first
		/// OnResult.
		/// </summary>
		static LvcsrAPICallbacks()
		{
			APITypes.tResultWord tresTemp = new APITypes.tResultWord();
			ResultWordSize = Marshal.SizeOf(tresTemp);
		}

		#region Events handling

		public event EventHandler<APITypes.LvcsrResponse> OnResultEvent
		{
			// Synchronized locks this instance, so concurrent subscribes and unsubscribes on any
			// of these events cannot lose a delegate from the combined chain.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnEvent -= value;
			}
		}

		public event EventHandler<APITypes.LvcsrSoundVolume> OnSoundVolumeEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnSoundVolumeEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnSoundVolumeEvent -= value;
			}
		}

		public event EventHandler<APITypes.LvcsrExceptWarn> OnExceptWarnEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnExceptWarnEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnExceptWarnEvent -= value;
			}
		}

		public event EventHandler<APITypes.LvcsrSignalQuality> OnSignalQualityEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnSignalQualityEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnSignalQualityEvent -= value;
			}
		}

		public event EventHandler<APITypes.LvcsrSoundOutputProgress> OnSoundOutputProgressEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnSoundOutputProgressEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnSoundOutputProgressEvent -= value;
			}
		}

		public event EventHandler<APITypes.LvcsrStatus> OnStatusEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnStatusEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnStatusEvent -= value;
			}
		}

		public event EventHandler<APITypes.LvcsrSound> OnSoundEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnSoundEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnSoundEvent -= value;
			}
		}

		public event OnLongOperation OnLongOperationBegin
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnLongOperationBegin += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnLongOperationBegin -= value;
			}
		}

		public event OnLongOperation OnLongOperationEnd
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnLongOperationEnd += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnLongOperationEnd -= value;
			}
		}

		public event OnFinalResultAdaptation OnFinalResultAdaptation
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerOnFinalResultAdaptation += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerOnFinalResultAdaptation -= value;
			}
		}

		public event GetBoolValue GetComputePosteriors
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerGetComputePosteriors += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerGetComputePosteriors -= value;
			}
		}

		public event GetBoolValue GetRescoreResult
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerGetRescoreResult += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerGetRescoreResult -= value;
			}
		}

		public event GetBoolValue GetOnlineComputePosteriors
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				EventHandlerGetOnlyCNOutputFromAcoustics += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				EventHandlerGetOnlyCNOutputFromAcoustics -= value;
			}
		}

		/// <summary>
		/// Publishes a response to the same subscribers as OnResult; the local copy avoids invoking
		/// null if a handler is removed during the call.
		/// </summary>
		public void RaiseOnEvent(APITypes.LvcsrResponse response)
		{
			EventHandler<APITypes.LvcsrResponse> hOnEvent;
			hOnEvent = EventHandlerOnEvent;
			if (hOnEvent != null) hOnEvent(this, response);
		}

		#endregion

		#region Methods implemented in C#
		/// <summary>
		/// Expects a pointer to a native tResultBufferType. An empty source name is treated as a
		/// bad buffer: one console line is written and no event is raised.
		/// </summary>
		public void OnResult(IntPtr pcResultBufferType)
		{
			APITypes.tResultBufferType trbt = new APITypes.tResultBufferType();
			// Only the header is copied into trbt here; the words stay in native memory and are
			// read one by one below.
			Marshal.PtrToStructure(pcResultBufferType, trbt);

			if (LvcsrAPI.CharToString(trbt.apchSourceName).Equals(""))
			{
				Console.WriteLine("LVCSR: BAD OnResult");
				return;
			}

			bool bGetRescoreResult = false;
			bool bGetCompPost = false;

			// Each handler is read once into a local, so an unsubscribe from another thread cannot
			// leave a null to be invoked.
			GetBoolValue hGetOnlyCNOutputFromAcoustics = EventHandlerGetOnlyCNOutputFromAcoustics;

			// Any of the low four status bits set selects the branch that asks the posterior and
			// rescore handlers; with none set, only the acoustics-only handler is asked.
			if ((trbt.iStatus & 15) != 0)
			{
				GetBoolValue hGetComputePosteriors = EventHandlerGetComputePosteriors;
				if (null != hGetComputePosteriors)
				{
					// The header is passed by ref, so a handler may change the managed copy; with
					// several subscribers only the last return value counts.
					bGetCompPost = hGetComputePosteriors(ref trbt);
				}

				GetBoolValue hGetRescoreResult = EventHandlerGetRescoreResult;
				if (null != hGetRescoreResult)
				{
					bGetRescoreResult = hGetRescoreResult(ref trbt);
				}

				// Native work runs only if some handler asked for it and the result has at least
				// one word; rescoring runs before posterior computation.
				if (bGetCompPost || bGetRescoreResult)
				{
					if (trbt.lWordNumber != 0)
					{
						OnLongOperation hOnLongOperationBegin = EventHandlerOnLongOperationBegin;
						if (null != hOnLongOperationBegin)
						{
							// The same label is sent to the begin and end handlers, so a listener
							// can pair the two calls around the native work.
							hOnLongOperationBegin("Přepočítávání výsledku");
						}

						if (bGetRescoreResult) LvcsrAPI.WordGraphRescore(pcResultBufferType);
						if (bGetCompPost) LvcsrAPI.WordGraphComputePosteriors(pcResultBufferType, CMonlyFromAcoustics);

						// The native calls change the buffer in place, so the managed header is
						// refreshed; without this the word count, word pointer and status used
						// below would be stale.
						Marshal.PtrToStructure(pcResultBufferType, trbt);

						OnLongOperation hOnLongOperationEnd = EventHandlerOnLongOperationEnd;
						if (null != hOnLongOperationEnd)
						{
							hOnLongOperationEnd("Přepočítávání výsledku");
						}
					}
				}

				// Keeps only the bits set in 0x7F7F, so bits 7 and 15 are cleared before
				// reporting; bits 0 to 3 stay, so the check after the event takes the same branch.
				trbt.iStatus &= 0x7F7F;
			}
			else if (null != hGetOnlyCNOutputFromAcoustics && hGetOnlyCNOutputFromAcoustics(ref trbt))
			{
				// The native call changes the buffer in place, so the header is read again here too.
				LvcsrAPI.WordGraphComputePosteriors(pcResultBufferType, CMonlyFromAcoustics);
				Marshal.PtrToStructure(pcResultBufferType, trbt);
			}

			string strSource = LvcsrAPI.CharToString(trbt.apchSourceName);
			int lDecoderUnitNumber = trbt.lDecoderUnitNumber;
			// A word count of zero gives an empty array, and the loop below does nothing.
			OtherTypes.Word[] words = new OtherTypes.Word[trbt.lWordNumber];

			for (int i = 0; i < trbt.lWordNumber; i++)
			{
				APITypes.tResultWord trWord = new APITypes.tResultWord();
				// The address of word i is the array base plus i times the stride, computed in 64
				// bits so that it holds any address. For example, with a stride of 24 the third
				// word (i = 2) starts 48 bytes in.
				long l = trbt.pstWords.ToInt64() + i * ResultWordSize;
				Marshal.PtrToStructure(new IntPtr(l), trWord);
				OtherTypes.Word word = new OtherTypes.Word();

				word.dPosteriorProbability = trWord.dPosteriorProbability;
				word.lEndFrame = trWord.lEndTime;
				word.lStartFrame = trWord.lStartTime;
				word.lWordID = trWord.lWordID;
				// Every word carries the buffer's source name and decoder unit number rather than
				// values of its own.
				word.sSource = strSource;
				word.lDecoderUnitNumber = lDecoderUnitNumber;

				words[i] = word;
			}

			APITypes.LvcsrResponse response = new APITypes.LvcsrResponse(words, trbt.iStatus, trbt.lFirstWordIdx, trbt.lResultFrame);
			response.sSource = strSource;

			EventHandler<APITypes.LvcsrResponse> hOnEvent;
			hOnEvent = EventHandlerOnEvent;
			// Subscribers get the response before final adaptation runs.
			if (hOnEvent != null) hOnEvent(this, response);

			if ((trbt.iStatus & 15) != 0)
			{
				// Adaptation is offered whenever posteriors were requested on this call, even when
				// the native computation was skipped because there were no words.
				if (bGetCompPost)
				{
					OnFinalResultAdaptation hOnFinalResultAdaptation = EventHandlerOnFinalResultAdaptation;
					if (hOnFinalResultAdaptation != null)
					{
						hOnFinalResultAdaptation(ref trbt);
					}
				}
			}
		}

		/// <summary>
		/// Writes the description to the console and the shared log, then raises the except/warn
		/// event tagged Except.
		/// </summary>
		public void OnException(string strDescription)
		{
			System.Console.WriteLine("LVCSR OnException: " + strDescription);

			Universal.Log.Error(strDescription);

			APITypes.LvcsrExceptWarn except = new APITypes.LvcsrExceptWarn(APITypes.LvcsrExceptWarnType.Except);
			except.strDescription = strDescription;

			EventHandler<APITypes.LvcsrExceptWarn> hOnExceptWarnEvent;
			hOnExceptWarnEvent = EventHandlerOnExceptWarnEvent;
			if (hOnExceptWarnEvent != null) hOnExceptWarnEvent(this, except);
		}

		/// <summary>
		/// Same flow as OnException, but tagged Warn and carrying the numeric code, which is also
		/// put before the logged and printed text.
		/// </summary>
		public void OnWarning(short iWarning, string strDescription)
		{
			System.Console.WriteLine("LVCSR OnWarning:" + iWarning + " " + strDescription);

			Universal.Log.Warning(iWarning + " " + strDescription);

			APITypes.LvcsrExceptWarn warn = new APITypes.LvcsrExceptWarn(APITypes.LvcsrExceptWarnType.Warn);
			warn.strDescription = strDescription;
			warn.iWarning = iWarning;

			EventHandler<APITypes.LvcsrExceptWarn> hOnExceptWarnEvent;
			hOnExceptWarnEvent = EventHandlerOnExceptWarnEvent;
			if (hOnExceptWarnEvent != null) hOnExceptWarnEvent(this, warn);
		}

		/// <summary>
		/// Packs frame number, quality, volume and the end-of-data flag into one event argument;
		/// nothing is logged.
		/// </summary>
		public void OnProgress(int lFrameNumber, float fQuality, float fVolume, bool bEndData)
		{
			APITypes.LvcsrSignalQuality quality =
				new  APITypes.LvcsrSignalQuality(
				fQuality,
				fVolume,
				bEndData);

			quality.lFrameNumber = lFrameNumber;

			EventHandler<APITypes.LvcsrSignalQuality> hOnSignalQualityEvent;
			hOnSignalQualityEvent = EventHandlerOnSignalQualityEvent;
			if (hOnSignalQualityEvent != null) hOnSignalQualityEvent(this, quality);
		}

		/// <summary>
		/// Each call writes a console line before the event is raised.
		/// </summary>
		public void OnSoundVolume(short iStatus, float fSoundVolume)
		{
			System.Console.WriteLine("LVCSR: OnSoundVolume received: " +
							iStatus + " " + fSoundVolume);

			APITypes.LvcsrSoundVolume sndvol = new  APITypes.LvcsrSoundVolume();
			sndvol.fSoundVolume = fSoundVolume;
			sndvol.iStatus = iStatus;

			EventHandler<APITypes.LvcsrSoundVolume> hOnSoundVolumeEvent;
			hOnSoundVolumeEvent = EventHandlerOnSoundVolumeEvent;
			if (hOnSoundVolumeEvent != null) hOnSoundVolumeEvent(this, sndvol);
		}

		/// <summary>
		/// Only the raw sample pointer and count are handed on; no samples are read here.
		/// </summary>
		public void OnSound(IntPtr pSamples, int lSampleNumber, bool bEndData)
		{
			APITypes.LvcsrSound sndit = new APITypes.LvcsrSound();
			sndit.lSampleNumber = lSampleNumber;
			sndit.pSamples = pSamples;
			sndit.bEndData = bEndData;

			EventHandler<APITypes.LvcsrSound> hOnSoundEvent;
			hOnSoundEvent = EventHandlerOnSoundEvent;
			if (hOnSoundEvent != null) hOnSoundEvent(this, sndit);
		}

		public void OnStatus(uint lStatus, uint lStatusChange)
		{
            // Finds the index of the lowest set bit in lStatusChange; for example, lStatusChange =
            // 0x24 (bits 2 and 5) stops the loop at i = 2.
            byte i = 0;

            for (i = 0; i <= 32; i++)
            {
                if (((lStatusChange >> i) & 1) == 1)
                {
                    break;
                }
            }

            // The console line is skipped when the lowest changed bit is bit 10; ON or OFF shows
            // whether any changed bit is set in lStatus.
            if (i != 10) {
			    System.Console.WriteLine("LVCSR: OnStatus received: " +
							    Convert.ToString(lStatus, 2).PadLeft(32, '0') + " bit " +
							    i + " - " +
							    (((lStatus & lStatusChange) != 0) ? "ON " : "OFF ") +
							    LvcsrAPI.GetStatusDescription(i));
            }

            // Only changes in bits 0 through 12 reach subscribers; a change confined to higher
            // bits ends here after the console line.
            if ((lStatusChange & 0x1fff) == 0)
            {
                return;
            }

			APITypes.LvcsrStatus status = new APITypes.LvcsrStatus();
			status.lStatus = lStatus;
			status.lStatusChange = lStatusChange;

			EventHandler<APITypes.LvcsrStatus> hOnStatusEvent;
			hOnStatusEvent = EventHandlerOnStatusEvent;
			if (hOnStatusEvent != null) hOnStatusEvent(this, status);
		}

		/// <summary>
		/// Forwards playback time and file name unchanged.
		/// </summary>
		public void OnSoundOutputProgress(float fTime, string pchFileName)
		{
			APITypes.LvcsrSoundOutputProgress outprog = new APITypes.LvcsrSoundOutputProgress();
			outprog.fTime = fTime;
			outprog.pchFileName = pchFileName;

			EventHandler<APITypes.LvcsrSoundOutputProgress> hOnSoundOutputProgressEvent;
			hOnSoundOutputProgressEvent = EventHandlerOnSoundOutputProgressEvent;
			if (hOnSoundOutputProgressEvent != null) hOnSoundOutputProgressEvent(this, outprog);
		}
		#endregion
	}

	#endregion
}
