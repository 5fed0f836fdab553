/*
 * Pairs a display string with an integer, and ToString returns only the string; the second type
 * adds an enabled flag and a timer-type check.
 */
using System.Windows.Forms;
using SequencerControl;

namespace SequencerEditor
{	
	public class StringIntObject
	{
		public string s;
		public int i;

		public StringIntObject(string sz, int n)
		{
			s = sz;
			i = n;
		}

		public override string ToString() 
		{
			return s;
		}

	}

	public class StringIntEnablObject
	{
		public string m_s;
		public int m_i;
		public bool m_bEnabled;

		public StringIntEnablObject(string sz, int n, bool bEnabled)
		{
			m_s = sz;
			m_i = n;
			m_bEnabled = bEnabled;
		}

		public override string ToString() 
		{
			return m_s;
		}

		/// <summary>
		/// Each timer type is compared as an int, and an empty array returns false.
		/// </summary>
		public bool IsMemberOf(SequencerProgram.eTimerType[] timertypes)
		{
			foreach(SequencerProgram.eTimerType timertype in timertypes) {
				if((int)timertype==m_i) {
					return true;
				}
			}
			return false;
		}

	}

}
