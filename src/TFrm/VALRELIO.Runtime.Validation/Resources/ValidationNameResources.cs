namespace VALRELIO.Runtime.Validation.Resources
{
    /// <summary>
    /// 运行时校验名称资源
    /// </summary>
    public static class ValidationNameResources
    {
        /// <summary>
        /// 资源前缀
        /// </summary>
        public static string Prefix { get; set; }
    }
}
