/*
 * Converts between DayOfWeek and zero-based list indices whose order depends on the current
 * culture: English cultures use the enum order starting with Sunday, and every other culture uses
 * a Monday-first order. It also formats day and month names with the configured language culture
 * and builds start-of-day and end-of-day timestamps.
 */
using System;

namespace Tallarex.PresentationLayer.Assets.Utils
{
    class DateTimeHelper
    {
        /// <summary>
        /// Example: index 0 gives Sunday under an English culture and Monday otherwise. Outside
        /// English, an index outside 0-6 throws InvalidOperationException, while the English branch
        /// casts any int directly.
        /// </summary>
        public static DayOfWeek ConvertIndexToDayOfWeek(int index)
        {
            if (LocalizationHelper.CURRENT_CULTURE.TwoLetterISOLanguageName == "en")
                return (DayOfWeek)index;
            else
                return ConvertIndexToDayOfWeek_CZ(index);
        }

        /// <summary>
        /// Reverses ConvertIndexToDayOfWeek under the same culture test; for example, Sunday gives
        /// 0 in English and 6 otherwise.
        /// </summary>
        public static int ConvertDayOfWeekToIndex(DayOfWeek dow)
        {
            if (LocalizationHelper.CURRENT_CULTURE.TwoLetterISOLanguageName == "en")
                return (int)dow;
            else
                return ConvertDayOfWeekToIndex_CZ(dow);
        }

        public static string GetDayOfWeek(DayOfWeek dow)
        {
            return LocalizationHelper.LANGUAGE_CULTURE.DateTimeFormat.GetAbbreviatedDayName(dow);
        }

        public static string GetMonthLabel(int index) //1-12
        {
            return LocalizationHelper.LANGUAGE_CULTURE.DateTimeFormat.GetMonthName(index);
        }

        /// <summary>
        /// Drops the time of day; Kind is Unspecified because this constructor takes no kind.
        /// </summary>
        public static DateTime GetDateTimeStartDay(DateTime t)
        {
            return new DateTime(t.Year, t.Month, t.Day, 0, 0, 0);
        }

        /// <summary>
        /// Returns 23:59:59 of the same day, so times with fractions of a second after that point
        /// fall outside a range that ends here.
        /// </summary>
        public static DateTime GetDateTimeMidnight(DateTime t)
        {
            return new DateTime(t.Year, t.Month, t.Day, 23, 59, 59);
        }

        private static DayOfWeek ConvertIndexToDayOfWeek_CZ(int index) //choice list monday -> sunday
        {
            switch (index)
            {
                case (0):
                    return DayOfWeek.Monday;
                case (1):
                    return DayOfWeek.Tuesday;
                case (2):
                    return DayOfWeek.Wednesday;
                case (3):
                    return DayOfWeek.Thursday;
                case (4):
                    return DayOfWeek.Friday;
                case (5):
                    return DayOfWeek.Saturday;
                case (6):
                    return DayOfWeek.Sunday;
                default:
                    throw new InvalidOperationException("Invalid index of week: " + index);
            }
        }

        private static int ConvertDayOfWeekToIndex_CZ(DayOfWeek dow) //enum monday -> sunday
        {
            switch (dow)
            {
                case (DayOfWeek.Friday):
                    return 4;
                case (DayOfWeek.Monday):
                    return 0;
                case (DayOfWeek.Saturday):
                    return 5;
                case (DayOfWeek.Sunday):
                    return 6;
                case (DayOfWeek.Thursday):
                    return 3;
                case (DayOfWeek.Tuesday):
                    return 1;
                case (DayOfWeek.Wednesday):
                    return 2;
                default:
                    throw new InvalidOperationException("Invalid day of week: " + dow);
            }
        }
    }
}
