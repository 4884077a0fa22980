using System;

namespace VALRELIO.Workflow.Common.Resources {
	/// <summary>
	/// The path of an object in the process tree, as validation results name it.
	/// </summary>
	public static class ProcessPath {
		/// <summary>
		/// The separator between two members of a path.
		/// </summary>
		public const String ProcessPathSeparator = "/";

		/// <summary>
		/// The separator between two members of a path, as a char.
		/// </summary>
		public const Char ProcessPathSeparatorChar = '/';

		/// <summary>
		/// The prefix of the name resource of a dictionary key.
		/// </summary>
		public const String ProcessKeyPrefix = "VALRELIO.Workflow.Process.Key";

		/// <summary>
		/// The name resource of a member that the readable path leaves out.
		/// </summary>
		public const String ProcessPathNull = "null";

		/// <summary>
		/// Joins two paths with the separator.
		/// </summary>
		/// <param name="path1">the first path.</param>
		/// <param name="path2">the second path.</param>
		/// <returns>the joined path.</returns>
		public static String Combine(String path1, String path2) {
			if (String.IsNullOrEmpty(path1)) {
				return path2 ?? "";
			}
			if (String.IsNullOrEmpty(path2)) {
				return path1;
			}
			return path1 + ProcessPathSeparator + path2;
		}
	}
}
