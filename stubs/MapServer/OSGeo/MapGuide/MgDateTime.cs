// Stand-in for the map server's date and time value, down to microseconds.
using System;

namespace OSGeo.MapGuide
{
    public class MgDateTime
    {
        private readonly short year, month, day, hour, minute, second;
        private readonly int microsecond;

        /// <summary>
        /// Values are stored without any check; the map server's MgDateTime validates them and
        /// throws on an out-of-range date or time.
        /// </summary>
        public MgDateTime(short year, short month, short day, short hour, short minute, short second, int microsecond)
        {
            this.year = year;
            this.month = month;
            this.day = day;
            this.hour = hour;
            this.minute = minute;
            this.second = second;
            this.microsecond = microsecond;
        }

        public short GetYear() => year;

        public short GetMonth() => month;

        public short GetDay() => day;

        public short GetHour() => hour;

        public short GetMinute() => minute;

        public short GetSecond() => second;

        public int GetMicrosecond() => microsecond;

        /// <summary>Two values are equal when all their fields are.</summary>
        public override bool Equals(object obj)
        {
            var other = obj as MgDateTime;
            return other != null && other.year == year && other.month == month && other.day == day && other.hour == hour
                && other.minute == minute && other.second == second && other.microsecond == microsecond;
        }

        public override int GetHashCode() => new DateTime(year, month, day, hour, minute, second).GetHashCode() ^ microsecond;
    }
}
