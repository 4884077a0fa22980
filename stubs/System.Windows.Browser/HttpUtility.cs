// A stand-in for Silverlight's System.Windows.Browser.HttpUtility, which .NET does not have.
// Its members hand on to .NET's System.Web.HttpUtility; it has only those that the built code calls.
// DealWithUrl.cs imports the namespace and calls none of them, so there is none yet.
namespace System.Windows.Browser
{
    public static class HttpUtility
    {
    }
}
