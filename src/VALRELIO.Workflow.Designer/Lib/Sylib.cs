/*
 * Static helpers for the designer that pull numbers out of strings, keep a TextBox restricted to
 * non-negative int input, and build tree-node headers that show an image from the designer
 * assembly's resources next to a label. All methods are stateless apart from the warning shown
 * through AppStatic.DesignerModel when input is too large.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Text.RegularExpressions;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 用于存放与WEB无关的一些操作，主要是数据转换，日期时间相关转换
    /// </summary>
    public class Sylib
    {
        /// <summary>
        /// 用于判断一个字符串是否为int 值传真则返回true,反之false
        /// </summary>
        /// <param name="inString">输入字符串</param>
        /// <returns></returns>


        public static bool IsInt(string inString)
        {
            // Null, empty and "0" count as valid. Any other value must be digits only with at
            // least one nonzero digit after trimming, so "007" passes while "00", "-5" and "1.5"
            // fail.
            if (string.IsNullOrEmpty(inString) || inString == "0")
            {
                return true;
            }

            Regex rg = new Regex("^[0-9]*[1-9][0-9]*$");
            return rg.IsMatch(inString.Trim());
        }
        /// <summary>
        /// 用于从字符串中获取数字部分
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static decimal GetNumber(string str)
        {
            decimal number = new decimal(0);

            if (str != null && str != string.Empty)
            {
                // Every character other than digits and '.' is removed, signs included, so
                // "-12.5kg" becomes "12.5" and the result is never negative.
                str = Regex.Replace(str, "[^\\d.\\d]", "");

                // A string with two points, such as "1.2.3", fails the check and 0 is returned. A
                // lone "." passes the check, but TryParse fails and sets number to 0.
                if (Regex.IsMatch(str, "^[+-]?\\d*[.]?\\d*$"))
                {
                    decimal.TryParse(str, out number);
                }

            }
            return number;
        }
        /// <summary>
        /// 用于从字符串中获取数字部分
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetNumberInt(string str)
        {
            int number = 0;

            if (str != null && str != string.Empty)
            {
                // Same stripping as GetNumber. int.TryParse rejects a decimal point, so "12.5"
                // yields 0, and values beyond the int range also yield 0.
                str = Regex.Replace(str, "[^\\d.\\d]", "");

                if (Regex.IsMatch(str, "^[+-]?\\d*[.]?\\d*$"))
                {
                    int.TryParse(str, out number);
                }

            }
            return number;
        }
        /// <summary>
        /// 用于限制文本框中只能输入INT
        /// </summary>
        /// <param name="sender">调用对象</param>
        /// <param name="param1">参数</param>
        public static void CheckTextBoxInputInt(object sender, string param1)
        {
            // Empty text matches, so clearing the box is allowed. Any non-digit, including a minus
            // sign, restores param1.
            string strRegex = @"^[0-9]*$";
            TextBox txt = sender as TextBox;
            Match isInt = Regex.Match(txt.Text, strRegex);
            if (!isInt.Success)
            {
                txt.Text = param1;
                // Moves the caret to the end after the text is replaced.
                txt.SelectionStart = txt.Text.Length;
                return;
            }

            //检查下INT是否超长
            long inputValue;
            // Digits alone can still exceed int. long.TryParse fails past the long range and the
            // second test catches values above int.MaxValue; either case warns and restores
            // param1.
            if (!string.IsNullOrEmpty(txt.Text) && (!long.TryParse(txt.Text, out inputValue) || inputValue > int.MaxValue))
            {
                AppStatic.DesignerModel.ShowMessage("您输入的数字过大！请重新输入!", null, false, null, VALRELIO.Workflow.Chart.MessageBoxIcon.Warning);
                txt.Text = param1;
                return;
            }

            param1 = txt.Text;


        }

        /// <summary>
        /// 树节点设置图标
        /// </summary>
        /// <param name="name"></param>
        /// <param name="imgPath"></param>
        /// <returns></returns>
        public static DockPanel TVAddImg(string name, string imgPath)
        {
            // Builds a header whose image is docked before the label. imgPath is relative to the
            // designer assembly's resource root, for example "Images/a.png" becomes
            // "/VALRELIO.Workflow.Designer;component/Images/a.png".
            DockPanel DpTree = new DockPanel();
            TextBlock TBnodeTree = new TextBlock();
            TBnodeTree.Text = string.IsNullOrEmpty(name) ? "" : name;
            TBnodeTree.VerticalAlignment = VerticalAlignment.Center;

            Image img = new Image();
            // Stretch.None shows the image at its native pixel size.
            img.Stretch = Stretch.None;
            string uri = "/VALRELIO.Workflow.Designer;component/" + imgPath;


            img.Source = new BitmapImage(new Uri(uri, UriKind.Relative));
            DpTree.Children.Add(img);
            DpTree.Children.Add(TBnodeTree);
            return DpTree;
        }

        public static DockPanel TVAddImg(string name, string imgPath, double width, double height)
        {
            DockPanel DpTree = new DockPanel();
            // This overload fixes the panel height at 15 and sizes the image from the given width
            // and height instead of its native size.
            DpTree.Height = 15;
            DpTree.VerticalAlignment = VerticalAlignment.Top;
            TextBlock TBnodeTree = new TextBlock();
            TBnodeTree.Text = string.IsNullOrEmpty(name) ? "" : name;
            TBnodeTree.VerticalAlignment = VerticalAlignment.Center;
            Image img = new Image();
            string uri = "/VALRELIO.Workflow.Designer;component/" + imgPath;


            img.Source = new BitmapImage(new Uri(uri, UriKind.Relative));
            img.Width = width;
            img.Height = height;
            DpTree.Children.Add(img);
            DpTree.Children.Add(TBnodeTree);
            return DpTree;
        }
    }
}
