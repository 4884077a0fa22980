/*
 * Two binding converters that return true only when the bound alignment value equals the alignment
 * given as the converter parameter. They cover TextAlign and VAlign with identical logic and
 * support conversion in one direction only.
 */
using System;
using Divelements.SandRibbon;
using System.Windows;
using System.Windows.Data;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.Drawings;

namespace VALRELIO.Workflow.Designer
{
    public class TextAlignCheckedConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {

            // A null bound value gives false instead of failing on the unboxing cast below.
            if (value == null) return false;
            var v1 = (TextAlign)value;
            // The parameter must be a boxed TextAlign. A parameter of any other type, such as a
            // plain string from markup, makes this cast throw.
            var v2 = (TextAlign)parameter;
            if (v1 == v2)
            {
                return true;
            }
            return false;

        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back always throws, so this converter only works in one-way bindings.
            throw new NotImplementedException();
        }
        #endregion
    }
    public class VerticalAlignCheckedConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null) return false;
            var v1 = (VAlign)value;
            // Same rule as the TextAlign converter: the parameter must be a boxed VAlign or this
            // cast throws.
            var v2 = (VAlign)parameter;
            if (v1 == v2)
            {
                return true;
            }
            return false;

        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
