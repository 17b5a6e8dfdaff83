/*
 * Checks three shared pieces of the program. Switching LocalizeDictionary.Instance.Culture changes
 * resource strings and also the texts a GSM II module picks from its JSON by culture name. A
 * logged exchange line lands both in Logger's in-memory collection and in a file in the log
 * directory. ViewModelBaseWithValidate records and clears per-field errors and raises
 * ErrorsChanged.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GSM2Lib.Parser;
using MVVMSupport;
using MyLogger;
using ResourcesLib.Properties;
using WPFLocalizeExtension.Engine;
using Xunit;

namespace JaltaRen.Tests
{
    public class BaseTests
    {
        [Fact]
        public void LocalizeCultureSwitchesResourcesAndModuleTexts()
        {
            Assert.Equal("Сетевой режим", Resources.Lang_SendTypeTcpIp);
            // the test platform's own satellites (cs, de, ...) are not ResourcesLib cultures
            Assert.Equal(new[] { CultureInfo.InvariantCulture, new CultureInfo("en-US") }, ResourcesLib.ResClass.GetLangCollection());
            // The Culture setter changes the default culture for new threads as well as the
            // current thread, so the old value is kept and put back in finally, or later tests
            // would run in English.
            var old = LocalizeDictionary.Instance.Culture;
            try
            {
                LocalizeDictionary.Instance.Culture = new CultureInfo("en-US");
                Assert.Equal("Network mode", Resources.Lang_SendTypeTcpIp);
                // the parameter's name comes from "GSM II.json" by CultureInfo.CurrentCulture.Name
                var reply = new ParseStatusResponce(Gsm2Tests.Module(Gsm2Tests.Shipped())).ParseResponce("ERR_05_23", null);
                // In the reply, 05 selects the error text and 23 selects the parameter, whose name
                // is read from the module's JSON for the culture just set.
                Assert.Equal("Error #5: Wrong command mode response: Access point (APN)", reply.Message);
            }
            finally
            {
                LocalizeDictionary.Instance.Culture = old;
            }
        }

        [Fact]
        public void ExchangeLineReachesCollectionAndFile()
        {
            Logger.LogDirectory = Path.Combine(Path.GetTempPath(), "jaltaren-log-test");
            string text = "exchange " + System.Guid.NewGuid();
            Logger.WriteLog(text, LogType.ExchangeLog, LogsLevel.Info);
            // Lines in ExchangeLogTemp end with a newline, so the match is on the text plus
            // Environment.NewLine, which leaves room for any prefix the logger adds.
            Assert.Contains(Logger.ExchangeLogTemp, l => l.EndsWith(text + System.Environment.NewLine));
            // The GUID in the text makes the file search unambiguous even if the temp log
            // directory holds files from earlier runs.
            Assert.Contains(Directory.GetFiles(Logger.LogDirectory), f => File.ReadAllText(f).Contains(text));
        }

        /// <summary>
        /// Validator that reports one error, "empty", for null or empty text and none otherwise.
        /// </summary>
        private class NotEmpty : IService
        {
            public bool ValidationText(string text, out ICollection<string> validationErrors)
            {
                validationErrors = new List<string>();
                if (string.IsNullOrEmpty(text)) validationErrors.Add("empty");
                return validationErrors.Count == 0;
            }
        }

        private class Vm : ViewModelBaseWithValidate { }

        [Fact]
        public void ValidationTextRaisesAndClearsErrors()
        {
            var vm = new Vm();
            var raised = new List<string>();
            vm.ErrorsChanged += (s, e) => raised.Add(e.PropertyName);
            vm.ValidationText("", "Field", new NotEmpty());
            Assert.False(vm.ValidCollection["Field"]);
            Assert.Equal(new[] { "empty" }, vm.GetErrors("Field").Cast<string>());
            vm.ValidationText("x", "Field", new NotEmpty());
            Assert.True(vm.ValidCollection["Field"]);
            Assert.Null(vm.GetErrors("Field"));
            // ErrorsChanged fired once per ValidationText call: once when the error appeared and
            // once when it cleared.
            Assert.Equal(new[] { "Field", "Field" }, raised);
            // an error listed as a warning keeps the field valid
            vm.ValidationText("", "Field", new NotEmpty(), new[] { "empty" });
            Assert.True(vm.ValidCollection["Field"]);
        }
    }
}
