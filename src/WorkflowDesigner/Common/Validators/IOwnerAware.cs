using System;

namespace VALRELIO.Workflow.Common.Validators {
	/// <summary>
	/// An object that knows its owner and the member name it is held under,
	/// so that a validation result can name the path of the object in the process tree.
	/// </summary>
	public interface IOwnerAware {
		/// <summary>
		/// The object that holds this object.
		/// </summary>
		IOwnerAware Owner { get; set; }

		/// <summary>
		/// The member name of this object in its owner.
		/// </summary>
		String MemberName { get; set; }

		/// <summary>
		/// The collection that holds this object, when it is held in a dictionary.
		/// </summary>
		IOwnerAware GroupOwner { get; set; }

		/// <summary>
		/// The key of this object in its group owner.
		/// </summary>
		Object GroupMemberName { get; set; }

		/// <summary>
		/// A user-friendly name of validator.
		/// </summary>
		/// <returns>the validator name.</returns>
		String GetValidatorName();

		/// <summary>
		/// A user-friendly full name of validator node.
		/// </summary>
		/// <returns>the validator node name.</returns>
		String GetValidatorNodeFullName();

		/// <summary>
		/// The path of member names from the root object to this object.
		/// </summary>
		String ObjectPath { get; }

		/// <summary>
		/// The readable path from the root object to this object.
		/// </summary>
		String ObjectPathName { get; }

		/// <summary>
		/// Whether this object leaves its own name out of ObjectPathName.
		/// </summary>
		Boolean IgnoreObjectPathName { get; set; }

		/// <summary>
		/// Copies the owner, member name, group owner and group member name to the target.
		/// </summary>
		/// <param name="target">the target object.</param>
		void CloneOwnerTo(IOwnerAware target);
	}
}
