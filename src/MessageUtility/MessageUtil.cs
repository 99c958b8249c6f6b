/*
 * Converts timestamp fields of sonar messages into a TimestampType that holds whole seconds since
 * the Unix epoch (UTC) and a millisecond part. It also returns the group coordinates of JSF
 * messages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SonarIncludes;


namespace MessageUtility
{
    public class MessageUtil
    {
        public static TimestampType getTimeStamp(SASDataType msg)
        {
            TimestampType timeStamp = new TimestampType();
            DateTime dt = new System.DateTime(msg.year, msg.month, msg.day, msg.hour, msg.minute, (int)msg.second, DateTimeKind.Utc);
            DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // ToFileTime counts 100 ns ticks, so dividing the difference by 10,000,000 gives whole
            // seconds since the epoch.
            timeStamp.time = (uint)((dt.ToFileTime() - epoch.ToFileTime()) / 10000000);
            // Takes the fraction of the seconds field, so a value of 12.5 gives 12500 and then 500
            // ms.
            timeStamp.milliseconds = ((uint)(msg.second * 1000) % 1000);

            return timeStamp;
        }

        public static TimestampType getTimeStamp(JSFDataType msg)
        {
            TimestampType timeStamp = new TimestampType();
            // A zero seconds-since-1970 field means the time is rebuilt from year, day of year,
            // hour, minute and second. For example, day 32 adds 31 days to January 1, which gives
            // February 1.
            if (msg.timeSince1970 == 0)
            {
                DateTime dt = new System.DateTime(msg.year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                dt = dt.AddDays(msg.day - 1);
                dt = dt.AddHours(msg.hour);
                dt = dt.AddMinutes(msg.minute);
                dt = dt.AddSeconds(msg.second);
                DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                timeStamp.time = (uint)((dt.ToFileTime() - epoch.ToFileTime()) / 10000000);
                timeStamp.milliseconds = msg.millisecondsToday % 1000;
            }
            else
            {
                timeStamp.time = (uint)msg.timeSince1970;
                timeStamp.milliseconds = msg.millisecondsToday % 1000;
            }

            return timeStamp;
        }
        
        public static int getgroupCoordX(JSFDataType msg)
        {
            int retval;
            switch (msg.coordUnits)
            {
                case (int)SonarIncludes.CoordinateUnit.ARC_SECS:
                // The ARC_SECS case shares the default, so every unit returns the raw coordinate
                // unchanged.
                default:
                    retval = msg.groupCoordX;
                    break;
            }
            return retval;
        }

        public static int getgroupCoordY(JSFDataType msg)
        {
            int retval;
            switch (msg.coordUnits)
            {
                case (int)SonarIncludes.CoordinateUnit.ARC_SECS:
                default:
                    retval = msg.groupCoordY;
                    break;
            }
            return retval;
        }
    }

}
