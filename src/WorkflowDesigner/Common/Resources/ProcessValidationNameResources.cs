using System;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Common.Resources {
	/// <summary>
	/// 流程配置校验路径中成员的显示名称（键为“声明类型全名.成员名”）
	/// </summary>
	public static class ProcessValidationNameResources {
		private static readonly Dictionary<String, String> names = new Dictionary<String, String>();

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
			if (name != null && names.TryGetValue(name, out value)) {
				return value;
			}
			return "";
		}
	}
}
