/*
 * Turns a workflow process model, a container of units and transitions, into a laid-out flow
 * chart. The chart is returned either as a diagram XML string (GetCharByProcess) or as shapes
 * added to the live designer page inside a sub-process (AddNodeByProcess). Both paths use a
 * private ChartProcess in a fixed order: InitChart builds a graph of ChartNode and ChartLine
 * objects from the model, then CalculateLocation walks that graph depth first and places each
 * shape. Only after that do GetProcessXml or AddNodeToDocument emit the result. Transitions
 * missing a source or target are removed from their model container during output, and UpdatedUnit
 * reports that this happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.Connections;
using VALRELIO.Workflow.Chart.Drawing.UI;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Parsers;

namespace VALRELIO.Workflow.Designer
{
    public class ProcessChartParse
    {
        /// <summary>
        /// Builds the graph for the whole container with no parent node, places every shape
        /// starting from the first start event, and serialises the result to diagram XML. Top-level
        /// nodes have no Parent, so their items carry no ParentNodeID attribute.
        /// </summary>
        public string GetCharByProcess(INodeContainer nodeContainer, string strXml)
        {
            try
            {
                ChartProcess mainProcess = new ChartProcess();

                mainProcess.InitChart(nodeContainer);
                mainProcess.CalculateLocation(mainProcess);

                return mainProcess.GetProcessXml();
            }
            catch
            {
                // Any exception during build, layout or serialisation ends up here. strXml is
                // escaped first so that quotes, backslashes or line breaks in it cannot end the
                // JavaScript string literal early.
                HtmlPage.TryEval(string.Format("ShowSilverlightError(\"加载初始化XML出错：{0}\");", EscapeScriptString(strXml)));
            }
            // Null is the failure result; callers get it only after the script error call above.
            return null;
        }

        private static string EscapeScriptString(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    default:
                        if (c < 0x20 || c == '\u2028' || c == '\u2029' || c == '<' || c == '>')
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Lays out the contents of nodeContainer inside the sub-process shape processElem and adds
        /// them to the current page. It returns true on success, and sets bUpdateXml when
        /// transitions with a missing end were removed from the model.
        /// </summary>
        public bool AddNodeByProcess(INodeContainer nodeContainer, SubProcessBase processElem, string strXml, ref bool bUpdateXml)
        {
            bool return_Result = false;

            // Both this flag and CreateObjectType are global settings that stay changed only while
            // the shapes are created. They are put back after the try/catch, which still runs when
            // the catch swallows an error.
            AppStatic.DesignerModel.CreateUnitBySubProcess = true;

            int createObjectType = VALRELIO.Workflow.Chart.AppStatic.CreateObject.CreateObjectType;
            VALRELIO.Workflow.Chart.AppStatic.CreateObject.CreateObjectType = 1;
            try
            {
                ChartProcess mainProcess = new ChartProcess();

                // A root ChartNode stands for processElem, so every created node and line gets a
                // non-null Parent. InitFirstNode uses the parent's Location and Size to place the
                // first shape inside the sub-process, and AddNodeToDocument reads Parent.ID
                // without a null check.
                mainProcess.InitChart(nodeContainer, new ChartNode { ID = processElem.ObjectID, Location = processElem.Location.ToString(), Size = processElem.Size.ToString() });
                mainProcess.CalculateLocation(mainProcess);
                mainProcess.AddNodeToDocument();

                // Only AddNodeToDocument can set UpdatedUnit on this path, because GetProcessXml
                // is not called here.
                bUpdateXml = mainProcess.UpdatedUnit;
                
                // Runs after the children are on the page, so the sub-process can be sized against
                // them before the page is refreshed.
                processElem.SetSizeByMinRectangle(false);
                AppStatic.DocumentModel.Page.UpdateIfDirty();
                return_Result = true;
            }
            catch
            {
                // On failure the method still restores the global settings and returns false; the
                // message only reports strXml.
                AppStatic.DocumentModel.UI.ShowMessage(string.Format("加载初始化XML出错：{0}", strXml));
            }
            AppStatic.DesignerModel.CreateUnitBySubProcess = false;
            VALRELIO.Workflow.Chart.AppStatic.CreateObject.CreateObjectType = createObjectType;

            return return_Result;
        }

        /// <summary>
        /// Shared base for chart nodes and lines. Type holds the element name from ProcessParser,
        /// ID the model Code, Text the model Name, Parent the enclosing container's ChartNode (null
        /// at top level) and Node the model object itself.
        /// </summary>
        private class Chart
        {
            public string Type { get; set; }
            public string ID { get; set; }
            public string Text { get; set; }
            public ChartNode Parent { get; set; }
            public Node Node { get; set; }

            /// <summary>
            /// Each call returns a new lower-case GUID string, used as ids for the document, the
            /// page and each connector.
            /// </summary>
            public string GetGUID()
            {
                return Guid.NewGuid().ToString().ToLower();
            }

            /// <summary>
            /// Strips the fixed namespace prefix from the full type name. For example,
            /// VALRELIO.Workflow.Chart.Diagrams.FlowChartStartEvent becomes
            /// Diagrams.FlowChartStartEvent. The type's full name must start with that prefix.
            /// </summary>
            public string GetTypeName(Type type)
            {
                return type.FullName.Substring("VALRELIO.Workflow.Chart.".Length);
            }
        }

        /// <summary>
        /// Holds the whole graph for one conversion, placement state and the output builders. Every
        /// call to CalculateLocation shown here passes this same instance as mainProcess.
        /// </summary>
        private class ChartProcess : Chart
        {
            private List<ChartNode> listNodes = new List<ChartNode>();
            private List<ChartLine> listLines = new List<ChartLine>();
            /// <summary>
            /// The first StartEvent found during InitChart that is not itself a container. The
            /// top-level CalculateLocation call starts from it.
            /// </summary>
            private ChartNode startUnit;
            private ProcessParser ppraser = new ProcessParser();
            /// <summary>
            /// Maps a container's ChartNode to the shape most recently visited inside it, so the
            /// next chain root in that container is placed to its right. Keys compare by reference,
            /// since Chart defines no equality of its own.
            /// </summary>
            private Dictionary<Chart, FlowChartNodeBase> _dicCurrentNodes = null;
            private bool _updatedUnit = false;
            /// <summary>
            /// Plays the same role as the dictionary entries, but for nodes whose Parent is null.
            /// </summary>
            private FlowChartNodeBase _currentNode = null;

            /// <summary>
            /// Null or empty input comes back unchanged. '&amp;' is replaced first so the
            /// ampersands of the entities added afterwards are not escaped again. For example,
            /// a&lt;b becomes a&amp;lt;b.
            /// </summary>
            private string EscapeXml(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                return value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
            }

            /// <summary>
            /// Linear search that returns the first line with this ID, or null. It lets a
            /// transition seen from several places share one ChartLine.
            /// </summary>
            private ChartLine TryGetLineById(string id)
            {
                for (int i = 0; i < listLines.Count; i++)
                {
                    if (listLines[i].ID == id)
                    {
                        return listLines[i];
                    }
                }
                return null;
            }

            private ChartNode TryGetNodeById(string id)
            {
                for (int i = 0; i < listNodes.Count; i++)
                {
                    if (listNodes[i].ID == id)
                    {
                        return listNodes[i];
                    }
                }
                return null;
            }

            /// <summary>
            /// Recursively converts a model container into ChartNodes and ChartLines. Each Unit
            /// becomes a node, and its output and input transitions are matched by Code to a shared
            /// ChartLine, so a transition from A to B ends up with Start A and End B whichever unit
            /// is seen first. Nested containers are walked with their own node as parent.
            /// </summary>
            public void InitChart(INodeContainer nodeContainer, ChartNode parentNode = null)
            {
                foreach (string nodeId in nodeContainer.Nodes.Keys)
                {
                    Node item = nodeContainer.Nodes[nodeId];

                    if (item is Unit)
                    {
                        // Only Units become chart nodes; other node kinds apart from Transition
                        // are skipped.
                        ChartNode node = new ChartNode { Type = ppraser.GetElementName(item), ID = item.Code, Text = item.Name, Parent = parentNode, Node = item };
                        Unit unit = item as Unit;
                        for (int i = 0; i < unit.OutputTransitions.Count; i++)
                        {
                            Transition startLine = unit.OutputTransitions[i];
                            // A line created here takes the Parent of the unit that first meets
                            // the transition, which may not be the container holding the
                            // transition itself.
                            ChartLine line = TryGetLineById(startLine.Code);
                            if (line == null)
                            {
                                line = new ChartLine { Type = ppraser.GetElementName(startLine), ID = startLine.Code, Text = startLine.Name, Parent = parentNode, Node = startLine };
                                listLines.Add(line);
                            }
                            line.Start = node;
                            node.ListStartLine.Add(line);
                        }
                        for (int i = 0; i < unit.InputTransitions.Count; i++)
                        {
                            Transition endLine = unit.InputTransitions[i];
                            ChartLine line = TryGetLineById(endLine.Code);
                            if (line == null)
                            {
                                line = new ChartLine { Type = ppraser.GetElementName(endLine), ID = endLine.Code, Text = endLine.Name, Parent = parentNode, Node = endLine };
                                listLines.Add(line);
                            }
                            line.End = node;
                            node.ListEndLine.Add(line);
                        }
                        listNodes.Add(node);

                        // Container units are recursed into instead of being checked for
                        // StartEvent, so startUnit can be a start event nested at any depth,
                        // whichever is enumerated first.
                        if (item is INodeContainer)
                        {
                            InitChart(item as INodeContainer, node);
                        }
                        else if (item is StartEvent && startUnit == null)
                        {
                            startUnit = node;
                        }
                    }
                    else if (item is Transition)
                    {
                        // Transitions listed directly in the container are linked to endpoints
                        // only when those units were already collected. A unit met later links the
                        // same line through its own transition lists.
                        Transition trans = item as Transition;
                        ChartLine line = TryGetLineById(trans.Code);
                        if (line == null)
                        {
                            line = new ChartLine { Type = ppraser.GetElementName(trans), ID = trans.Code, Text = trans.Name, Parent = parentNode, Node = item };
                            listLines.Add(line);
                        }
                        if (trans.Source != null)
                        {
                            ChartNode tmpNode = TryGetNodeById(trans.Source.Code);
                            if (tmpNode != null)
                            {
                                line.Start = tmpNode;
                            }
                        }
                        if (trans.Target != null)
                        {
                            ChartNode tmpNode = TryGetNodeById(trans.Target.Code);
                            if (tmpNode != null)
                            {
                                line.End = tmpNode;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Rectangles of shapes placed by AddLinkNode. GetPointNoNode re-sorts this list in
            /// place and tests candidates against it.
            /// </summary>
            public List<Rectangle2D> ListRect
            {
                get
                {
                    return _listRect;
                }
            }
            private List<Rectangle2D> _listRect = new List<Rectangle2D>();

            /// <summary>
            /// Set when a transition missing a start or end is removed from its model container
            /// during output.
            /// </summary>
            public bool UpdatedUnit
            {
                get { return _updatedUnit; }
                set { _updatedUnit = value; }
            }

            /// <summary>
            /// Places shapes depth first from left to right. With isStart it begins at startUnit,
            /// and then places every remaining root that has no incoming line. isNoLastNode means
            /// currentUnit starts a chain and is positioned by InitFirstNode; otherwise AddLinkNode
            /// has already positioned it. A missing start event leaves everything unplaced.
            /// </summary>
            public void CalculateLocation(ChartProcess mainProcess, bool isStart = true, bool isNoLastNode = true, ShapeTypeName shapeCreate = null, FlowChartNodeBase currentNode = null, ChartNode currentUnit = null)
            {
                if (shapeCreate == null)
                {
                    shapeCreate = new ShapeTypeName();
                }
                if (isStart)
                {
                    if (startUnit == null)
                    {
                        return;
                    }
                    currentUnit = startUnit;
                }
                if (currentNode == null)
                {
                    // A shape is created from the element name only when the caller did not pass
                    // one; recursive calls pass the shape already placed by AddLinkNode.
                    currentNode = shapeCreate.GetShapeByTagName(currentUnit.Type);
                }
                currentUnit.Element = currentNode;
                if (isNoLastNode)
                {
                    InitFirstNode(mainProcess, currentNode, currentUnit);
                }
                // Recorded after placement, so the next chain root in the same container is placed
                // to the right of the last node visited there.
                mainProcess.AddCurrentNode(currentUnit.Parent, currentNode);
                for (int i = 0; i < currentUnit.ListStartLine.Count; i++)
                {
                    ChartNode endNode = currentUnit.ListStartLine[i].End;
                    // Lines whose end has not been placed cause placement and recursion. Lines
                    // whose end is already placed, such as merges and loops back, only get a
                    // straight connection. A line with no End is ignored here.
                    if (endNode != null && endNode.IsCalculated)
                    {
                        //汇聚线或回退线：结束节点已定位，只连线，不再定位和递归
                        ChartLine line = currentUnit.ListStartLine[i];
                        currentUnit.ListStartPortID.Add("right");
                        endNode.ListEndPortID.Add("left");
                        List<Vector2D> listPoint = new List<Vector2D>();
                        // The straight segment runs from the middle of this shape's right edge to
                        // the middle of the target's left edge. With this shape at (30, 80) and
                        // size (100, 50), it starts at (130, 105).
                        listPoint.Add(new Vector2D(currentNode.Location.X + currentNode.Size.X, currentNode.Location.Y + currentNode.Size.Y / 2));
                        listPoint.Add(new Vector2D(endNode.Element.Location.X, endNode.Element.Location.Y + endNode.Element.Size.Y / 2));
                        line.Points = new ListVector2DReadOnly(listPoint).ToString();
                        line.StartPortID = "right";
                        line.EndPortID = "left";
                    }
                    else if (endNode != null)
                    {
                        FlowChartNodeBase node = shapeCreate.GetShapeByTagName(endNode.Type);
                        endNode.Element = node;
                        AddLinkNode(mainProcess, currentNode, node, currentUnit, endNode, currentUnit.ListStartLine[i]);
                        // The end shape must be marked as calculated inside AddLinkNode before
                        // this recursion, so a cycle leading back to it takes the connect-only
                        // branch instead of recursing forever.
                        CalculateLocation(mainProcess, false, false, shapeCreate, node, endNode);
                    }
                }
                if (isStart)
                {
                    // isRepeat is never set back to true inside the loop, so a single pass is made
                    // over listNodes. A root placed earlier in that pass is still skipped later,
                    // because IsCalculated is checked for each entry.
                    bool isRepeat = true;
                    while (isRepeat)
                    {
                        isRepeat = false;
                        for (int i = 0; i < listNodes.Count; i++)
                        {
                            // A node counts as a root when it has no incoming lines and no end
                            // port recorded yet. Examples are start events of nested containers or
                            // disconnected units.
                            if (!listNodes[i].IsCalculated && listNodes[i].ListEndLine.Count == 0 && listNodes[i].ListEndPortID.Count == 0)
                            {
                                CalculateLocation(mainProcess, false, true, shapeCreate, null, listNodes[i]);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Positions the first shape of a chain. It goes to the right of the last shape visited
            /// in the same container; inside the container shape when nothing has been visited
            /// there yet; or at StartNodePoint at top level. The result is stored on unit as
            /// strings, and unit is marked calculated.
            /// </summary>
            private void InitFirstNode(ChartProcess mainProcess, FlowChartNodeBase node, ChartNode unit)
            {
                double len = VALRELIO.Workflow.Chart.AppStatic.AutoAddNodeLineLen;
                double _subProcessStartNodePointX = VALRELIO.Workflow.Chart.AppStatic.SubProcessStartNodePointX;
                node.IsBold = true;
                node.FontSize = 12;
                node.Text = unit.Text;
                Element.DrawScaleProperty(node);
                FlowChartNodeBase tmpNode = mainProcess.TryGetCurrentNode(unit.Parent);
                if (tmpNode == null)
                {
                    // With no earlier shape, a nested node with a known parent location is placed
                    // inside the parent. Otherwise the global start point is used, which covers
                    // the top level and containers whose own location has not been set yet.
                    if (unit.Parent == null || string.IsNullOrEmpty(unit.Parent.Location))
                    {
                        node.Location = (Vector2D)VALRELIO.Workflow.Chart.AppStatic.StartNodePoint;
                    }
                    else
                    {
                        Vector2D point = Vector2D.Parse(unit.Parent.Location);
                        Vector2D size = Vector2D.Parse(unit.Parent.Size);
                        // Vertically centred in the parent. With the parent at (100, 50), size
                        // (400, 200) and a node 50 high, y = 50 + 100 - 25 = 125; x is the
                        // parent's X plus SubProcessStartNodePointX.
                        node.Location = new Vector2D(point.X + _subProcessStartNodePointX, point.Y + size.Y / 2 - node.Size.Y / 2);
                    }
                }
                else if (tmpNode is SubProcessBase)
                {
                    // When the last visited shape is a sub-process, the new node is placed inside
                    // its left side and centred on it, not to its right.
                    node.Location = new Vector2D(tmpNode.Location.X + _subProcessStartNodePointX, tmpNode.Location.Y + tmpNode.Size.Y / 2 - node.Size.Y / 2);
                }
                else
                {
                    // Placed one line length to the right and centred vertically. With the
                    // previous shape at (30, 80) and size (100, 50), a length of 60 and a node 50
                    // high, the result is (190, 80).
                    node.Location = new Vector2D(tmpNode.Location.X + tmpNode.Size.X + len, tmpNode.Location.Y + tmpNode.Size.Y / 2 - node.Size.Y / 2);
                }
                unit.Location = node.Location.ToString();
                unit.Size = node.Size.ToString();

                unit.IsCalculated = true;
            }

            /// <summary>
            /// Returns the last shape visited in the given container: _currentNode for null, or
            /// null when the container has none yet. It also creates the dictionary on first use,
            /// which AddCurrentNode relies on before it calls ContainsKey.
            /// </summary>
            public FlowChartNodeBase TryGetCurrentNode(Chart parentNode)
            {
                if (_dicCurrentNodes == null)
                {
                    _dicCurrentNodes = new Dictionary<Chart, FlowChartNodeBase>();
                }
                if (parentNode == null)
                {
                    return _currentNode;
                }
                if (!_dicCurrentNodes.ContainsKey(parentNode))
                {
                    return null;
                }
                return _dicCurrentNodes[parentNode];
            }

            /// <summary>
            /// Records node as the latest shape visited in parentNode's container, replacing any
            /// earlier entry. Every branch ends with the dictionary entry set to node.
            /// </summary>
            public void AddCurrentNode(Chart parentNode, FlowChartNodeBase node)
            {
                if (parentNode == null)
                {
                    _currentNode = node;
                    return;
                }
                // This call must come first, because it creates _dicCurrentNodes when it is still
                // null.
                if (TryGetCurrentNode(parentNode) == null)
                {
                    if (_dicCurrentNodes.ContainsKey(parentNode))
                    {
                        _dicCurrentNodes[parentNode] = node;
                    }
                    else
                    {
                        _dicCurrentNodes.Add(parentNode, node);
                    }
                }
                else
                {
                    _dicCurrentNodes[parentNode] = node;
                }
            }

            /// <summary>
            /// Places endNode to the right of startNode, moving it down past already placed
            /// rectangles. It marks endUnit as calculated, records right/left port ids on both
            /// units, adds the rectangle to ListRect, and stores a straight two-point route on
            /// line.
            /// </summary>
            private void AddLinkNode(ChartProcess mainProcess, FlowChartNodeBase startNode, FlowChartNodeBase endNode, ChartNode startUnit, ChartNode endUnit, ChartLine line)
            {
                double len = VALRELIO.Workflow.Chart.AppStatic.AutoAddNodeLineLen;
                DrawImageDirection direct = DrawImageDirection.Down;
                object[] param = new object[] { true };
                endNode.IsBold = true;
                endNode.FontSize = 12;
                endNode.Text = endUnit.Text;
                Element.DrawScaleProperty(endNode);
                // Starting position before overlap avoidance. With the start shape at (30, 80) and
                // size (100, 50), a line length of 60 and an end shape 50 high, the candidate is
                // (190, 80).
                double x = startNode.Location.X + startNode.Size.X + len;
                double y = startNode.Location.Y + startNode.Size.Y / 2 - endNode.Size.Y / 2;
                Rectangle2D r2d = new Rectangle2D(x, y, endNode.Size.X, endNode.Size.Y);
                // With direction Down, only Y changes, in steps of movePoint.Y (20), until no
                // placed rectangle has a corner inside the candidate.
                GetPointNoNode(mainProcess, ref r2d, new Point(x, y), new Size(10, 10), new Point(20, 20), direct);
                endNode.Location = r2d.Location;
                endUnit.Location = endNode.Location.ToString();
                endUnit.Size = endNode.Size.ToString();
                endUnit.IsCalculated = true;
                if (VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd != null)
                {
                    VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd(endNode, param);
                }

                string startPosition = "";
                string endPosition = "";
                List<Vector2D> listPoint = new List<Vector2D>();
                Vector2D tmpPoint = new Vector2D(startNode.Location.X + startNode.Size.X, startNode.Location.Y + startNode.Size.Y / 2);
                listPoint.Add(tmpPoint);
                tmpPoint = new Vector2D(endNode.Location.X, endNode.Location.Y + endNode.Size.Y / 2);
                listPoint.Add(tmpPoint);
                startPosition = "right";
                endPosition = "left";

                // Port ids are appended in the order lines are processed; GetProcessXml later
                // pairs them with lines by index.
                if (startUnit != null)
                {
                    startUnit.ListStartPortID.Add(startPosition);
                }
                endUnit.ListEndPortID.Add(endPosition);
                // Only shapes placed here enter ListRect; chain roots placed by InitFirstNode are
                // not added.
                mainProcess.ListRect.Add(new Rectangle2D(endNode.Location, endNode.Size));
                if (line != null)
                {
                    line.Points = new ListVector2DReadOnly(listPoint).ToString();
                    line.StartPortID = startPosition;
                    line.EndPortID = endPosition;
                }
            }

            /// <summary>
            /// Moves refRect along the main axis of direct until no rectangle in ListRect has any
            /// of its four corners inside it. The rectangles are checked in order of their far edge
            /// on that axis, so a rectangle further along is checked after the candidate has passed
            /// nearer ones.
            /// </summary>
            private void GetPointNoNode(ChartProcess mainProcess, ref Rectangle2D refRect, Point point, Size roundSize, Point movePoint, DrawImageDirection direct)
            {
                List<Rectangle2D> listRect = mainProcess.ListRect;
                if (direct == DrawImageDirection.Right || direct == DrawImageDirection.Left)
                {
                    listRect.Sort(GetPointNoNode_SortX);
                }
                else
                {
                    listRect.Sort(GetPointNoNode_SortY);
                }

                for (int i = 0; i < listRect.Count; i++)
                {
                    Rectangle2D r2d = listRect[i];
                    // Each pass moves the candidate by one step, and the test is repeated for the
                    // same rectangle until all four of its corners lie outside.
                    while (refRect.Contains(new Vector2D(r2d.X, r2d.Y)) || refRect.Contains(new Vector2D(r2d.X + r2d.Size.X, r2d.Y)) || refRect.Contains(new Vector2D(r2d.X, r2d.Y + r2d.Size.Y)) || refRect.Contains(new Vector2D(r2d.X + r2d.Size.X, r2d.Y + r2d.Size.Y)))
                    {
                        if (direct == DrawImageDirection.Right || direct == DrawImageDirection.Left)
                        {
                            refRect.X += movePoint.X;
                        }
                        else
                        {
                            refRect.Y += movePoint.Y;
                        }
                    }
                }
            }

            /// <summary>
            /// Orders rectangles by right edge, X + width; equal edges compare as 0.
            /// </summary>
            private int GetPointNoNode_SortX(Rectangle2D u, Rectangle2D v)
            {
                if (u.X + u.Size.X == v.X + v.Size.X)
                {
                    return 0;
                }

                if (u.X + u.Size.X < v.X + v.Size.X)
                {
                    return -1;
                }
                return 1;
            }

            /// <summary>
            /// Orders rectangles by bottom edge, Y + height. For example, (Y 80, height 50) has
            /// bottom 130 and sorts after (Y 100, height 20) with bottom 120.
            /// </summary>
            private int GetPointNoNode_SortY(Rectangle2D u, Rectangle2D v)
            {
                if (u.Y + u.Size.Y == v.Y + v.Size.Y)
                {
                    return 0;
                }

                if (u.Y + u.Size.Y < v.Y + v.Size.Y)
                {
                    return -1;
                }
                return 1;
            }

            /// <summary>
            /// Builds a diagram document with a single page. Node items come first, each carrying
            /// connector items with new GUIDs. Line items follow and refer to those connectors by
            /// ref, so node output must come before line output. It expects CalculateLocation to
            /// have set Element, Location and Size on each node.
            /// </summary>
            public string GetProcessXml()
            {
                string strXml = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><Root type=\"Diagrams.Document\" id=\"" + GetGUID() + "\"><Pages><Item type=\"Diagrams.Page\" id=\"" + GetGUID() + "\" Name=\"Page 1\">";
                String endXml = "</Item></Pages></Root>";
                String strShapesHeader = "<Shapes>";
                String strShapesFooter = "</Shapes>";
                // The Shapes wrapper is written only when there is something to put in it;
                // otherwise the page element closes empty.
                if (listNodes.Count > 0 || listLines.Count > 0)
                {
                    strXml += strShapesHeader;
                    endXml = strShapesFooter + endXml;
                }
                String strLine = "";
                new ShapeTypeName();
                for (int i = 0; i < listNodes.Count; i++)
                {
                    FlowChartNodeBase node = listNodes[i].Element;
                    //<Item type="Diagrams.FlowChartStartEvent" id="3cbbf6c8-9a45-4e5b-82da-458c5ae80886" FlowNodeType="StartEvent" Text="开始09" Location="30, 80" Size="100, 50">
                    strLine += "<Item type=\"" + GetTypeName(node.GetType()) + "\"" +
                               " id=\"" + EscapeXml(listNodes[i].ID) + "\"" +
                               " FlowNodeType=\"" + node.FlowNodeType + "\"" +
                               " Text=\"" + EscapeXml(listNodes[i].Text) + "\"" +
                               " Location=\"" + listNodes[i].Location + "\"" +
                               " Size=\"" + listNodes[i].Size + "\"" +
                               (listNodes[i].Parent != null ? " ParentNodeID=\"" + EscapeXml(listNodes[i].Parent.ID) + "\"" : "");
                    // Sub-process and pool shapes carry their header settings as extra attributes,
                    // read from the newly created shape objects.
                    if (node is FlowChartSubProcess)
                    {
                        FlowChartSubProcess sp = node as FlowChartSubProcess;
                        strLine += " HeaderWidth=\"" + sp.HeaderWidth + "\"";
                    }
                    else if (node is FlowChartPool)
                    {
                        FlowChartPool pool = node as FlowChartPool;
                        strLine += " NeedHeader=\"" + pool.NeedHeader + "\"" +
                                   " HeaderWidth=\"" + pool.HeaderWidth + "\"" +
                                   " HeaderDirection=\"" + pool.HeaderDirection + "\"" +
                                   " TextPlacement=\"" + pool.TextPlacement + "\"";
                    }
                    // A node with no lines is written as a self-closing item without a Connectors
                    // element.
                    if (listNodes[i].ListStartLine.Count == 0 && listNodes[i].ListEndLine.Count == 0)
                    {
                        strLine += "/>";
                    }
                    else
                    {
                        strLine += "><Connectors>";
                        //输出线
                        for (int j = 0; j < listNodes[i].ListStartLine.Count; j++)
                        {
                            // The connector id is stored on the line so the line's own item,
                            // written later, can refer to it.
                            listNodes[i].ListStartLine[j].StartConnectorID = GetGUID();
                            // Port ids are paired with lines by index, and a line beyond the
                            // recorded ports gets no connector. Every start port recorded here is
                            // "right" and every end port is "left", so pairing by index gives the
                            // same text whichever line an entry came from.
                            if (listNodes[i].ListStartPortID.Count > j)
                            {
                                strLine += "<Item type=\"Connections.Connector\"" +
                                           " id=\"" + listNodes[i].ListStartLine[j].StartConnectorID + "\"" +
                                           " Master=\"" + EscapeXml(listNodes[i].ID) + "\"" +
                                           " MasterPortID=\"" + listNodes[i].ListStartPortID[j] + "\"" +
                                           " Slave=\"" + EscapeXml(listNodes[i].ListStartLine[j].ID) + "\"" +
                                           " SlavePortID=\"start\" />";
                            }
                        }
                        //输入线
                        for (int j = 0; j < listNodes[i].ListEndLine.Count; j++)
                        {
                            if (listNodes[i].ListEndPortID.Count > j)
                            {
                                listNodes[i].ListEndLine[j].EndConnectorID = GetGUID();
                                strLine += "<Item type=\"Connections.Connector\"" +
                                           " id=\"" + listNodes[i].ListEndLine[j].EndConnectorID + "\"" +
                                           " Master=\"" + EscapeXml(listNodes[i].ID) + "\"" +
                                           " MasterPortID=\"" + listNodes[i].ListEndPortID[j] + "\"" +
                                           " Slave=\"" + EscapeXml(listNodes[i].ListEndLine[j].ID) + "\"" +
                                           " SlavePortID=\"end\" />";
                            }
                        }
                        strLine += "</Connectors>";
                        strLine += "</Item>";
                    }
                }
                // Lines missing an endpoint are deleted from their model container, not written,
                // and UpdatedUnit is set. The ContainsKey check stops a second removal.
                for (int i = 0; i < listLines.Count; i++)
                {
                    if (listLines[i].Start == null || listLines[i].End == null)
                    {
                        if (listLines[i].Node.Container.Nodes.ContainsKey(listLines[i].Node.Code))
                        {
                            listLines[i].Node.Container.RemoveNode(listLines[i].Node);
                            UpdatedUnit = true;
                        }
                    }
                    else
                    {
                        // Lines use a fixed connection item type and take their route from the
                        // Points string set during layout.
                        strLine += "<Item type=\"Diagrams.FlowCharConnectBase\"" +
                                   " id=\"" + EscapeXml(listLines[i].ID) + "\"" +
                                   " Points=\"" + listLines[i].Points + "\"" +
                                   (listLines[i].Parent != null ? " ParentNodeID=\"" + EscapeXml(listLines[i].Parent.ID) + "\"" : "");
                        strLine += "><Connectors>";
                        if (listLines[i].Start != null)
                        {
                            string startLineID = "";
                            // Scans the start node's outgoing list only to check that this line is
                            // in it; the ref used is the connector id stored on the line itself.
                            for (int k = 0; k < listLines[i].Start.ListStartLine.Count; k++)
                            {
                                if (listLines[i].Start.ListStartLine[k] == listLines[i])
                                {
                                    startLineID = listLines[i].StartConnectorID;
                                    break;
                                }
                            }
                            strLine += "<Item type=\"Connections.Connector\" ref=\"" + startLineID + "\" />";
                        }
                        if (listLines[i].End != null)
                        {
                            string endLineID = "";
                            for (int k = 0; k < listLines[i].End.ListEndLine.Count; k++)
                            {
                                if (listLines[i].End.ListEndLine[k] == listLines[i])
                                {
                                    endLineID = listLines[i].EndConnectorID;
                                    break;
                                }
                            }
                            strLine += "<Item type=\"Connections.Connector\" ref=\"" + endLineID + "\" />";
                        }
                        strLine += "</Connectors>";
                        strLine += "</Item>";
                    }
                }
                return (strXml + strLine + endXml);
            }

            /// <summary>
            /// Adds the placed shapes and their connections to the root element of the current
            /// page. Before each element is added, the global SetShapes_BeforeCollectionAdd hook
            /// may veto it by leaving false in outParam[0]. Nodes are added once each, and lines
            /// with a missing end are removed from the model.
            /// </summary>
            public void AddNodeToDocument()
            {
                IAspectService aspectService = AppStatic.DocumentModel.LocalContainer.Resolve<IAspectService>();
                ElementCollection shapes = AppStatic.DocumentModel.PageView.GetRootElement().Shapes;
                // Tracks chart nodes already added, because a node can be reached both as a list
                // entry and as the end of another node's line.
                List<ChartNode> listNodeNo = new List<ChartNode>();
                for (int i = 0; i < listNodes.Count; i++)
                {
                    FlowChartNodeBase element = listNodes[i].Element;
                    object[] param = new object[] { true };
                    object[] outParam = new object[] { true };
                    if (!listNodeNo.Contains(listNodes[i]))
                    {
                        if (VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd != null)
                        {
                            VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd(element, outParam);
                        }
                        // A rejected node is skipped together with all of its outgoing lines.
                        if (outParam.Count() <= 0 || !(bool)outParam[0] ||
                            param.Count() <= 0 || !(bool)param[0])
                        {
                            continue;
                        }
                        // Parent is non-null for every node here, because AddNodeByProcess passes
                        // a root parent to InitChart.
                        element.ParentNodeID = listNodes[i].Parent.ID;
                        element.Other5 = listNodes[i].Node;
                        shapes.Add(element);
                        listNodeNo.Add(listNodes[i]);
                    }
                    for (int j = 0; j < listNodes[i].ListStartLine.Count; j++)
                    {
                        string startPortKey = listNodes[i].ListStartLine[j].StartPortID;
                        // A line with no target is removed from the model instead of being drawn,
                        // and UpdatedUnit is set.
                        if (listNodes[i].ListStartLine[j].End == null)
                        {
                            if (listNodes[i].ListStartLine[j].Node.Container.Nodes.ContainsKey(listNodes[i].ListStartLine[j].Node.Code))
                            {
                                listNodes[i].ListStartLine[j].Node.Container.RemoveNode(listNodes[i].ListStartLine[j].Node);
                                UpdatedUnit = true;
                            }
                            continue;
                        }
                        FlowChartNodeBase endElement = listNodes[i].ListStartLine[j].End.Element;
                        string endPortKey = listNodes[i].ListStartLine[j].EndPortID;
                        // The connection object is created through the start shape's
                        // IAutoConnectable aspect and kept on the ChartLine.
                        IConnection line = aspectService.GetAspect<IAutoConnectable>(element).CreateConnection();
                        listNodes[i].ListStartLine[j].Element = line as FlowCharConnectBase;
                        if (VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd != null)
                        {
                            VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd(line, outParam);
                        }
                        if (outParam.Count() <= 0 || !(bool)outParam[0] ||
                            param.Count() <= 0 || !(bool)param[0])
                        {
                            continue;
                        }
                        line.ParentNodeID = listNodes[i].ListStartLine[j].Parent.ID;
                        listNodes[i].ListStartLine[j].Element.Other5 = listNodes[i].ListStartLine[j].Node;
                        shapes.Add(line);
                        // The target shape is added the first time a line reaches it, unless it
                        // was already added as a list entry.
                        if (!listNodeNo.Contains(listNodes[i].ListStartLine[j].End))
                        {
                            if (VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd != null)
                            {
                                VALRELIO.Workflow.Chart.AppStatic.SetShapes_BeforeCollectionAdd(endElement, outParam);
                            }
                            if (outParam.Count() <= 0 || !(bool)outParam[0] ||
                                param.Count() <= 0 || !(bool)param[0])
                            {
                                continue;
                            }
                            endElement.ParentNodeID = listNodes[i].ListStartLine[j].End.Parent.ID;
                            endElement.Other5 = listNodes[i].ListStartLine[j].End.Node;
                            shapes.Add(endElement);
                            listNodeNo.Add(listNodes[i].ListStartLine[j].End);
                        }
                        // Ports are looked up by the "right" and "left" ids chosen during layout
                        // and bound to the line's start and end ports.
                        ConnectionHelper.Connect(element.GetPort(startPortKey), line.StartPort, line);
                        ConnectionHelper.Connect(endElement.GetPort(endPortKey), line.EndPort, line);
                    }
                }
                // Catches lines with no start, which the loop above never visits because it only
                // goes through outgoing lists.
                for (int i = 0; i < listLines.Count; i++)
                {
                    if (listLines[i].Start == null || listLines[i].End == null)
                    {
                        if (listLines[i].Node.Container.Nodes.ContainsKey(listLines[i].Node.Code))
                        {
                            listLines[i].Node.Container.RemoveNode(listLines[i].Node);
                            UpdatedUnit = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Graph node for one Unit. It holds its outgoing and incoming lines, the placed shape,
        /// placement results as Vector2D strings, and the port ids used by each connection. All
        /// four lists are created on first read, so they are never null.
        /// </summary>
        private class ChartNode : Chart
        {
            private List<ChartLine> _listStartLine = null;
            private List<ChartLine> _listEndLine = null;
            private bool _isCalculated = false;
            private string _location = null;
            private List<string> _listStartPortID = null;
            private List<string> _listEndPortID = null;

            public List<ChartLine> ListStartLine
            {
                get
                {
                    if (_listStartLine == null)
                    {
                        _listStartLine = new List<ChartLine>();
                    }
                    return _listStartLine;
                }
            }

            public List<ChartLine> ListEndLine
            {
                get
                {
                    if (_listEndLine == null)
                    {
                        _listEndLine = new List<ChartLine>();
                    }
                    return _listEndLine;
                }
            }

            /// <summary>
            /// Set once the shape has a position. CalculateLocation uses it to connect to a node
            /// without placing it again, and to find unplaced roots.
            /// </summary>
            public bool IsCalculated
            {
                get { return _isCalculated; }
                set { _isCalculated = value; }
            }

            /// <summary>
            /// Set from Vector2D.ToString during layout; InitFirstNode parses the parent's value
            /// back with Vector2D.Parse.
            /// </summary>
            public string Location
            {
                get { return _location; }
                set { _location = value; }
            }

            public string Size { get; set; }

            public FlowChartNodeBase Element { get; set; }

            public List<string> ListStartPortID
            {
                get
                {
                    if (_listStartPortID == null)
                    {
                        _listStartPortID = new List<string>();
                    }
                    return _listStartPortID;
                }
            }

            public List<string> ListEndPortID
            {
                get
                {
                    if (_listEndPortID == null)
                    {
                        _listEndPortID = new List<string>();
                    }
                    return _listEndPortID;
                }
            }
        }

        /// <summary>
        /// Graph edge for one Transition. Start and End are filled in by InitChart, the route and
        /// port ids during layout, and the connector ids during GetProcessXml.
        /// </summary>
        private class ChartLine : Chart
        {
            public ChartNode Start { get; set; }
            public ChartNode End { get; set; }
            public string Points { get; set; }
            public string StartPortID { get; set; }
            public string EndPortID { get; set; }
            public FlowCharConnectBase Element { get; set; }
            /// <summary>
            /// Connector GUIDs written in the owning nodes' items, which this line's item refers to
            /// through ref.
            /// </summary>
            public string StartConnectorID { get; set; }
            public string EndConnectorID { get; set; }
        }
    }
}
