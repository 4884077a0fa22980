using System;

namespace VALRELIO.Workflow.Common.Validators {
	/// <summary>
	/// Marks a field that is left out when the object is serialized.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class XStreamOmitFieldAttribute : Attribute {
	}
}
