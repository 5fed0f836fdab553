using System;
using ElleLix.Common.Util;
using Xunit;

namespace Tests.DateUtilPart
{
    public class DateUtilTests
    {
        [Fact]
        public void TimeFormatConvertsBetweenTheTwoSyntaxes()
        {
            Assert.Equal("MM/dd/yyyy HH:mm:ss.fff tt", DateUtil.ConvertTimeToNETFormatString("%m/%d/%Y %H:%M:%S.%s %p"));
            Assert.Equal("%m/%d/%Y %H:%M:%S.%s %p", DateUtil.ConvertTimeToWWFormatString("MM/dd/yyyy HH:mm:ss.fff tt"));
            Assert.Equal("%B %b %I", DateUtil.ConvertTimeToWWFormatString("MMMM MMM hh"));
            Assert.Equal("%#x", DateUtil.ConvertTimeToWWFormatString("dddd, MMMM dd, yyyy"));
        }

        [Fact]
        public void TimeZoneStringsGiveGapShortNameAndName()
        {
            Assert.Equal(330, DateUtil.GetTimeGap("(GMT+05:30) Chennai"));
            Assert.Equal(-330, DateUtil.GetTimeGap(" (GMT-05:30) Somewhere "));
            Assert.Equal(0, DateUtil.GetTimeGap("(GMT) Greenwich"));
            Assert.Equal(0, DateUtil.GetTimeGap(""));
            Assert.Equal("GMT+05:30", DateUtil.GetShortTimeZone("(GMT+05:30) Chennai"));
            Assert.Equal("GMT", DateUtil.GetShortTimeZone("(GMT) Greenwich"));
            Assert.Equal("", DateUtil.GetShortTimeZone(null));
            Assert.Equal("Chennai", DateUtil.GetTimeZoneString("(GMT+05:30) Chennai"));
            Assert.Equal("", DateUtil.GetTimeZoneString("(GMT+05:30)"));
        }

        [Fact]
        public void MillisecondsFormatAsDaysAndTimeAndRejectNonNumbers()
        {
            Assert.Equal("001 01:01:01.001", DateUtil.ConvertMSToTimeFormat("90061001"));
            Assert.Equal("000 00:00:00.000", DateUtil.ConvertMSToTimeFormat("0"));
            Assert.Equal("", DateUtil.ConvertMSToTimeFormat("12x"));
        }

        [Fact]
        public void DatesParseAndCompareToTheMillisecond()
        {
            Assert.True(DateUtil.IsDate("2020-02-29 10:00:00"));
            Assert.False(DateUtil.IsDate("2021-02-29"));
            DateTime t = new DateTime(2020, 1, 2, 3, 4, 5, 6);
            Assert.True(DateUtil.IsDateEqual(t, t.AddTicks(9999)));
            Assert.False(DateUtil.IsDateEqual(t, t.AddMilliseconds(1)));
        }
    }
}
