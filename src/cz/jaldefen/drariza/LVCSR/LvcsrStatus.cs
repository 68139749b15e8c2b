/*
 * Event data holding a status word and the mask of its changed bits.
 */
using System;

namespace cz.jaldefen.drariza.LVCSR
{
	namespace APITypes
	{
		public class LvcsrStatus : EventArgs
		{
			public uint lStatus;
			public uint lStatusChange;
		}
	}
}
