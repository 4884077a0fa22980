/*
 * Wraps the result list from ProcessValidation.Validate and renders it as text: IsValid means the
 * list is empty, ToFullString renders every result and ToShortString only the first.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime.Validation.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessValidationResults
    {
        private List<ValidationResult> _validationResults = new List<ValidationResult>();

        public List<ValidationResult> Results
        {
            get { return _validationResults; }
        }

        public int Count
        {
            get
            {
                return _validationResults.Count;
            }
        }

        public ProcessValidationResults(List<ValidationResult> validationResults)
        {
            // The given list is stored by reference, so later changes to it show through Results
            // and Count.
            _validationResults = validationResults;
        }

        public bool IsValid
        {
            get
            {
                return _validationResults.Count == 0;
            }
        }


        public string ToFullString()
        {
            string tmpValidation = "";
            if(Results!=null)
            {
                for (int i = 0; i < Results.Count; i++)
                {
                    // Each result adds CRLF, its caption, a colon and its message. Two results
                    // give "\r\nA:m1\r\nB:m2", and no results give an empty string.
                    tmpValidation += "\r\n" + Results[i].ValidationUri.Caption + ":" + Results[i].Message;
                }
            }

            return tmpValidation;
        }

        /// <summary>
        /// 1.取第一条校验信息
        /// 2.问题： 一个配置可以赋值给多个变量，导致返回的路径不够精确。
        /// </summary>
        /// <returns></returns>
        public string ToShortString()
        {
            string tmpValidation = "";
            if (Results != null)
            {
                // The condition i < 1 limits output to the first result.
                for (int i = 0; i < Results.Count && i<1; i++)
                {
                    tmpValidation += "\r\n" + Results[i].ValidationUri.Caption + ":" + Results[i].Message;
                }
            }

            return tmpValidation;
        }
    }
}
