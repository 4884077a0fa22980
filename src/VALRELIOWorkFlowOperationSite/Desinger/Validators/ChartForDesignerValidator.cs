/*
 * Takes a set of process validation results and attaches them to the diagram shapes they belong to
 * by storing them in each shape's Other1. When a whole Process is validated, its nodes are walked
 * recursively. Each node claims, and removes from the shared results, every result whose key
 * starts with that node's ObjectPath. Whatever belongs to no shape is collected in the page's
 * Other1. TryGetValidationResults reads a shape's list back as a new ProcessValidationResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer.Validators
{
    public static class ChartValidation
    {
        public static object ValidationStamp { get; set; }

        #region 绘图验证的快捷方式

        /// <summary>
        /// 保存错误结果，并显示错误的图元
        /// </summary>
        public static void SaveAndSetTipResults(ProcessValidationResults results, Node node)
        {
            if (results == null) return;

            AppStatic.DesignerModel.TryRegisterToolTip();

            #region 流程的验证  子流程验证

            // For a whole process, the page list is reset so results from an earlier run do not
            // accumulate, and any results no node claims are added to the page at the end.
            if (node is VALRELIO.Workflow.Process.Process)
            {
                AppStatic.DocumentModel.Page.Other1 = null;
                SaveAndSetTipResultsSubProcess(results, (node as VALRELIO.Workflow.Process.Process).Nodes, node);
                //设置GTP.Workflow.Process.Process不存在于图纸中的错误信息
                SetNotFindNodeToPage(results.Results);
                return;
            }

            #endregion
            Element elem = AppStatic.DocumentModel.TryGetShapeById(node.Code);
            if (elem != null && elem is PictureBlockRange)//验证的是节点
            {
                (elem as PictureBlockRange).Other1 = results.Results;
            }
            else
            {//未找到匹配的node
                if (!String.IsNullOrEmpty(node.Code))
                {
                    // A node without a code is not recorded anywhere.
                    SetNotFindNodeToPage(results.Results);//验证的是自身，或者是其他过程节点中的所有节点类型,或者验证的是子流程
                }
            }
        }
        /// <summary>
        /// 设置GTP.Workflow.Process.Process不存在于图纸中的错误信息
        /// </summary>
        /// <param name="listResults_New"></param>
        private static void SetNotFindNodeToPage(List<ValidationResult> listResults_New)
        {
            // When the page already holds a list, the new results are appended to it; otherwise
            // the page list is replaced, even with null.
            if (AppStatic.DocumentModel.Page.Other1 != null)
            {
                List<ValidationResult> Oldresults = AppStatic.DocumentModel.Page.Other1 as List<ValidationResult>;
                if (Oldresults != null)
                {
                    if (listResults_New != null && listResults_New.Count > 0)
                        Oldresults.AddRange(listResults_New);
                    AppStatic.DocumentModel.Page.Other1 = Oldresults;
                    return;
                }
            }
            AppStatic.DocumentModel.Page.Other1 = listResults_New;
        }
        /// <summary>
        /// 保存错误结果，并显示错误的图元(递归遍历流程对象)
        /// </summary>
        /// <param name="results">总错误</param>
        /// <param name="Nodes">节点集合</param>
        private static void SaveAndSetTipResultsSubProcess(ProcessValidationResults results, ProcessDictionary<String, Node> Nodes, Node process)
        {
            foreach (Node item in Nodes.Values)
            {
                if (item is SubProcess)
                {
                    // Children are handled before the subprocess itself, so the subprocess only
                    // gets the results its nodes left over.
                    SaveAndSetTipResultsSubProcess(results, (item as SubProcess).Nodes, item);
                    continue;
                }
                List<ValidationResult> ValidationList = new List<ValidationResult>();
                if (!results.IsValid)
                {
                    string subProcessPath = item.ObjectPath;
                    // The results are matched by path prefix and sorted by key; removing them
                    // keeps any later node or the parent from claiming them again.
                    var resultList = results.Results.Where(r => r.ValidationUri.Key.IndexOf(subProcessPath) == 0).OrderBy(r => r.ValidationUri.Key);
                    ValidationList = resultList.ToList();

                    foreach (ValidationResult itemremove in ValidationList)
                    {
                        results.Results.Remove(itemremove);
                    }
                }
                Element elem = AppStatic.DocumentModel.TryGetShapeById(item.Code);
                if (elem != null)
                {
                    // An empty list is also assigned, which replaces any results left on the shape
                    // earlier.
                    elem.Other1 = ValidationList;
                }
                else
                {//这是一个流程中不存在的节点
                    if (!String.IsNullOrEmpty(item.Code))
                    {
                        SetNotFindNodeToPage(ValidationList);
                    }
                    continue;
                }
            }
            
            //当process的验证信息中还有剩余信息时，处理信息，但是如果过程是和Process平级的则不处理
            if (process is VALRELIO.Workflow.Process.Process)
            {
                //流程的处理已经处理完了
                return;
            }


            List<ValidationResult> ValidationListPro = new List<ValidationResult>();
            if (!results.IsValid)
            {
                // The subprocess takes the remaining results under its own path.
                string subProcessPath = process.ObjectPath;
                var resultList = results.Results.Where(r => r.ValidationUri.Key.IndexOf(subProcessPath) == 0).OrderBy(r => r.ValidationUri.Key);
                ValidationListPro = resultList.ToList();

                foreach (ValidationResult itemremove in ValidationListPro)
                {
                    results.Results.Remove(itemremove);
                }
            }
            Element elemPro = AppStatic.DocumentModel.TryGetShapeById(process.Code);
            if (elemPro != null && elemPro is PictureBlockRange)//验证的是节点
            {
                (elemPro as PictureBlockRange).Other1 = ValidationListPro;
            }
            else
            {//未找到匹配的node子流程
                if (!String.IsNullOrEmpty(process.Code))
                {
                    SetNotFindNodeToPage(ValidationListPro);//验证的是自身，或者是其他过程节点中的所有节点类型,或者验证的是子流程
                }
            }
        }

        /// <summary>
        /// 获取绘图对象的错误结果
        /// </summary>
        public static ProcessValidationResults TryGetValidationResults(Element elem)
        {
            if (elem == null) return null;
            List<ValidationResult> listResults = elem.Other1 as List<ValidationResult>;
            if (listResults == null || listResults.Count == 0)
                return null;
            // Returns null for no list or an empty list. Otherwise the shape's list is copied with
            // ToList, so changes to the returned results do not alter it.
            return new ProcessValidationResults(listResults.ToList());
        }

        #endregion
    }
}
