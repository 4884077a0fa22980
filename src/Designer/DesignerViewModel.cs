/*
 * Supplies the designer's option lists: line widths, fonts, solid and gradient fills, quick
 * styles, page orientations, paper sizes and route types. Several of these lists are built lazily
 * on first read from HSV color sweeps. It also runs an auto-save timer whose period comes from a
 * locally stored minute setting, and each tick saves either a process or a template to the
 * database depending on AppStatic.FileType. It talks to the hosting HTML page through
 * HtmlPage.TryInvoke to update tab titles, refresh grids and fetch toolbox styles, and exposes
 * scriptable members the page can call back. It also places default start and end nodes on the
 * page or inside a sub-process container, and an optional AppStatic hook can veto each addition.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Media;
using System.Xml.Linq;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.Connections;
using VALRELIO.Workflow.Chart.Drawing.UI;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Diagrams.UI;
using HtmlPage = VALRELIO.Workflow.Chart.HtmlPage;

namespace VALRELIO.Workflow.Designer
{
	/// <summary>
	/// Contains settings common to all Diagram Designer documents.
	/// </summary>
	public partial class DesignerViewModel : DesignerBaseViewModel
	{
		/// <summary>
		/// Holds the ObjectID of the empty float block that SetProcessErrorNode adds to the page.
		/// </summary>
		string ProcessErrorID = "";
		string strErrorName = "ErrorPng";

		private bool bSetDesignerAnyFullRowHeight;
		private bool NewProcessByDocumentXml_NeedValid;
		public bool HaveInitProcess;
		private bool bPageLoaded;
		private bool bDefaultNodeLoaded;
		private bool pauseOtherChange0;
		private bool pauseOtherChange1;
		private List<string> ObjectPropertyNotContain_List;
		private List<string> ObjectPropertyContainGuide_List;
		private bool _bShowPropertyDialog;
		private ViewDialogBeforeParam ViewDialogBeforeParam;
		private Dictionary<string, string> DicNodeInitXml;
		private Element ElementWaitForAsyn;
		private bool _stopLoadInitXml;
		private bool _createUnitBySubProcess;
		private bool haveRegisterToolTip;
		private List<string> ElementWaitForAsynList = new List<string>();
		private Dictionary<UndoUnit, object[]> ValidateOnUndoServiceCommit_Args = new Dictionary<UndoUnit, object[]>();

		/// <summary>
		/// The stored auto-save setting is assigned through the AutoSaveMinute setter, so a nonzero
		/// value starts the timer during construction and writes the setting straight back to local
		/// config. Views from this assembly are then registered with the tabbed UI's router.
		/// </summary>
		public DesignerViewModel(IContainer container)
			: base(container)
		{
			AutoSaveMinute = GetInitAutoSaveMinute();
			InitList();
			TabbbedUIServiceBase tabUI = UI as TabbbedUIServiceBase;
			tabUI.Router.RegisterViews(typeof(DesignerViewModel).Assembly);
		}

		private void InitList()
		{
			// Widths in pixels, including a half-pixel hairline at the start.
			lineWidths = new List<double> { 0.5, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

			fonts = new List<string>
			{
				"Arial",
				"Arial Black",
				"Arial Narrow",
				"Comic Sans MS",
				"Courier New",
				"Georgia",
				"Lucida Sans Unicode",
				"Times New Roman",
				"Trebuchet MS",
				"Verdana"
			};

			fontSizes = new List<double> { 6, 7, 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
		}

		#region Shapes

		private List<double> lineWidths;

        /// <summary>
		/// Gets a list containing currently supported line widths (in pixels).
		/// </summary>
		public IList<double> LineWidths
		{
			get { return lineWidths; }
		}

		/// <summary>
		/// Gets a list containing currently supported line caps.
		/// </summary>
		public IList<LineCap> Caps
		{
			get { return LineCap.Caps; }
		}

		/// <summary>
		/// Gets a list containing currently supported line patterns.
		/// </summary>
		public IList<LinePattern> LinePatterns
		{
			get { return LinePattern.LinePatterns; }
		}

		private List<FillPattern> fills;

		public List<FillPattern> Fills
		{
			get
			{
				if (fills == null)
				{
					fills = new List<FillPattern>();



					// The first loop adds greys by varying only the third HSV argument from 0 to 1
					// in tenths. Ten additions of 0.1 stay at or below 1.0, so it yields 11 greys,
					// black first.
					for (double h = 0.0; h <= 1.0; h += .1)
					{
						HSVColor hsv = new HSVColor(0.0, 0.0, h);

						fills.Add(new SolidFill(hsv.ToArgb().ToColor()));
					}


					// The outer loop runs only twice (1.0, then 0.7; the next step, 0.4, is below
					// 0.5). Each pass covers 18 hues (0 to 340 in steps of 20), adding 36 colors,
					// so the full list holds 47 fills.
					for (double v = 1.0; v >= 0.5; v -= 0.3)
					{
						for (int h = 0; h < 360; h += 20)
						{
							HSVColor hsv = new HSVColor(h, v, 1.0);

							fills.Add(new SolidFill(hsv.ToArgb().ToColor()));
						}
					}
				}

				return fills;
			}
		}

		private List<string> fonts;

		public List<string> Fonts
		{
			get { return fonts; }
		}

		private List<double> fontSizes;

		public List<double> FontSizes
		{
			get { return fontSizes; }
		}

		#endregion

		#region Fill patterns

		private List<FillPattern> gradientFills;

		public List<FillPattern> GradientFills
		{
			get
			{
				if (gradientFills == null)
				{
					gradientFills = new List<FillPattern>();

					// Each of the 18 hues gives two vertical (90 degree) gradients, a stronger
					// pair and a paler pair, for 36 fills in total.
					for (int h = 0; h < 360; h += 20)
					{
						HSVColor hsv1 = new HSVColor(h, .3, 1.0);
						HSVColor hsv2 = new HSVColor(h, .9, .8);

						gradientFills.Add(new LinearFill(hsv1.ToArgb().ToColor(), hsv2.ToArgb().ToColor(), 90));


						HSVColor hsv3 = new HSVColor(h, .2, 1.0);
						HSVColor hsv4 = new HSVColor(h, .7, .9);

						gradientFills.Add(new LinearFill(hsv3.ToArgb().ToColor(), hsv4.ToArgb().ToColor(), 90));
					}
				}

				return gradientFills;
			}
		}

		private FillPattern transparentFill;

		public FillPattern TransparentFill
		{
			get
			{
				if (transparentFill == null)
				{
					transparentFill = new SolidFill(Colors.Transparent);
				}

				return transparentFill;
			}
		}

		#endregion

		#region Styles

		private List<QuickStyle> styles;

		public List<QuickStyle> Styles
		{
			get
			{
				if (styles == null)
				{
					styles = new List<QuickStyle>();

					// The first three sweeps each produce 12 styles, one every 30 degrees of hue.
					// These are light gradients with black text, deep gradients with white text,
					// and flat saturated fills with black text.
					for (int h = 0; h < 360; h += 30)
					{
						QuickStyle style = new QuickStyle();

						HSVColor hsv1 = new HSVColor(h, .3, 1.0);
						HSVColor hsv2 = new HSVColor(h, .9, .8);

						style.Fill = new LinearFill(hsv1.ToArgb().ToColor(), hsv2.ToArgb().ToColor(), 90);


						HSVColor hsv3 = new HSVColor(h, .5, .8);

						style.Stroke = new SolidFill(hsv3.ToArgb().ToColor());


						style.TextFill = new SolidFill(Colors.Black);

						styles.Add(style);
					}


					for (int h = 0; h < 360; h += 30)
					{
						QuickStyle style = new QuickStyle();

						HSVColor hsv1 = new HSVColor(h, 1.0, 1.0);
						HSVColor hsv2 = new HSVColor(h, 1.0, .2);

						style.Fill = new LinearFill(hsv1.ToArgb().ToColor(), hsv2.ToArgb().ToColor(), 90);


						HSVColor hsv3 = new HSVColor(h, 1.0, .4);

						style.Stroke = new SolidFill(hsv3.ToArgb().ToColor());


						style.TextFill = new SolidFill(Colors.White);

						styles.Add(style);
					}


					for (int h = 0; h < 360; h += 30)
					{
						QuickStyle style = new QuickStyle();


						HSVColor hsv1 = new HSVColor(h, 1.0, 1.0);

						style.Fill = new SolidFill(hsv1.ToArgb().ToColor());


						HSVColor hsv3 = new HSVColor(h, .5, .8);

						style.Stroke = new SolidFill(hsv3.ToArgb().ToColor());


						style.TextFill = new SolidFill(Colors.Black);

						styles.Add(style);
					}


					// The last sweep adds grey gradients that fade from v+0.2 down to v, starting
					// at v=0.5 in steps of 0.1, with a dark grey stroke.
					for (double v = 0.5; v < 0.8; v += 0.1)
					{
						QuickStyle style = new QuickStyle();


						HSVColor hsv1 = new HSVColor(0.0, 0.0, v + 0.2);
						HSVColor hsv2 = new HSVColor(0.0, 0.0, v);

						style.Fill = new LinearFill(hsv1.ToArgb().ToColor(), hsv2.ToArgb().ToColor(), 90);

						style.Stroke = new SolidFill(Colors.DarkGray);
						style.TextFill = new SolidFill(Colors.Black);

						styles.Add(style);
					}
				}

				return styles;
			}
		}

		#endregion

		#region Paging

		/// <summary>
		/// Gets a list containing currently supported measure units.
		/// </summary>
		public IList<MeasureUnit> Units
		{
			get { return MeasureUnit.StandardUnits; }
		}

		public IList<PageOrientation> PageOrientations
		{
			get
			{
				// A new list is returned on every read, so callers never share or mutate a cached
				// instance.
				return new List<PageOrientation>
				{
					PageOrientation.Horizontal,
					PageOrientation.Vertical
				};
			}
		}

		private ObservableCollection<PaperSize> paperSizes;

		public IList<PaperSize> PaperSizes
		{
			get
			{
				if (paperSizes == null)
				{
					// The collection is copied once from the static standard sizes, so edits to it
					// stay local to this view model.
					paperSizes = new ObservableCollection<PaperSize>(PaperSize.StandardSizes);
				}

				return paperSizes;
			}
		}

		#endregion

		#region Connections

		/// <summary>
		/// Gets a list containing currently supported link route types.
		/// </summary>
		public IList<ConnectionRouteType> RouteTypes
		{
			get
			{
				return new List<ConnectionRouteType>
				{
					ConnectionRouteType.Orthogonal,
					ConnectionRouteType.ControlPointsOrthogonal,
					ConnectionRouteType.Ignore,
					ConnectionRouteType.Curve
				};
			}
		}

		#endregion


        string UpdateHtmlTab_NewID = null;
        string UpdateHtmlTab_NewName = null;

		/// <summary>
		/// Created on the first nonzero auto-save period, then reused; later changes only alter its
		/// period or stop it.
		/// </summary>
		private VALRELIO.Workflow.Designer.Common.TimerExpand timerForAutoSave;

		private NameValue _autoSaveMinute;
		public NameValue AutoSaveMinute
		{
			get
			{
				return _autoSaveMinute;
			}
			set
			{
				// In read-only mode the setting is ignored entirely: no timer is started or
				// changed and nothing is written to config.
				if (_autoSaveMinute == value || AppStatic.ReadOnly)
				{
					return;
				}

				_autoSaveMinute = value;
				// Converts minutes to milliseconds. For example, 5 becomes 5 * 60 * 1000 = 300000,
				// which serves as both the first due time and the repeat period.
				long tickTime = long.Parse(_autoSaveMinute.Value.ToString()) * 60 * 1000;
				if (tickTime > 0)
				{
					if (timerForAutoSave == null)
					{
						timerForAutoSave = new VALRELIO.Workflow.Designer.Common.TimerExpand(new TimerCallback(AutoSaveOnTick), null, tickTime, tickTime);
					}
					else
					{
						timerForAutoSave.ChangePeriod(tickTime);
					}
				}
				else
				{
					if (timerForAutoSave != null)
					{
						timerForAutoSave.Stop();
					}
				}

				// Persists the chosen minutes so GetInitAutoSaveMinute restores them the next time
				// the designer starts.
				LocalConfig.SetConfig("AutoSaveMinute", _autoSaveMinute.Value.ToString());
			}
		}

		private NameValue GetInitAutoSaveMinute()
		{
			// Any failure while reading or parsing the stored value falls through to the 5-minute
			// default.
			try
			{
				string autoSaveMinuteText = LocalConfig.GetConfig("AutoSaveMinute");
				return AutoSaveMinutes.FindByValue(int.Parse(autoSaveMinuteText));
			}
			catch
			{
			}
			return AutoSaveMinutes.FindByValue(5);
		}

		/// <summary>
		/// 自动保存
		/// </summary>
		public IList<NameValue> AutoSaveMinutes
		{
			get
			{
				if (_autoSaveMinutes == null)
				{
					_autoSaveMinutes = new List<NameValue>();
					// Index does not match list position (0, 1, 3, 4, 6). The options are: no
					// auto-save, then 1, 5, 10 and 30 minutes.
					_autoSaveMinutes.Add(new NameValue { Name = " 不保存", Value = 0, Index = 0 });
					_autoSaveMinutes.Add(new NameValue { Name = "  1分钟", Value = 1, Index = 1 });
					_autoSaveMinutes.Add(new NameValue { Name = "  5分钟", Value = 5, Index = 3 });
					_autoSaveMinutes.Add(new NameValue { Name = "10分钟", Value = 10, Index = 4 });
					_autoSaveMinutes.Add(new NameValue { Name = "30分钟", Value = 30, Index = 6 });
				}
				return _autoSaveMinutes;
			}
		}
		private IList<NameValue> _autoSaveMinutes;

		private void AutoSaveOnTick(object obj)
		{
			// The timer callback is queued onto the dispatcher, so the save runs on the UI thread.
			Deployment.Current.Dispatcher.BeginInvoke(() =>
			{
				AutoSaveToDataBase();
			});
		}

		private void AutoSaveToDataBase()
		{
			// When saving to the database requires an earlier explicit save, auto-save does
			// nothing until that save has happened.
			if (AppStatic.SaveToDbMustAfterSave && !AppStatic.HaveSavedToDb)
			{
				return;
			}

			// Turns off dialogs before saving, and this method does not turn them back on.
			AppStatic.CanShowDialog = false;


			// FileType "0" saves a process and "1" saves a template. Any other value saves
			// nothing, although dialogs have already been disabled.
			if (AppStatic.FileType == "0")
			{
				if (SaveToDataBaseIsEnabled())
				{
					SaveToDataBaseBack(null);
				}
			}
			else if (AppStatic.FileType == "1")
			{
				if (SaveTemplateToDataBaseIsEnabled())
				{
                    // The template save receives the current template name in slot 0 and leaves
                    // slot 1 null.
                    object[] objs = new object[2];
                    objs[0] = AppStatic.TemplateName;
                    SaveTemplateToDataBase_GetNameBack(objs);
				}
			}
		}

        /// <summary>
        /// 更新标签页的ID和Title
        /// </summary>
        public void UpdateHtmlTab(string strNewID, string strNewName)
        {
            // While a load or a progress display is running, calls without an ID are ignored. This
            // includes the title-only calls made by AfterTitleChange.
            if (AppStatic.IsLoadingObjectToXmlFile || AppStatic.IsLoadingXmlFileToObject || UI.HaveShowProgress)
            {
                if (string.IsNullOrEmpty(strNewID))
                {
                    return;
                }
            }

            if (strNewName != null)
            {
                // The document name is stored without the marker. The asterisk is added only to
                // the text sent to the page; for example, a modified "Flow" is sent as "Flow*".
                this.DocumentModel.DocumentName = strNewName;
                strNewName += this.DocumentModel.IsDocumentModified ? "*" : "";
            }

            // Skips the page call when the ID and the decorated name match the last pair sent, so
            // repeated refreshes cause no extra script calls.
            if (strNewID == UpdateHtmlTab_NewID && strNewName == UpdateHtmlTab_NewName)
            {
                return;
            }
            UpdateHtmlTab_NewID = strNewID;
            UpdateHtmlTab_NewName = strNewName;


            HtmlPage.TryInvoke("UpdateHtmlTab", false, new object[]{strNewID, strNewName});
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        private void ProjectGridRefresh(long newProcessId, long newVersionId)
        {
            HtmlPage.TryInvoke("ProjectGridRefresh", false, new object[]{newProcessId, newVersionId});
        }

        /// <summary>
        /// 流程模板列表的刷新
        /// </summary>
        public void TemplateGridRefresh(long newId)
        {
            HtmlPage.TryInvoke("TemplateRefresh", false, new object[] { newId });
        }

        #region IHtmlAccessPoint 成员

        string JSGetShapeElementsInitXml(string strKey)
        {
            // A null result from the page becomes an empty string.
            object obj = HtmlPage.TryInvoke("JSGetShapeElementsInitXml", false, new object[] { strKey });
            return obj == null ? "" : obj.ToString();
        }

        [ScriptableMember]
        public bool GetDocumentModified()//供 iframe 访问，获取当前文件是否保存过(以避免在某些情况下莫名其妙的显示"DirtyWarning")
        {
            return DocumentModel.IsDocumentModified;
        }

        [ScriptableMember]
        /// <summary>
        /// 供 html 的 js 访问 (保存至数据库)
        /// </summary>
        public void JSSaveToDataBase()
        {
            // Runs the same database save as the toolbar command, for the page's script.
            SaveToDataBase();
        }

        /// <summary>
        /// 获取工具箱的样式
        /// </summary>
        public XElement JSGetStyleXml()
        {
            // The page is asked for style XML for the current module code. A null or empty reply
            // gives null. Otherwise the root's NodePanel child is returned, and malformed XML
            // makes XDocument.Parse throw.
            object obj = HtmlPage.TryInvoke("JSGetStyleXml", false, new object[]{AppStatic.ModuleFullCode});
            if (obj == null || obj.ToString() == "")
            {
                return null;
            }
            else
            {
                XDocument doc = XDocument.Parse(obj.ToString());
                return doc.Root.Element("NodePanel");
            }
        }

        #endregion

        private void AfterTitleChange()
        {
            // Passes a null ID, so it only renames the tab and is dropped while loading is in
            // progress.
            UpdateHtmlTab(null, DocumentModel.DocumentName);
        }

        #region 视图

		[Command]
		public void CloseCommand()
		{
			var tabUI = (TabbbedUIServiceBase)UI;
			if (tabUI.CurrentTab != null)
			{
                // Closes the model of the active tab; CloseCommandIsEnabled performs the same null
                // check so the command is disabled when no tab is open.
                tabUI.CurrentTab.Model.Close();
			}
		}

		public bool CloseCommandIsEnabled()
		{
			var tabUI = (TabbbedUIServiceBase)UI;
			return tabUI.CurrentTab != null;
		}

        [Command]
        public void OutApplication(string sErrorMessage=null)
        {
            // With an empty or null message nothing happens. Otherwise an 800x500 error box is
            // shown, and the host page's close function is called once it is dismissed.
            if (!string.IsNullOrEmpty(sErrorMessage))
            {
                UI.ShowMessage(sErrorMessage, OutApplication_ShowMess_After, true, null, MessageBoxIcon.Error, null, 800d, 500d);
            }
        }

        void OutApplication_ShowMess_After(MessageBoxResult result, object[] objs, string message)
        {
            HtmlPage.TryInvoke("close", false, new object[] { });
        }
		#endregion

        #region MainLayout HanderBut

        /// <summary>
        /// 是否暂停父节点
        /// </summary>
        public bool PauseParentChange
        {
            get
            {
                return _pauseParentChange;
            }
            set
            {
                _pauseParentChange = value;
            }
        }
        bool _pauseParentChange = false;

        #region SetSubProcessNodeByUnit
        // 子流程
        private bool SetSubProcessNodeByUnit(VALRELIO.Workflow.Process.Activities.SubProcess subProcess, SubProcessBase processElem, string strXml, ref bool bUpdateXml)
        {
            ProcessChartParse chartParse = new ProcessChartParse();
            // Both flags are raised only for the duration of AddNodeByProcess and then lowered
            // again. bUpdateXml is passed through by reference so the caller sees whether the
            // parser changed the XML.
            PauseParentChange = true;
            StopLoadInitXml = true;
            bool bSuccess = chartParse.AddNodeByProcess(subProcess, processElem, strXml, ref bUpdateXml);
            PauseParentChange = false;
            StopLoadInitXml = false;
            return bSuccess;
        }
        #endregion

        #endregion

        #region DefaultNode

        public void SetDefaultNode(TextBlockBase pElement = null)
        {
            FlowChartStartEvent startEvent = new FlowChartStartEvent();
            startEvent.IsBold = true;
            startEvent.Text = "开始";
            Element.DrawScaleProperty(startEvent);

            double x;
            double y;
            if (pElement == null)
            {
                x = AppStatic.StartNodePoint.X;
                y = AppStatic.StartNodePoint.Y;
            }
            else
            {
                x = pElement.Location.X + AppStatic.SubProcessStartNodePointX;
                y = pElement.Location.Y + pElement.Size.Y / 2 - startEvent.Size.Y / 2;
            }
            startEvent.Location = new Vector2D(x, y);
            startEvent.FontSize = 12;

            // args[0] defaults to true, and the optional hook can clear it to stop the node being
            // added. IDs are assigned only to top-level nodes.
            object[] args = new object[] { true };
            if (AppStatic.SetShapes_BeforeCollectionAdd != null)
            {
                AppStatic.SetShapes_BeforeCollectionAdd(startEvent, args);
            }
            if (args.Length > 0 && (bool)args[0])
            {
                if (pElement == null)
                {
                    int index = 1;
                    startEvent.SetNewObjectID(null, DocumentModel.Page, ref index, true);
                }
                DocumentModel.Page.Shapes.Add(startEvent);
            }

            // The end node is always placed next, whether or not the hook let the start node
            // through.
            SetDefaultNode_End(pElement);
        }

        private void SetDefaultNode_End(TextBlockBase pElement = null)
        {
            FlowChartEndEvent endEvent = new FlowChartEndEvent();
            endEvent.IsBold = true;
            endEvent.Text = "结束";
            Element.DrawScaleProperty(endEvent);

            double x = 0;
            double y = 0;
            if (pElement == null)
            {
                if (DocumentModel != null)
                {
                    // At top level the end node sits four start-margins in from the document
                    // page's right edge, at the same height as the start node.
                    x = DocumentModel.Page.DocumentPageWidth - endEvent.Size.X - 4 * AppStatic.StartNodePoint.X;
                    y = AppStatic.StartNodePoint.Y;
                }

                double pageWidth = DocumentModel.Page.PageOrientation == PageOrientation.Horizontal
                    ? DocumentModel.Page.PageGridWidth
                    : DocumentModel.Page.PageGridHeight;
                // Clamps the node so it keeps one start-margin of space inside the grid width (or
                // the grid height for a vertical page). For example, a width of 800, a node 40
                // wide and a margin of 20 move x from 760 to 800 - 20 - 40 = 740.
                if (x + endEvent.Size.X + AppStatic.StartNodePoint.X >= pageWidth)
                {
                    x = pageWidth - AppStatic.StartNodePoint.X - endEvent.Size.X;
                }
            }
            else
            {
                // Inside a container the end node mirrors the start node: right-aligned with the
                // same inset and centred vertically.
                x = pElement.Location.X + pElement.Size.X - endEvent.Size.X - AppStatic.SubProcessStartNodePointX;
                y = pElement.Location.Y + pElement.Size.Y / 2 - endEvent.Size.Y / 2;
            }
            endEvent.Location = new Vector2D(x, y);
            endEvent.FontSize = 12;

            object[] args = new object[] { true };
            if (AppStatic.SetShapes_BeforeCollectionAdd != null)
            {
                AppStatic.SetShapes_BeforeCollectionAdd(endEvent, args);
            }
            if (args.Length > 0 && (bool)args[0])
            {
                if (pElement == null)
                {
                    int index = 1;
                    endEvent.SetNewObjectID(null, DocumentModel.Page, ref index, true);
                }
                DocumentModel.Page.Shapes.Add(endEvent);
            }

            // Runs after both default nodes have been handled, for top-level pages and containers
            // alike.
            AfterDefaultNodeLoaded(DocumentModel.Page);
        }

        public void SetProcessErrorNode()
        {
            // Adds an empty float block at the origin and remembers its ObjectID in
            // ProcessErrorID.
            FloatBlock errorBlock = new FloatBlock();
            errorBlock.Text = "";
            errorBlock.Location = new Vector2D(0, 0);
            ProcessErrorID = errorBlock.ObjectID;
            DocumentModel.Page.Shapes.Add(errorBlock);
        }

        #endregion
    }
}
