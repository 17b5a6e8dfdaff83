/*
 * Checks that the shipped JSON files load into Modul objects, using Newtonsoft type names. It also
 * checks that each value kind writes its hex text and that Parametr.SetValue reads those bytes
 * back in list order. Finally it checks that a Modul serialized again gives the same JSON.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ModulLib;
using Newtonsoft.Json;
using Xunit;

namespace JaltaRen.Tests
{
    public class ModulLibTests
    {
        private static readonly JsonSerializerSettings Auto = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        private static Modul Load(string file) =>
            JsonConvert.DeserializeObject<Modul>(File.ReadAllText(Path.Combine("Configuration files", file + ".json")), Auto);

        [Theory]
        [InlineData("GSM II", "+71234567891", 8411)]
        [InlineData("GSM IV", "+71234567894", 8420)]
        [InlineData("NB-IoT", "+71234567893", 8415)]
        public void ShippedFileGivesModul(string file, string fakeNumb, int platform)
        {
            var modul = Load(file);
            Assert.Equal(fakeNumb, modul.FakeNumb);
            Assert.Contains(platform, modul.Platforms);
            // Single fails if the NTP header 0x2B is missing or appears twice. Its first value
            // must be a bool and its fourth a string, which only works if type names were read.
            var ntp = modul.GroupParameters.SelectMany(g => g.GroupParam).Single(p => p.Header == 0x2B);
            Assert.IsType<GsmValueBool>(ntp.GsmValues[0]);
            Assert.IsType<GsmValueString>(ntp.GsmValues[3]);
        }

        [Fact]
        public void EachKindGivesItsHexAndSetValueReadsItBack()
        {
            var param = new Parametr
            {
                Header = 0x2B,
                // shown in another order than sent: the text and the read-back keep the list order
                GsmValues = new List<IGsmValue>
                {
                    new GsmValueBool { ShowIndex = 5, Value = 255 },
                    new GsmValueInt { ShowIndex = 4, Size = 2, Value = "3600" },
                    new GsmValueInt { ShowIndex = 3, Size = 1, Signed = true, Value = -3 },
                    new GsmValueString { ShowIndex = 2, Value = "ab" },
                    new GsmValuePassword { ShowIndex = 1, Value = "1234" },
                    new GsmValueBalanceTemplate { ShowIndex = 0, TemplateValues = new List<string> { "#1", "" } },
                }
            };
            string text = string.Concat(param.GsmValues.Select(v => v.GetSmsText()));
            // FF is bool 255. 0E10 is 3600 in two bytes. FD is -3 signed in one byte. "ab" ends
            // with 00. The password is padded to eight bytes. Each template entry ends with 00,
            // and the empty entry is 00 alone.
            Assert.Equal("FF" + "0E10" + "FD" + "616200" + "3132333400FFFFFF" + "2331" + "00" + "00", text);

            // The hex text becomes bytes, two characters at a time. 0x17 ends the parameter, and
            // the 0x2A after it must be left unread.
            var data = Enumerable.Range(0, text.Length / 2).Select(i => System.Convert.ToByte(text.Substring(i * 2, 2), 16)).ToList();
            data.Add(0x17);
            data.Add(0x2A);
            // The JSON copy keeps the value types but is a separate object, so the read-back
            // cannot rely on the values of param.
            var copy = JsonConvert.DeserializeObject<Parametr>(JsonConvert.SerializeObject(param, Auto), Auto);
            copy.SetValue(ref data);
            // SetValue consumes bytes from data through ref, up to and including 0x17.
            Assert.Equal(new List<byte> { 0x2A }, data);
            Assert.Equal(255L, copy.GsmValues[0].Value);
            Assert.Equal(3600L, copy.GsmValues[1].Value);
            Assert.Equal(-3L, copy.GsmValues[2].Value);
            Assert.Equal("ab", copy.GsmValues[3].Value);
            Assert.Equal("1234", copy.GsmValues[4].Value);
            Assert.Equal(new List<string> { "#1", "" }, ((GsmValueBalanceTemplate)copy.GsmValues[5]).TemplateValues);
        }

        [Fact]
        public void ModulRoundTripsWithTypeNames()
        {
            var modul = Load("GSM II");
            var again = JsonConvert.DeserializeObject<Modul>(JsonConvert.SerializeObject(modul, Auto), Auto);
            // Serializing the copy again must give the same JSON, which shows that no value or
            // type name is lost.
            Assert.Equal(JsonConvert.SerializeObject(modul, Auto), JsonConvert.SerializeObject(again, Auto));
            Assert.Contains(again.GroupParameters.SelectMany(g => g.GroupParam).SelectMany(p => p.GsmValues), v => v is GsmValueFixed f && f.FixedValues.Count > 0);
        }
    }
}
