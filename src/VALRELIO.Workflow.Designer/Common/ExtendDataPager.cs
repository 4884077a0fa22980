/*
 * Extends DataPager so that the label around the current-page box shows the page number, the page
 * count and, when available, the total item count. The constructor sets the display mode and
 * layout defaults. OnApplyTemplate then looks up the named template parts, and its code needs all
 * of them. Every navigation button click, every key press in the page box and every size change of
 * the suffix block rebuilds the label. On Loaded, Source is replaced with an empty
 * PagedCollectionView, so the pager always has a paged collection behind it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace VALRELIO.Workflow.Designer.Common
{
    /// <summary>
    /// 扩展分页
    /// </summary>
    public class ExtendDataPager : DataPager
    {
        /// <summary>
        /// Template parts found by name in OnApplyTemplate. They are null until then, and
        /// ExtendItem needs them all set.
        /// </summary>
        private TextBlock tbCurrentPagePrefix;
        private TextBlock tbCurrentPageSuffix;
        private Button btnNextPageButton;
        private Button btnFirstPageButton;
        private Button btnLastPageButton;
        private Button btnPreviousPageButton;
        private TextBox txtCurrentPageTextBox;

        /// <summary>
        /// 每页文本框快的长度
        /// </summary>
        public double CurrentPageTextBoxWidth
        {
            get { return _CurrentPageTextBoxWidth; }
            set { _CurrentPageTextBoxWidth = value; }
        }
        /// <summary>
        /// Default width of 55, applied to the current-page text box each time ExtendItem runs.
        /// </summary>
        private double _CurrentPageTextBoxWidth = 55;
        #region 构造和加载
        public ExtendDataPager()
        {
            // The first/last/previous/next mode and the transparent, stretched layout are defaults
            // that a caller can still override after construction.
            DisplayMode = PagerDisplayMode.FirstLastPreviousNext;
            Background = new SolidColorBrush(Colors.Transparent);
            HorizontalAlignment = HorizontalAlignment.Stretch;

            NumericButtonCount = 3;
            AutoEllipsis = true;
            // Tells the pager that the source's TotalItemCount is final.
            IsTotalItemCountFixed = true;
        }

        /// <summary>
        /// Assigns an empty byte list wrapped in a PagedCollectionView, so ExtendItem's total count
        /// reads 0 unless another source is set later.
        /// </summary>
        private void DataPagerLoaded(object sender, RoutedEventArgs e)
        {
            // 修复BUG：PagedCollectionView类型必要。
            PagedCollectionView pvc = new PagedCollectionView(new List<byte>());           
            // Page size falls back to 10 when PageSize is zero or negative. For example, PageSize
            // 0 gives 10 and PageSize 20 stays 20.
            pvc.PageSize = this.PageSize <= 0 ? 10 : this.PageSize;
            this.Source = pvc;
        }
        #endregion
        #region 模版载入后的处理
        /// <summary>
        /// base.OnApplyTemplate runs first so the template tree exists before its parts are looked
        /// up.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            tbCurrentPagePrefix = GetTemplateChild("CurrentPagePrefixTextBlock") as TextBlock;
            tbCurrentPageSuffix = GetTemplateChild("CurrentPageSuffixTextBlock") as TextBlock;
            btnNextPageButton = GetTemplateChild("NextPageButton") as Button;
            btnFirstPageButton = GetTemplateChild("FirstPageButton") as Button;
            btnLastPageButton = GetTemplateChild("LastPageButton") as Button;
            btnPreviousPageButton = GetTemplateChild("PreviousPageButton") as Button;
            // The as-casts yield null for a missing or differently typed part, and the
            // subscriptions below then throw.
            txtCurrentPageTextBox = GetTemplateChild("CurrentPageTextBox") as TextBox;

            tbCurrentPageSuffix.SizeChanged += new SizeChangedEventHandler(CurrentPageSizeChanged);
            // Loaded is hooked here rather than in the constructor, so the source is set only once
            // a template has been applied.
            this.Loaded += new RoutedEventHandler(DataPagerLoaded);

            // All four buttons and every key press in the page box route to the same label
            // rebuild.
            btnNextPageButton.Click += (o, e) => { ExtendItem(); };
            btnFirstPageButton.Click += (o, e) => { ExtendItem(); };
            btnLastPageButton.Click += (o, e) => { ExtendItem(); };
            btnPreviousPageButton.Click += (o, e) => { ExtendItem(); };
            txtCurrentPageTextBox.KeyDown += (o, e) => { ExtendItem(); };
            // Fills the label right away so it is correct before any user interaction.
            ExtendItem();
        }

        /// <summary>
        /// 自定义生成矿建
        /// </summary>
        private void ExtendItem()
        {
            // 处理记录数的显示
            string strTotalCount = "";
            // The item count is appended only for a PagedCollectionView source; any other source
            // leaves this part empty.
            if (this.Source is PagedCollectionView)
            {
                strTotalCount = "  共" + (this.Source as PagedCollectionView).TotalItemCount + "条数据";
            }

            tbCurrentPagePrefix.Text = "第";
            // Example: PageCount 4 and 37 items give the suffix "页  共4页  共37条数据".
            tbCurrentPageSuffix.Text = "页  共" + PageCount.ToString() + "页" + strTotalCount;
            txtCurrentPageTextBox.Width = CurrentPageTextBoxWidth;
        }
        void CurrentPageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Goes through UpdateView, so an exception from ExtendItem during layout is swallowed.
            this.UpdateView();
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        public void UpdateView()
        {
            // Public refresh for callers after they change the source. Any exception from
            // ExtendItem, such as before the template parts exist, is ignored.
            try
            {
                ExtendItem();
            }
            catch
            {

            }
        }


        #endregion
    }
}
