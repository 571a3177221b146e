/*
 * HTTP methods a web request can use: GET or POST.
 */
namespace Obroria
{
    public enum Method
    {
        Get,
        Post
    }
}
