/*
 * Decides whether three sort levels, taken in order as first, second and third key, form an
 * allowed combination. The method starts from true and runs every rule. Any rule that matches sets
 * the result to false, and no rule sets it back, so the order of the checks never changes the
 * answer. The general rules reject repeated choices, an empty first level, a gap before the third
 * level, mixed week conventions, and date parts placed after a level they must precede. They also
 * reject Groups below Instrument. The rest reject listed triples outright.
 */
namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Pages
{
    public static class SortOrderValidation
    {
        public static bool Validate(
            SortOrderItemValuesEnum level1,
            SortOrderItemValuesEnum level2,
            SortOrderItemValuesEnum level3)
        {
            // Each rule below can only clear this flag. Nothing later can make a rejected
            // combination pass again.
            bool isValid = true;

            // All three pairs are compared. A repeated None therefore fails as well: (X, None,
            // None) is rejected by the level2 == level3 test.
            if (level1 == level2)
            {
                isValid = false;
            }

            if (level1 == level3)
            {
                isValid = false;
            }

            if (level2 == level3)
            {
                isValid = false;
            }

            // The first level may not be the enum's zero value.
            if (level1 == 0)
            {
                isValid = false;
            }

            // A zero second level is accepted only with a zero third level, so (X, 0, Y) with Y
            // nonzero fails. (X, 0, 0) is still caught by the pair test above.
            if (level2 == 0 && level3 != 0)
            {
                isValid = false;
            }

            // WeekNumberMonday and WeekNumberSunday may never appear together, in any positions.
            if (level1 == SortOrderItemValuesEnum.WeekNumberMonday ||
                level2 == SortOrderItemValuesEnum.WeekNumberMonday ||
                level3 == SortOrderItemValuesEnum.WeekNumberMonday)
            {
                if (level1 == SortOrderItemValuesEnum.WeekNumberSunday ||
                    level2 == SortOrderItemValuesEnum.WeekNumberSunday ||
                    level3 == SortOrderItemValuesEnum.WeekNumberSunday)
                {
                    isValid = false;
                }
            }


            // A week number in first place rejects Month, Year or DayOfMonth at either lower
            // level.
            if (level1 == SortOrderItemValuesEnum.WeekNumberMonday ||
                level1 == SortOrderItemValuesEnum.WeekNumberSunday)
            {
                if (level2 == SortOrderItemValuesEnum.Month ||
                    level2 == SortOrderItemValuesEnum.Year ||
                    level2 == SortOrderItemValuesEnum.DayOfMonth)
                {
                    isValid = false;
                }

                if (level3 == SortOrderItemValuesEnum.Month ||
                    level3 == SortOrderItemValuesEnum.Year ||
                    level3 == SortOrderItemValuesEnum.DayOfMonth)
                {
                    isValid = false;
                }
            }

            // The same rule applies to a week number in second place against the third level.
            if (level2 == SortOrderItemValuesEnum.WeekNumberMonday ||
                level2 == SortOrderItemValuesEnum.WeekNumberSunday)
            {
                if (level3 == SortOrderItemValuesEnum.Month ||
                    level3 == SortOrderItemValuesEnum.Year ||
                    level3 == SortOrderItemValuesEnum.DayOfMonth)
                {
                    isValid = false;
                }
            }

            // DayOfWeek in first place rejects every calendar part below it: Month, Year,
            // DayOfMonth and both week numbers.
            if (level1 == SortOrderItemValuesEnum.DayOfWeek)
            {
                if (level2 == SortOrderItemValuesEnum.Month ||
                    level2 == SortOrderItemValuesEnum.Year ||
                    level2 == SortOrderItemValuesEnum.DayOfMonth ||
                    level2 == SortOrderItemValuesEnum.WeekNumberMonday ||
                    level2 == SortOrderItemValuesEnum.WeekNumberSunday)
                {
                    isValid = false;
                }

                if (level3 == SortOrderItemValuesEnum.Month ||
                    level3 == SortOrderItemValuesEnum.Year ||
                    level3 == SortOrderItemValuesEnum.DayOfMonth ||
                    level3 == SortOrderItemValuesEnum.WeekNumberMonday ||
                    level3 == SortOrderItemValuesEnum.WeekNumberSunday)
                {
                    isValid = false;
                }
            }

            // The same rule applies to DayOfWeek in second place against the third level.
            if (level2 == SortOrderItemValuesEnum.DayOfWeek)
            {
                if (level3 == SortOrderItemValuesEnum.Month ||
                    level3 == SortOrderItemValuesEnum.Year ||
                    level3 == SortOrderItemValuesEnum.DayOfMonth ||
                    level3 == SortOrderItemValuesEnum.WeekNumberMonday ||
                    level3 == SortOrderItemValuesEnum.WeekNumberSunday)
                {
                    isValid = false;
                }
            }

            // Groups may not sit anywhere below Instrument. For example, (Instrument, Month,
            // Groups) fails here.
            if (level1 == SortOrderItemValuesEnum.Instrument)
            {
                if(level2 == SortOrderItemValuesEnum.Groups ||
                   level3 == SortOrderItemValuesEnum.Groups)
                {
                    isValid = false;
                }
            }

            // The matching case for Instrument second and Groups third.
            if(level2 == SortOrderItemValuesEnum.Instrument &&
                level3 == SortOrderItemValuesEnum.Groups)
            {
                isValid = false;
            }

            // DayOfMonth in first place rejects Month, Year, DayOfWeek and both week numbers below
            // it.
            if (level1 == SortOrderItemValuesEnum.DayOfMonth)
            {
                if (level2 == SortOrderItemValuesEnum.WeekNumberMonday ||
                    level2 == SortOrderItemValuesEnum.WeekNumberSunday ||
                    level2 == SortOrderItemValuesEnum.Month ||
                    level2 == SortOrderItemValuesEnum.Year ||
                    level2 == SortOrderItemValuesEnum.DayOfWeek)
                {
                    isValid = false;
                }

                if (level3 == SortOrderItemValuesEnum.WeekNumberMonday ||
                    level3 == SortOrderItemValuesEnum.WeekNumberSunday ||
                    level3 == SortOrderItemValuesEnum.Month ||
                    level3 == SortOrderItemValuesEnum.Year ||
                    level3 == SortOrderItemValuesEnum.DayOfWeek)
                {
                    isValid = false;
                }
            }

            // The same rule applies to DayOfMonth in second place against the third level.
            if (level2 == SortOrderItemValuesEnum.DayOfMonth)
            {
                if (level3 == SortOrderItemValuesEnum.WeekNumberMonday ||
                    level3 == SortOrderItemValuesEnum.WeekNumberSunday ||
                    level3 == SortOrderItemValuesEnum.Month ||
                    level3 == SortOrderItemValuesEnum.Year ||
                    level3 == SortOrderItemValuesEnum.DayOfWeek)
                {
                    isValid = false;
                }
            }

            // Year may not appear anywhere below Month, so (Month, X, Year) fails just like
            // (Month, Year, X).
            if (level1 == SortOrderItemValuesEnum.Month)
            {
                if (level2 == SortOrderItemValuesEnum.Year ||
                    level3 == SortOrderItemValuesEnum.Year)
                {
                    isValid = false;
                }
            }

            // The matching case for Month second and Year third.
            if (level2 == SortOrderItemValuesEnum.Month &&
                level3 == SortOrderItemValuesEnum.Year)
            {
                isValid = false;
            }

            // From here on each rule rejects one exact triple, and all three levels must match.
            // The same pair with another third level is unaffected. For example, this rejects
            // (Instrument, DayOfWeek, None), while (Instrument, DayOfWeek, Groups) is caught only
            // by the Groups-below-Instrument rule.
            if (level1 == SortOrderItemValuesEnum.Instrument &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Instrument &&
                level2 == SortOrderItemValuesEnum.DayOfMonth && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            // With DayOfWeek or DayOfMonth first, Instrument or Groups second and None third is
            // rejected, as is Groups second with Instrument third. (DayOfWeek, Instrument, Groups)
            // needs no entry of its own, because the Groups-below-Instrument rule already rejects
            // it.
            if (level1 == SortOrderItemValuesEnum.DayOfWeek &&
                level2 == SortOrderItemValuesEnum.Instrument && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.DayOfWeek &&
                level2 == SortOrderItemValuesEnum.Groups && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.DayOfWeek &&
                level2 == SortOrderItemValuesEnum.Groups &&
                level3 == SortOrderItemValuesEnum.Instrument)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.DayOfMonth &&
                level2 == SortOrderItemValuesEnum.Instrument && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.DayOfMonth &&
                level2 == SortOrderItemValuesEnum.Groups && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.DayOfMonth &&
                level2 == SortOrderItemValuesEnum.Groups &&
                level3 == SortOrderItemValuesEnum.Instrument)
            {
                isValid = false;
            }

            // The general DayOfWeek and DayOfMonth rules only look at what sits below those
            // levels. A triple ending in DayOfWeek or DayOfMonth, such as (Instrument, Month,
            // DayOfWeek), would otherwise pass.
            if (level1 == SortOrderItemValuesEnum.Instrument &&
                level2 == SortOrderItemValuesEnum.Month && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Instrument &&
                level2 == SortOrderItemValuesEnum.Year && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Instrument &&
                level2 == SortOrderItemValuesEnum.Year && level3 == SortOrderItemValuesEnum.DayOfMonth)
            {
                isValid = false;
            }

            // With Groups first, DayOfWeek or DayOfMonth paired with Instrument is rejected in
            // either order. The triples with Month or Year second over DayOfWeek, and Year over
            // DayOfMonth, are rejected too.
            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.Instrument && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.Instrument && level3 == SortOrderItemValuesEnum.DayOfMonth)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.Instrument)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.DayOfMonth && level3 == SortOrderItemValuesEnum.Instrument)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.Month && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.Year && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.Year && level3 == SortOrderItemValuesEnum.DayOfMonth)
            {
                isValid = false;
            }

            // With Month first, DayOfWeek combined with Instrument or Groups at the other lower
            // level is rejected in either order.
            if (level1 == SortOrderItemValuesEnum.Month &&
                level2 == SortOrderItemValuesEnum.Instrument && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Month &&
                level2 == SortOrderItemValuesEnum.Groups && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Month &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.Instrument)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Month &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.Groups)
            {
                isValid = false;
            }

            // With Year first, DayOfWeek or DayOfMonth combined with Instrument or Groups is
            // rejected in either order, and so is (Year, Month, DayOfWeek).
            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.Instrument && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.Instrument && level3 == SortOrderItemValuesEnum.DayOfMonth)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.Groups && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.Groups && level3 == SortOrderItemValuesEnum.DayOfMonth)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.Instrument)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.Groups)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.DayOfMonth && level3 == SortOrderItemValuesEnum.Instrument)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.DayOfMonth && level3 == SortOrderItemValuesEnum.Groups)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.Month && level3 == SortOrderItemValuesEnum.DayOfWeek)
            {
                isValid = false;
            }

            // These add further two-level forms ending in None. With Groups, Month or Year first,
            // DayOfWeek second is rejected. With Groups or Year first, DayOfMonth second is
            // rejected.
            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Groups &&
                level2 == SortOrderItemValuesEnum.DayOfMonth && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Month &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.DayOfWeek && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            if (level1 == SortOrderItemValuesEnum.Year &&
                level2 == SortOrderItemValuesEnum.DayOfMonth && level3 == SortOrderItemValuesEnum.None)
            {
                isValid = false;
            }

            // Returns false if at least one rule matched. The method only compares its arguments
            // and has no side effects.
            return isValid;
        }
    }
    }
