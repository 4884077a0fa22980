/*
 * Static lookup from a member key of the form declaring-type full name, dot, member name, to a
 * display name used in validation paths. Only a fixed set of members has an entry; every other key
 * yields an empty string.
 */
using System;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Common.Resources {
	/// <summary>
	/// 流程配置校验路径中成员的显示名称（键为“声明类型全名.成员名”）
	/// </summary>
	public static class ProcessValidationNameResources {
		/// <summary>
		/// A member inherited from a base type must be listed under the base type's name, e.g.
		/// "VALRELIO.Workflow.Process.Transition.SourceID" maps to "源节点". A duplicate key would
		/// make this initializer throw on first use of the class.
		/// </summary>
		private static readonly Dictionary<String, String> names = new Dictionary<String, String> {
			{ "VALRELIO.Workflow.Process.Transition.SourceID", "源节点" },
			{ "VALRELIO.Workflow.Process.Transition.TargetID", "目标节点" },
			{ "VALRELIO.Workflow.Process.Unit.InputTransitions", "输入流" },
			{ "VALRELIO.Workflow.Process.Events.CatchEvent.Signal", "信号" },
			{ "VALRELIO.Workflow.Process.Gatewaies.ConditionGateway.TrueUnitID", "条件满足节点" },
			{ "VALRELIO.Workflow.Process.Gatewaies.ConditionGateway.FalseUnitID", "条件不满足节点" },
			{ "VALRELIO.Workflow.Process.Gatewaies.ComplexGateway.MoreOutputUnits", "多个输出节点" },
			{ "VALRELIO.Workflow.Process.Gatewaies.ComplexGateway.ForkRules", "分支规则" },
			{ "VALRELIO.Workflow.Process.Gatewaies.ComplexGateway.MoreInputUnits", "多个输入节点" },
			{ "VALRELIO.Workflow.Process.Gatewaies.ComplexGateway.JoinRules", "汇聚规则" },
			{ "VALRELIO.Workflow.Process.Rules.NoticeRule.When", "通知时机" },
			{ "VALRELIO.Workflow.Process.Rules.NoticeRule.ExecutorRanges", "通知范围" }
		};

		/// <summary>
		/// 资源前缀
		/// </summary>
		public static String Prefix { get; set; }

		/// <summary>
		/// 取成员的显示名称，没有时返回空串（调用者改用成员名）
		/// </summary>
		/// <param name="name">声明类型全名.成员名</param>
		/// <returns>显示名称</returns>
		public static String GetNameResources(String name) {
			String value;
			// Null is checked first because Dictionary.TryGetValue throws on a null key.
			if (name != null && names.TryGetValue(name, out value)) {
				return value;
			}
			// An empty result tells callers to fall back to the plain member name.
			return "";
		}
	}
}
