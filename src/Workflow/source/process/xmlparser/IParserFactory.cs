/*
 * Contract that yields a parser by element name when reading or by object when writing, and maps
 * an object to its element name.
 */
namespace VALRELIO.Workflow.Process.Parsers
{
    /// <summary>
    /// 解析器工厂：按元素名或对象创建解析器
    /// </summary>
    public interface IParserFactory
    {
        IParser CreateParser(string name);

        IParser CreateParser(object obj);

        string GetElementName(object obj);
    }
}
