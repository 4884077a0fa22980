/*
 * Deep-copies an object by XML-serializing it into a memory stream and deserializing those bytes
 * with the same serializer, so only members the XmlSerializer handles carry over to the copy.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace VALRELIO.Workflow.Designer
{
    public static class CloneClass
    {
        public static Object Clone(Object needCloneObject)
        {
            var mStream = new MemoryStream();
            var serializer = new XmlSerializer(needCloneObject.GetType());
            serializer.Serialize(mStream, needCloneObject);

            //将mStream中的内容写到字节数组中去
            var byteArray = mStream.ToArray();

            //将字节数组中的内容转换成内存流
            var newStream = new MemoryStream(byteArray);
            return serializer.Deserialize(newStream);
        }
    }
}
