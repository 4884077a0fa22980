/*
 * Maps a set of unit references to XML as an enabled flag plus a semicolon-joined toUnits code
 * list. The codes are turned into units only in Init, through the owning process.
 */
using System;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class UnitsRefParser : ParserImpl
    {
        protected override object DoCreateObject()
        {
            return new UnitsRef();
        }

        public UnitsRef UnitsRef
        {
            get { return (UnitsRef)Object; }
        }

        protected override void DoParseAttribute()
        {
            UnitsRef.Enabled = _content.GetAttributeBoolValue("enabled", false);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeBoolValue("enabled", UnitsRef.Enabled, false);
            string field = "";
            for (int i = 0; i < UnitsRef.Units.Count; i++)
            {
                // Each code gets a semicolon prefix, so units A and B serialize as ";A;B".
                field += ";" + UnitsRef.Units[i].Code;
            }
            _content.SetAttributeStringValue("toUnits", field, "");
        }

        public override void Init()
        {
            base.Init();
            string code = _content.GetAttributeStringValue("toUnits", "");
            if (string.IsNullOrEmpty(code)) { return; }
            string[] units = code.Split(new char[] { ';' });
            for (int i = 0; i < units.Length; i++)
            {
                // Empty entries, such as the one before the leading separator, are skipped.
                if (units[i] == "") { continue; }
                Unit unit = this.Process.TryGetUnitByID(units[i]);
                // Unresolved codes are dropped, and a unit already in the list is not added again,
                // so ";A;A" yields one entry.
                if (unit != null && !UnitsRef.Units.Contains(unit))
                {
                    UnitsRef.Units.Add(unit);
                }
            }
        }
    }
}
