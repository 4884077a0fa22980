/*
 * Exercises process validation on whole processes, on single nodes and on individual validators.
 * Each test compares the reported paths and messages with expected values. Whole-process tests
 * load sample files through Load, which first fixes the UI culture. Faults turns each result into
 * a sorted "key | message" string, so the order in which faults are reported doesn't matter.
 * Holder gives the attribute-driven validators, and the validators that look up properties by
 * name, something to check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using Xunit;

namespace VALRELIO.Workflow.Process.Tests
{
    public class ValidationTests
    {
        private static Process Load(string file)
        {
            // Every file load runs under the same UI culture, whatever the machine's setting.
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            return ProcessXml.Load(ProcessXml.ReadData(file));
        }

        private static List<string> Faults(ProcessValidationResults results)
        {
            // Ordinal sorting makes the list independent of report order and culture. For example,
            // "Nodes[…]" sorts before "NoticeRuleHandler…" because 'd' < 't'.
            return results.Results.Select(r => r.ValidationUri.Key + " | " + r.Message).OrderBy(s => s, StringComparer.Ordinal).ToList();
        }

        [Fact]
        public void ValidateReportsEachFaultByPathAndMessage()
        {
            var results = ProcessValidation.Validate(Load("Faulty.xml"), ProcessValidationType.System);

            Assert.False(results.IsValid);
            // The expected entries are listed in ordinal order to match Faults. Both signal tasks
            // are flagged for the same duplicated signal name.
            Assert.Equal(new[]
            {
                "EndEventCount | 缺少结束节点",
                "Nodes[\"orphan\"]/InputUnits | Nodes[\"orphan\"]缺少输入流",
                "Nodes[\"orphan\"]/Name | 不能为空",
                "Nodes[\"orphan\"]/UserRuleHandler/Rules | 不能为空",
                "Nodes[\"t1\"]/Handler/Signal/Name | 信号名称重复：/go",
                "Nodes[\"t2\"]/Handler/Signal/Name | 信号名称重复：/go",
                "NoticeRuleHandler/Rules[0]/ExecutorRanges | 通知时机不为空时，通知范围不能为空",
            }, Faults(results));
            // ToFullString uses readable names: the fault keyed
            // NoticeRuleHandler/Rules[0]/ExecutorRanges shows as "notifyHR/通知范围".
            Assert.Contains("notifyHR/通知范围:通知时机不为空时，通知范围不能为空", results.ToFullString());
        }

        [Fact]
        public void CompleteProcessIsValid()
        {
            var results = ProcessValidation.Validate(Load("Complete.xml"), ProcessValidationType.System);

            // The full string is passed as the failure message, so a failing run shows every
            // fault.
            Assert.True(results.IsValid, results.ToFullString());
            Assert.Equal(0, results.Count);
        }

        [Fact]
        public void NodeLevelValidationReportsOnlyThatNodeUnderItsPath()
        {
            var process = Load("Faulty.xml");

            // Validating one unit under SaveProcessDialog reports only that node's three faults.
            // The keys still start with Nodes["orphan"] even though validation begins at the node.
            var results = ProcessValidation.Validate(process.GetUnitByID("orphan"), ProcessValidationType.SaveProcessDialog);

            Assert.Equal(new[]
            {
                "Nodes[\"orphan\"]/InputUnits | Nodes[\"orphan\"]缺少输入流",
                "Nodes[\"orphan\"]/Name | 不能为空",
                "Nodes[\"orphan\"]/UserRuleHandler/Rules | 不能为空",
            }, Faults(results));
        }

        [Fact]
        public void NodePropertyRepeatingATwiceUsedProcessPropertyIsReported()
        {
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            // Two process properties share the id "amount" and the task repeats it, so the fault
            // must be keyed at the task's first property.
            var process = ProcessXml.Load("<definitions><process id=\"p\"><property id=\"amount\" name=\"a\"/><property id=\"amount\" name=\"b\"/>"
                + "<userTask id=\"t\"><property id=\"amount\" name=\"c\"/></userTask></process></definitions>");

            var results = ProcessValidation.Validate(process, ProcessValidationType.System);

            Assert.Contains(results.Results, r => r.ValidationUri.Key == "Nodes[\"t\"]/Properties[0]");
        }

        [Fact]
        public void TaskWithoutUIInANestedSubProcessTakesTheOuterSubProcessUI()
        {
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            // Only the outer subprocess has a UI, and neither the inner subprocess nor the task
            // has one, yet no key may end with "/UI".
            var process = ProcessXml.Load("<definitions><process id=\"p\"><subProcess id=\"outer\"><ui url=\"form\" url-name=\"form.aspx\"/>"
                + "<subProcess id=\"inner\"><userTask id=\"t\"/></subProcess></subProcess></process></definitions>");

            var results = ProcessValidation.Validate(process, ProcessValidationType.System);

            Assert.DoesNotContain(results.Results, r => r.ValidationUri.Key.EndsWith("/UI"));
        }

        /// <summary>
        /// The two attribute-marked properties feed CreateValidatorFromAttributes. A and B are
        /// plain strings that SameNullOrNotNullValidator reads by name.
        /// </summary>
        private class Holder
        {
            /// <summary>
            /// Negated turns the rule round, so a non-empty value fails with "必须为空".
            /// </summary>
            [ProcessNotNullOrEmptyValidator(Negated = true)]
            public string MustBeEmpty { get; set; }

            [ProcessNotNullOrEmptyValidator]
            public List<string> MustHaveItems { get; set; }

            public string A { get; set; }

            public string B { get; set; }
        }

        [Fact]
        public void NotNullOrEmptyRuleIsNegatedOnlyWhenAsked()
        {
            // Both properties break their rules: "x" isn't empty, and an empty list counts as
            // empty.
            var holder = new Holder { MustBeEmpty = "x", MustHaveItems = new List<string>() };

            var results = ValidationFactory.CreateValidatorFromAttributes(typeof(Holder)).Validate(holder);

            // The two messages are expected in property declaration order.
            Assert.Equal(new[] { "必须为空", "不能为空" }, results.Results.Select(r => r.Message));
        }

        [Theory]
        [InlineData(MustLengthType.InputFlow, 1, int.MaxValue, 0, "缺少输入流")]
        [InlineData(MustLengthType.InputFlow, 1, int.MaxValue, 2, null)]
        [InlineData(MustLengthType.OutputFlow, 0, 0, 1, "不能有输出流")]
        [InlineData(MustLengthType.OutputFlow, 2, 2, 1, "必须有2条输出流")]
        [InlineData(MustLengthType.OutputFlow, 1, 3, 4, "的输出流必须在1到3条之间")]
        [InlineData(MustLengthType.Base, 2, int.MaxValue, 1, "的数量不能少于2")]
        public void LengthRangeNamesInputOrOutputFlows(MustLengthType type, int min, int max, int count, string message)
        {
            var results = new ValidationResults();

            // new int[count] supplies only a length, e.g. OutputFlow with 1..3 and count 4 gives
            // the between-1-and-3 message. A count of 2 against InputFlow with min 1 gives no
            // fault.
            new ProcessListMustLengthRangValidator(type, min, max).Validate(new int[count], new ValidationURI("k", "k"), results);

            Assert.Equal(message == null ? new string[0] : new[] { message }, results.Results.Select(r => r.Message));
        }

        [Theory]
        [InlineData(SameNullOrNotNullType.AllNotNull, SameNullOrNotNullThen.AllPropertyThen, null, "b", true)]
        [InlineData(SameNullOrNotNullType.AllNull, SameNullOrNotNullThen.AllPropertyThen, "", null, false)]
        [InlineData(SameNullOrNotNullType.Mutex, SameNullOrNotNullThen.FormerPropertyNullThen, null, null, true)]
        [InlineData(SameNullOrNotNullType.Mutex, SameNullOrNotNullThen.FormerPropertyNullThen, "a", "b", false)]
        [InlineData(SameNullOrNotNullType.NullOrNotNull, SameNullOrNotNullThen.FormerPropertyNotNullThen, "a", null, true)]
        [InlineData(SameNullOrNotNullType.NullOrNotNull, SameNullOrNotNullThen.FormerPropertyNotNullThen, null, "b", false)]
        public void SameNullOrNotNullModes(SameNullOrNotNullType type, SameNullOrNotNullThen then, string a, string b, bool fault)
        {
            var results = new ValidationResults();

            // The rows show the gating: Mutex after "a" skips the check because A isn't null.
            // AllNull with "" and null passes, so an empty string counts as null.
            new SameNullOrNotNullValidator("A", "B", type, then, true).Validate(new Holder { A = a, B = b }, new ValidationURI("k", "k"), results);

            Assert.Equal(fault, !results.IsValid);
        }

        [Fact]
        public void DictionaryRulesCheckKeysOrValues()
        {
            var names = new MultiLangName();
            // The single en-US entry has an empty value, so validating the names flags
            // Values["en-US"]/Value.
            names.AddObject2("en-US", "");
            var keyResults = new ValidationResults();

            var valueResults = ProcessValidation.Validate(names);
            // In Key mode only the empty key is flagged, as Map[""], while the empty value under
            // "ok" is not checked.
            new ObjectDictionaryValidator(DictionaryValidatorType.Key, typeof(ProcessNotNullOrEmptyValidator), null)
                .Validate(new Dictionary<string, string> { { "", "x" }, { "ok", "" } }, new ValidationURI("Map", "Map"), keyResults);

            Assert.Equal(new[] { "Values[\"en-US\"]/Value" }, valueResults.Results.Select(r => r.ValidationUri.Key));
            Assert.Equal(new[] { "Map[\"\"]" }, keyResults.Results.Select(r => r.ValidationUri.Key));
        }
    }
}
