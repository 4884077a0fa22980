/*
 * Implements IXMLNode over a LINQ to XML XElement, so process parsers can read and write
 * attributes and children without handling XElement directly. Getters return the caller's default
 * when an attribute is missing, and setters skip writing a value equal to its default. As a
 * result, defaults round-trip without appearing in the XML.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Process.Parsers.XML
{
    public class XMLNodeImpl : IXMLNode 
    {
        private XElement _element;
        public XMLNodeImpl(XElement element)
        {
            this._element = element;
        }
        public string GetName()
        {
            return _element.Name.ToString();
        }

        public string GetAttributeStringValue(string id, string defalutValue = "")
        {
            if (_element.Attribute(id) != null)
            {
                return _element.Attribute(id).Value;
            }
            return defalutValue;
        }

        /// <summary>
        /// A present attribute is parsed with Int32.Parse, so non-numeric text throws a
        /// FormatException instead of giving the default.
        /// </summary>
        public int GetAttributeIntValue(string id, int defaultValue = 0)
        {
            if (_element.Attribute(id) != null)
            {
                return Int32.Parse(GetAttributeStringValue(id, ""));
            }
            return defaultValue;
        }

        /// <summary>
        /// A present attribute whose text is not true or false, in any letter case, throws a
        /// FormatException.
        /// </summary>
        public bool GetAttributeBoolValue(string id, bool defaultValue = false)
        {
            if (_element.Attribute(id) != null)
            {
                return bool.Parse(GetAttributeStringValue(id, ""));
            }
            return defaultValue;
        }
        public List<IXMLNode> GetChildren()
        {
            List<IXMLNode> list = new List<IXMLNode>();
            IEnumerator<XElement> enumerator = this._element.Elements().GetEnumerator();
            // The body runs once before the first MoveNext, and the null check keeps that pass
            // from adding an entry. Each later pass wraps one child element, in document order.
            do
            {
                if (enumerator.Current != null)
                {
                    XElement child = enumerator.Current;
                    IXMLNode node = new XMLNodeImpl(child);
                    list.Add(node);
                }
            }
            while (enumerator.MoveNext());
            return list;
        }
        public IXMLNode CreateNode(string name)
        {
            return new XMLNodeImpl(new XElement(name));
        }

        public void AddChild(IXMLNode node)
        {
            // Only XMLNodeImpl children can be attached; any other IXMLNode is ignored without
            // error.
            if (node is XMLNodeImpl)
            {
                this._element.Add((node as XMLNodeImpl)._element);
            }
        }

        public void SetAttributeStringValue(string id, string value, string defaultValue = "")
        {
            // Null or empty values, and values equal to the default, are not written, and an
            // attribute already present is left unchanged rather than removed.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            if (value.Equals(defaultValue))
            {
                return;
            }
            this._element.SetAttributeValue(id, value);
        }
        public void SetAttributeBoolValue(string id, bool value, bool defaultValue = false)
        {
            if (value.Equals(defaultValue))
            {
                return;
            }
            // Booleans are written as lowercase "true" or "false", which bool.Parse in the getter
            // reads back.
            this._element.SetAttributeValue(id, value?"true":"false");
        }
        public void SetAttributeIntValue(string id, int value, int defaultValue = 0)
        {
            if (value.Equals(defaultValue))
            {
                return;
            }
            this._element.SetAttributeValue(id, value);
        }
    }
}
