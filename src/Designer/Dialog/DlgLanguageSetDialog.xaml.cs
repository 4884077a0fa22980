/*
 * Dialog that hands either a set of Expression entries or a set of Name entries to the embedded
 * controlGridLanguageSet, chosen by IsVisbleExpress. Callers set the list, IsVisbleExpress and
 * TextBoxObject before the window loads, because the Loaded handler reads them once; if the chosen
 * list is null the grid is left unconfigured. OK saves the grid, raises OkClicked and closes with
 * true, while Cancel and Escape close with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 自定义多语言对话框
    /// </summary>
    public partial class DlgLanguageSetDialog : MyDlgChildWindow
    {
        public event EventHandler OkClicked;

        private ProcessDictionary<string, Name> _srcNameLst;
        public ProcessDictionary<string, Name> SrcNameLst
        {
            get
            {
                return _srcNameLst;
            }
            set
            {
                _srcNameLst = value;
            }
        }

        private ProcessDictionary<string, Expression> _srcExpressionLst;
        public ProcessDictionary<string, Expression> SrcExpressionLst
        {
            get
            {
                return _srcExpressionLst;
            }
            set
            {
                _srcExpressionLst = value;
            }
        }
        public TextBox TextBoxObject;

        /// <summary>
        /// 是否是显示条件
        /// </summary>
        public bool IsVisbleExpress { get; set; }

        public DlgLanguageSetDialog()
        {
            InitializeComponent();
            // Right-button presses on the dialog are only marked handled; nothing else happens on
            // them.
            MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(CloseRightKey);
            Loaded += new RoutedEventHandler(DlgLanguageSetDialog_Loaded);

        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void DlgLanguageSetDialog_Loaded(object sender, RoutedEventArgs e)
        {
            //如果显示条件
            if (IsVisbleExpress)
            {
                if (SrcExpressionLst == null)
                    return;

                // Only one of the two lists is handed over, and IsVisbleExpress is passed along
                // with it.
                controlGridLanguageSet.IsVisbleExpress = IsVisbleExpress;
                controlGridLanguageSet.SrcExpressionLst = SrcExpressionLst;
                controlGridLanguageSet.TextBoxObject = TextBoxObject;
            }
            else
            {
                if (SrcNameLst == null)
                    return;

                controlGridLanguageSet.IsVisbleExpress = IsVisbleExpress;
                controlGridLanguageSet.SrcNameLst = SrcNameLst;
                controlGridLanguageSet.TextBoxObject = TextBoxObject;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The grid saves before OkClicked is raised and before DialogResult is set, so
            // handlers run after the save.
            controlGridLanguageSet.Save();

            if (OkClicked != null)
            {
                OkClicked(this, new EventArgs());
            }
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }
    }
}
