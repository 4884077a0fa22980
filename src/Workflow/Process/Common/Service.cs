/*
 * Describes a service call: a service string, a method name, a Property list of call parameters
 * and a ServiceParameter list of returned results. WebService and DllService classify the service
 * string by substrings. A string matching neither gives false for both.
 */
using System;

using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// Adds nothing to Parameter; it gives the result list its own element type.
    /// </summary>
    public class ServiceParameter : Parameter
    {
        public ServiceParameter()
        { 
        }
    }

    public class Service : ValueChangedNotifier
    {
        private string _service;
        private string _method;
        private ProcessList<ServiceParameter> _parameters = new ProcessList<ServiceParameter>(false);
        private ProcessList<Property> _properties = new ProcessList<Property>(false);

        public Service()
            : base()
        {
            // Both lists are reported as fields, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._properties, "Properties");
            OnProcessObjectFieldChanged(null, this._parameters, "Parameters");
        }

        /// <summary>
        /// 调用服务
        /// 如果内部调用，则为DLL名称，针对.net实现
        /// 外部调用，为互联网WEB服务调用地址
        /// </summary>
        public bool WebService
        {
            get
            {
                // Unset service text is neither kind.
                if (string.IsNullOrEmpty(this._service))
                {
                    return false;
                }

                // Matches an http or https scheme anywhere in the text, so a service given as a
                // full https address gives true.
                if (this._service.Contains("http://") || this._service.Contains("https://"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 调用服务
        /// 如果内部调用，则为DLL名称，针对.net实现
        /// 外部调用，为互联网WEB服务调用地址
        /// </summary>
        public bool DllService
        {
            get
            {
                if (string.IsNullOrEmpty(this._service))
                {
                    return false;
                }

                // A substring check, so "Billing.dll" gives true, as does any text containing
                // ".dll" elsewhere. A string can satisfy both this test and the web test.
                if (this._service.Contains(".dll"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 调用服务
        /// 如果内部调用，则为DLL名称，针对.net实现
        /// 外部调用，为互联网WEB服务调用地址
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public string ServiceMame
        {
            get
            {
                // WebService and DllService read the backing field directly.
                return this._service;
            }
            set
            {
                this._service = value;
            }
        }

        /// <summary>
        /// 调用服务的方法名称
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public string MethodName
        {
            get
            {
                return this._method;
            }
            set
            {
                this._method = value;
            }
        }

        /// <summary>
        /// 调用服务的参数列表
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<Property> Properties
        {
            get
            {
                // Read-only list; parameters are added to it in place.
                return this._properties;
            }
        }

        /// <summary>
        /// 调用服务的参数返回结果列表
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<ServiceParameter> Parameters
        {
            get
            {
                // Result entries are likewise edited in place.
                return this._parameters;
            }
        }
    }
}
