/*
 * Carries a received bar-code both as text and as a parsed number.
 */
using System;

namespace AlbeVel
{
	public class NewBarCodeEventArgs : EventArgs
	{
		public long Lbuffer;
		public string Sbuffer;
		public NewBarCodeEventArgs()
		{			
		}
		public NewBarCodeEventArgs(string pBuffer)
		{
			Sbuffer = pBuffer;
		}
	}
}
