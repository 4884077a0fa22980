/*
 * Keeps the workflow process model in step with the drawing canvas. When a node shape or
 * connection is added, the matching Unit or Transition is built or taken over, given a code equal
 * to the shape's ObjectID, registered in its container, and serialized to XML kept on the shape in
 * Other0. When a shape is removed, its model object is captured to Other0 and then taken out of
 * the model. Adding has three paths (paste from a string, undo/redo replay, and normal creation),
 * and CreateUnitBySubProcess switches normal creation to a prepared object taken from Other5.
 * Every write to Other0 is wrapped by setting PauseUndoService and PauseOtherChange0 and then
 * restoring them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Diagrams.UI;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.Connections;
using VALRELIO.Workflow.Chart.Drawing.PersistentSettings;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 设计器所有的页面动作响应处理函数
    /// </summary>
    public partial class DesignerViewModel : DesignerBaseViewModel
    {
        #region 服务相关的(过滤判断在Common_Method2.cs里面)
        /// <summary>
        /// 初始化节点属性与映射
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strName"></param>
        /// <param name="bUpdateXml"></param>
        /// <returns></returns>
        public List<DialogTabReLoad.ChangedTargetEnum> ShapeElementsInitXml_Activity(Node node, string strName, ref bool bUpdateXml)
        {
            // Collects which dialog tabs must reload; it comes back empty when nothing was bound.
            List<DialogTabReLoad.ChangedTargetEnum> changeTargetList = new List<DialogTabReLoad.ChangedTargetEnum>();
            // A null node or empty name returns the empty list and leaves bUpdateXml untouched.
            if (node == null || string.IsNullOrEmpty(strName))
            {
                return changeTargetList;
            }

            //尝试获取活动对象
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.BizComponent.Activity entity = AppStatic.GetBizComponentActivity(strName);

            // If no business activity is found for the name, the node is not changed at all, not
            // even its ActivityCode.
            if (entity != null)
            {
                //构建服务节点;
                if ("ServiceTask".Equals(entity.ActivityType))
                {
                    // The as-cast means a "ServiceTask" activity applied to a node that is not a
                    // ServiceTask only gets ActivityCode set below; no service parameters are
                    // initialised.
                    var serviceNode = node as ServiceTask;
                    if (serviceNode != null)
                    {
                        //初始化service参数
                        ServiceInit.InitService(entity.PageEntity, entity.OperationEntity, serviceNode);
                        // Flags the Service tab for reload, and sets bUpdateXml so the caller
                        // knows the node's XML must be regenerated.
                        changeTargetList.Add(DialogTabReLoad.ChangedTargetEnum.Service);
                        bUpdateXml = true;
                    }
                }

                // The three human-task activity types share one path. It only applies to UserTask
                // nodes whose activity has a non-empty FullCode.
                if ("UserTask".Equals(entity.ActivityType) || "ApprovalTask".Equals(entity.ActivityType) || "VoteTask".Equals(entity.ActivityType))
                {
                    var userTask = node as UserTask;
                    if (userTask != null && !string.IsNullOrEmpty(entity.FullCode))
                    {
                        // GetFullUrl returns at least two entries. Entry 0 becomes the URL name
                        // and entry 1 the URL value.
                        string[] urlFull = DealWithUrl.GetFullUrl(entity.URL, entity.PageAlias, entity.PageState, entity.PageStateAlias);
                        userTask.UI.URL.Name = urlFull[0];
                        userTask.UI.URL.Value = urlFull[1];
                        changeTargetList.Add(DialogTabReLoad.ChangedTargetEnum.UI);
                        bUpdateXml = true;
                    }
                }

                // Set whenever the activity exists, even when neither type branch matched the
                // node.
                node.ActivityCode = strName;
            }

            // bUpdateXml is only ever set to true here and never reset, so the caller must
            // initialise it to false.
            return changeTargetList;
        }
        #endregion

        #region 该属性已经挪到公共库DrawingWorkView.cs-DisPopDialogByType方法里面去处理
        /// <summary>
        /// 打开SubProcess里面的其他类型的对象弹出窗口时,是否停止隐式地自动改变子流程XML信息（子流程节点的xml信息不变）
        /// </summary>
        public bool StopLoadInitXml
        {
            // Plain wrapper over _stopLoadInitXml with no change notification or other side
            // effect.
            get
            {
                return _stopLoadInitXml;
            }
            set
            {
                _stopLoadInitXml = value;
            }
        }
        #endregion

        #region 压缩包名称一样的问题已经移植到生成器里面ProcessConvert.cs-SetActivity方法里面去处理了
        /// <summary>
        /// 如果是创建子流程为单独的流程图时，不需要加载以前的格式化过的XML数据
        /// </summary>
        public bool CreateUnitBySubProcess
        {
            // Read throughout ShapeElementsChange_Add. When true, model objects come from Other5
            // instead of GetNodeByShapeType. Relation updates, validation, subprocess child setup
            // and the wait-for-dialog check are also skipped.
            get
            {
                return _createUnitBySubProcess;
            }
            set
            {
                _createUnitBySubProcess = value;
            }
        }
        #endregion

        /// <summary>
        /// 其实当节点增加到流程图中时，执行的函数
        /// </summary>
        /// <param name="item"></param>
        private void ShapeElementsChange_Add(object item)
        {
            //执行完项目添加删除之后的一些操作
            DocumentModel.UpdateZOrder();
            #region 判断Addelement是时可以弹出属性窗口
            // Node shapes and connection shapes take parallel paths. Any other item only gets the
            // z-order update above.
            if (item is FlowChartNodeBase)
            {
                //和Common-dll-DrawingWorkView.cs-CreateConnection和DesignerViewModel_Properties.cs中OnPropertyChanged相对应
                FlowChartNodeBase shape = item as FlowChartNodeBase;
                // A node shape without a process object returns here, so it also skips the
                // wait-for-dialog check at the end of the branch.
                if (!shape.HaveProcessObj) { return; }
                //根据类型创建对象
                Unit node = null;
                // Normal mode builds a fresh model object from the shape type. Subprocess mode
                // takes the Unit that was placed in Other5.
                if (!CreateUnitBySubProcess)
                {
                    node = GetNodeByShapeType(shape);
                }
                else
                {//单独的一点，第一次执行时是在SubProcessExpanded时赋值的，其他时候执行时会 再次在下面语句中赋值
                    node = shape.Other5 as Unit;//这时只是子流程的模块 It's very important that We set null here.
                    // Other5 is cleared right after it is read, so a later add of the same shape
                    // cannot pick up the same Unit again.
                    shape.Other5 = null;
                }
                //
                if (node != null)
                {
                    #region 如果是界面粘贴过来的对象的话有时需要重新处理相关联的情况(用的是非方法的粘贴)
                    // Paste path: the shape gets a fresh ObjectID, the node adopts it and is
                    // registered, and then the old XML in Other0 is laid over the node's
                    // properties.
                    if (Chart.AppStatic.IsPasteFromString)
                    {
                        shape.UpdateNewObjectID();
                        node.Code = shape.ObjectID;
                        //其实重新设置了ID以后原来具有的一些保存信息XML将失去其作用,也不会得到更新
                        AddNodeToNodeContainer(shape, (Node)node);
                        //利用原来XML格式化信息
                        if (shape.Other0 != null)
                        {
                            // This deserialization runs after node.Code was set, so the XML may
                            // put the old code back; the check below decides which id survives.
                            CloneTools.TryProcessXMLToObject(shape.Other0.ToString(), node);
                        }
                        // If the node's code, which may have been restored from the XML, passes
                        // CheckUnitID against the shape id, the container entry is rekeyed to it
                        // and the shape adopts it.
                        if (AppStatic.CheckUnitID(node.Code, shape.ObjectID))
                        {
                            AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, shape.ObjectID, node.Code);
                            shape.ObjectID = node.Code;
                            

                            // Appends a number from GetNoRepeatTextNum, based on the shape's id
                            // number, so pasted copies do not show the same text as their source.
                            shape.Text += AppStatic.DocumentModel.GetNoRepeatTextNum(shape.Text, shape.GetObjectIDNum());
                        }
                        else
                        {//因为该形状节点编号可能以前存在过
                            // The counter starts at 1 and is passed by ref to SetNewObjectID. Each
                            // loop pass asks for another candidate until CheckUnitID accepts one,
                            // and the final counter also supplies the text suffix below.
                            int testAddCnt = 1;//
                            string newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);//不能直接更改，因为里面可能会改变shape.Parent
                            while (!AppStatic.CheckUnitID(newIdTest, shape.ObjectID))//注意和节点id 连线id也进行比较
                            {
                                newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);
                            }
                            // The container entry moves from the old shape id to the accepted id,
                            // and then both the shape and the node take that id so they stay
                            // equal.
                            AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, shape.ObjectID, newIdTest);
                            shape.ObjectID = newIdTest;//需要变更形状和业务对象
                            node.Code = newIdTest;
                            shape.Text += AppStatic.DocumentModel.GetNoRepeatTextNum(shape.Text, testAddCnt + "");
                        }

                        //名字不能为空
                        AppStatic.DefaultLanguageValue(node.Names.Values, shape.Text);

                        // Parent/child relations are recomputed only after the id is final,
                        // because they are keyed by ObjectID.
                        DocumentModel.UpdateSubRelation(shape);

                        #region 保存XML信息，用于序列化(以后要通过更改模块再更改XML信息) 没有子流程的不执行
                        //
                        bool isorg = Chart.AppStatic.PauseUndoService;
                        bool isorg2 = PauseOtherChange0;
                        Chart.AppStatic.PauseUndoService = true;
                        PauseOtherChange0 = true;
                        shape.Other0 = CloneTools.TryProcessObjectToXML(node);
                        Chart.AppStatic.PauseUndoService = isorg;
                        PauseOtherChange0 = isorg2;
                        #endregion

                        // true marks an addition; the delete handler passes false.
                        AfterAutoCheckValid(shape, true);
                    }
                    #endregion
                    #region 保存到文件的重做、恢复
                    else if (Chart.AppStatic.IsRedoing || Chart.AppStatic.IsUndoing)//因为GetNodeByShapeType创建模型的过程中会执行AddElement方法，所以才有这个判断，其他类似的指令也类似
                    {
                        #region 这些应该属于指令缓存方法里面的内容
                        // Undo/redo path: the same id refresh and XML overlay as for paste, but
                        // with no uniqueness search. The container entry is moved straight to
                        // whatever code the restored XML holds.
                        shape.UpdateNewObjectID();
                        node.Code = shape.ObjectID;
                        AddNodeToNodeContainer(shape, (Node)node);
                        if (shape.Other0 != null)
                        {
                            CloneTools.TryProcessXMLToObject(shape.Other0.ToString(), node);
                        }
                        AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, shape.ObjectID, node.Code);
                        shape.ObjectID = node.Code;
                        #endregion
                        //
                        OtherChangeForValidation(shape, null, shape.Other1, "Other1");//该阶段还没执行否则重做恢复会有很多状态更改告警
                        //重新绑定变动及删除的事件
                        for (int i = 0; i < shape.Connectors.Count;i++ )
                        {
                            // Rebinds every connector's Slave through TransitionLink. A Slave that
                            // is not a FlowCharConnectBase is passed as null by the as-cast.
                            TransitionLink(shape.Connectors[i].Slave as FlowCharConnectBase);
                        }
                    }
                    #endregion
                    #region 正常加载操作
                    else
                    {//创建模型时绑定模型编号
                        #region 初始化活动节点的时候需要用到的临时变量
                        // strShapeDefault keeps the initial XML untouched for
                        // SetSubProcessNodeByUnit further down. strShapeInitDefault may later be
                        // replaced by freshly serialized XML.
                        string strShapeDefault = null;
                        string strShapeInitDefault = "";
                        bool shapeChanged = false;
                        #endregion

                        //如果初始化的形状有对应的活动节点信息，把xml信息记录在反序列化出来的unit对象上
                        strShapeInitDefault = GetShapeElementsInitXml(node, shape);
                        // Snapshot taken before strShapeInitDefault can be overwritten below.
                        strShapeDefault = strShapeInitDefault;
                        if (!string.IsNullOrEmpty(strShapeInitDefault))
                        {
                            //如果是加载信息的话需要更新一部分信息，主要是形状和业务对象关联的编码部分需要更新
                            CloneTools.TryProcessXMLToObject(strShapeInitDefault, node);
                        }

                        //后面用strShapeInitDefault去记录初始化活动节点的东东  
                        //实体与activity的绑定代码
                        shapeChanged = SetShapeElementsInit(node, shape);

                        #region 初始化业务对象时的一些须知(bizoId)
                        /*
                         * 需要转换树形显示结构1-1-2-3转换为1.2.3.5等格式，可以通过点击业务对象上的某个按钮来实现，在此不再处理
                         * 
                         * 如果从画布上创建节点时，有以下几种情况
                         * 1、第一次建立时模块与形状的编码一致，后面产生变动时造成不一致
                         * 2、模块和形状的编码不一致，初次建立时码编码时可能会出现不一致的情况
                         * 为了区分上面的两种情形，增加了Other0 临时存储节点属性变化时的XML内容，当文本为空且Other0以前存放有XML，此时模块模块中的编码被替换此时，应要用形状的编码
                         * 为了区分是否第一次加载，增加了Other0用来决定新编码是否已经存放有了，如果没有存放过，则用原编码覆盖新编码
                         * 
                         * 
                         * 为了解决浏览器加载时用的同一XML文档的情况,需要保证程序又自行维护编码为准，比如提交XML的编码保存为Unit的Code属性，加载时会将编码放置到硬编码之前(BizId-ObjectID)
                         * 该问题增加在DrawingWorkView LoadXML方法里面CreateAndAddElement里面
                         */
                        #endregion
                        //修改模型(用形状id设置业务对象的编码)(更新XML的时候也会更新其id-查看具体算法流程和业务对象映射)(注意编码唯一性)
                        if (string.IsNullOrEmpty(strShapeInitDefault) || (!string.IsNullOrEmpty(strShapeInitDefault) && (string.IsNullOrEmpty(node.Code) || (!string.IsNullOrEmpty(node.Code) && AppStatic.FlowChartObject.process.TryGetUnitByID(node.Code, true) != null))))
                        {
                            //需要变更形状和业务对象
                            if (CreateUnitBySubProcess && node.Code != shape.ObjectID)//就是双击进去的第一次加载的时候
                            {
                                // The condition above holds when there was no initial XML, the XML
                                // left the code empty, or a unit with that code already exists in
                                // the process; in those cases the shape id wins. On the first
                                // subprocess load with differing ids, a new unique id is first
                                // searched for if the shape's id already keys a node in the
                                // container.
                                if (node.Container.Nodes.ContainsKey(shape.ObjectID))
                                {//首先获取shape.ObjectID再移除也许会好些
                                    int testAddCnt = 1;//
                                    string newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);//不能直接更改，因为里面可能会改变shape.Parent
                                    while (!AppStatic.CheckUnitID(newIdTest, shape.ObjectID))//这个是由于AppStatic.CurrentStartNode数据导致的,此时一定要注意和节点id 连线id进行全方位比较
                                    {
                                        newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);
                                    }

                                    shape.ObjectID = newIdTest;
                                }
                                // The node's container entry is rekeyed from its own code to the
                                // shape's id, so the dictionary key matches the code assigned
                                // next.
                                AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, node.Code, shape.ObjectID);
                            }

                            node.Code = shape.ObjectID;
                            shapeChanged = true;
                        }
                        // From here on the shape id and node code are equal. When the condition
                        // above was false, the code from the XML wins and the shape adopts it.
                        shape.ObjectID = node.Code;
                        //
                        string strName = node.Names.GetValue();
                        // An empty model name is filled from the shape text in the current UI
                        // culture. Otherwise the model name overwrites the shape text.
                        if (string.IsNullOrEmpty(strName))
                        {
                            node.Names.AddObject(new Name { Lang = CultureInfo.CurrentUICulture.Name, Value = shape.Text });
                            shapeChanged = true;
                        }
                        else
                        {
                            shape.Text = strName;
                        }
                        //更改Shape位置及大小
                        if (Chart.AppStatic.CurrentStartNode != null)
                        {
                            // When a start node is set, the new shape is placed under that start
                            // node's parent subprocess, if the parent is a subprocess shape.
                            FlowChartSubProcess startParent = DocumentModel.TryGetShapeById(Chart.AppStatic.CurrentStartNode.ParentNodeID) as FlowChartSubProcess;
                            if (startParent != null)
                            {
                                //设置形状parent父类(要在UpdateZOrder()即PageModel.UpdateParent(OwningParent)根据了他的Parent值设置当前节点的父类为当前可视区域)之前，太晚可能会导致该值失效
                                shape.ParentNodeID = startParent.ObjectID;

                                // The parent grows to the union of its box and the shape's box
                                // padded by SubProcessMinSplit (m). For example, parent
                                // (0,0,200,100) and shape (150,50,80,40) give a padded box
                                // reaching x=230+m and y=90+m, so the parent becomes 230+m wide
                                // and max(100,90+m) tall.
                                var parentBounding = new Rectangle2D(startParent.Location, startParent.Size);
                                var shapeBounding = shape.GetBoundingBox();
                                Vector2D shapeSize = shapeBounding.Size;
                                shapeBounding.Size = new Vector2D(shapeSize.X + Chart.AppStatic.SubProcessMinSplit, shapeBounding.Size.Y + Chart.AppStatic.SubProcessMinSplit);//原来子流程过小
                                // The parent is only resized when the padded shape does not
                                // already fit; it is never shrunk.
                                if (!parentBounding.Contains(shapeBounding))
                                {//1.判断是否合乎一定大小 判断标准(左上角，父尺寸为原来的父尺寸加上新尺寸)
                                    Rectangle2D union = Rectangle2D.UnionAll(new List<Rectangle2D>() { parentBounding, shapeBounding });//这种求交集的方法还挺准确的
                                    startParent.Location = union.Location;
                                    startParent.Size = union.Size;
                                }
                            }
                        }
                        //插入集合中
                        AddNodeToNodeContainer(shape, (Node)node);


                        #region 保存XML信息，用于序列化(以后要通过更改模块再更改XML信息)
                        //
                        bool isorg = Chart.AppStatic.PauseUndoService;
                        bool isorg2 = PauseOtherChange0;
                        Chart.AppStatic.PauseUndoService = true;
                        PauseOtherChange0 = true;
                        // Re-serializes only when there was no initial XML or something changed.
                        // Otherwise the initial XML is stored unchanged.
                        if (string.IsNullOrEmpty(strShapeInitDefault) || shapeChanged)
                        {
                            strShapeInitDefault = CloneTools.TryProcessObjectToXML(node);
                        }
                        shape.Other0 = strShapeInitDefault;
                        Chart.AppStatic.PauseUndoService = isorg;
                        PauseOtherChange0 = isorg2;
                        #endregion


                        // In subprocess mode everything below is skipped: relation update,
                        // validation, subprocess children and the property dialog.
                        if (!CreateUnitBySubProcess)
                        {
                            DocumentModel.UpdateSubRelation(shape);
                            #region 根据上一节讲的逻辑设置形状的父类
                            // Reapplied after UpdateSubRelation, which leaves the start node's
                            // subprocess as the shape's parent.
                            if (Chart.AppStatic.CurrentStartNode != null)
                            {
                                FlowChartSubProcess startParent = DocumentModel.TryGetShapeById(Chart.AppStatic.CurrentStartNode.ParentNodeID) as FlowChartSubProcess;
                                if (startParent != null)
                                {
                                    shape.ParentNodeID = startParent.ObjectID;
                                }
                            }
                            #endregion

                            AfterAutoCheckValid(shape, true);
                            #region 如果是子流程的话，需要设置子流程下面的默认节点和转移
                            // The shape's type string decides this. The node is then treated as a
                            // SubProcess without a type check.
                            if ("SubProcess" == shape.FlowNodeType)
                            {
                                SubProcess subNode = node as SubProcess;
                                // For a subprocess that already has child nodes,
                                // SetSubProcessNodeByUnit works from the original initial XML.
                                // Success with changes re-serializes Other0; failure clears the
                                // children.
                                if (subNode.Nodes.Count > 0)
                                {
                                    #region 该判断会在其他地方用的初始xml字符串属性进行判断，因此会有刷新节点映射的问题
                                    // Reset so the flag reflects only changes made by
                                    // SetSubProcessNodeByUnit.
                                    shapeChanged = false;
                                    if (SetSubProcessNodeByUnit(subNode, shape as SubProcessBase, strShapeDefault, ref shapeChanged))
                                    {
                                        if (shapeChanged)
                                        {
                                            //放在初始化函数里面队话会执行太多次,并且在Addelement时执行也不够
                                            bool isorg11 = Chart.AppStatic.PauseUndoService;
                                            bool isorg21 = PauseOtherChange0;
                                            Chart.AppStatic.PauseUndoService = true;
                                            PauseOtherChange0 = true;
                                            shape.Other0 = CloneTools.TryProcessObjectToXML(node);
                                            Chart.AppStatic.PauseUndoService = isorg11;
                                            PauseOtherChange0 = isorg21;
                                        }
                                    }
                                    else
                                    {
                                        #region 清理子图
                                        // Failure path: the stored initial XML is cleared, the
                                        // model's children are emptied, and every page shape whose
                                        // ParentNodeID equals this shape's id is removed.
                                        ClearShapeElementsInitXml(node, shape);
                                        subNode.Nodes.Clear();
                                        var allShapes = DocumentModel.Page.Shapes;

                                        #region 清理
                                        //清理

                                        List<Element> ln = new List<Element>();
                                        // Children are gathered into a separate list first,
                                        // because removing from Shapes while enumerating it would
                                        // invalidate the enumeration.
                                        foreach (Element element in allShapes)
                                        {
                                            if (element.ParentNodeID == shape.ObjectID)
                                            {
                                                ln.Add(element);
                                            }
                                        }
                                        for (int i = 0; i < ln.Count; i++)
                                        {
                                            allShapes.Remove(ln[i]);
                                        }
                                        #endregion

                                        #region 保存XML信息，用于序列化(以后要通过更改模块再更改XML信息)
                                        bool isorg11 = Chart.AppStatic.PauseUndoService;
                                        bool isorg21 = PauseOtherChange0;
                                        Chart.AppStatic.PauseUndoService = true;
                                        PauseOtherChange0 = true;
                                        // Serialized after the clean-up, so Other0 describes the
                                        // now empty subprocess.
                                        shape.Other0 = CloneTools.TryProcessObjectToXML(node);
                                        Chart.AppStatic.PauseUndoService = isorg11;
                                        PauseOtherChange0 = isorg21;
                                        #endregion

                                        #endregion
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // A subprocess with no child nodes is given the default node.
                                    SetDefaultNode(shape);//加载下图的时候设置为默认节点
                                }
                            }
                            #endregion

                            // The dialog request goes through a background operation with a
                            // pass-through result. Its callback opens the property guide only when
                            // CurrentOneObjectCount is at most 1.
                            OperationResult.Do(ShapeElementsChange_AddShowDialig(), ShapeElementsChange_AddShowDialig_a);//缓存过慢影响了界面的流畅性(从而导致流程属性也要缓慢加载) 
                        }
                    }
                    #endregion
                }

                // Runs for every node shape that has a process object, whichever add path it took,
                // except in subprocess mode.
                if (!CreateUnitBySubProcess)//加载完所有下图对象并移动完位置后才检查是否继续弹出确认框display在addelement
                    CheckAndShowWaitForAsynDialog(shape.FlowNodeType);
            }
            else if (item is FlowCharConnectBase)
            {
                // Mirrors the node path for Transition objects, but with no start-node parenting,
                // no subprocess work and no default name.
                FlowCharConnectBase shape = item as FlowCharConnectBase;
                #region 关联用户连接线
                //和Common-dll-DrawingWorkView.cs-CreateConnection和DesignerViewModel_Properties.cs中OnPropertyChanged相对应
                //
                Transition node = null;
                // Without a process object the node stays null and all model work is skipped, but
                // the wait-for-dialog check below still runs.
                if (shape.HaveProcessObj)
                {
                    if (!CreateUnitBySubProcess)
                    {
                        node = GetNodeByShapeType(shape);
                    }
                    else
                    {//单独的一点
                        node = shape.Other5 as Transition;//这时只是子流程的模块
                        shape.Other5 = null;
                    }
                }
                if (node != null)//在实际使用过程中不会有线id（主要是点大的图中顶和线的交接处会出现）
                {
                    #region 如果是界面粘贴过来的对象的话有时需要重新处理相关联的情况(用的是非方法的粘贴)
                    if (Chart.AppStatic.IsPasteFromString)
                    {
                        // Same fresh-id, register and XML-overlay sequence as for pasted nodes.
                        shape.UpdateNewObjectID();
                        node.Code = shape.ObjectID;
                        AddNodeToNodeContainer(shape, node);
                        if (shape.Other0 != null)
                        {
                            CloneTools.TryProcessXMLToObject(shape.Other0.ToString(), node);
                        }
                        if (AppStatic.CheckUnitID(node.Code, shape.ObjectID))
                        {
                            AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, shape.ObjectID, node.Code);
                            shape.ObjectID = node.Code;
                        }
                        else
                        {//因为该形状节点编号可能以前存在过
                            // Same candidate-id search as for nodes, again checked against both
                            // node and connection ids.
                            int testAddCnt = 1;//
                            string newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);//不能直接更改，因为里面可能会改变shape.Parent
                            while (!AppStatic.CheckUnitID(newIdTest, shape.ObjectID))//"unit_3_2", "EndStart"
                            {
                                newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);
                            }
                            AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, shape.ObjectID, newIdTest);
                            shape.ObjectID = newIdTest;//需要变更形状和业务对象
                            node.Code = newIdTest;
                        }
                        // The link is rebound only after its id is final, then relations are
                        // recomputed.
                        TransitionLink(shape);
                        DocumentModel.UpdateSubRelation(shape);

                        #region 保存XML信息，用于序列化(以后要通过更改模块再更改XML信息)
                        bool isorg = Chart.AppStatic.PauseUndoService;
                        bool isorg2 = PauseOtherChange0;
                        Chart.AppStatic.PauseUndoService = true;
                        PauseOtherChange0 = true;
                        shape.Other0 = CloneTools.TryProcessObjectToXML(node);
                        Chart.AppStatic.PauseUndoService = isorg;
                        PauseOtherChange0 = isorg2;
                        #endregion

                        AfterAutoCheckValid(shape, true);
                    }
                    #endregion
                    #region 保存到文件的重做、恢复
                    else if (Chart.AppStatic.IsRedoing || Chart.AppStatic.IsUndoing)//因为GetNodeByShapeType创建模型的过程中会执行AddElement方法，所以才有这个判断，其他类似的指令也类似
                    {
                        // Undo/redo replay without a uniqueness search, as for nodes; unlike the
                        // node path, connectors are not rebound here.
                        shape.UpdateNewObjectID();
                        node.Code = shape.ObjectID;
                        AddNodeToNodeContainer(shape, node);
                        if (shape.Other0 != null)
                        {
                            CloneTools.TryProcessXMLToObject(shape.Other0.ToString(), node);
                        }
                        AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, shape.ObjectID, node.Code);
                        shape.ObjectID = node.Code;
                    }
                    #endregion
                    #region 正常加载操作
                    else
                    {//创建模型时绑定模型编号
                        #region 初始化连线对象的时候需要用到的临时变量
                        string strShapeBitFlowDefault = "";
                        bool shapeBitFlowChanged = false;
                        #endregion

                        //如果初始化的形状有对应的工作流节点信息，把xml信息记录在反序列化出来的unit对象上
                        strShapeBitFlowDefault = GetShapeElementsInitXml(node, shape);
                        if (!string.IsNullOrEmpty(strShapeBitFlowDefault))
                        {
                            //如果是加载信息的话需要更新一部分信息，主要是形状和业务对象关联的编码部分需要更新
                            CloneTools.TryProcessXMLToObject(strShapeBitFlowDefault, node);
                        }

                        //后面用strShapeInitDefault去记录初始化连接对象的东东  
                        //实体与n activity的绑定代码
                        shapeBitFlowChanged = SetShapeElementsInit(node, shape);

                        //如果从画布上创建节点时，有两种情况存在
                        //第一次建立时模块与形状的编码一致，后面产生变动时造成不一致问题(图像中Text对应的是Unit中name的一些属性，这一点要说明)
                        //模块和形状的编码不一致，初次建立时码编码时可能会出现不一致的情况
                        //为了区分上面的两种情形，增加了Other0 临时存储节点属性变化时的XML内容，当文本为空且Other0以前存放有XML，此时模块模块中的编码被替换此时，应要用形状的编码
                        //修改模型(用形状id设置业务节点的编码) 
                        if (string.IsNullOrEmpty(strShapeBitFlowDefault) || (!string.IsNullOrEmpty(strShapeBitFlowDefault) && (string.IsNullOrEmpty(node.Code) || (!string.IsNullOrEmpty(node.Code) && AppStatic.FlowChartObject.process.TryGetTransitionByID(node.Code, true) != null))))
                        {
                            //设置关联节点编码
                            //需要变更形状和业务对象
                            if (CreateUnitBySubProcess && node.Code != shape.ObjectID)//就是双击进去的第一次加载的时候
                            {
                                if (node.Container.Nodes.ContainsKey(shape.ObjectID))
                                {//首先获取shape.ObjectID再移除也许会好些
                                    int testAddCnt = 1;//
                                    string newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);//不能直接更改，因为里面可能会改变shape.Parent
                                    while (!AppStatic.CheckUnitID(newIdTest, shape.ObjectID))
                                    {
                                        newIdTest = shape.SetNewObjectID(null, shape.Parent, ref testAddCnt);
                                    }

                                    shape.ObjectID = newIdTest;

                                }
                                AppStatic.UpdateDictionary<string, Node>(node.Container.Nodes, node.Code, shape.ObjectID);
                            }

                            // Reached when there was no initial XML, the XML left the code empty,
                            // or the process already has a transition with that code; the shape id
                            // then replaces the code.
                            node.Code = shape.ObjectID;
                            shapeBitFlowChanged = true;
                        }
                        shape.ObjectID = node.Code;
                        //
                        string strName = node.Names.GetValue();
                        // An empty transition name is left empty and the shape keeps its text;
                        // only a non-empty name overrides the text.
                        if (!string.IsNullOrEmpty(strName))
                        {
                            shape.Text = strName;
                        }
                        //插入集合中
                        AddNodeToNodeContainer(shape, node);

                        #region 保存XML信息，用于序列化(以后要通过更改模块再更改XML信息)
                        //
                        bool isorg = Chart.AppStatic.PauseUndoService;
                        bool isorg2 = PauseOtherChange0;
                        Chart.AppStatic.PauseUndoService = true;
                        PauseOtherChange0 = true;
                        // Re-serializes only when there was no initial XML or binding or code
                        // changed.
                        if (string.IsNullOrEmpty(strShapeBitFlowDefault) || shapeBitFlowChanged)
                        {
                            strShapeBitFlowDefault = CloneTools.TryProcessObjectToXML(node);
                        }
                        shape.Other0 = strShapeBitFlowDefault;
                        Chart.AppStatic.PauseUndoService = isorg;
                        PauseOtherChange0 = isorg2;
                        #endregion

                        if (!CreateUnitBySubProcess)
                        {
                            DocumentModel.UpdateSubRelation(shape);
                            AfterAutoCheckValid(shape, true);
                        }
                    }
                    #endregion
                }

                // The connection's line type, not a node type, is checked against the waiting
                // list.
                if (!CreateUnitBySubProcess)
                    CheckAndShowWaitForAsynDialog(shape.FlowLineType);
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// 在Connector拖动并且拖动结束时会执行该事件
        /// </summary>
        /// <param name="link"></param>
        private void AfterConnectLink(IConnection link)
        {
            // After a connector drag ends, the link's existing container entry is refreshed. A
            // link that is not a FlowCharConnectBase is passed as null.
            UpdateNodeToNodeContainer(link as FlowCharConnectBase);
        }

        #region 因为在拖动子流程到画布上的时候当下图页面的默认转移节点编码自动生成ObjectID=shape的MasterDrawingID属性
        /// <summary>
        /// 检查并且弹确认窗口
        /// </summary>
        /// <param name="nodeType"></param>
        private void CheckAndShowWaitForAsynDialog(string nodeType)
        {
            // ElementWaitForAsyn is the element waiting for its dialog, and ElementWaitForAsynList
            // holds the types still expected. Each matching add removes one occurrence: with [A,
            // A, B], adding A leaves [A, B], and two more adds are needed before the element is
            // selected and the dialog is shown.
            if (ElementWaitForAsyn != null)
            {
                if (ElementWaitForAsynList.Contains(nodeType))
                {
                    ElementWaitForAsynList.Remove(nodeType);
                    if (ElementWaitForAsynList.Count == 0)
                    {
                        DocumentModel.SelectionService.Select(ElementWaitForAsyn, SelectionMode.Normal);
                        OperationResult.Do(ShapeElementsChange_AddShowDialig(), ShapeElementsChange_AddShowDialig_a);//缓存过慢影响了界面的流畅性(从而导致流程属性也要缓慢加载) 
                        ElementWaitForAsyn = null;
                        // The list is replaced rather than cleared, which resets the waiting state
                        // for the next element.
                        ElementWaitForAsynList = new List<string>();
                    }
                }
            }
        }
        #endregion

        #region 子流程创建完毕后的确认框
        /// <summary>
        /// Wraps a pass-through function in a background operation; its result is handed to
        /// ShapeElementsChange_AddShowDialig_a.
        /// </summary>
        private IOperationResult<VoidResult> ShapeElementsChange_AddShowDialig()
        {
            return OperationResult.InBackground(ShapeElementsChange_AddShowDialig_b);
        }
        private void ShapeElementsChange_AddShowDialig_a(VoidResult args)
        {
            //弹双击或者两种效果窗口
            //这种情况一般对应从别的地方拖动过来的新增加节点，以及双击打开
            if (AppStatic.CurrentOneObjectCount <= 1)
            {
                ObjectPropertyGuideAdd();
            }
        }
        private VoidResult ShapeElementsChange_AddShowDialig_b(object objArgs)
        {
            // Does no work; it only wraps the argument so the callback runs after the background
            // step.
            return new VoidResult(objArgs);
        }
        #endregion

        /// <summary>
        /// 形状节点移除函数
        /// </summary>
        /// <param name="item"></param>
        private void ShapeElementsChange_Delete(object item)
        {
            // Deletion looks the model object up by the shape's id. A missing model object means
            // nothing happens.
            Process.Process process = AppStatic.FlowChartObject.process;
            if (item is FlowChartNodeBase)
            {
                FlowChartNodeBase shape = item as FlowChartNodeBase;
                #region OtherChange 注意当正在existing时,该部分代码不执行
                if (shape.HaveProcessObj)
                {
                    Unit node = process.TryGetUnitByID(shape.ObjectID, true);
                    if (node != null)
                    {
                        // Other0 is filled only when empty, capturing the model's state before
                        // removal. The undo path of ShapeElementsChange_Add rebuilds the node from
                        // Other0.
                        if (shape.Other0 == null)//在借助自动更改ID的时候不一定会执行
                        {//如果节点节点属性已经初始化过了不用更改
                            string xmlDefaultInfo2 = CloneTools.TryProcessObjectToXML(node);
                            // During undo/redo the undo service is also paused for this write. In
                            // a normal delete only PauseOtherChange0 is set.
                            if (Chart.AppStatic.IsRedoing || Chart.AppStatic.IsUndoing)
                            {
                                bool oldIsDoOrUndoValue11 = Chart.AppStatic.PauseUndoService;
                                bool oldIsDoOrUndoValue22 = PauseOtherChange0;
                                Chart.AppStatic.PauseUndoService = true;
                                PauseOtherChange0 = true;
                                shape.Other0 = xmlDefaultInfo2;
                                Chart.AppStatic.PauseUndoService = oldIsDoOrUndoValue11;
                                PauseOtherChange0 = oldIsDoOrUndoValue22;
                            }
                            else
                            {
                                bool oldIsDoOrUndoValue22 = PauseOtherChange0;
                                PauseOtherChange0 = true;
                                shape.Other0 = xmlDefaultInfo2;
                                PauseOtherChange0 = oldIsDoOrUndoValue22;
                            }
                        }
                        // Removal follows the XML capture, so the captured state is taken while
                        // the node is still registered.
                        RemoveNodeFromNodeContainer(node, shape);
                        // Validation runs only for normal deletes, never during undo or redo.
                        if (!Chart.AppStatic.IsRedoing)
                        {//恢复重做形状时不用变更业务对象，因为ActivityNode类型是以ObjectID为主排序的
                            if (!Chart.AppStatic.IsUndoing)
                            {
                                AfterAutoCheckValid(shape, false);
                            }
                        }
                    }
                }
                #endregion
            }
            else if (item is FlowCharConnectBase)
            {
                FlowCharConnectBase link = item as FlowCharConnectBase;

                #region OtherChange 注意当正在existing时,该部分代码不执行
                if (link.HaveProcessObj)
                {
                    // Connections are looked up among the process transitions by the link's id.
                    Transition node = process.TryGetTransitionByID(link.ObjectID, true);
                    if (node != null)
                    {
                        // As for nodes, existing Other0 XML is kept and only an empty one is
                        // filled from the model.
                        if (link.Other0 == null)
                        {//如果节点节点属性已经初始化过了不用更改
                            string xmlDefaultInfo2 = CloneTools.TryProcessObjectToXML(node);
                            if (Chart.AppStatic.IsRedoing || Chart.AppStatic.IsUndoing)
                            {
                                bool oldIsDoOrUndoValue11 = Chart.AppStatic.PauseUndoService;
                                bool oldIsDoOrUndoValue22 = PauseOtherChange0;
                                Chart.AppStatic.PauseUndoService = true;
                                PauseOtherChange0 = true;
                                link.Other0 = xmlDefaultInfo2;
                                Chart.AppStatic.PauseUndoService = oldIsDoOrUndoValue11;
                                PauseOtherChange0 = oldIsDoOrUndoValue22;
                            }
                            else
                            {
                                bool oldIsDoOrUndoValue22 = PauseOtherChange0;
                                PauseOtherChange0 = true;
                                link.Other0 = xmlDefaultInfo2;
                                PauseOtherChange0 = oldIsDoOrUndoValue22;
                            }
                        }
                        // The transition is detached by RemoveTransitionNode before its container
                        // entry is removed.
                        RemoveTransitionNode(node);
                        RemoveNodeFromNodeContainer(node);
                        if (!Chart.AppStatic.IsRedoing)
                        {//恢复重做过过程不执行，其他过程执行
                            // As for nodes, validation follows only a normal delete.
                            if (!Chart.AppStatic.IsUndoing)
                            {
                                AfterAutoCheckValid(link, false);
                            }
                        }
                    }
                }
                #endregion
            }
        }
    }
}
