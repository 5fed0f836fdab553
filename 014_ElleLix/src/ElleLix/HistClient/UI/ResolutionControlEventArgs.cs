/*
 * Carries one flag telling handlers whether a control is being entered.
 */
using System;

namespace ElleLix.HistClient.UI
{
	public class ResolutionControlEventArgs : EventArgs
	{
		public bool m_bEntering;
		public ResolutionControlEventArgs(bool entering)
		{
			m_bEntering = entering;
		}
	}
}
