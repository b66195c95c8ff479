/*
 * Pins how the conversion helpers treat text read from project files. Null, empty or bad input
 * gives a default value instead of an exception, and hex and decimal text both parse. Lists split
 * on commas and semicolons, colors convert between RGB text, ARGB and COLORREF, and enums and
 * class names map in both directions.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Xunit;

namespace Solnolia.Common.Contracts.Tests
{
    // JVConvert as its callers read project files: no throw, defaults for missing values.
    public class JVConvertTests
    {
        [Fact]
        public void NumbersFromFileText()
        {
            Assert.Equal(0, JVConvert.toInt(null));
            Assert.Equal(0, "".toInt());
            Assert.Equal(-1, "abc".toInt(-1));
            // A 0x prefix is read as hex, so 0x1F is 31.
            Assert.Equal(31, "0x1F".toInt());
            Assert.Equal(1, true.toInt());
            Assert.Equal(2, JVConvert.toInt(DataSourceLocation.OpcUa));
            // Text that is not a number, such as x17, gives uint.MaxValue here, not 0.
            Assert.Equal(uint.MaxValue, "x17".ToUInt());
            Assert.Equal(0x41u, JVConvert.HexStr2DWord("0x0041"));
            Assert.Equal(2.5, "2.5".toDouble());
            // MakeLong(1, 2) puts 2 in the high word and 1 in the low word: 0x00020001.
            Assert.Equal(0x00020001, JVConvert.MakeLong(1, 2));
        }

        [Fact]
        public void BoolsAndTextRoundTrip()
        {
            Assert.True("True".toBool());
            Assert.True("1".toBool());
            // The text 0 overrides a default of true, while empty text falls back to that default.
            Assert.False("0".toBool(true));
            Assert.True("".toBool(true));
            Assert.False(JVConvert.ToBool("maybe", out _));
            Assert.Equal("1", true.ToIntegerString());
            Assert.Equal("1.5", 1.5.toString());
            // Commas, semicolons and blanks around entries all separate, and empty entries are
            // dropped, so "a, b;;c" gives three items. Writing the list back out and splitting it
            // again gives the same list.
            var list = JVConvert.FromStringToList("a, b;;c");
            Assert.Equal(new List<string> { "a", "b", "c" }, list);
            Assert.Equal(list, JVConvert.FromStringToList(list.toString()));
            Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0).ToArgb(), "RGB(255,0,0)".toColor().ToArgb());
            // COLORREF keeps red in the low byte, so pure red is 0x0000FF.
            Assert.Equal(0x0000FF, "RGB(255,0,0)".toColor().toColorRef());
        }

        [Fact]
        public void EnumsAndTypes()
        {
            Assert.Equal(ResourceType.TEXT, JVConvert.ConvertTo<ResourceType>("Text"));
            Assert.Equal(MaskType.DataMask, JVConvert.ConvertTo<MaskType>("1"));
            // Text that matches no field returns the given fallback, here B.
            Assert.Equal(TriggerFallback.B, JVConvert.ConvertTo("nonsense", TriggerFallback.B));
            Assert.True(JVConvert.TryConvertTo("standardResource", out ResourceFileType rft));
            Assert.Equal(ResourceFileType.Standard, rft);
            // Text that cannot be converted gives null and no exception.
            Assert.Null(JVConvert.ChangeType("abc", typeof(int)));
            Assert.Equal(12, JVConvert.ChangeType("12", typeof(int)));
            Assert.Equal("COutputText", JVConvert.GetClassNameFromType(ObjectType.Text));
            Assert.Equal(ObjectType.NumberVariable, JVConvert.GetTypeFromClass("CNumberVariable"));
            // Class names match regardless of case.
            Assert.Equal(ObjectType.WorkingSet, JVConvert.GetTypeFromClass("CWORKINGSET"));
            Assert.Equal(ObjectType.Unknown, JVConvert.GetTypeFromClass("CNoSuchClass"));
        }

        public enum TriggerFallback { A, B }
    }
}
