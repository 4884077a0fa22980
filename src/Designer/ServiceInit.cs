/*
 * Points a service task at a business entity and one of its events, and fills the task's
 * parameters from the event's arguments. InitService sets the service name from the entity and,
 * when an event is given, the method name. It then calls InitOperationParm, which uses
 * GetOperationParm to write an expression for the first argument only.
 */
using System;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;
using System.Windows;
using System.ComponentModel;

namespace VALRELIO.Workflow.Designer
{
    public class ServiceInit
    {
        public static void InitService(SimpleEntity simpleEntity, SimpleEntity simpleEvent, ServiceTask serviceTask)
        {
            if (serviceTask == null || serviceTask.Service == null || simpleEntity == null)
            {
                return;
            }
            // With no event, the task keeps only its service name; the method name and parameters
            // are left untouched.
            serviceTask.Service.ServiceMame = simpleEntity.Name;
            if(simpleEvent == null)
            {
                return;
            }
            serviceTask.Service.MethodName = simpleEvent.Name;
            InitOperationParm(simpleEntity, simpleEvent, serviceTask.Service.Parameters);
        }

        /// <summary>
        /// Runs only on an empty list, so existing parameters are never replaced or duplicated.
        /// Each non-null argument gives one parameter named after it, and simpleEvent must not be
        /// null.
        /// </summary>
        public static void InitOperationParm(SimpleEntity simpleEntity, SimpleEntity simpleEvent, ProcessList<ServiceParameter> parmLst)
        {
            if (parmLst.Count <= 0 && simpleEvent.Arguments != null)
            {
                for (var i = 0; i < simpleEvent.Arguments.Count; i++)
                {
                    SimpleEntity arg = simpleEvent.Arguments[i];
                    if (arg != null)
                    {
                        ServiceParameter serviceParm = new ServiceParameter();
                        serviceParm.ValueName = arg.Name;
                        if (i == 0)
                        {
                            serviceParm.Value = GetOperationParm(simpleEntity.Name, simpleEvent);
                        }
                        parmLst.Add(serviceParm);
                    }
                }
            }
        }

        public static string GetOperationParm(string entityName, SimpleEntity simpleEvent)
        {
            // Type matching works as follows: long gives "ToInt64(data)", string gives "data", and
            // a type equal to entityName (case-sensitive here) or containing a dot gives the
            // entity's short name. Any other type gives null.
            if (string.IsNullOrEmpty(entityName) || simpleEvent == null || simpleEvent.Arguments.Count <= 0)
            {
                return null;
            }
            string dataParm = null;
            SimpleEntity arg = simpleEvent.Arguments[0];
            if (arg.Type.ToLower() == "long".ToLower())
            {
                dataParm = "ToInt64(data)";
            }
            else if (arg.Type.ToLower() == "string".ToLower())
            {
                dataParm = "data";
            }
            else if (arg.Type == entityName)
            {
                dataParm = GetEntityName(entityName);
            }
            else if (arg.Type.IndexOf(".") >= 0)
            {
                dataParm = GetEntityName(entityName);
            }
            return dataParm;
        }

        /// <summary>
        /// Returns the text after the last dot, so "A.B.Order" gives "Order"; a name without dots
        /// is returned whole.
        /// </summary>
        private static string GetEntityName(string entityName)
        {
            string shortEntityName = null;
            if (string.IsNullOrEmpty(entityName))
            {
                return null;
            }
            string[] tempStrArr = entityName.Split('.');
            if (tempStrArr.Length >= 1)
            {
                shortEntityName = tempStrArr[tempStrArr.Length - 1];
            }
            return shortEntityName;
        }
    }
}
