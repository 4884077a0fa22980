/*
 * Builds a page link and its display title. GetFullUrl optionally appends a state parameter.
 * SpellUrlData then adds an id=:{data} parameter, and SpellUrlByRules turns each :{name}
 * placeholder into a quoted string concatenation. For example, "page.aspx" with state "edit"
 * becomes 'page.aspx?state=edit&id='+data.
 */
using System;
using System.Linq;
using System.Windows.Browser;

namespace VALRELIO.Workflow.Designer {
    public class DealWithUrl {
        /// <summary>
        /// 返回正确的链接
        /// </summary>
        public static string[] GetFullUrl(string url, string pageAlias, string pageState, string pageStateAlias) {
            // Null becomes empty. With no state, an empty URL stays empty through both steps.
            if (string.IsNullOrEmpty(url)) {
                url = "";
            }
            // Both branches run the same two steps. A non-empty state first adds state=..., joined
            // with & if the URL already has a "?" and with "?" otherwise.
            if (string.IsNullOrEmpty(pageState)) {
                url = SpellUrlData(url);
                url = SpellUrlByRules(url);
            } else {
                url += (url.IndexOf("?") > -1 ? "&" : "?");
                url += "state=" + pageState;
                url = SpellUrlData(url);
                url = SpellUrlByRules(url);
            }
            url.Trim();
            string alias = pageAlias;
            //页面名称和页面状态的总和  
            if (!string.IsNullOrEmpty(pageAlias) && !string.IsNullOrEmpty(pageStateAlias)) {
                // For example, "Form" with "Edit" gives "Form(Edit)". A missing pageAlias leaves
                // the title exactly as passed.
                alias = alias + "(" + pageStateAlias + ")";
            }
            // Index 0 is the title and index 1 the converted URL.
            return new string[] { alias, url };
        }

        /// <summary>
        /// 按规则拼链接
        /// </summary>
        public static string SpellUrlByRules(string url) {
            string retUrl = "";
            if (!string.IsNullOrEmpty(url)) {
                // Opens a quoted literal and splices placeholders into it. For example,
                // "a?x=:{v}&y=1" becomes "'a?x='+v}&y=1", then "'a?x='+v+'&y=1", and finally
                // "'a?x='+v+'&y=1'".
                retUrl = "'" + url;
                retUrl = retUrl.Replace(":{", "'+").Replace("}&", "+'&");
                // A URL ending in a placeholder needs no closing quote, only the brace dropped, so
                // ...id=:{data} ends as ...id='+data.
                if (retUrl.EndsWith("}")) {
                    retUrl = retUrl.TrimEnd('}');
                } else {
                    retUrl += "'";
                }
                // Removes braces left by placeholders that are not followed by &.
                retUrl = retUrl.Replace("}", "");
                retUrl = retUrl.Trim();
            }
            return retUrl.Trim();
        }

        /// <summary>
        /// 自动拼写数据传入实例Id参数
        /// </summary>
        public static string SpellUrlData(string url) {
            string retUrl = url ?? "";
            // An empty URL stays empty, and one already holding :{data} is left as is. Otherwise
            // "p.aspx" becomes "p.aspx?id=:{data}" and "p.aspx?a=1" becomes
            // "p.aspx?a=1&id=:{data}".
            if (!string.IsNullOrEmpty(url) && !url.Contains(":{data}")) {
                retUrl = url + (url.IndexOf("?") > -1 ? "&" : "?");
                retUrl += "id=:{data}";
            }
            return retUrl.Trim();
        }
    }
}
