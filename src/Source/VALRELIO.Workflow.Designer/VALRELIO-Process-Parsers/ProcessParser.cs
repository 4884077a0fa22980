/*
 * Converts a process definition between XML and a Process object, and acts as the parser factory
 * for every element inside it. DoCreateParser maps each element name to a freshly built parser.
 * CreateParser records that parser in _parers, gives it the shared _process and makes this
 * instance its Factory. When writing back, GetElementName picks an element name from an object's
 * runtime type so a parser can be built for it. Creator and modifier children fill the process's
 * existing objects in place, and org and urger children are collected into the process's lists.
 * After XMLToObject fills the object, Init runs on every recorded parser in creation order.
 */
using System;
using System.Collections.Generic;

using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Gatewaies;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Operations;
using VALRELIO.Workflow.Process.Parsers.Activities;
using VALRELIO.Workflow.Process.Parsers.Common;
using VALRELIO.Workflow.Process.Parsers.Events;
using VALRELIO.Workflow.Process.Parsers.Gatewaies;
using VALRELIO.Workflow.Process.Parsers.Handlers;
using VALRELIO.Workflow.Process.Parsers.Operations;
using VALRELIO.Workflow.Process.Parsers.Rules;
using VALRELIO.Workflow.Process.Parsers.Tasks;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Tasks;


namespace VALRELIO.Workflow.Process.Parsers
{
    /// <summary>
    /// 过程解析器。
    /// </summary>
    public class ProcessParser : ProcessNodeContainerParser, IParserFactory
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public ProcessParser()
        {
            // This instance is its own factory, the same role CreateParser gives each parser it
            // builds, so this parser and every parser it creates share one factory and one _parers
            // list.
            Factory = this;
        }

        /// <summary>
        /// 获取过程对象。
        /// </summary>
        /// <returns>过程对象。</returns>
        protected override object DoCreateObject()
        {
            return new Process();
        }

        /// <summary>
        /// 解析孩子结点之前。
        /// </summary>
        /// <param name="node">节点。</param>
        /// <param name="parser">解析器。</param>
        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // Creator and modifier are single objects the process already owns. The child parser
            // is pointed at the existing object so it fills that object in place, and the early
            // return skips the base handling.
            if (node.GetName().Equals("creator"))
            {
                parser.Object = ProcessObject.Creator;
                return;
            }
            if (node.GetName().Equals("modifier"))
            {
                parser.Object = ProcessObject.Modifier;
                return;
            }
            // Every other child, including org and urger, gets the base class handling before
            // parsing.
            base.DoBeforeParseChildNode(node, parser);
        }

        /// <summary>
        /// 解析属性。
        /// </summary>
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // The version is read as a string first so that the dotted form can be mapped to an
            // integer. For example, "1.0" gives 1 here, while "3" gives 3 through the integer read
            // below.
            String strVersion = _content.GetAttributeStringValue("version", "");
            // Only the exact string "1.0" matches; variants such as "1.00" or " 1.0" go to the
            // integer read.
            if (strVersion.Equals("1.0"))
            {
                ProcessObject.Version = 1;
            }
            else
            {
                // Any other value, including a missing attribute, is read as an integer with 0
                // passed as the fallback.
                ProcessObject.Version = _content.GetAttributeIntValue("version", 0);
            }
        }

        /// <summary>
        /// 解析孩子结点之后。
        /// </summary>
        /// <param name="node">节点。</param>
        /// <param name="parser">解析器。</param>
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // DoCreateParser gives org, urger, creator, modifier and several other executor
            // elements an ExecutorParser, so an Executor can arrive here from many element names.
            if (parser.Object is Executor)
            {
                switch (node.GetName())
                {
                    case "org":
                        ProcessObject.AddOrg((Executor)parser.Object);
                        break;
                    case "urger":
                        ProcessObject.AddUrger((Executor)parser.Object);
                        break;
                    // Creator and modifier were already filled in place, so they are not added to
                    // any list. No other Executor element is added either, and none of them
                    // reaches the base call.
                    default:
                        break;
                }
            }
            else
            {
                // Everything that is not an Executor is left to ProcessNodeContainerParser.
                base.DoAfterParseChildNode(node, parser);
            }
        }

        /// <summary>
        /// 将XML内容填充至对象。
        /// </summary>
        /// <param name="content">XML内容。</param>
        public override void XMLToObject(IXMLNode content)
        {
            base.XMLToObject(content);
            // Init runs after the base fill, so any parser CreateParser handed out during the fill
            // is already in _parers when ParsersInit walks it.
            Init();
        }

        /// <summary>
        /// Both CreateParser overloads append to this list, and no method here removes from it.
        /// Because it is private, entries persist across Clear and repeated XMLToObject calls for
        /// the life of this parser.
        /// </summary>
        private List<IParser> _parers = new List<IParser>();

        private void ParsersInit()
        {
            // Parsers get Init in creation order. Count is re-read on each pass, so a parser added
            // during one of these Init calls is also reached.
            for (int i = 0; i < _parers.Count; i++)
            {
                IParser parser = _parers[i];
                parser.Init();
            }
        }


        /// <summary>
        /// 初始化。
        /// </summary>
        public override void Init()
        {
            // The process's own base initialization comes first, then each created parser's Init
            // in turn.
            base.Init();
            ParsersInit();
        }

        /// <summary>
        /// 清空。
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // Orgs and urgers are filled by DoAfterParseChildNode rather than the base container,
            // so they are emptied here in addition to whatever base.Clear resets.
            ProcessObject.Orgs.Clear();
            ProcessObject.Urgers.Clear();
        }

        /// <summary>
        /// 执行序列化。
        /// </summary>
        protected override void DoSerialize()
        {
            base.DoSerialize();
            // The version is always written as an integer, so a process read from "1.0" is written
            // back as 1.
            _content.SetAttributeIntValue("version", ProcessObject.Version, 0);
            // Creation and modification times are written as the strings held on the process, with
            // no reformatting.
            _content.SetAttributeStringValue("createTime", ProcessObject.CreateTime, "");
            _content.SetAttributeStringValue("modifyTime", ProcessObject.ModifyTime, "");

            // Orgs are written as "org" elements and urgers as "urger", the same names
            // DoAfterParseChildNode matches when reading them back. Writing them through
            // GetElementName would instead have named each one "executor".
            DoSerializeList(ProcessObject.Orgs, "org", true);
            DoSerializeList(ProcessObject.Urgers, "urger", true);
        }

        /// <summary>
        /// Every call builds a new parser and none is cached. Many names share one parser class:
        /// all executor elements use ExecutorParser, and names such as template, url and tips use
        /// ExpressionParser. The element name, not the parser class, therefore decides where a
        /// result goes in the parent. Because this method is virtual, a subclass can add names by
        /// overriding it and falling back to this version.
        /// </summary>
        protected virtual IParser DoCreateParser(string elementName)
        {
            IParser parser = null;
            switch (elementName)
            {
                case "process":
                    // A nested process gets a ProcessParser whose constructor makes it its own
                    // Factory; CreateParser then overwrites that Factory with this instance.
                    parser = new ProcessParser();
                    break;
                case "approval":
                    parser = new ApprovalParser();
                    break;
                case "vote":
                    parser = new VoteParser();
                    break;
                case "voteItem":
                    parser = new VoteItemParser();
                    break;
                case "name":
                    parser = new NameParser();
                    break;

                case "namedValue":
                    parser = new NamedValueParser();
                    break;
                case "property":
                    parser = new PropertyParser();
                    break;

                // propertyRef shares PropertyParser with property. GetElementName never returns
                // propertyRef, so CreateParser(object) never selects it.
                case "propertyRef":
                    parser = new PropertyParser();
                    break;
                case "attribute":
                    parser = new AttributeParser();
                    break;

                case "calendar":
                    parser = new CalendarParser();
                    break;
                case "hotkey":
                    parser = new HotkeyParser();
                    break;
                case "operate":
                    parser = new OperateParser();
                    break;
                case "trigger":
                    parser = new TriggerParser();
                    break;
                case "ui":
                    parser = new UIParser();
                    break;
                case "multiInstance":
                    parser = new MultiInstanceParser();
                    break;
                case "taskAttribute":
                    parser = new TaskAttriuteParser();
                    break;
                // processInstanceAttribute shares TaskAttriuteParser with taskAttribute, and
                // GetElementName only ever returns taskAttribute.
                case "processInstanceAttribute":
                    parser = new TaskAttriuteParser();
                    break;

                case "listener":
                    parser = new ListenerParser();
                    break;
                case "subscriber":
                    parser = new SubscriberParser();
                    break;
                case "parameter":
                    parser = new ParameterParser();
                    break;
                case "signalParameter":
                    parser = new SignalParameterParser();
                    break;
                case "signal":
                    parser = new SignalParser();
                    break;
                case "serviceParameter":
                    parser = new ServiceParameterParser();
                    break;
                case "service":
                    parser = new ServiceParser();
                    break;
                case "script":
                    parser = new ScriptParser();
                    break;

                #region

                // All names in this region use ExpressionParser, except value, result and remark,
                // which use NameParser.
                case "template":
                    parser = new ExpressionParser();
                    break;
                case "url":
                    parser = new ExpressionParser();
                    break;
                case "expression":
                    parser = new ExpressionParser();
                    break;
                case "priority":
                    parser = new ExpressionParser();
                    break;
                case "tips":
                    parser = new ExpressionParser();
                    break;
                case "calledElement":
                    parser = new ExpressionParser();
                    break;
                case "calledData":
                    parser = new ExpressionParser();
                    break;
                case "value":
                    parser = new NameParser();
                    break;
                case "topics":
                    parser = new ExpressionParser();
                    break;
                case "content":
                    parser = new ExpressionParser();
                    break;
                case "result":
                    parser = new NameParser();
                    break;
                case "remark":
                    parser = new NameParser();
                    break;
                case "description":
                    parser = new ExpressionParser();
                    break;
                case "errorMessage":
                    parser = new ExpressionParser();
                    break;
                case "urlTemplate":
                    parser = new ExpressionParser();
                    break;
                    #endregion
                #region

                case "conditionItem":
                    parser = new ConditionItemParser();
                    break;

                // condition, advanceCondition and backCondition all use ConditionParser. Only the
                // element name, handled by the parent parser, tells them apart.
                case "condition":
                    parser = new ConditionParser();
                    break;

                case "advanceCondition":
                    parser = new ConditionParser();
                    break;
                case "backCondition":
                    parser = new ConditionParser();
                    break;
                    #endregion

                #region

                case "executorParameter":
                    parser = new ExecutorParameterParser();
                    break;
                case "sort":
                    parser = new ExecutorParser();
                    break;
                case "executor":
                    parser = new ExecutorParser();
                    break;
                case "executorRange":
                    parser = new ExecutorParser();
                    break;
                case "controller":
                    parser = new ExecutorParser();
                    break;
                // creator, modifier and org share one case. Together with sort, executor,
                // executorRange, controller, urger and receiver, every executor element gets an
                // ExecutorParser.
                case "creator":
                case "modifier":
                case "org":
                    parser = new ExecutorParser();
                    break;
                case "urger":
                    parser = new ExecutorParser();
                    break;
                case "receiver":
                    parser = new ExecutorParser();
                    break;
                    #endregion
                #region

                // unitsRef, jump, adhoc and predefined all use UnitsRefParser.
                case "unitsRef":
                    parser = new UnitsRefParser();
                    break;
                case "jump":
                    parser = new UnitsRefParser();
                    break;
                case "adhoc":
                    parser = new UnitsRefParser();
                    break;
                case "predefined":
                    parser = new UnitsRefParser();
                    break;

                case "forkFlow":
                    parser = new ForkFlowParser();
                    break;
                case "joinFlow":
                    parser = new JoinFlowParser();
                    break;
                #endregion
                #region

                // Each rule element and its matching handler element have separate parser classes,
                // so rule and handler names are not interchangeable.
                case "startRule":
                    parser = new StartRuleParser();
                    break;
                case "startRuleHandler":
                    parser = new StartRuleHandlerParser();
                    break;
                case "noticeRule":
                    parser = new NoticeRuleParser();
                    break;
                case "noticeRuleHandler":
                    parser = new NoticeRuleHandlerParser();
                    break;
                case "userRule":
                    parser = new UserRuleParser();
                    break;
                case "userRuleHandler":
                    parser = new UserRuleHandlerParser();
                    break;
                case "advanceRule":
                    parser = new AdvanceRuleParser();
                    break;
                case "advanceRuleHandler":
                    parser = new AdvanceRuleHandlerParser();
                    break;
                case "backRule":
                    parser = new BackRuleParser();
                    break;
                case "backRuleHandler":
                    parser = new BackRuleHandlerParser();
                    break;
                case "transRule":
                    parser = new TransRuleParser();
                    break;
                case "transRuleHandler":
                    parser = new TransRuleHandlerParser();
                    break;
                case "ccRule":
                    parser = new CCRuleParser();
                    break;
                case "ccRuleHandler":
                    parser = new CCRuleHandlerParser();
                    break;
                case "tipsRule":
                    parser = new TipsRuleParser();
                    break;
                case "tipsRuleHandler":
                    parser = new TipsRuleHandlerParser();
                    break;
                case "forkRule":
                    parser = new ForkRuleParser();
                    break;
                case "forkRuleHandler":
                    parser = new ForkRuleHandlerParser();
                    break;
                case "joinRule":
                    parser = new JoinRuleParser();
                    break;
                case "joinRuleHandler":
                    parser = new JoinRuleHandlerParser();
                    break;
                case "callActivityRule":
                    parser = new CallActivityRuleParser();
                    break;
                case "approvalRule":
                    parser = new ApprovalRuleParser();
                    break;
                case "approvalRuleHandler":
                    parser = new ApprovalRuleHandlerParser();
                    break;
                case "voteRule":
                    parser = new VoteRuleParser();
                    break;
                case "voteRuleHandler":
                    parser = new VoteRuleHandlerParser();
                    break;
                case "triggerRule":
                    parser = new TriggerRuleParser();
                    break;
                #endregion

                #region

                case "catchEvent":
                    parser = new CatchEventParser();
                    break;
                case "throwEvent":
                    parser = new ThrowEventParser();
                    break;

                case "startEvent":
                    parser = new StartEventParser();
                    break;
                case "endEvent":
                    parser = new EndEventParser();
                    break;
                    #endregion

                #region

                // Each task element has a parser class of its own.
                case "voteTask":
                    parser = new VoteTaskParser();
                    break;

                case "approvalTask":
                    parser = new ApprovalTaskParser();
                    break;
                case "userTask":
                    parser = new UserTaskParser();
                    break;
                case "freeTask":
                    parser = new FreeTaskParser();
                    break;

                case "handlerTask":
                    parser = new HandlerTaskParser();
                    break;

                case "serviceTask":
                    parser = new ServiceTaskParser();
                    break;

                case "icuTask":
                    parser = new ICUTaskParser();
                    break;
                case "scriptTask":
                    parser = new ScriptTaskParser();
                    break;
                case "businessRuleTask":
                    parser = new BusinessRuleTaskParser();
                    break;

                case "mailTask":
                    parser = new MailTaskParser();
                    break;
                case "messageTask":
                    parser = new MessageTaskParser();
                    break;

                case "sendTask":
                    parser = new SendTaskParser();
                    break;
                case "receiveTask":
                    parser = new ReceiveTaskParser();
                    break;
                    #endregion

                #region
                case "callActivity":
                    parser = new CallActivityParser();
                    break;

                case "conditionActivity":
                    parser = new ConditionActivityParser();
                    break;
                case "subProcess":
                    parser = new SubProcessParser();
                    break;
                case "tipsActivity":
                    parser = new TipsActivityParser();
                    break;
                    #endregion

                #region

                // Each gateway element has its own parser class.
                case "conditionGateway":
                    parser = new ConditionGatewayParser();
                    break;
                case "parallelGateway":
                    parser = new ParallelGatewayParser();
                    break;
                case "complexGateway":
                    parser = new ComplexGatewayParser();
                    break;
                case "exclusiveGateway":
                    parser = new ExclusiveGatewayParser();
                    break;
                    #endregion

                #region

                case "sequenceFlow":
                    parser = new SequenceFlowParser();
                    break;
                    #endregion

                #region

                case "transition":
                    parser = new TransiactionParser();
                    break;
                    #endregion

                #region

                case "entity":
                    parser = new EntityParser();
                    break;
                case "entityListener":
                    parser = new EntityListenerParser();
                    break;
                    #endregion

                #region

                // startProcessOperation, startAction and startOperation all use
                // StartOperationParser. GetElementName only produces startOperation, so a
                // StartOperation written back through it uses that name.
                case "startProcessOperation":
                    parser = new StartOperationParser();
                    break;
                case "startAction":
                    parser = new StartOperationParser();
                    break;
                case "startOperation":
                    parser = new StartOperationParser();
                    break;

                case "startAndAdvanceOperation":
                    parser = new StartAndAdvanceOperationParser();
                    break;

                // abortAction and abortOperation share a parser, and GetElementName writes
                // abortOperation.
                case "abortAction":
                    parser = new AbortOperationParser();
                    break;
                case "abortOperation":
                    parser = new AbortOperationParser();
                    break;


                case "pauseOperation":
                    parser = new PauseOperationParser();
                    break;
                case "playOperation":
                    parser = new PlayOperationParser();
                    break;
                case "refreshOperation":
                    parser = new RefreshOperationParser();
                    break;

                // deleteAction and deleteOperation share a parser, and GetElementName writes
                // deleteOperation.
                case "deleteAction":
                    parser = new DeleteOperationParser();
                    break;
                case "deleteOperation":
                    parser = new DeleteOperationParser();
                    break;
                case "advanceOperation":
                    parser = new AdvanceOperationParser();
                    break;
                case "backOperation":
                    parser = new BackOperationParser();
                    break;
                case "transOperation":
                    parser = new TransOperationParser();
                    break;
                case "signalOperation":
                    parser = new SignalOperationParser();
                    break;
                case "scriptOperation":
                    parser = new ScriptOperationParser();
                    break;
                #endregion

                #region

                case "scriptHandler":
                    parser = new ScriptHandlerParser();
                    break;
                case "serviceHandler":
                    parser = new ServiceHandlerParser();
                    break;
                case "tipsHandler":
                    parser = new TipsHandlerParser();
                    break;
                    #endregion
                // limit and warning also use ExpressionParser, like the names in the earlier
                // expression region.
                case "limit":
                    parser = new ExpressionParser();
                    break;
                case "warning":
                    parser = new ExpressionParser();
                    break;
                case "triggerAction":
                    parser = new TriggerActionParser();
                    break;
                case "triggerActionHandler":
                    parser = new TriggerActionHandlerParser();
                    break;
                default:
                    // An unknown name throws a VALRELIOProcessException that carries the name, so
                    // CreateParser never records or returns a parser for it. A null elementName
                    // matches no case in a string switch and also ends up here.
                    throw new VALRELIOProcessException("000006$UNKNOW_TAG", new object[] { elementName });
            }
            return parser;
        }

        /// <summary>
        /// 创建解析器。
        /// </summary>
        /// <param name="name">元素名称。</param>
        /// <returns>解析器。</returns>
        public IParser CreateParser(string name)
        {
            // The parser is built, then recorded before use so that a later Init reaches it, then
            // wired up.
            IParser parser = DoCreateParser(name);
            _parers.Add(parser);
            // Every created parser shares this parser's _process, which ProcessObject falls back
            // to when Object is null.
            parser.Process = _process;
            parser.Factory = this;

            return parser;
        }

        /// <summary>
        /// 获取元素名称。
        /// </summary>
        /// <param name="obj">对象。</param>
        /// <returns>名称。</returns>
        public virtual string GetElementName(object obj)
        {
            // The type tests run top to bottom, and is also matches derived types, so the first
            // matching test decides the name. Wherever one listed type derives from another, the
            // derived type must be tested earlier. Otherwise its objects would receive the base
            // type's name, and CreateParser(object) would build the base type's parser for them.
            if (obj is Process)
            {
                return "process";
            }

            if (obj is Approval)
            {
                return "approval";
            }

            // VoteItem is tested before Vote, as SignalParameter is before Signal,
            // ExecutorParameter before Executor and ServiceParameter before Service. If either
            // type in a pair derives from the other, this order keeps the names distinct.
            if (obj is VoteItem)
            {
                return "voteItem";
            }

            if (obj is Vote)
            {
                return "vote";
            }

            if (obj is TaskAttribute)
            {
                return "taskAttribute";
            }

            if (obj is SignalParameter)
            {
                return "signalParameter";
            }

            if (obj is Signal)
            {
                return "signal";
            }

            if (obj is ExecutorParameter)
            {
                return "executorParameter";
            }

            // Any Executor is named "executor" here, whatever element it was read from, such as
            // org, urger, creator or sort.
            if (obj is Executor)
            {
                return "executor";
            }

            if (obj is Script)
            {
                return "script";
            }

            if (obj is ServiceParameter)
            {
                return "serviceParameter";
            }

            if (obj is Service)
            {
                return "service";
            }

            if (obj is Parameter)
            {
                return "parameter";
            }

            // The name is fully qualified because using System also brings System.Attribute into
            // scope, and a bare Attribute would be ambiguous.
            if (obj is VALRELIO.Workflow.Process.Common.Attribute)
            {
                return "attribute";
            }

            if (obj is Property)
            {
                return "property";
            }


            if (obj is Hotkey)
            {
                return "hotkey";
            }

            if (obj is Operate)
            {
                return "operate";
            }

            if (obj is Trigger)
            {
                return "trigger";
            }

            if (obj is UI)
            {
                return "ui";
            }

            if (obj is NamedValue)
            {
                return "namedValue";
            }

            // NamedValue is tested before Name, so a NamedValue that is also a Name is still named
            // namedValue.
            if (obj is Name)
            {
                return "name";
            }

            if (obj is MultiInstance)
            {
                return "multiInstance";
            }

            #region Condition

            // ConditionItem is tested before Condition, and both before Expression, following the
            // same first-match rule.
            if (obj is ConditionItem)
            {
                return "conditionItem";
            }

            if (obj is Condition)
            {
                return "condition";
            }

            if (obj is Expression)
            {
                return "expression";
            }
            #endregion

            if (obj is Calendar)
            {
                return "calendar";
            }

            if (obj is TipsActivity)
            {
                return "tipsActivity";
            }

            #region Transition

            if (obj is UnitsRef)
            {
                return "unitsRef";
            }
            #endregion

            #region FlowInformation

            if (obj is CallActivityRule)
            {
                return "callActivityRule";
            }

            if (obj is StartRule)
            {
                return "startRule";
            }

            if (obj is NoticeRule)
            {
                return "noticeRule";
            }

            if (obj is AdvanceRule)
            {
                return "advanceRule";
            }

            if (obj is BackRule)
            {
                return "backRule";
            }

            if (obj is CCRule)
            {
                return "ccRule";
            }

            if (obj is TransRule)
            {
                return "transRule";
            }

            if (obj is TipsRule)
            {
                return "tipsRule";
            }

            if (obj is UserRule)
            {
                return "userRule";
            }

            if (obj is ForkRule)
            {
                return "forkRule";
            }

            if (obj is ApprovalRule)
            {
                return "approvalRule";
            }

            if (obj is VoteRule)
            {
                return "voteRule";
            }

            if (obj is TriggerRule)
            {
                return "triggerRule";
            }

            if (obj is ForkFlow)
            {
                return "forkFlow";
            }

            if (obj is JoinRule)
            {
                return "joinRule";
            }

            if (obj is JoinFlow)
            {
                return "joinFlow";
            }
            #endregion



            #region Event

            if (obj is StartEvent)
            {
                return "startEvent";
            }

            if (obj is EndEvent)
            {
                return "endEvent";
            }

            if (obj is CatchEvent)
            {
                return "catchEvent";
            }

            if (obj is ThrowEvent)
            {
                return "throwEvent";
            }
            #endregion

            #region ProcessNode

            if (obj is CallActivity)
            {
                return "callActivity";
            }

            if (obj is ConditionActivity)
            {
                return "conditionActivity";
            }

            if (obj is SubProcess)
            {
                return "subProcess";
            }
            #endregion

            #region Gateway

            if (obj is ParallelGateway)
            {
                return "parallelGateway";
            }

            if (obj is ComplexGateway)
            {
                return "complexGateway";
            }

            if (obj is ExclusiveGateway)
            {
                return "exclusiveGateway";
            }

            if (obj is ConditionGateway)
            {
                return "conditionGateway";
            }
            #endregion

            #region Task

            // FreeTask, VoteTask and ApprovalTask are tested before UserTask, so none of them
            // falls into userTask if they derive from it.
            if (obj is FreeTask)
            {
                return "freeTask";
            }

            if (obj is VoteTask)
            {
                return "voteTask";
            }

            if (obj is ApprovalTask)
            {
                return "approvalTask";
            }

            if (obj is UserTask)
            {
                return "userTask";
            }

            if (obj is SendTask)
            {
                return "sendTask";
            }

            if (obj is ReceiveTask)
            {
                return "receiveTask";
            }

            if (obj is MailTask)
            {
                return "mailTask";
            }

            if (obj is ScriptTask)
            {
                return "scriptTask";
            }

            if (obj is ServiceTask)
            {
                return "serviceTask";
            }

            if (obj is ICUTask)
            {
                return "icuTask";
            }

            if (obj is BusinessRuleTask)
            {
                return "businessRuleTask";
            }

            if (obj is MessageTask)
            {
                return "messageTask";
            }

            if (obj is HandlerTask)
            {
                return "handlerTask";
            }
            #endregion

            #region Handler

            if (obj is AdvanceRuleHandler)
            {
                return "advanceRuleHandler";
            }

            if (obj is ApprovalRuleHandler)
            {
                return "approvalRuleHandler";
            }

            if (obj is VoteRuleHandler)
            {
                return "voteRuleHandler";
            }

            if (obj is BackRuleHandler)
            {
                return "backRuleHandler";
            }

            if (obj is StartRuleHandler)
            {
                return "startRuleHandler";
            }

            if (obj is NoticeRuleHandler)
            {
                return "noticeRuleHandler";
            }

            if (obj is TransRuleHandler)
            {
                return "transRuleHandler";
            }

            if (obj is CCRuleHandler)
            {
                return "ccRuleHandler";
            }

            if (obj is UserRuleHandler)
            {
                return "userRuleHandler";
            }

            if (obj is ForkRuleHandler)
            {
                return "forkRuleHandler";
            }

            if (obj is JoinRuleHandler)
            {
                return "joinRuleHandler";
            }

            if (obj is CallActivityRuleHandler)
            {
                return "callActivityRuleHandler";
            }
            #endregion

            if (obj is SequenceFlow)
            {
                return "sequenceFlow";
            }

            if (obj is Transition)
            {
                return "transition";
            }

            if (obj is Entity)
            {
                return "entity";
            }
            if (obj is EntityListener)
            {
                return "entityListener";
            }

            #region Operation

            // StartAndAdvanceOperation is tested before StartOperation. If it derives from
            // StartOperation, swapping the two would name it startOperation and build a
            // StartOperationParser for it.
            if (obj is StartAndAdvanceOperation)
            {
                return "startAndAdvanceOperation";
            }

            if (obj is StartOperation)
            {
                return "startOperation";
            }

            if (obj is AbortOperation)
            {
                return "abortOperation";
            }

            if (obj is PauseOperation)
            {
                return "pauseOperation";
            }

            if (obj is PlayOperation)
            {
                return "playOperation";
            }

            if (obj is RefreshOperation)
            {
                return "refreshOperation";
            }

            if (obj is DeleteOperation)
            {
                return "deleteOperation";
            }

            if (obj is AdvanceOperation)
            {
                return "advanceOperation";
            }

            if (obj is BackOperation)
            {
                return "backOperation";
            }

            if (obj is TransOperation)
            {
                return "transOperation";
            }

            if (obj is SignalOperation)
            {
                return "signalOperation";
            }

            if (obj is ScriptOperation)
            {
                return "scriptOperation";
            }
            #endregion

            #region Handler

            if (obj is ScriptHandler)
            {
                return "scriptHandler";
            }

            if (obj is ServiceHandler)
            {
                return "serviceHandler";
            }

            if (obj is TipsHandler)
            {
                return "tipsHandler";
            }

            if (obj is TipsRuleHandler)
            {
                return "tipsRuleHandler";
            }
            #endregion

            if (obj is Subscriber)
            {
                return "subscriber";
            }

            if (obj is Listener)
            {
                return "listener";
            }

            #region TriggerAction



            if (obj is TriggerAction)
            {
                return "triggerAction";
            }

            if (obj is TriggerActionHandler)
            {
                return "triggerActionHandler";
            }
            #endregion

            // When no test matches, the exception carries the runtime type name. A null obj fails
            // every is test, and obj.GetType() then throws NullReferenceException instead.
            throw new VALRELIOProcessException("000007$UNKNOW_TYPE", new object[]
                {obj.GetType().ToString()});
        }

        /// <summary>
        /// 创建解析器。
        /// </summary>
        /// <param name="obj">对象。</param>
        /// <returns>解析器。</returns>
        public IParser CreateParser(object obj)
        {
            // An unmapped type throws from GetElementName before any parser is built. A returned
            // name with no case in DoCreateParser throws there instead.
            string strElementName = GetElementName(obj);
            IParser parser = DoCreateParser(strElementName);
            // The parser is recorded in _parers as in the string overload, so the next Init
            // reaches it as well.
            _parers.Add(parser);
            parser.Process = _process;
            parser.Factory = this;

            return parser;
        }



        /// <summary>
        /// Returns the shared _process while Object is null; otherwise casts Object to Process,
        /// which throws InvalidCastException if Object holds any other type.
        /// </summary>
        protected Process ProcessObject
        {
            get
            {
                if (Object == null)
                {
                    return _process;
                }
                return (Process)Object;
            }
        }


    }
}
