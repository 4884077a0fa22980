/*
 * Contract for the element tree that parsers read and write. It covers the element name, typed
 * attribute getters that take a fallback value, child listing, and creating and attaching child
 * nodes. The setters take a default value as well.
 */
using System;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Process.Parsers
{
    /// <summary>
    /// XML节点：解析器读写的元素
    /// </summary>
    public interface IXMLNode
    {
        string GetName();

        string GetAttributeStringValue(string id, string defalutValue = "");

        int GetAttributeIntValue(string id, int defaultValue = 0);

        bool GetAttributeBoolValue(string id, bool defaultValue = false);

        List<IXMLNode> GetChildren();

        IXMLNode CreateNode(string name);

        void AddChild(IXMLNode node);

        void SetAttributeStringValue(string id, string value, string defaultValue = "");

        void SetAttributeBoolValue(string id, bool value, bool defaultValue = false);

        void SetAttributeIntValue(string id, int value, int defaultValue = 0);
    }
}
