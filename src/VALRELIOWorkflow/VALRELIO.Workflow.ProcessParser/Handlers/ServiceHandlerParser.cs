/*
 * Parses a service handler whose service settings sit on the handler's own element rather than in
 * a child. In both directions it creates a parser for the Service object through the factory,
 * points that parser at the handler's existing Service, and runs it over this same XML content.
 */
using System;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    public class ServiceHandlerParser : HandlerParser
    {
        #region  Public Method
        protected override object DoCreateObject()
        {
            return new ServiceHandler();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // Assigning Object after creation makes the nested parser work on the handler's own
            // Service instance.
            IParser parser = Factory.CreateParser(ServiceHandler.Service);
            parser.Object = ServiceHandler.Service;
            parser.XMLToObject(_content);
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            IParser parser = Factory.CreateParser(ServiceHandler.Service);
            parser.Object = ServiceHandler.Service;
            parser.ObjectToXML(_content);
        }
        /// <summary>
        /// The service's Properties and Parameters lists are both emptied on top of the base reset.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            ServiceHandler.Service.Properties.Clear();
            ServiceHandler.Service.Parameters.Clear();
        }
        #endregion  Public Method

        #region  Properties
        public ServiceHandler ServiceHandler
        {
            get
            {
                return (ServiceHandler)Object;
            }
        }
        #endregion
    }
}
