/*
 * Static message templates for process validation, written as composite format strings. The
 * comments above each group give the meaning of the placeholders. A template that uses {2} needs
 * at least three arguments even when it shows only one, or formatting throws. Templates without
 * placeholders ignore any arguments passed.
 */
using System;

namespace VALRELIO.Workflow.Common.Resources {
	/// <summary>
	/// 流程配置校验的提示信息模板（参数依次为校验器传入的参数）
	/// </summary>
	public static class ProcessValidationResources {
		/// <summary>
		/// 资源前缀
		/// </summary>
		public static String Prefix { get; set; }

		/// <summary>
		/// These four templates have no placeholders, so their text never changes.
		/// </summary>
		public static readonly String ProcessNonNullNonNegatedDefaultMessageTemplate = "不能为空";
		public static readonly String ProcessNonNullNegatedDefaultMessageTemplate = "必须为空";
		public static readonly String ProcessNonNullStartUnitDefaultMessageTemplate = "缺少开始节点";
		public static readonly String ProcessNonNullEndUnitDefaultMessageTemplate = "缺少结束节点";

		// 数量范围：{0} 最小值，{1} 最大值，{2} 节点名称
		public static readonly String ProcessMustLengthDefaultMessageTemplate = "{2}的数量必须为{0}";
		/// <summary>
		/// For example, arguments "1", "3" and "开始节点" give "开始节点的数量不能多于3". {0} is unused here but
		/// still has to be passed.
		/// </summary>
		public static readonly String ProcessMustLengthMaxDefaultMessageTemplate = "{2}的数量不能多于{1}";
		/// <summary>
		/// For example, arguments "2", "5" and "结束节点" give "结束节点的数量不能少于2". {1} is unused.
		/// </summary>
		public static readonly String ProcessMustLengthMinDefaultMessageTemplate = "{2}的数量不能少于{0}";
		/// <summary>
		/// Both bounds are shown, e.g. "1", "2" and "网关" give "网关的数量必须在1到2之间".
		/// </summary>
		public static readonly String ProcessMustLengthRangDefaultMessageTemplate = "{2}的数量必须在{0}到{1}之间";
		/// <summary>
		/// Only {2} is used, but three arguments are still required.
		/// </summary>
		public static readonly String ProcessInputMustNullOrEmptyDefaultMessageTemplate = "{2}不能有输入流";
		public static readonly String ProcessInputMustLengthDefaultMessageTemplate = "{2}必须有{0}条输入流";
		public static readonly String ProcessInputMustLengthMaxDefaultMessageTemplate = "{2}的输入流不能多于{1}条";
		/// <summary>
		/// The MinOne variant states no count and reads "&lt;name&gt;缺少输入流". The Min variant below
		/// prints the bound from {0}.
		/// </summary>
		public static readonly String ProcessInputMustLengthMinOneDefaultMessageTemplate = "{2}缺少输入流";
		public static readonly String ProcessInputMustLengthMinDefaultMessageTemplate = "{2}的输入流不能少于{0}条";
		/// <summary>
		/// For example, "1", "3" and "任务" give "任务的输入流必须在1到3条之间".
		/// </summary>
		public static readonly String ProcessInputMustLengthRangDefaultMessageTemplate = "{2}的输入流必须在{0}到{1}条之间";
		public static readonly String ProcessOutputMustNullOrEmptyDefaultMessageTemplate = "{2}不能有输出流";
		public static readonly String ProcessOutputMustLengthDefaultMessageTemplate = "{2}必须有{0}条输出流";
		public static readonly String ProcessOutputMustLengthMaxDefaultMessageTemplate = "{2}的输出流不能多于{1}条";
		/// <summary>
		/// This mirrors the input variant: no count, only {2}.
		/// </summary>
		public static readonly String ProcessOutputMustLengthMinOneDefaultMessageTemplate = "{2}缺少输出流";
		public static readonly String ProcessOutputMustLengthMinDefaultMessageTemplate = "{2}的输出流不能少于{0}条";
		/// <summary>
		/// The same argument order as the input templates: minimum, maximum, then node name.
		/// </summary>
		public static readonly String ProcessOutputMustLengthRangDefaultMessageTemplate = "{2}的输出流必须在{0}到{1}条之间";

		// {0} 属性名称
		public static readonly String ProcessListExistBoolDefaultMessageTemplate = "至少要有一项设置了{0}";
		/// <summary>
		/// The two repeat templates take no arguments, so they do not say which node repeats.
		/// </summary>
		public static readonly String ProcessListInputUnitRepeatDefaultMessageTemplate = "有多条输入流来自同一节点";
		public static readonly String ProcessListOutputUnitRepeatDefaultMessageTemplate = "有多条输出流通往同一节点";
		// {0} 属性名称，{1} 重复的值
		public static readonly String ProcessListRepeatDefaultMessageTemplate = "{0}重复：{1}";
		/// <summary>
		/// A fixed text with no placeholder for the repeating nodes.
		/// </summary>
		public static readonly String ProcessListStartRepeatDefaultMessageTemplate = "只能有一个开始节点";
		// {0} 属性ID
		public static readonly String ProcessPropertyRepeatDefaultMessageTemplate = "属性ID重复：{0}";
		/// <summary>
		/// A fixed text that names neither the rule nor the condition.
		/// </summary>
		public static readonly String ProcessRuleAdvanceConditionErrorMessages = "设置了流转条件，必须设置错误提示";
		/// <summary>
		/// A fixed text; the missing signal is not named.
		/// </summary>
		public static readonly String ProcessSingnalNotInListDefaultMessageTemplate = "信号不存在";
		// {0} 重复的信号
		public static readonly String ProcessSingnalRepeatDefaultMessageTemplate = "信号名称重复：{0}";

		// {0} 前一属性名称，{1} 后一属性名称
		public static readonly String SameNullOrNotNullValidatorAllNotNullDefaultMessageTemplate = "{0}和{1}都不能为空";
		/// <summary>
		/// In the "Former" variants, the case is phrased from the state of the first property {0}.
		/// For example, "A" and "B" give "A不为空时，B不能为空".
		/// </summary>
		public static readonly String SameNullOrNotNullValidatorAllNotNullFormerNotNullDefaultMessageTemplate = "{0}不为空时，{1}不能为空";
		public static readonly String SameNullOrNotNullValidatorAllNullDefaultMessageTemplate = "{0}和{1}都必须为空";
		public static readonly String SameNullOrNotNullValidatorAllNullFormerNullDefaultMessageTemplate = "{0}为空时，{1}必须为空";
		/// <summary>
		/// The mutual-exclusion rule passes when exactly one of the two values is non-empty.
		/// </summary>
		public static readonly String SameNullOrNotNullValidatorMutexDefaultMessageTemplate = "{0}和{1}必须有且只有一个不为空";
		public static readonly String SameNullOrNotNullValidatorMutexFormerNullDefaultMessageTemplate = "{0}为空时，{1}不能为空";
		public static readonly String SameNullOrNotNullValidatorMutexFormerNotNullDefaultMessageTemplate = "{0}不为空时，{1}必须为空";
		/// <summary>
		/// Both empty or both set passes; the two "Former" variants below word each failing side.
		/// </summary>
		public static readonly String SameNullOrNotNullValidatorNullOrNotNullDefaultMessageTemplate = "{0}和{1}必须同时为空或同时不为空";
		public static readonly String SameNullOrNotNullValidatorNullOrNotNullFormerNullDefaultMessageTemplate = "{0}为空时，{1}必须为空";
		public static readonly String SameNullOrNotNullValidatorNullOrNotNullFormerNotNullDefaultMessageTemplate = "{0}不为空时，{1}不能为空";
		/// <summary>
		/// For example, "A" and "B" give "A和B必须相同"; the _Not template is the opposite wording.
		/// </summary>
		public static readonly String SameValueOrNotDefaultMessageTemplate_Same = "{0}和{1}必须相同";
		public static readonly String SameValueOrNotDefaultMessageTemplate_Not = "{0}和{1}不能相同";
	}
}
