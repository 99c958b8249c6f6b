/*
 * Tests that MessageUtil.getTimeStamp turns a ping header (JSFDataType) or a SAS record into a
 * TimestampType with whole seconds since 1970 and a separate millisecond part, from timeSince1970
 * when it is set and otherwise from the record's date fields.
 */
using MessageUtility;
using SonarIncludes;
using Xunit;

namespace ShowJSFFile.Tests
{
    public class MessageUtilTests
    {
        [Fact]
        public void SonarDataTimeComesFromTimeSince1970WhenSet()
        {
            JSFDataType msg = new JSFDataType();
            msg.timeSince1970 = 1234567890;
            // The test expects 789, the last three digits of millisecondsToday, while the seconds
            // come from timeSince1970 and ignore the date fields.
            msg.millisecondsToday = 45296789;
            msg.year = 2001;

            TimestampType ts = MessageUtil.getTimeStamp(msg);

            Assert.Equal(1234567890u, ts.time);
            Assert.Equal(789u, ts.milliseconds);
        }

        [Fact]
        public void SonarDataTimeComesFromTheDateFieldsWithoutTimeSince1970()
        {
            JSFDataType msg = new JSFDataType();
            msg.year = 2009;
            // Day is the day of the year: 2009 is not a leap year, so 181 days end on 30 June and
            // 182 is 1 July. 45296250 ms is 45296 s (12:34:56) plus 250 ms.
            msg.day = 182;
            msg.hour = 12;
            msg.minute = 34;
            msg.second = 56;
            msg.millisecondsToday = 45296250;

            TimestampType ts = MessageUtil.getTimeStamp(msg);

            Assert.Equal(1246451696u, ts.time); // 2009-07-01 12:34:56 UTC, summer time in a DST zone
            Assert.Equal(250u, ts.milliseconds);
        }

        [Fact]
        public void SasTimeComesFromItsDateAndFractionalSecond()
        {
            SASDataType msg = new SASDataType();
            msg.year = 2009;
            msg.month = 7;
            msg.day = 1;
            msg.hour = 12;
            msg.minute = 34;
            // The half second is expected to show up as 500 milliseconds, and the seconds match
            // the ping-header case for the same moment.
            msg.second = 56.5;

            TimestampType ts = MessageUtil.getTimeStamp(msg);

            Assert.Equal(1246451696u, ts.time);
            Assert.Equal(500u, ts.milliseconds);
        }
    }
}
