/*
 * Holds the process being designed and fills in a new one before editing. InitProcess reads global
 * settings from AppStatic to give a process with no code its XML content, code, names and master
 * entity, then makes sure it has a positive version. Assigning the process property detaches the
 * old value, tags the new one with its member name, and raises a change notification when
 * notifications are enabled.
 */
using System;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Parsers.XML;
using VALRELIO.Workflow.Biz.Processes;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using System.Windows.Browser;

namespace VALRELIO.Workflow.Designer
{
    public class FlowChart : ValueChangedNotifier
    {
        private VALRELIO.Workflow.Process.Process _process;
        public VALRELIO.Workflow.Process.Process process
        {
            get { return _process; }
            set
            {
                // Assigning the same object again returns early, so no owner bookkeeping or change
                // event happens.
                if (object.Equals((object)value, (object)this._process))
                {
                    return;
                }
                VALRELIO.Workflow.Process.Process oldValue = this._process;
                this._process = value;
                this.SelfObjectFieldChanged(oldValue, value, "process");
                if (this.NotifyEnabled)
                {
                    this.OnPropertyChanged("process", oldValue, value);
                }
            }
        }

        private bool _readOnly = false;
        /// <summary>
        /// Unlike process, setting ReadOnly raises no change notification.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this._readOnly;
            }
            set
            {
                this._readOnly = value;
            }
        }


        public FlowChart()
        {
        }

        /// <summary>
        /// Expects process to be set already, because its properties are written in place.
        /// </summary>
        public void InitProcess(string strInitXml)
        {
            // An empty code marks a process that still needs its defaults, so an existing process
            // keeps its code, names and entities. The version step below runs either way.
            if (string.IsNullOrEmpty(process.Code))
            {
                if (!string.IsNullOrEmpty(strInitXml))
                {
                    Utils.XMLToProcess(strInitXml, process);  
                }

                // Code comes from PriorProcessCode first, then ProcessCode, else the literal
                // "Process".
                if(!string.IsNullOrEmpty(AppStatic.PriorProcessCode))
                {
                    process.Code = AppStatic.PriorProcessCode;
                }
                else if (!string.IsNullOrEmpty(AppStatic.ProcessCode))
                {
                    process.Code = AppStatic.ProcessCode;
                }
                else
                {
                    process.Code = "Process";
                }
                if(string.IsNullOrEmpty(AppStatic.ProcessNameLangObj))
                {
                    if(process.Names.GetValue("zh-CN") == null)
                    {
                        process.AddName(new VALRELIO.Workflow.Process.Common.Name() { Lang = "zh-CN", Value = "新建流程" });
                    }
                }
                else 
                {
                    // The setting is pairs joined by '|', each written language=value. Underscores
                    // in the language become hyphens and the value is URL-decoded, so
                    // "en_US=New%20Flow" adds Lang "en-US" with Value "New Flow". Taking the
                    // substring after the first '=' keeps any '=' inside the value, and languages
                    // already named are left as they are.
                    String[] nameArr = AppStatic.ProcessNameLangObj.Split('|');
                    for (var i = 0; i < nameArr.Length;i++ )
                    {
                        var temp = nameArr[i].Split('=');
                        if (process.Names.GetValue(temp[0].Replace("_","-")) == null)
                        {
                            process.AddName(new VALRELIO.Workflow.Process.Common.Name() { Lang = temp[0].Replace("_", "-"), Value = HttpUtility.UrlDecode(nameArr[i].Substring(temp[0].Length + 1)) });
                        }
                    }
                }
                //实体加载
                if (process.Entities.Count == 0 && AppStatic.BizComponent != null && AppStatic.BizComponent.MasterEntity != null)
                {
                    SimpleEntity eventSimpleEntity = null;
                    if (AppStatic.BizComponent.EntityEvents != null && AppStatic.BizComponent.EntityEvents.Count > 0)
                    {
                        eventSimpleEntity = AppStatic.BizComponent.EntityEvents[0];
                    }
                    EntityInit.InitEntity(AppStatic.BizComponent.MasterEntity, eventSimpleEntity);
                }
            }         
            // A version of zero or less becomes PriorProcessVer when that is positive, else 1.
            if (process.Version <= 0)
            {
                if(AppStatic.PriorProcessVer > 0)
                {
                    process.Version =  AppStatic.PriorProcessVer;
                }
                else
                {
                    process.Version = 1;
                }
            }
        }

        /// <summary>
        /// Clears Owner and MemberName on the replaced value and records memberName on the new one,
        /// whose Owner is also set to null.
        /// </summary>
        private void SelfObjectFieldChanged(IOwnerAware oldValue, IOwnerAware newValue, string memberName)
        {
            if (oldValue != null)
            {
                oldValue.Owner = null;
                oldValue.MemberName = null;
            }
            if (newValue != null)
            {
                newValue.Owner = null;
                newValue.MemberName = memberName;
            }
        }
    }
}
