/*
 * A List that keeps each item's owner links matching its current index, and is itself an
 * IOwnerAware tree node. Every hiding mutator calls OnProcessObjectFieldChanged, which detaches
 * removed items. It gives each affected item this list's Owner, a member name MemberName[index]
 * and the list as group owner. Because names encode positions, operations that shift items re-own
 * everything from the first changed index to the end of the list. As with any member hidden by
 * new, calls made through a List or IList reference skip these updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Resources;
using System.Reflection;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessList<TValue> : List<TValue>, IOwnerAware where TValue : class, IOwnerAware
    {
        /// <summary>
        /// When true, OnProcessObjectFieldChanged returns at once and no item's links are touched.
        /// </summary>
        private bool IgoreUpdateOwner = false;

        public ProcessList(bool igoreUpdateOwner = false) : base()
        {
            IgoreUpdateOwner = igoreUpdateOwner;
        }

        /// <summary>
        /// Items copied in by the base constructor get no owner links here, because the hiding Add
        /// is not called.
        /// </summary>
        public ProcessList(IEnumerable<TValue> collection, bool igoreUpdateOwner = false) : base(collection)
        {
            IgoreUpdateOwner = igoreUpdateOwner;
        }

        public ProcessList(int capacity, bool igoreUpdateOwner = false) : base(capacity)
        {
            IgoreUpdateOwner = igoreUpdateOwner;
        }

        public new void Add(TValue item)
        {
            base.Add(item);
            // The index is Count - 1 after the add; for example, adding to a list of 3 items names
            // the new item MemberName[3].
            OnProcessObjectFieldChanged(null, item, base.Count - 1);
        }

        public new void AddRange(IEnumerable<TValue> collection)
        {
            // Remembers the old count, so only the appended items, from tmpCount to Count - 1, are
            // re-owned.
            int tmpCount = base.Count;
            base.AddRange(collection);
            AllObjectFieldChanged(tmpCount, base.Count);
        }

        public new void Clear()
        {
            AllObjectFieldClear();
            base.Clear();
        }

        public new void Insert(int index, TValue item)
        {
            base.Insert(index, item);
            // Items from index onward have shifted up one, so all of them get new names: inserting
            // at 1 into 4 items re-owns indices 1 to 4.
            AllObjectFieldChanged(index, base.Count);
        }

        public new void InsertRange(int index, IEnumerable<TValue> collection)
        {
            base.InsertRange(index, collection);
            AllObjectFieldChanged(index, base.Count);
        }

        public new bool Remove(TValue item)
        {
            // A missing item returns false before anything changes. Otherwise the item is
            // detached, removed, and the items that slid down are re-owned from its old index.
            int tmpIndex = base.IndexOf(item);
            if (tmpIndex < 0)
            {
                return false;
            }
            OnProcessObjectFieldChanged(item, null, null);
            bool result = base.Remove(item);
            AllObjectFieldChanged(tmpIndex, base.Count);
            return result;
        }

        public new void RemoveAt(int index)
        {
            // The indexer throws on a bad index before any owner is changed.
            OnProcessObjectFieldChanged(this[index], null, null);
            base.RemoveAt(index);
            AllObjectFieldChanged(index, base.Count);
        }

        public new void RemoveRange(int index, int count)
        {
            // Detaches the items in the range from index up to, but not including, index + count
            // while they are still present, then re-owns the rest from index.
            AllObjectFieldClear(index, index + count);
            base.RemoveRange(index, count);
            AllObjectFieldChanged(index, base.Count);
        }

        public new void Reverse()
        {
            base.Reverse();
            // Reverse and the full sorts can move every item, so all items are re-owned.
            AllObjectFieldChanged();
        }

        public new void Reverse(int index, int count)
        {
            base.Reverse(index, count);
            // Re-owns from index to the end of the list, not only the reversed span.
            AllObjectFieldChanged(index, base.Count);
        }

        public new void Sort()
        {
            base.Sort();
            AllObjectFieldChanged();
        }

        public new void Sort(Comparison<TValue> comparison)
        {
            base.Sort(comparison);
            AllObjectFieldChanged();
        }

        public new void Sort(IComparer<TValue> comparer)
        {
            base.Sort(comparer);
            AllObjectFieldChanged();
        }

        public new void Sort(int index, int count, IComparer<TValue> comparer)
        {
            base.Sort(index, count, comparer);
            AllObjectFieldChanged(index, base.Count);
        }

        private void AllObjectFieldChanged()
        {
            for (int i = 0; i < base.Count; i++)
            {
                OnProcessObjectFieldChanged(null, this[i], i);
            }
        }
        /// <summary>
        /// The range is half-open: iMin is included and iMax is not.
        /// </summary>
        private void AllObjectFieldChanged(int iMin, int iMax)
        {
            for (int i = iMin; i < iMax; i++)
            {
                OnProcessObjectFieldChanged(null, this[i], i);
            }
        }

        private void AllObjectFieldClear()
        {
            for (int i = 0; i < base.Count; i++)
            {
                OnProcessObjectFieldChanged(this[i], null, null);
            }
        }
        private void AllObjectFieldClear(int iMin, int iMax)
        {
            for (int i = iMin; i < iMax; i++)
            {
                OnProcessObjectFieldChanged(this[i], null, null);
            }
        }

        public new TValue this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {

                // Assigning an Equals value is a no-op; an out-of-range index throws from
                // base[index] before anything changes.
                if (object.Equals(value, base[index]))
                {
                    return;
                }
                TValue oldValue = base[index];
                base[index] = value;

                OnProcessObjectFieldChanged(oldValue, value, index);

            }
        }
        /// <summary>
        /// Detaches the old value, then attaches the new one. The key is the int index, so it
        /// appears unquoted, as in Nodes[2].
        /// </summary>
        protected void OnProcessObjectFieldChanged(IOwnerAware oldValue, IOwnerAware newValue, object key)
        {
            if (IgoreUpdateOwner)
            {
                return;
            }

            if (oldValue != null)
            {
                oldValue.Owner = null;
                oldValue.MemberName = null;
                oldValue.GroupOwner = null;
                oldValue.GroupMemberName = null;
            }

            if (newValue != null)
            {
                newValue.Owner = Owner;
                newValue.MemberName = MemberName + "[" + key + "]";
                newValue.GroupOwner = this;
                newValue.GroupMemberName = key;
            }

        }


        /// <summary>
        /// 上一级配置
        /// </summary>
        [XStreamOmitField]
        private IOwnerAware owner;
        public IOwnerAware Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }
        /// <summary>
        /// 在上一级配置中的属性名称
        /// </summary>
        [XStreamOmitField]
        private string memberName;
        public string MemberName
        {
            get
            {
                return memberName;
            }
            set
            {
                memberName = value;
            }
        }
        /// <summary>
        /// 分组管理者
        /// </summary>
        [XStreamOmitField]
        private IOwnerAware groupOwner;
        public IOwnerAware GroupOwner
        {
            get
            {
                return groupOwner;
            }
            set
            {
                groupOwner = value;
            }
        }

        /// <summary>
        /// 在分组中的属性名称
        /// </summary>
        [XStreamOmitField]
        private object groupMemberName;
        public object GroupMemberName
        {
            get
            {
                return groupMemberName;
            }
            set
            {
                groupMemberName = value;
            }
        }


        /// <summary>
        /// 得到校验名称
        /// </summary>
        /// <returns></returns>
        public virtual string GetValidatorName()
        {
            return "";
        }
        /// <summary>
        /// 得到校验全名
        /// </summary>
        /// <returns></returns>
        public virtual string GetValidatorNodeFullName()
        {
            return "";
        }
        /// <summary>
        /// 当前Node在对象树中的全路径
        /// </summary>
        public string ObjectPath
        {
            get
            {
                StringBuilder sbPath = new StringBuilder(200);

                // Prepends the owner's path and a separator to MemberName; a node that is its own
                // owner stops the recursion.
                if (owner != null && !object.Equals(this, owner))
                {
                    sbPath.Append(owner.ObjectPath);
                    sbPath.Append(ProcessPath.ProcessPathSeparator);
                }
                sbPath.Append(MemberName);

                return sbPath.ToString();
            }
        }
        /// <summary>
        /// 当前Node在对象树中的全路径名称
        /// </summary>
        public string ObjectPathName
        {
            get
            {
                StringBuilder sbPath = new StringBuilder(200);
                bool needSep = owner != null && !object.Equals(this, owner);

                if (needSep)
                {
                    sbPath.Append(owner.ObjectPathName);
                }

                string p = null;

                if (!IgnoreObjectPathName)
                {

                    // The name resource is found through the owner's property named MemberName. No
                    // match gives the raw MemberName, and the ProcessPathNull resource gives an
                    // empty segment.
                    PropertyInfo pi = (Owner == null || MemberName == null) ? null : Owner.GetType().GetProperty(MemberName);
                    p = pi == null ? null : ProcessValidationNameResources.GetNameResources(pi.DeclaringType.FullName + "." + MemberName);
                    p = string.IsNullOrEmpty(p) ? MemberName : p == ProcessPath.ProcessPathNull ? "" : p;//注意：必须给为空的属性一个资源“null”

                }

                if (needSep)
                {
                    //如果父节点要忽略某一个节点且父节点也是要忽略的则不需要独立路径，因为忽略该节点则绝对路径就为父节点路径
                    if (owner == null || !owner.IgnoreObjectPathName)
                    {
                        if (!string.IsNullOrEmpty(p))
                        {
                            sbPath.Append(ProcessPath.ProcessPathSeparator);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(p))
                {
                    // A separator is prefixed unless the builder is empty or the segment already
                    // starts with one.
                    if (sbPath.Length == 0 || p.Substring(0, ProcessPath.ProcessPathSeparator.Length) == ProcessPath.ProcessPathSeparator)
                    {
                        sbPath.Append(p);
                    }
                    else
                    {
                        sbPath.Append(ProcessPath.ProcessPathSeparator + p);
                    }
                }

                return sbPath.ToString();
            }
        }
        /// <summary>
        /// 忽略Object路径名称，重写标当前对象节点
        /// 目的：
        /// 1.重名称不用产生复制显示多余节点
        /// 2.隔层赋值名称冲突但是又要以子节点方式显示
        /// </summary>
        public bool IgnoreObjectPathName
        {
            get { return ignoreObjectPathName; }
            set { ignoreObjectPathName = value; }
        }
        private bool ignoreObjectPathName = false;

        /// <summary>
        /// Copies the four link fields to target; a null target is ignored.
        /// </summary>
        public void CloneOwnerTo(IOwnerAware target)
        {
            if (target == null) return;

            target.Owner = Owner;
            target.MemberName = MemberName;
            target.GroupOwner = GroupOwner;
            target.GroupMemberName = GroupMemberName;
        }
    }
}
