namespace VALRELIO.Runtime.Validation.Resources
{
    /// <summary>
    /// 运行时校验提示信息资源
    /// </summary>
    public static class ValidationResources
    {
        /// <summary>
        /// 资源前缀
        /// </summary>
        public static string Prefix { get; set; }
    }
}
