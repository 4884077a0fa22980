/*
 * Maps a transition between units. Serialization writes the source and target codes as sourceRef
 * and targetRef. Init looks both codes up in the transition's container and decides, for each end,
 * between the plain setter and a one-sided setter.
 */
using System;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers
{
    public class TransiactionParser : NodeParser
    {

        protected override object DoCreateObject()
        {
            return new Transition();
        }

        public override void Init()
        {
            #region //加载source和target，分别添加动作

            string sourceCode = _content.GetAttributeStringValue("sourceRef", "");
            string targetCode = _content.GetAttributeStringValue("targetRef", "");
            // Units are looked up through Transition.Container rather than Process, and only in
            // Init.
            Unit source = this.Transition.Container.TryGetUnitByID(sourceCode);
            Unit target = this.Transition.Container.TryGetUnitByID(targetCode);
            //如果源环节为空，则设为空
            if (source == null)
            {
                this.Transition.Source = source;
                //如果目标环节为空，则设为空
            }
            else if (target == null)
            {
                this.Transition.Source = source;
                //如果源环节的后续环节集合中包括目标环节，则设置迁出动作的源环节
            }
            else if (target.InputUnits.Contains(source))
            {
                // SetSourceOnly is chosen only when both units resolved and the source already
                // appears in the target's InputUnits. For example, if target B lists A as an
                // input, the source is set with SetSourceOnly; in every other case the Source
                // setter is used.
                this.Transition.SetSourceOnly(source);
            }
            else
            {
                this.Transition.Source = source;
            }
            if (target == null)
            {
                this.Transition.Target = target;
            }
            else if (source == null)
            {
                this.Transition.Target = target;
            }
            else if (source.OutputUnits.Contains(target))
            {
                // For the target end, SetTargetOnly is chosen only when both resolved and the
                // source's OutputUnits already contain the target; otherwise the Target setter
                // runs.
                this.Transition.SetTargetOnly(target);
            }
            else
            {
                this.Transition.Target = target;
            }

            #endregion
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            // An end with no unit writes no attribute, so Init would then look up an empty code.
            if (this.Transition.Source != null)
            {
                _content.SetAttributeStringValue("sourceRef", this.Transition.Source.Code, "");
            }
            if (this.Transition.Target != null)
            {
                _content.SetAttributeStringValue("targetRef", this.Transition.Target.Code, "");
            }
        }

        public Transition Transition
        {
            get { return (Transition)Object; }
        }
    }
}
