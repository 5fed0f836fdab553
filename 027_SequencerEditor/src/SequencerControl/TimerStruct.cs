/*
 * Parses, range-checks and formats a day:hour:minute:second timer whose limits depend on a
 * one-character timer type. SetTimeStr splits the string, normalizes the total into fields and
 * calls CheckRange, which clamps fields and sets the valid flag. GetTimeStr rebuilds the padded
 * text on each call. The field setters do no checking, so CheckRange must follow them to update
 * Valid.
 */
using System;

namespace SequencerControl
{
	public class TimerStruct
	{
		public TimerStruct()
		{
			// Clear leaves m_type at '\0', so CheckRange on a default instance takes the default
			// branch.
			Clear();
		}

		public TimerStruct(TimerStruct ts)
		{
			// The copy takes the source's timer type, so a later CheckRange call on it
			// applies the same limits as on the source.
			m_type = ts.m_type;
			m_day    = ts.m_day;
			m_hour   = ts.m_hour;
			m_minute = ts.m_minute;
			m_second = ts.m_second;
			m_bValid = ts.m_bValid;
			m_strValue  = ts.m_strValue;
		}

		public TimerStruct(string strTimer, char TimerType)
		{
			SetTimeStr(strTimer, TimerType);
		}

		public string GetTimeStr()
		{
			GenerateTimeStr();
			return m_strValue;
		}

		public void SetTimeStr(string strTimer, char TimerType)
		{
			String[] strArr = null;
			char[] charArr ={ ':' };
			UInt64[] uLongTime = { 0, 0, 0, 0 };

			Clear();
			strArr = strTimer.Split(charArr);

			// More than four fields cannot be placed, so the instance keeps cleared zero fields
			// but is marked invalid.
			if(strArr.Length > 4)
			{
				m_bValid = false;
				return;
			}

			// Fields are right-aligned so the last is seconds: "5:30" puts 30 in seconds and 5 in
			// minutes, leaving days and hours 0.
			for(int i = strArr.Length-1; i >= 0; i--)
			{
				try
				{
					uLongTime[4+i-strArr.Length] = Convert.ToUInt64(strArr[i], 10);
				}
				catch
				{
					// A field that fails to parse, including an empty one, counts as 0.
					uLongTime[4+i-strArr.Length] = 0;
				}
			}
			
			// Summing to seconds and splitting again carries excess upward: "90" becomes 0 days, 0
			// hours, 1 minute, 30 seconds.
			UInt64 tmp = (uLongTime[0] * 24 * 3600 + uLongTime[1] * 3600 + uLongTime[2] * 60 + uLongTime[3]);
			uLongTime[0] = tmp / 24 / 3600;
			uLongTime[1] = (tmp % (24 * 3600)) / 3600;
			uLongTime[2] = (tmp % 3600) / 60;
			uLongTime[3] = (tmp % 60);

			m_day    = (int)uLongTime[0];
			m_hour   = (int)uLongTime[1];
			m_minute = (int)uLongTime[2];
			m_second = (int)uLongTime[3];

			m_bValid = true;
			m_type   = TimerType;

			CheckRange();
		} 

		/// <summary>
		/// Clamps fields into range and returns whether they already were; the general limits run
		/// first, then the type's limits.
		/// </summary>
		public bool CheckRange()
		{
			m_bValid = true;

			if (m_day < 0)     { m_bValid = false; m_day    = 0; }

			if (m_hour < 0) { m_bValid = false; m_hour   = 0; }
			if (m_hour >= 24) { m_bValid = false; m_hour   = 23;}

			if (m_minute < 0) { m_bValid = false; m_minute = 0; }
			if (m_minute >= 60) { m_bValid = false; m_minute = 59;}

			if (m_second < 0) { m_bValid = false; m_second = 0; }
			if (m_second >= 60) { m_bValid = false; m_second = 59;}

			// N, R and S allow up to 99 days, M 30 and W 6, while d, h and m force the larger
			// units to zero; e.g. day 45 under 'M' becomes 30 and returns false.
			switch(m_type)
			{
				case 'N':
				case 'R':
				case 'S':
                    if (m_day > 99)     { m_bValid = false; m_day    = 99; return false;}
					break;
				case 'M':
					if (m_day > 30)     { m_bValid = false; m_day    = 30; return false;}
					break;
				case 'W':
					if (m_day > 6)      { m_bValid = false; m_day    = 6; return false;}
					break;
				case 'd':
					if (m_day > 0)      { m_bValid = false; m_day    = 0; return false;}
					break;
				case 'h':
					if (m_day > 0 || m_hour > 0)      { m_bValid = false; m_day = 0; m_hour = 0; return false;}
					break;
				case 'm':
					if (m_day > 0 || m_hour > 0 || m_minute > 0)
					{ m_bValid = false; m_day = 0; m_hour = 0; m_minute = 0; return false;}
					break;
				// Any other type zeroes every field and returns true, even after an earlier check
				// marked it invalid.
				default:
					m_bValid = true;
					m_day = 0;
					m_hour = 0;
					m_minute = 0;
					m_second = 0;
					return true;
			}

			return m_bValid;
		}

		private void GenerateTimeStr()
		{
			// Invalid values format as all zeros, not as their clamped fields: day 45 under 'M' is
			// stored as 30 yet prints "00:00:00:00".
			if (m_bValid) 			{
				m_strValue = m_day.ToString().PadLeft(2, '0') + ":" +
					  m_hour.ToString().PadLeft(2, '0') + ":" +
					  m_minute.ToString().PadLeft(2, '0') + ":" +
					  m_second.ToString().PadLeft(2, '0');
			} 
			else 
				m_strValue = "00:00:00:00";
		}

		public void Clear()
		{
			m_day = 0;
			m_hour = 0;
			m_minute = 0;
			m_second = 0;
			m_bValid = true;
			m_strValue = "";
		}
	
		private int m_day;
		private int m_hour;
		private int m_minute;
		private int m_second;
		private bool m_bValid = true;
		private string m_strValue;
		private char m_type;

		public int Day
		{
			get
			{
				return m_day;
			}
			set
			{
				m_day = value;
			}
		}

		public string DayString
		{
			get
			{
				return m_day.ToString().PadLeft(2, '0');
			}
		}

		public int Hour
		{
			get
			{
				return m_hour;
			}
			set
			{
				m_hour = value;
			}
		}

		public string HourString
		{
			get
			{
				return m_hour.ToString().PadLeft(2, '0');
			}
		}

		public int Minute
		{
			get
			{
				return m_minute;
			}
			set
			{
				m_minute = value;
			}
		}

		public string MinuteString
		{
			get
			{
				return m_minute.ToString().PadLeft(2, '0');
			}
		}

		public int Second
		{
			get
			{
				return m_second;
			}
			set
			{
				m_second = value;
			}
		}

		public string SecondString
		{
			get
			{
				return m_second.ToString().PadLeft(2, '0');
			}
		}

		public bool Valid
		{
			get
			{
				return m_bValid;
			}
		}

		public char TimerType
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}
	}
}
