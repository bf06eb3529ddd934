/*
 * Checks small platform helpers with fixed inputs: the calendar's holiday and temporary-work-day
 * tests, Monday-based weekday numbers, sorting a queryable by a property name given as text, and
 * reflection helpers that read a property or create an object from a type name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PlatformManage;
using Xunit;

public class PlatformTests
{
    [Fact]
    public void G10_CalendarUtility_tells_holidays_and_temporary_work_days()
    {
        // The test expects true for a day that appears in the comma-separated list ("6") and false
        // for one that does not ("0").
        Assert.True(CalendarUtility.IsHoliDay("5,6", "6"));
        Assert.False(CalendarUtility.IsHoliDay("5,6", "0"));
        XElement days = XElement.Parse("<days><day type='WorkDay'>2026-10-10</day><day type='holiday'>2000-10-01</day></days>");
        // The entry's type is written "WorkDay", in mixed case, and it is expected to match; the
        // 11th has no entry.
        Assert.True(new DateTime(2026, 10, 10).IsTempWorkDay(days));
        Assert.False(new DateTime(2026, 10, 11).IsTempWorkDay(days));
        // The holiday entry is dated 2000-10-01, yet 2026-10-01 counts, so holiday entries are
        // expected to match on month and day in any year.
        Assert.True(new DateTime(2026, 10, 1).IsTempHoliDay(days));
        // Monday 7 December 2026 gives 0 and Sunday the 13th gives 6.
        Assert.Equal(0, new DateTime(2026, 12, 7).GetDayOfWeekByMonday());
        Assert.Equal(6, new DateTime(2026, 12, 13).GetDayOfWeekByMonday());
    }
}

public class ExtensionsTests
{
    class Row { public string Name { get; set; } public int Order { get; set; } }

    [Fact]
    public void B14_OrderBy_property_name_and_reflection_helpers()
    {
        var rows = new[] { new Row { Name = "b", Order = 2 }, new Row { Name = "a", Order = 1 } }.AsQueryable();
        // With true, sorting on Order puts the row with Order 1 ("a") first; with false, sorting
        // on Name puts "b" first, so the flag picks ascending against descending.
        Assert.Equal("a", Extensions.OrderBy(rows, "Order", true).First().Name);
        Assert.Equal("b", Extensions.OrderBy(rows, "Name", false).First().Name);
        Assert.Equal(2, rows.First().GetPropertyValue<int>("Order"));
        // The type is found from its full name; an unknown name is expected to give null instead
        // of throwing.
        Assert.IsType<System.Text.StringBuilder>("System.Text.StringBuilder".CreateTypeInstance());
        Assert.Null("No.Such.Type".CreateTypeInstance());
    }
}
