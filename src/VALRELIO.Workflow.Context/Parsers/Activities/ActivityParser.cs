/*
 * Parsers that turn activity XML elements into CallActivity, ConditionActivity, SubProcess and
 * TipsActivity objects and write them back, all built on UnitParser through a shared abstract
 * base. A concrete parser creates its object in DoCreateObject and reads attributes in
 * DoParseAttribute. It either points a child parser at an object the activity already owns
 * (DoBeforeParseChildNode) or files the child's result into the right collection
 * (DoAfterParseChildNode). DoSerialize and Clear mostly cover the same members. The typed
 * properties cast the shared object field, so they only work once an object of the matching type
 * has been created or assigned. SubProcessParser also keeps a second parser for its nested process
 * range, which reads and writes the same XML element as it does.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Activities
{
    /// <summary>
    /// Common base for the activity parsers; it adds no members beyond UnitParser.
    /// </summary>
    public abstract class ActivityParser : UnitParser
    {
        #region 构造方法

        protected ActivityParser()
        {
        }

        #endregion
    }

    /// <summary>
    /// Parses a call activity. Its calledElement and calledData child elements fill objects the
    /// activity already holds, and call, advance and notice rules found among the children are
    /// appended to separate lists.
    /// </summary>
    public class CallActivityParser : ActivityParser
    {
        #region 重写方法

        protected override object DoCreateObject()
        {
            return new CallActivity();
        }


        /// <summary>
        /// Before a child is parsed, a calledElement or calledData element gets the activity's
        /// existing CalledElement or Data object as the child parser's target, so that child's
        /// content lands in those members. Any other child is left to the base behavior.
        /// </summary>
        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            if (node.GetName().Equals("calledElement"))
            {
                parser.Object = CallActivity.CalledElement;
            }
            else if( node.GetName().Equals("calledData"))
            {
                parser.Object = CallActivity.Data;
            }
            else
            {
                base.DoBeforeParseChildNode(node, parser);
            }
        }


        /// <summary>
        /// Files each parsed child by the runtime type of its result, checked in the order
        /// CallActivityRule, AdvanceRule, NoticeRule. Anything else, including the calledElement
        /// and calledData objects, falls through to the base method.
        /// </summary>
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            if( parser.Object is CallActivityRule)
            {
                CallActivity.CallActivityRules.Add((CallActivityRule)parser.Object);
            }
            else if (parser.Object is AdvanceRule)
            {
                CallActivity.AdvanceRules.Add((AdvanceRule)parser.Object);
            }
            else if (parser.Object is NoticeRule)
            {
                CallActivity.NoticeRules.Add((NoticeRule)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node,parser);
            }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Clear()
        {
            base.Clear();
            // Empties the nested objects and rule lists after the base reset, so the parser can be
            // reused without carrying items over from a previous document. CallActivity casts the
            // object field, so an object must be set here.
            CallActivity.CalledElement.Clear();
            CallActivity.Data.Clear();
            CallActivity.CallActivityRules.Clear();
            CallActivity.AdvanceRules.Clear();
            CallActivity.NoticeRules.Clear();
        }

        #endregion

        #region 属性

        public CallActivity CallActivity
        {
            get { return (CallActivity)_object; }
        }
        #endregion

        #region 构造方法

         public CallActivityParser()
        {

        }
        #endregion


        /// <summary>
        /// Writes the base attributes first. Then calledElement and calledData are written as child
        /// elements under the same tags DoBeforeParseChildNode recognizes, followed by the call,
        /// advance and notice rule lists in that order.
        /// </summary>
        protected override void DoSerialize()
        {
            base.DoSerialize();
            this.DoSerializeObject(CallActivity.CalledElement, "calledElement");
            this.DoSerializeObject(CallActivity.Data,"calledData");
            this.DoSerializeList(CallActivity.CallActivityRules,"",true);
            this.DoSerializeList(CallActivity.AdvanceRules, "", true);
            this.DoSerializeList(CallActivity.NoticeRules, "", true);
        }
    }

    /// <summary>
    /// Parses a condition activity whose Condition can be filled from a condition attribute as well
    /// as from a condition child element.
    /// </summary>
    public class ConditionActivityParser : ActivityParser
    {
        #region 属性

        public ConditionActivity ConditionActivity
        {
            get { return (ConditionActivity)_object; }
        }
        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new ConditionActivity();
        }


        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
           if (node.GetName().Equals("condition"))
            {
                // A condition child element fills the activity's existing Condition object rather
                // than a new one.
                parser.Object = ConditionActivity.Condition;
            }
            else
            {
                base.DoBeforeParseChildNode(node,parser);
            }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // A missing condition attribute sets Condition.Value to the empty string.
            ConditionActivity.Condition.Value = _content.GetAttributeStringValue("condition", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            // On output the condition is written only as a child element, never as the attribute
            // that DoParseAttribute also reads.
            DoSerializeObject(ConditionActivity.Condition,"condition");
        }

        public override void Clear()
        {
            base.Clear();
            ConditionActivity.Condition.Clear();
        }

        #endregion

        #region 构造方法

        public ConditionActivityParser()
        {
        }

        #endregion
    }
    
    /// <summary>
    /// Parses a sub-process in two passes. The whole element goes to a nested ProcessRangeParser
    /// for the process body, then this parser reads only a fixed set of activity-level children
    /// itself.
    /// </summary>
    public class SubProcessParser : ActivityParser, INodeContainerParser
    {
        #region 成员变量

        /// <summary>
        /// Range parser bound to the current SubProcess.Range; it is rebound whenever
        /// DoCreateObject or DoSetObject gives this parser a sub-process.
        /// </summary>
        private ProcessRangeParser _parser = new ProcessRangeParser();

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            SubProcess subprocess = new SubProcess();
            // Factory and Process are copied at this moment, so values assigned to this parser
            // later reach the range parser only on the next create or set.
            _parser.Factory = Factory;
            _parser.Process = this.Process;
            _parser.Object = subprocess.Range;
            return subprocess;
        }

        
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            SubProcess.Data.Name = _content.GetAttributeStringValue("dataValue", "");
            SubProcess.Data.Value = _content.GetAttributeStringValue("dataName", "");
        }

        
        protected override void DoSetObject(object value)
        {
            base.DoSetObject(value);
            // Rebinds the range parser when an existing sub-process is assigned instead of
            // created, so later parse or serialize calls work on that object's range.
            _parser.Factory = Factory;
            _parser.Process = this.Process;
            _parser.Object = SubProcess.Range;
        }

        
        protected override void DoParseChildren(params string[] names)
        {
            // The range parser reads the same element first; the steps below then adjust what it
            // produced.
            _parser.XMLToObject(_content);
            // Suffixes the range code; for example, a range code of sp1 becomes sp1.Process.
            SubProcess.Range.Code = string.Format("{0}.Process", SubProcess.Range.Code);
            // Moves every name the range collected onto the sub-process and then empties the
            // range's names, so the names end up held by the sub-process only.
            foreach (KeyValuePair<string, Name> keyValuePair in SubProcess.Range.Names.Values)
            {
                SubProcess.Names.AddObject(keyValuePair.Value);
            }
            SubProcess.Range.Names.Clear();
            // Base child parsing is limited to these tags; other children are left to what the
            // range parser read.
            base.DoParseChildren(new string[] { "multiInstance", "advanceRule", "entity", "listener", "property", "attribute", "subscriber", "trigger" });

        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object obj = parser.Object;
            // Advance rules go to the sub-process list; everything else takes the base route.
            if (obj is AdvanceRule)
            {
                SubProcess.AdvanceRules.Add((AdvanceRule)obj);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            // Empties these range collections before the range parser writes, so the range
            // contributes none of them to the output. This changes the SubProcess object being
            // serialized.
            SubProcess.Range.Entities.Clear();
            SubProcess.Range.Names.Clear();
            SubProcess.Range.Properties.Clear();
            SubProcess.Range.Attributes.Clear();
            SubProcess.Range.Listeners.Clear();
            SubProcess.Range.Subscribers.Clear();
            SubProcess.Range.Triggers.Clear();

            _content.SetAttributeStringValue("dataValue", this.SubProcess.Data.Name, "");
            _content.SetAttributeStringValue("dataName", this.SubProcess.Data.Value, "");
            this.DoSerializeList(this.SubProcess.AdvanceRules,"",true);
            
            // The range parser writes into the same element, after the sub-process's own
            // attributes and advance rules.
            this._parser.ObjectToXML(this._content);
            // Set last, so that if the range wrote an id into this element, the sub-process code
            // is the value that remains.
            _content.SetAttributeStringValue("id", SubProcess.Code, "");

        }

        public override void Clear()
        {
            base.Clear();
            // Resets the range parser together with this one; Init below does the same for
            // initialization.
            _parser.Clear();
        }

        public override void Init()
        {
            base.Init();
            _parser.Init();
        }

        #endregion

        #region 属性

        public SubProcess SubProcess
        {
            get { return (SubProcess)_object; }
        }

        #endregion

        #region INodeContainerParser 成员

        /// <summary>
        /// Passed straight through to the range parser; this parser keeps no copy of the flag.
        /// </summary>
        public bool IncludeNodes
        {
            get
            {
                return _parser.IncludeNodes;
            }
            set
            {
                _parser.IncludeNodes = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Parses a tips activity, collecting TipsRule children into TipsRules and writing them back
    /// after the base attributes.
    /// </summary>
    public class TipsActivityParser : ActivityParser
    {
        #region 属性

        public TipsActivity TipsActivity
        {
            get { return (TipsActivity)Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new TipsActivity();
        }


        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object obj = parser.Object;
            if (obj is TipsRule)
            {
                TipsActivity.TipsRules.Add((TipsRule)obj);
            }
            else
            {
                base.DoAfterParseChildNode(node,parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeList(TipsActivity.TipsRules,"",true);
        }

        public override void Clear()
        {
            base.Clear();
            TipsActivity.TipsRules.Clear();
        }

        #endregion

        #region 构造方法

        public TipsActivityParser()
        {

        }

        #endregion
    }

}
