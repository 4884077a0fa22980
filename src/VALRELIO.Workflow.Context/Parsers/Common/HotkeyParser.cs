/*
 * Reads and writes a hotkey with exactly the named-value attributes inherited from
 * NamedValueParser, differing only in creating a Hotkey object.
 */
using System;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class HotkeyParser : NamedValueParser
    {
        #region 属性

        public Hotkey Hotkey
        {
            get { return (Hotkey) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Hotkey();
        }

   
        protected override void DoSerialize()
        {
            base.DoSerialize();
           
        }

        #endregion
    }
}
