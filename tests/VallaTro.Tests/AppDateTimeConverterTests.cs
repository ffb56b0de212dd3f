/*
 * Checks the converter's two text formats. The API form holds year to minute as twelve digits and
 * drops the seconds. The display form keeps the seconds and converts back exactly. Text in neither
 * form parses to the default DateTime.
 */
using System;
using VallaTro.AppDateTime;
using Xunit;

namespace VallaTro.Tests
{
    public class AppDateTimeConverterTests
    {
        [Fact]
        public void ApiFormatIsMinutePrecisionAndParsesBack()
        {
            var time = new DateTime(2026, 3, 9, 7, 5, 42);

            var text = AppDateTimeConverter.GetApiDateTime(time);

            Assert.Equal("202603090705", text);
            // The seconds are lost on the way out, so 07:05:42 comes back as 07:05:00.
            Assert.Equal(new DateTime(2026, 3, 9, 7, 5, 0), AppDateTimeConverter.GetApiDateTime(text));
        }

        [Fact]
        public void DisplayFormatRoundTrips()
        {
            var time = new DateTime(2026, 12, 31, 23, 59, 58);

            var text = AppDateTimeConverter.GetDisplayDateTime(time);

            Assert.Equal("2026/12/31 23:59:58", text);
            Assert.Equal(time, AppDateTimeConverter.GetDisplayDateTime(text));
        }

        [Fact]
        public void UnparsableTextGivesDefaultDate()
        {
            Assert.Equal(new DateTime(), AppDateTimeConverter.GetApiDateTime("2026-03-09"));
        }
    }
}
