using VALRELIO.Workflow.Common.Resources;

using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace VALRELIO.Workflow.Common.Validators {
	/// <summary>
	/// A base class provinding support for PropertyChanged notification.
	/// </summary>
	public abstract class ValueChangedNotifier : IOwnerAware, IValueChangedNotifier {
		[XStreamOmitField]
		private IOwnerAware owner;
		[XStreamOmitField]
		private String memberName;
		[XStreamOmitField]
		private IOwnerAware groupOwner;
		[XStreamOmitField]
		private Object groupMemberName;

		/// <summary>
		/// Unlike the four link fields above, this flag carries no XStreamOmitField mark.
		/// </summary>
		private Boolean ignoreObjectPathName;

		/// <inheritDoc/>
		public IOwnerAware Owner {
			get { return owner; }
			set { owner = value; }
		}

		/// <inheritDoc/>
		public String MemberName {
			get { return memberName; }
			set { memberName = value; }
		}

		/// <inheritDoc/>
		public IOwnerAware GroupOwner {
			get { return groupOwner; }
			set { groupOwner = value; }
		}

		/// <inheritDoc/>
		public Object GroupMemberName {
			get { return groupMemberName; }
			set { groupMemberName = value; }
		}

		/// <summary>
		/// A user-friendly name of validator.
		/// </summary>
		/// <returns>the validator name.</returns>
		public virtual String GetValidatorName() {
			return "";
		}

		/// <summary>
		/// A user-friendly full name of validator node.
		/// </summary>
		/// <returns>the validator node name.</returns>
		public virtual String GetValidatorNodeFullName() {
			// Returns only the owner chain's name, never this node's own; the self-owner check
			// stops a direct self-loop only.
			String oName = "";
			if (owner != null && !Equals(this, owner)) {
				oName = owner.GetValidatorNodeFullName();
			}
			return oName;
		}

		/// <inheritDoc/>
		public String ObjectPath {
			get {
				// Owner path "A" and MemberName "B" give "A", the separator, then "B"; a node with
				// no owner gives just its MemberName.
				StringBuilder sb = new StringBuilder(200);
				if (owner != null && !Equals(this, owner)) {
					sb.Append(owner.ObjectPath);
					sb.Append(ProcessPath.ProcessPathSeparator);
				}
				sb.Append(MemberName);
				return sb.ToString();
			}
		}

		/// <inheritDoc/>
		public String ObjectPathName {
			get {
				StringBuilder sb = new StringBuilder(200);
				Boolean hasOwner = owner != null && !Equals(this, owner);
				if (hasOwner) {
					sb.Append(owner.ObjectPathName);
				}
				// 取当前对象名字
				String name = null;
				if (!IgnoreObjectPathName) {
					if (GroupOwner == null) {
						name = GetValidatorName();
						if (String.IsNullOrEmpty(name)) {
							// 对象为 Process
							// 说明：当 Owner 为 null 时，属性只能为 Process
							if (hasOwner) {
								name = ProcessValidationNameResources
										.GetNameResources(
												Owner.GetType().GetProperty(MemberName).DeclaringType.FullName + "." + MemberName
										)
									   ;
							} 
						}
						// An empty name falls back to MemberName; the ProcessPathNull value maps
						// to empty so this node adds no segment.
						name = String.IsNullOrEmpty(name) ? MemberName : (name == ProcessPath.ProcessPathNull) ? "" : name;
					} else {
						name = GetValidatorName();
						if (String.IsNullOrEmpty(name)) {
							// Strips the key and the characters before it: in Items["k"] the key
							// "k" sits at index 7, and 7 minus 2 gives Items; in Items[3] index 6
							// minus 1 gives Items. A missing key makes Substring throw.
							String groupMemberType = MemberName.Substring(0, MemberName.LastIndexOf(GroupMemberName.ToString())
									- ((GroupMemberName is String) ? 2: 1)) 
							   ;
							String typeName = ProcessValidationNameResources
									.GetNameResources(
										Owner.GetType().GetProperty(groupMemberType).DeclaringType.FullName + "." + groupMemberType
									)
							   ;
							typeName = String.IsNullOrEmpty(typeName) ? groupMemberType : typeName;
							String member = GroupMemberName.ToString();
							String memberName = "";
							if (GroupMemberName is IOwnerAware) {
								IOwnerAware groupMemberNameAware = GroupMemberName as IOwnerAware;
								memberName = groupMemberNameAware.GetValidatorName();
								if (String.IsNullOrEmpty(memberName)) {
									name = ProcessValidationNameResources
											.GetNameResources(
												groupMemberNameAware.GetType().GetProperty(member).DeclaringType.FullName + "." + member
											)
									   ;
								}
							} else {
								memberName = ProcessValidationNameResources.GetNameResources(ProcessPath.ProcessKeyPrefix + "." + member);
							}
							memberName = String.IsNullOrEmpty(memberName) ? ((GroupMemberName is String) ? "\"" + member + "\"" : member) : memberName;
							name = typeName + "[" + memberName + "]";
						}
					}
				}

				if (hasOwner) {
					// The separator is added only when the owner keeps its own name and this node
					// has one.
					if (owner == null || !owner.IgnoreObjectPathName) {
						if (!String.IsNullOrEmpty(name)) {
							sb.Append(ProcessPath.ProcessPathSeparator);
						}
					}
				}
				if (!String.IsNullOrEmpty(name)) {
					if (sb.Length == 0 || name.Substring(0, ProcessPath.ProcessPathSeparator.Length) == ProcessPath.ProcessPathSeparator) {
						sb.Append(name);
					} else {
						sb.Append(ProcessPath.ProcessPathSeparator + name);
					}
				}
				
				return sb.ToString();
			}
		}

		/// <inheritDoc/>
		public Boolean IgnoreObjectPathName {
			get { return ignoreObjectPathName; }
			set { ignoreObjectPathName = value; }
		}

		/// <summary>
		/// The method that should be called before any ProcessObject field setter modifies field's value.
		/// </summary>
		/// <param name="oldValue">the old value of the field.</param>
		/// <param name="newValue">the new value of the field.</param>
		/// <param name="memberName">the member name of the field.</param>
		protected void OnProcessObjectFieldChanged(IOwnerAware oldValue, IOwnerAware newValue, String memberName) {
			// Detach runs before attach, so passing the same object as old and new leaves it
			// attached to this.
			if (oldValue != null) {
				oldValue.Owner = null;
				oldValue.MemberName = null;
			}
			if (newValue != null) {
				newValue.Owner = this;
				newValue.MemberName = memberName;
			}
		}

		/// <inheritDoc/>
		public void CloneOwnerTo(IOwnerAware target) {
			// Copies the links only; target is not made a child of this, and a null target is
			// ignored.
			if (target != null) {
				target.Owner = Owner;
				target.MemberName = MemberName;
				target.GroupOwner = GroupOwner;
				target.GroupMemberName = GroupMemberName;
			}
		}

		/// <summary>
		/// Gets a flag indicating whether Notify is enabled or not.
		/// </summary>
		public virtual Boolean NotifyEnabled {
			// A node without an owner reports false; otherwise the answer comes from the owner
			// chain.
			get { return Owner != null && Owner is IValueChangedNotifier && ((IValueChangedNotifier) Owner).NotifyEnabled; }
		}

		private PropertyChangedHandler propertyChanged;

		/// <summary>
		/// The PropertyChanged event that is fired when the field changes.
		/// </summary>
		public event PropertyChangedHandler PropertyChanged {
			add {
				// Lock-free update: Delegate.Combine returns a new delegate, and the loop retries
				// when another thread swapped the field between read and exchange.
				do{
					PropertyChangedHandler snapshot = propertyChanged;
					PropertyChangedHandler newSnapshot = (PropertyChangedHandler) Delegate.Combine(snapshot, value);
					if (Interlocked.CompareExchange(ref propertyChanged, newSnapshot, snapshot) == snapshot) {
						break;
					}
				}while(true);
			}

			remove {
				do{
					PropertyChangedHandler snapshot = propertyChanged;
					PropertyChangedHandler newSnapshot = (PropertyChangedHandler) Delegate.Remove(snapshot, value);
					if (Interlocked.CompareExchange(ref propertyChanged, newSnapshot, snapshot) == snapshot) {
						break;
					}
				}while(true);
			}
		}

		/// <summary>
		/// Fires the PropertyChanged event.
		/// </summary>
		/// <param name="sender">the emitter of the event.</param>
		/// <param name="e">the event.</param>
		public void FirePropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (propertyChanged != null) {
				propertyChanged(sender, e);
			}
			// Owners get the same sender and args, so each ancestor sees every descendant change,
			// after the local handlers run.
			if (Owner != null && Owner is IValueChangedNotifier) {
				((IValueChangedNotifier) Owner).FirePropertyChanged(sender, e);
			}
		}

		/// <summary>
		/// Fires the PropertyChanged event if values are not equals.
		/// </summary>
		/// <param name="propertyName">the changed property name.</param>
		/// <param name="oldValue">the previous value.</param>
		/// <param name="newValue">the new value.</param>
		protected void OnPropertyChanged(string propertyName, Object oldValue, Object newValue) {
			// object.Equals treats two nulls as equal, so null to null raises nothing.
			if (Equals(oldValue, newValue)) {
				return;
			}
			// Fire the method
			FirePropertyChanged(this, new PropertyChangedEventArgs(propertyName, oldValue, newValue));
		}

	}
}
